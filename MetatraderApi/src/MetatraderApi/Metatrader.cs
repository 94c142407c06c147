/*
 * Declares the contract for a trading-terminal client, covering connection, account and symbol
 * queries, order placement and changes, price history and server time, along with the shapes and
 * codes it uses. IMetaTraderClient hands back orders as IMetatraderOrder records, whose Action
 * field and the client's OrderSend and MarketInfo calls use ACTION_TYPE codes. Connection changes
 * reach subscribers as MetatraderConnectionState values through ConnectionStateChanged, and text
 * messages through OnLog. Order numbers are long throughout, linking OrderSend's result to the
 * cancel, close, modify and lookup calls.
 */
using System;
using System.Threading.Tasks;
using MetatraderApi.Model;
using OpenAPI.Net.Auth;

namespace MetatraderApi
{
    public interface IMetaTraderClient
    {
        bool WasConnected { get; }

        double AccountBalance();

        double AccountEquity();

        string AccountServer();

        string AccountCompanyName();

        /// <summary>
        /// Returns void, so the out string is the only direct result; port defaults to 443 and
        /// tokens to null.
        /// </summary>
        void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443,
            Token tokens = null);

        void DisconnectClient();

        event Action<MetatraderConnectionState> ConnectionStateChanged;

        IMetatraderOrder[] GetAllOpenedOrders();

        IMetatraderOrder GetHistoricOrder(long orderNumber);

        IMetatraderOrder GetRunningOrder(long orderNumber);

        bool IsInvestor();

        bool SymbolExist(string symbol);

        void Reconnect(string host, int port);

        string GetAccountNumber();

        string[] GetAllSymbols();

        double GetBrokerSpread(string symbol);

        double GetContractSize(string symbol);

        double GetDigitCount(string symbol);

        double GetLotStep(string symbol);

        double GetMaximumLot(string symbol);

        double GetMinLot(string symbol);

        int GetOpenOrdersCount();

        int GetProfitCalculationMode(string symbol);

        string GetProfitCalculationModeString(string symbol);

        double GetTickSize(string symbol);

        double GetTickValue(string symbol, bool isBuy);

        string GetWalletSymbol();

        bool IsConnected();

        bool IsPairDisabled(string symbol);

        /// <summary>
        /// The two trailing flags default to false and true, so callers passing only a symbol and
        /// code get those settings.
        /// </summary>
        double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true);

        bool OrderCancel(long orderNumber);

        bool OrderClose(long orderNumber);

        bool OrderClosePartially(long orderNumber, double lots);

        bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration);

        /// <summary>
        /// The returned long matches the order-number type taken by OrderCancel, OrderClose,
        /// OrderModify and the lookup methods; magicNumber defaults to 0.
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
            int slippage,
            long magicNumber = 0);

        BrokerCompanyWrap[] GetBrokerCompany(string search);

        /// <summary>
        /// The only asynchronous member; timeframeMinutes defaults to 1.
        /// </summary>
        Task<PriceBarData[]> DownloadPriceHistoryAsync(string symbol, DateTime from, DateTime to, int timeframeMinutes = 1);

        DateTime GetServerTime();

        event Action<string> OnLog;
    }

    public interface IMetatraderOrder
    {
        long Ticket { get; set; }
        string Symbol { get; set; }
        ACTION_TYPE Action { get; set; }
        double Lots { get; set; }
        double OpenPrice { get; set; }
        double CurrentPrice { get; set; }
        double StopLoss { get; set; }
        double TakeProfit { get; set; }
        string Comment { get; set; }
        DateTime Expiration { get; set; }
        DateTime OpenTime { get; set; }
        DateTime CloseTime { get; set; }
        bool IsClosed { get; set; }
        double Profit { get; set; }
        bool ErrorFromMtApi { get; set; }
    }

    /// <summary>
    /// Members take implicit values 0 through 12 in declaration order, so inserting or reordering
    /// names changes the number behind each one.
    /// </summary>
    public enum OrderUpdateAction
    {
        PositionOpen,
        PositionClose,
        PositionModify,
        PendingOpen,
        PendingClose,
        PendingModify,
        PartialClose,
        Ignore,
        Unknown,
        Open,
        Modify,
        PartialyClosed,
        Close
    }

    /// <summary>
    /// Order kinds in MQL4 order: 0 buy, 1 sell, 2 buy limit, 3 sell limit, 4 buy stop, 5 sell stop. The OP_ names are
    /// aliases of the same values.
    /// </summary>
    public enum ACTION_TYPE
    {
        BUY,
        SELL,
        BUY_LIMIT,
        SELL_LIMIT,
        BUY_STOP,
        SELL_STOP,
        /// <summary>
        /// Because each alias shares a value with a plain name, ToString on such a value may yield
        /// either name.
        /// </summary>
        OP_BUY = BUY,
        OP_SELL = SELL,
        OP_BUYLIMIT = BUY_LIMIT,
        OP_SELLLIMIT = SELL_LIMIT,
        OP_BUYSTOP = BUY_STOP,
        OP_SELLSTOP = SELL_STOP
    }

    /// <summary>
    /// The upper-case names are aliases of the same values.
    /// </summary>
    public enum MetatraderConnectionState
    {
        /// <summary>
        /// Implicit values run from 0 for Connected up to 10 for MetaTraderReconnecting.
        /// </summary>
        Connected,
        Connecting,
        Disconnected,
        Failed,
        Error,
        ConnectionFailed,
        WrongSettings,
        UserDisconnected,
        Disconnecting,
        Reconnecting,
        MetaTraderReconnecting,
        /// <summary>
        /// These aliases are the same constants as their mixed-case twins, so one switch cannot
        /// list both as separate case labels.
        /// </summary>
        CONNECTED = Connected,
        DISCONNECTED = Disconnected,
        FAILED = Failed
    }
}
