/*
 * Declares how the application works with a MetaTrader terminal: connecting on a port, reading
 * account data, prices, bars and indicators, drawing chart objects, and sending, changing and
 * closing orders. Connection changes reach subscribers through one event, while all other members
 * are plain method calls. Some methods take the ChartPeriod enum and others take MQL-style integer
 * timeframe and applied-price codes, so callers must pass the form each signature asks for. Orders
 * are read back as IMetatraderOrder values.
 */
using WellaVo.Model.Enums;
using WellaVo.Model.MetaTrader.Event;
using MtApi;
using RestClientIxtario;
using System;
using System.Drawing;

namespace WellaVo.Model.MetaTrader
{
    public interface IMetaTraderClient
    {
        /// <summary>
        /// Passes each new MetatraderConnectionState to subscribers.
        /// </summary>
        event Action<MetatraderConnectionState> ConnectionStateChanged;

        double AccountBalance();

        double AccountEquity();

        string AccountCompany();

        (double macd, double signal) GetMACD(string symbol, int timeFrame, int fastEmaPeriod, int slowEmaPeriod,
                      int signalPeriod, int appliedPrice, int shift);

        /// <summary>
        /// The start and shift arguments in these bar methods are bar indexes counted back from the
        /// newest bar, following the MQL convention.
        /// </summary>
        double GetHigh(string symbol, ChartPeriod chartPeriod, int start);
        double GetLow(string symbol, ChartPeriod chartPeriod, int start);
        Color GetBarColor(string symbol, ChartPeriod chartPeriod, int shift);
        double GetDigitCount(string symbol);
        double GetPointValue(string symbol);
        bool SettingsAreOK();

        bool UserIsConnectedToBroker();

        /// <summary>
        /// Counts bars for the symbol and period between two times, given start first and end
        /// second.
        /// </summary>
        int GetBarBetweenTime(string symbol, ChartPeriod chartPeriod, DateTime startDatetime, DateTime endDateTime);

        string AccountServer();

        void RemoveObject(long chartID, string objectName);

        void BeginConnect(int port);

        DateTime GetCandleBarTime(string symbol, ChartPeriod timeFrame, int shift);

        /// <summary>
        /// Names the candle by a time instead of a shift index.
        /// </summary>
        bool IsCandleBarFinished(string symbol, ChartPeriod timeFrame, DateTime datetime);

        int GetMaxBar(string symbol, ChartPeriod timeFrame);

        double GetRsi(string symbol, int timeFrame, int period, int appliedPrice, int shift);

        DateTime GetDateTimeFromIndex(string symbol, ChartPeriod chartPeriod, int index);

        void SetHLineObject(long chartID, string objectName, int colorHex, int lineWidth);

        void SetPointTextIndicator(long chartID, string objectName, Color color, string text = "̅̅");

        /// <summary>
        /// time2 and price2 are optional second anchor points and stay null for single-point
        /// objects such as the default OBJ_TEXT.
        /// </summary>
        void CreateMQLObject(long chartID, string objectName, DateTime time, double price,
        EnumObject objType = EnumObject.OBJ_TEXT, DateTime? time2 = null, double? price2 = null);

        void DisconnectClient();

        string GetLastError();

        void RemoveAllObjects(long chartID);

        /// <summary>
        /// Works like MQL OrderSelect: selectMode says whether orderNumber is a ticket or a
        /// position index, and selectSource chooses open trades or history.
        /// </summary>
        IMetatraderOrder GetOrder(long orderNumber, OrderSelectMode selectMode, OrderSelectSource selectSource);

        (int barIndex, double value) GetHighest(string symbol, ChartPeriod timeFrame, SeriesIdentifier type, int count, int start);

        (int barIndex, double value) GetLowest(string symbol, ChartPeriod timeFrame, SeriesIdentifier type, int count, int start);

        int GetOrdersCount(OrderSelectSource orderSelectSource);

        bool IsPairDisabled(bool close = true);

        bool ClientIsNull();

        bool IsPairDisabled(string symbol);

        double MarketInfo(string symbol, MarketInfoModeType marketInfoModeType, bool ignoreDisabledPair = false);

        bool OrderClose(long orderNumber);

        bool OrderCancel(long orderNumber);

        bool OrderClosePartially(long orderNumber, ForexItem item, double lots);

        bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration);

        /// <summary>
        /// Returns a long order number, the kind the order methods above take.
        /// </summary>
        long OrderSend(string itemSymbol,
                       ActionType tradeOperation,
                       double itemLots,
                       double itemSymbolValue,
                       double itemStopLoss,
                       double itemTp1,
                       string comment,
                       DateTime expiration);

        /// <summary>
        /// pos runs from 0 to SymbolsTotal(selected) minus one, with the same selected flag, as in
        /// MQL.
        /// </summary>
        string SymbolName(int pos, bool selected);

        int SymbolsTotal(bool selected);

        double GetBrokerSpread(string symbol);

        string GetWalletSymbol();

        string GetAccountNumber();

        double GetContractSize(string symbol);

        bool SelectSymbol(string symbol);

        long ShowChart(string symbol, bool force = true);

        (double, double, double) GetBollingerBands(string symbol, int timeFrame, int period, int deviation, int bandShift, int appliedPrice,
                         int shift);

        /// <summary>
        /// The timeframe, method and applied-price integers follow MQL constants, not the
        /// ChartPeriod enum.
        /// </summary>
        double GetEMA(string symbol, int timeFrame, int maPeriod, int maShift, int maMethod, int appliedPrice, int shift);
    }
}
