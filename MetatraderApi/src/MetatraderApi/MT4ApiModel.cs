/*
 * Declares the contract a MetaTrader client offers its callers, along with the order shape and the
 * connection states it reports. Callers connect with BeginConnect or Reconnect, and are told about
 * state changes through ConnectionStateChanged and about log text through OnLog. They then query
 * account, symbol and order data. Orders are placed and managed by a long order number, and each
 * order comes back as an IMetatraderOrder.
 */
using System;

namespace MetatraderApi
{
    public interface IMetaTraderClient
    {
        event Action<MetatraderConnectionState> ConnectionStateChanged;
        event Action<string> OnLog;
        bool WasConnected { get; }

        double AccountBalance();

        double AccountEquity();

        string AccountServer();

        /// <summary>
        /// Failure text comes back through errorMessage rather than through a return value. The
        /// port is 443 when the caller omits it.
        /// </summary>
        void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443);

        void DisconnectClient();

        bool IsInvestor();

        bool SymbolExist(string symbol);

        void Reconnect(string host, int port);

        string GetAccountNumber();

        string[] GetAllSymbols();

        IMetatraderOrder[] GetAllOpenedOrders();

        Model.BrokerCompanyWrap[] GetBrokerCompany(string search);

        double GetBrokerSpread(string symbol);

        double GetContractSize(string symbol);

        double GetDigitCount(string symbol);

        IMetatraderOrder GetHistoricOrder(long orderNumber);

        double GetLotStep(string symbol);

        double GetMaximumLot(string symbol);

        double GetMinLot(string symbol);

        int GetOpenOrdersCount();

        int GetProfitCalculationMode(string symbol);

        string GetProfitCalculationModeString(string symbol);

        IMetatraderOrder GetRunningOrder(long orderNumber);

        double GetTickSize(string symbol);

        double GetTickValue(string symbol);

        string GetWalletSymbol();

        bool IsConnected();

        bool IsPairDisabled(string symbol);

        double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true);

        bool OrderCancel(long orderNumber);

        bool OrderClose(long orderNumber);
        bool OrderClosePartially(long orderNumber, double lots);
        bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration);

        /// <summary>
        /// Returns a long, the same type that OrderCancel, OrderClose, OrderModify and the order
        /// lookups take as orderNumber.
        /// </summary>
        long OrderSend(
          string itemSymbol,
          ACTION_TYPE tradeOperation,
          double itemLots,
          double itemSymbolValue,
          double itemStopLoss,
          double itemTp1,
          string comment,
          DateTime expiration,
          int slippage);

    }


    /// <summary>
    /// Every property has a setter, so an instance is a mutable record filled in by whatever builds
    /// it.
    /// </summary>
    public interface IMetatraderOrder
    {
        ACTION_TYPE Action { get; set; }
        DateTime CloseTime { get; set; }
        string Comment { get; set; }
        double CurrentPrice { get; set; }
        bool ErrorFromMtApi { get; set; }
        DateTime Expiration { get; set; }
        bool IsClosed { get; set; }
        double Lots { get; set; }
        double OpenPrice { get; set; }
        DateTime OpenTime { get; set; }
        double Profit { get; set; }
        double StopLoss { get; set; }
        string Symbol { get; set; }
        double TakeProfit { get; set; }
        long Ticket { get; set; }
    }

    /// <summary>
    /// These are the values delivered through IMetaTraderClient.ConnectionStateChanged.
    /// </summary>
    public enum MetatraderConnectionState
    {
        Connected,
        Connecting,
        Disconnected,
        Failed
    }
}
