/*
 * Adapts an MtApi5 terminal connection to the IMetaTraderClient interface by translating its calls
 * and enum values into the program's model types. Connection events from the wrapped client arrive
 * in MTApi_ConnectionStateChanged. That handler logs them, maps the status, records WasConnected,
 * clears the cached symbol list on disconnect and then raises ConnectionStateChanged. Many of the
 * per-symbol numbers come through the two MarketInfo overloads, which first select a symbol
 * missing from Market Watch and pause before reading. GetOrder turns a pending order, an open
 * position or a history deal into a MetatraderOrder, trying those three sources in that order.
 * Trade methods build MqlTradeRequest values or call the position helpers, and they report results
 * through OnLog, return values or, in OrderSend, exceptions.
 */
using System.Reactive.Linq;
using MetatraderApi.Model;

namespace MetatraderApi.Client.Legacy
{
    public class Metatrader5Client : IMetaTraderClient
    {
        /// <summary>
        /// Assigned only in the constructors, and every terminal query in the class goes through
        /// it.
        /// </summary>
        readonly MtApi5.MtApi5Client? apiClient;
        public event Action<MetatraderConnectionState>? ConnectionStateChanged;
        /// <summary>
        /// Cache of symbol names, filled lazily by GetAllSymbols and emptied on a Disconnected
        /// event, so the first call after a reconnect reads the list again.
        /// </summary>
        readonly List<string> knownSymbols = new();
        /// <summary>
        /// Guards the check, fill and copy in GetAllSymbols, so two concurrent callers cannot both
        /// append the full symbol list to the cache.
        /// </summary>
        private readonly object locker = new();
        /// <summary>
        /// Set on a Connected event and reset only by DisconnectClient. A Disconnected or Failed
        /// event leaves it true, so after a dropped session it still reports that a connection had
        /// been made.
        /// </summary>
        private bool wasConnected;

        /// <summary>
        /// Receives connection status text, trade results and exception messages. With no
        /// subscriber these are discarded.
        /// </summary>
        public event Action<string>? OnLog;

        public bool WasConnected
        {
            get => wasConnected;
            private set => wasConnected = value;
        }

        /// <summary>
        /// Wraps a client supplied by the caller. Removing the handler before adding it means at
        /// most one subscription of this instance's handler exists, so each state change is
        /// forwarded once.
        /// </summary>
        public Metatrader5Client(MtApi5.MtApi5Client client)
        {
            apiClient = client;
            apiClient.ConnectionStateChanged -= MTApi_ConnectionStateChanged;
            apiClient.ConnectionStateChanged += MTApi_ConnectionStateChanged;
        }

        /// <summary>
        /// Creates its own MtApi5 client. This class opens no connection on it until BeginConnect
        /// or Reconnect is called.
        /// </summary>
        public Metatrader5Client()
        {
            apiClient = new MtApi5.MtApi5Client();
            apiClient.ConnectionStateChanged -= MTApi_ConnectionStateChanged;
            apiClient.ConnectionStateChanged += MTApi_ConnectionStateChanged;
        }

        /// <summary>
        /// Chooses the price side for a trade kind. Sell, sell-limit and sell-stop read the bid,
        /// the three buy kinds read the ask, and any other value falls back to the bid. For
        /// example, BUY_LIMIT maps to SYMBOL_ASK. The ACTION_TYPE overload of MarketInfo uses this
        /// choice.
        /// </summary>
        public static MtApi5.ENUM_SYMBOL_INFO_DOUBLE GetMarketInfoModeType(ACTION_TYPE actionType)
        {
            switch (actionType)
            {
                case ACTION_TYPE.SELL:
                case ACTION_TYPE.SELL_LIMIT:
                case ACTION_TYPE.SELL_STOP:
                    return MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                case ACTION_TYPE.BUY:
                case ACTION_TYPE.BUY_LIMIT:
                case ACTION_TYPE.BUY_STOP:
                    return MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;
                default:
                    return MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
            }
        }

        /// <summary>
        /// Treats the value as seconds since the Unix epoch in UTC and returns the offset's
        /// DateTime, whose Kind is Unspecified. For example, 86400 gives midnight one day after the
        /// epoch.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(int unixTimeStamp) => DateTimeOffset.FromUnixTimeSeconds(unixTimeStamp).DateTime;

        /// <summary>
        /// Logs the raw status and message, then maps the MtApi5 state to the model enum, and any
        /// unlisted state is reported as Disconnected. The side effects happen before the event is
        /// raised, so subscribers already see WasConnected true on Connected and an empty symbol
        /// cache on Disconnected.
        /// </summary>
        private void MTApi_ConnectionStateChanged(object sender, MtApi5.Mt5ConnectionEventArgs e)
        {
            OnLog?.Invoke(e.Status.ToString());
            OnLog?.Invoke(e.ConnectionMessage);
            MetatraderConnectionState metatraderConnectionState;
            switch (e.Status)
            {
                case MtApi5.Mt5ConnectionState.Connecting:
                    metatraderConnectionState = MetatraderConnectionState.Connecting;
                    break;
                case MtApi5.Mt5ConnectionState.Connected:
                    {
                        metatraderConnectionState = MetatraderConnectionState.Connected;
                        WasConnected = true;
                        break;
                    }
                case MtApi5.Mt5ConnectionState.Disconnected:
                    {
                        metatraderConnectionState = MetatraderConnectionState.Disconnected;
                        // Emptying the cache makes the next GetAllSymbols call read names from the
                        // terminal instead of returning those loaded in the earlier session.
                        knownSymbols.Clear();
                        break;
                    }
                case MtApi5.Mt5ConnectionState.Failed:
                    metatraderConnectionState = MetatraderConnectionState.Failed;
                    break;
                default:
                    metatraderConnectionState = MetatraderConnectionState.Disconnected;
                    break;
            }
            ConnectionStateChanged?.Invoke(metatraderConnectionState);
        }

        /// <summary>
        /// Returns 0 only when apiClient is null. Otherwise it returns the terminal's balance
        /// value.
        /// </summary>
        public double AccountBalance() => apiClient?.AccountInfoDouble(MtApi5.ENUM_ACCOUNT_INFO_DOUBLE.ACCOUNT_BALANCE) ?? 0;

        /// <summary>
        /// Same null fallback as AccountBalance, here for the equity figure.
        /// </summary>
        public double AccountEquity() => apiClient?.AccountInfoDouble(MtApi5.ENUM_ACCOUNT_INFO_DOUBLE.ACCOUNT_EQUITY) ?? 0;

        /// <summary>
        /// Returns null when there is no client.
        /// </summary>
        public string AccountServer() => apiClient?.AccountInfoString(MtApi5.ENUM_ACCOUNT_INFO_STRING.ACCOUNT_SERVER);

        public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443, OpenAPI.Net.Auth.Token? token = null)
        {
            errorMessage = string.Empty;
            apiClient?.BeginConnect("127.0.0.1", port);
        }

        public bool ClientIsNull() => apiClient is null;

        /// <summary>
        /// Clears WasConnected before asking the client to disconnect and swallows any exception
        /// from that request. The flag therefore ends up false even when the disconnect call
        /// throws.
        /// </summary>
        public void DisconnectClient()
        {
            WasConnected = false;
            try
            {
                apiClient?.BeginDisconnect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the login number as text, or an empty string when there is no client.
        /// </summary>
        public string GetAccountNumber() => apiClient?.AccountInfoInteger(MtApi5.ENUM_ACCOUNT_INFO_INTEGER.ACCOUNT_LOGIN).ToString() ?? string.Empty;

        /// <summary>
        /// Walks indices from 0 up to GetOpenOrdersCount() minus 1 in by-position mode, so pending
        /// orders come first and open positions follow them. The count is read again on each
        /// iteration, and any null that GetOrder returns is still added to the list.
        /// </summary>
        public IMetatraderOrder[] GetAllOpenedOrders()
        {
            var orders = new List<IMetatraderOrder>();
            for (var i = 0; i < GetOpenOrdersCount(); i++)
            {
                orders.Add(GetOrder(i, MtApi.OrderSelectMode.SELECT_BY_POS,
                                        MtApi.OrderSelectSource.MODE_TRADES));
            }
            return orders.ToArray();
        }

        /// <summary>
        /// Fills the cache only while it is empty, reading SymbolsTotal(false) and then each name
        /// by index, which in MQL5 covers all symbols rather than only those in Market Watch. If
        /// the terminal reports zero symbols, the cache stays empty and the next call queries
        /// again. The returned array is a copy taken under the lock, so callers cannot alter the
        /// cache through it.
        /// </summary>
        public string[] GetAllSymbols()
        {
            lock (locker)
            {
                if (!knownSymbols.Any())
                {
                    var num = apiClient.SymbolsTotal(false);
                    for (var i = 0; i < num; i++)
                        knownSymbols.Add(apiClient.SymbolName(i, false));
                }
                return knownSymbols.ToArray();
            }
        }

        /// <summary>
        /// Searches broker companies for the given text through mtapi.mt5.Broker.Search and wraps
        /// the result. An exception is logged by its message only and yields null, and a null
        /// wrapper also yields null.
        /// </summary>
        public MetatraderApi.Model.BrokerCompanyWrap[] GetBrokerCompany(string search)
        {
            try
            {
                return MetatraderApi.Model.BrokerCompanyWrapResult.FromBrokerCompany(
                    mtapi.mt5.Broker.Search(search))?.Result;
            }
            catch (Exception ex)
            {
                OnLog?.Invoke(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Converts the spread from points into price units by multiplying by the symbol's point
        /// size. For example, a spread of 15 points with a point of 0.00001 gives 0.00015. With no
        /// client the result is -1 * 0, which is 0.
        /// </summary>
        public double GetBrokerSpread(string symbol)
        {
            var spread = apiClient?.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SPREAD) ?? -1;
            var point = apiClient?.SymbolInfoDouble(symbol, MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_POINT) ?? 0;
            return spread * point;
        }

        /// <summary>
        /// Both a missing client and any exception from the query produce 0.
        /// </summary>
        public double GetContractSize(string symbol)
        {
            try { return apiClient?.SymbolInfoDouble(symbol, MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_CONTRACT_SIZE) ?? 0; }
            catch { return 0; }
        }

        /// <summary>
        /// Returns the number of price decimals as a double, or -1 when there is no client.
        /// </summary>
        public double GetDigitCount(string symbol) => apiClient?.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_DIGITS) ?? -1;

        /// <summary>
        /// Goes through GetOrder's ticket branch, which tries pending orders first, then positions,
        /// then the history of the position with that number.
        /// </summary>
        public IMetatraderOrder GetHistoricOrder(long orderNumber) => GetOrder(orderNumber, MtApi.OrderSelectMode.SELECT_BY_TICKET,
                                                                               MtApi.OrderSelectSource.MODE_HISTORY);

        /// <summary>
        /// Formats the terminal's last error code as text, giving "0" when there is no client.
        /// </summary>
        public string GetLastError() => $"{apiClient?.GetLastError() ?? 0}";

        /// <summary>
        /// Read through MarketInfo, like the other lot getters, so a symbol whose trade mode is 0
        /// yields 0 instead of the terminal's value.
        /// </summary>
        public double GetLotStep(string symbol) => MarketInfo(symbol, MtApi.MarketInfoModeType.MODE_LOTSTEP);

        public double GetMaximumLot(string symbol) => MarketInfo(symbol, MtApi.MarketInfoModeType.MODE_MAXLOT);

        public double GetMinLot(string symbol) => MarketInfo(symbol, MtApi.MarketInfoModeType.MODE_MINLOT);

        /// <summary>
        /// Total of open positions plus pending orders, as computed by GetOrdersCount. It bounds
        /// the by-position indices used in GetAllOpenedOrders.
        /// </summary>
        public int GetOpenOrdersCount() => GetOrdersCount(MtApi.OrderSelectSource.MODE_TRADES);

        /// <summary>
        /// Builds an IMetatraderOrder from the first of three terminal sources that accepts the
        /// number: pending orders, then open positions, then history deals. SELECT_BY_POS treats
        /// orderNumber as an index, and every other mode treats it as a ticket. Any exception from
        /// the terminal calls is logged in full and yields null, as does a number that no source
        /// accepts. Orders and positions come back with isClosed false, while a history match comes
        /// back with isClosed true and zeros in its numeric order fields.
        /// </summary>
        public IMetatraderOrder? GetOrder(long orderNumber, MtApi.OrderSelectMode selectMode,
                                         MtApi.OrderSelectSource selectSource)
        {
            try
            {
                switch (selectMode)
                {
                    case MtApi.OrderSelectMode.SELECT_BY_POS:
                        {
                            // With no client, the lifted comparison evaluates to false and this
                            // source is skipped.
                            if (apiClient?.OrderGetTicket((int)orderNumber) >= 0)
                            {
                                // OrderSelect makes this order the current one for the OrderGet*
                                // reads that follow, so those reads must stay after the select.
                                if (apiClient.OrderSelect(apiClient.OrderGetTicket((int)orderNumber)))
                                {
                                    // Profit is set to 0 and closeTime to the current local time.
                                    // Setup and expiration times are converted from Unix seconds
                                    // through UnixTimeStampToDateTime.
                                    return new MetatraderOrder(symbol: apiClient.OrderGetString(MtApi5.ENUM_ORDER_PROPERTY_STRING.ORDER_SYMBOL),
                                                               lots: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_VOLUME_CURRENT),
                                                               openTime: UnixTimeStampToDateTime((int)apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_TIME_SETUP)),
                                                               actionType: (MtApi5.ENUM_ORDER_TYPE)(int)apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_TYPE),
                                                               profit: 0,
                                                               comment: apiClient.OrderGetString(MtApi5.ENUM_ORDER_PROPERTY_STRING.ORDER_COMMENT),
                                                               ticket: apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_TICKET),
                                                               closeTime: DateTime.Now,
                                                               takeProfit: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_TP),
                                                               openPrice: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_PRICE_OPEN),
                                                               stopLoss: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_SL),
                                                               expiration: UnixTimeStampToDateTime((int)apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_EXPIRATION)),
                                                               isClosed: false);
                                }
                            }
                            // By position, the open positions are counted after the pending orders.
                            if (apiClient?.PositionGetTicket((int)orderNumber - apiClient.OrdersTotal()) >= 0)
                            {
                                // Index example: with 3 pending orders, index 4 maps to position
                                // index 1, the second open position (4 - 3).
                                // PositionSelectByTicket makes that position current for the
                                // PositionGet* reads.
                                if (apiClient.PositionSelectByTicket(apiClient.PositionGetTicket((int)orderNumber - apiClient.OrdersTotal())))
                                {
                                    // The ticket field is filled from POSITION_IDENTIFIER, and
                                    // expiration and closeTime are both set ten days from now.
                                    return new MetatraderOrder(symbol: apiClient.PositionGetString(MtApi5.ENUM_POSITION_PROPERTY_STRING.POSITION_SYMBOL),
                                                               lots: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_VOLUME),
                                                               expiration: DateTime.Now.AddDays(10),
                                                               actionType: (MtApi5.ENUM_ORDER_TYPE)(int)apiClient.PositionGetInteger(MtApi5.ENUM_POSITION_PROPERTY_INTEGER.POSITION_TYPE),
                                                               openPrice: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PRICE_OPEN),
                                                               comment: apiClient.PositionGetString(MtApi5.ENUM_POSITION_PROPERTY_STRING.POSITION_COMMENT),
                                                               ticket: apiClient.PositionGetInteger(MtApi5.ENUM_POSITION_PROPERTY_INTEGER.POSITION_IDENTIFIER),
                                                               closeTime: DateTime.Now.AddDays(10),
                                                               takeProfit: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_TP),
                                                               stopLoss: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_SL),
                                                               profit: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PROFIT),
                                                               openTime: UnixTimeStampToDateTime((int)apiClient.PositionGetInteger(MtApi5.ENUM_POSITION_PROPERTY_INTEGER.POSITION_TIME)),
                                                               isClosed: false);
                                }
                            }
                            // Last fallback, where the same number is tried as an index into the
                            // deal history.
                            if (apiClient?.HistoryDealGetTicket((int)orderNumber) >= 0)
                            {
                                if (apiClient.HistoryDealSelect(apiClient.HistoryDealGetTicket((int)orderNumber)))
                                {
                                    // Defaults that are returned if the scan below finds no deal
                                    // with a nonzero ticket: empty text, zero profit, a buy type
                                    // and the current time.
                                    string comment = string.Empty;
                                    string symbol = string.Empty;
                                    long timestamp = 0;
                                    double profit = 0;
                                    MtApi5.ENUM_ORDER_TYPE type = MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_BUY;
                                    DateTime closeTime = DateTime.Now;
                                    // Scans every selected deal and keeps the fields of the most
                                    // recently examined one, stopping at the first deal whose
                                    // profit is nonzero. For example, with deal profits of 0, 0,
                                    // 12.5 and 0, the third deal is returned. timestamp carries
                                    // the deal ticket, and a deal time of 0 becomes the current
                                    // time.
                                    for (int i = 0, limit = apiClient.HistoryDealsTotal(); i < limit; i++)
                                    {
                                        ulong ticket = apiClient.HistoryDealGetTicket(i);
                                        if (ticket > 0)
                                        {
                                            type = (MtApi5.ENUM_ORDER_TYPE)apiClient.HistoryDealGetInteger(ticket, MtApi5.ENUM_DEAL_PROPERTY_INTEGER.DEAL_TYPE);
                                            long dealTime = apiClient.HistoryDealGetInteger(ticket, MtApi5.ENUM_DEAL_PROPERTY_INTEGER.DEAL_TIME);
                                            symbol = apiClient.HistoryDealGetString(ticket, MtApi5.ENUM_DEAL_PROPERTY_STRING.DEAL_SYMBOL);
                                            comment = apiClient.HistoryDealGetString(ticket, MtApi5.ENUM_DEAL_PROPERTY_STRING.DEAL_COMMENT);
                                            profit = apiClient.HistoryDealGetDouble(ticket, MtApi5.ENUM_DEAL_PROPERTY_DOUBLE.DEAL_PROFIT);
                                            closeTime = dealTime == 0 ? DateTime.Now : UnixTimeStampToDateTime((int)dealTime);
                                            timestamp = (long)ticket;
                                            if (profit != 0)
                                                break;
                                        }
                                    }
                                    // Positional constructor call that carries the deal's symbol,
                                    // type, profit, comment, ticket and close time, fills zeros
                                    // and the current time in the remaining slots, and sets
                                    // isClosed to true.
                                    return new MetatraderOrder(symbol,
                                                               0,
                                                               DateTime.Now,
                                                               type,
                                                               profit,
                                                               comment,
                                                               timestamp,
                                                               closeTime,
                                                               0,
                                                               0,
                                                               0,
                                                               DateTime.Now,
                                                               true);
                                }
                            }
                            break;
                        }
                    // Ticket lookup, used for SELECT_BY_TICKET and for any other mode. The ticket
                    // is handed in turn to OrderSelect, PositionSelectByTicket and
                    // HistorySelectByPosition.
                    default:
                        {
                            if (apiClient?.OrderGetTicket((int)orderNumber) >= 0)
                            {
                                // The ticket goes straight to OrderSelect without first being
                                // converted from an index, unlike in the by-position branch.
                                if (apiClient.OrderSelect((ulong)orderNumber))
                                {
                                    return new MetatraderOrder(symbol: apiClient.OrderGetString(MtApi5.ENUM_ORDER_PROPERTY_STRING.ORDER_SYMBOL),
                                                               lots: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_VOLUME_CURRENT),
                                                               openTime: UnixTimeStampToDateTime((int)apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_TIME_SETUP)),
                                                               actionType: (MtApi5.ENUM_ORDER_TYPE)(int)apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_TYPE),
                                                               profit: 0,
                                                               comment: apiClient.OrderGetString(MtApi5.ENUM_ORDER_PROPERTY_STRING.ORDER_COMMENT),
                                                               ticket: apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_TICKET),
                                                               closeTime: DateTime.Now,
                                                               takeProfit: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_TP),
                                                               openPrice: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_PRICE_OPEN),
                                                               stopLoss: apiClient.OrderGetDouble(MtApi5.ENUM_ORDER_PROPERTY_DOUBLE.ORDER_SL),
                                                               expiration: UnixTimeStampToDateTime((int)apiClient.OrderGetInteger(MtApi5.ENUM_ORDER_PROPERTY_INTEGER.ORDER_EXPIRATION)),
                                                               isClosed: false);
                                }
                            }
                            if (apiClient?.PositionGetTicket((int)orderNumber) >= 0)
                            {
                                // A number that is not a pending order is tried as a position
                                // ticket, and the fields are filled with the same mapping as in
                                // the by-position branch.
                                if (apiClient.PositionSelectByTicket((ulong)orderNumber))
                                {
                                    return new MetatraderOrder(symbol: apiClient.PositionGetString(MtApi5.ENUM_POSITION_PROPERTY_STRING.POSITION_SYMBOL),
                                                               lots: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_VOLUME),
                                                               expiration: DateTime.Now.AddDays(10),
                                                               actionType: (MtApi5.ENUM_ORDER_TYPE)(int)apiClient.PositionGetInteger(MtApi5.ENUM_POSITION_PROPERTY_INTEGER.POSITION_TYPE),
                                                               openPrice: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PRICE_OPEN),
                                                               comment: apiClient.PositionGetString(MtApi5.ENUM_POSITION_PROPERTY_STRING.POSITION_COMMENT),
                                                               ticket: apiClient.PositionGetInteger(MtApi5.ENUM_POSITION_PROPERTY_INTEGER.POSITION_IDENTIFIER),
                                                               closeTime: DateTime.Now.AddDays(10),
                                                               takeProfit: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_TP),
                                                               stopLoss: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_SL),
                                                               profit: apiClient.PositionGetDouble(MtApi5.ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PROFIT),
                                                               openTime: UnixTimeStampToDateTime((int)apiClient.PositionGetInteger(MtApi5.ENUM_POSITION_PROPERTY_INTEGER.POSITION_TIME)),
                                                               isClosed: false);
                                }
                            }
                            if (apiClient?.HistoryDealGetTicket((int)orderNumber) >= 0)
                            {
                                // HistorySelectByPosition loads the deals that belong to the
                                // position with this identifier, so the scan below sees only that
                                // position's deals and stops at the first one with nonzero profit.
                                if (apiClient.HistorySelectByPosition(orderNumber))
                                {
                                    string comment = string.Empty;
                                    string symbol = string.Empty;
                                    long timestamp = 0;
                                    double profit = 0.0;
                                    MtApi5.ENUM_ORDER_TYPE type = MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_BUY;
                                    DateTime closeTime = DateTime.Now;
                                    for (int i = 0, limit = apiClient.HistoryDealsTotal(); i < limit; i++)
                                    {
                                        ulong ticket = apiClient.HistoryDealGetTicket(i);
                                        if (ticket > 0)
                                        {
                                            type = (MtApi5.ENUM_ORDER_TYPE)apiClient.HistoryDealGetInteger(ticket, MtApi5.ENUM_DEAL_PROPERTY_INTEGER.DEAL_TYPE);
                                            long dealTime = apiClient.HistoryDealGetInteger(ticket, MtApi5.ENUM_DEAL_PROPERTY_INTEGER.DEAL_TIME);
                                            symbol = apiClient.HistoryDealGetString(ticket, MtApi5.ENUM_DEAL_PROPERTY_STRING.DEAL_SYMBOL);
                                            comment = apiClient.HistoryDealGetString(ticket, MtApi5.ENUM_DEAL_PROPERTY_STRING.DEAL_COMMENT);
                                            profit = apiClient.HistoryDealGetDouble(ticket, MtApi5.ENUM_DEAL_PROPERTY_DOUBLE.DEAL_PROFIT);
                                            closeTime = dealTime == 0 ? DateTime.Now : UnixTimeStampToDateTime((int)dealTime);
                                            timestamp = (long)ticket;
                                            if (profit != 0.0)
                                                break;
                                        }
                                    }
                                    return new MetatraderOrder(symbol,
                                                               0,
                                                               DateTime.Now,
                                                               type,
                                                               profit,
                                                               comment,
                                                               timestamp,
                                                               closeTime,
                                                               0,
                                                               0,
                                                               0,
                                                               DateTime.Now,
                                                               true);
                                }
                            }
                            break;
                        }
                }
                // Reached when no source produced an order, which includes the case where
                // apiClient is null.
                return null;
            }
            catch (Exception ex)
            {
                // Logs the full exception text including its stack trace, whereas GetBrokerCompany
                // logs only the message.
                OnLog?.Invoke(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Sums open positions and pending orders as reported by the terminal. By-position indices
        /// in GetOrder run below this total, with pending orders first.
        /// </summary>
        public int GetOrdersCount(MtApi.OrderSelectSource orderSelectSource)
        {
            return apiClient.PositionsTotal() + apiClient.OrdersTotal();
        }

        /// <summary>
        /// For MODE_PROFITCALCMODE, MarketInfo returns the integer SYMBOL_TRADE_CALC_MODE as a
        /// double. The cast back to int recovers that value, or gives 0 for a disabled pair.
        /// </summary>
        public int GetProfitCalculationMode(string symbol) => (int)MarketInfo(symbol, MtApi.MarketInfoModeType.MODE_PROFITCALCMODE);

        /// <summary>
        /// Names the calculation mode by its ENUM_SYMBOL_CALC_MODE member. A value with no matching
        /// member comes out as its number in text.
        /// </summary>
        public string GetProfitCalculationModeString(string symbol) => ((MtApi5.ENUM_SYMBOL_CALC_MODE)GetProfitCalculationMode(symbol)).ToString();

        /// <summary>
        /// Same ticket path as GetHistoricOrder: pending orders first, then positions, then
        /// position history.
        /// </summary>
        public IMetatraderOrder? GetRunningOrder(long orderNumber) => GetOrder(orderNumber, MtApi.OrderSelectMode.SELECT_BY_TICKET, MtApi.OrderSelectSource.MODE_TRADES);

        /// <summary>
        /// Like the lot getters, this returns 0 for a symbol whose trade mode is 0 unless
        /// MarketInfo is told to ignore that.
        /// </summary>
        public double GetTickSize(string symbol) => MarketInfo(symbol, MtApi.MarketInfoModeType.MODE_TICKSIZE);

        public double GetTickValue(string symbol, bool isBuy) => MarketInfo(symbol, MtApi.MarketInfoModeType.MODE_TICKVALUE);

        /// <summary>
        /// Account deposit currency as reported by the terminal.
        /// </summary>
        public string GetWalletSymbol() => apiClient.AccountInfoString(MtApi5.ENUM_ACCOUNT_INFO_STRING.ACCOUNT_CURRENCY);

        /// <summary>
        /// Reads the wrapped client's current connection state, not WasConnected, so it reports the
        /// present state and not whether a session existed earlier.
        /// </summary>
        public bool IsConnected() => apiClient.ConnectionState == MtApi5.Mt5ConnectionState.Connected;

        /// <summary>
        /// An account with ACCOUNT_TRADE_ALLOWED equal to 0 is reported as investor access.
        /// </summary>
        public bool IsInvestor() => apiClient.AccountInfoInteger(MtApi5.ENUM_ACCOUNT_INFO_INTEGER.ACCOUNT_TRADE_ALLOWED) == 0;

        /// <summary>
        /// Checks the symbol of chart 0, which MQL5 treats as the current chart. When that symbol's
        /// trade mode is 0 (trading disabled) and close is true, the method closes the chart before
        /// returning true.
        /// </summary>
        public bool IsPairDisabled(bool close = true)
        {
            var symbol = apiClient.ChartSymbol(0);
            var isDisable = apiClient.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) == 0;
            if (isDisable && close)
                apiClient.ChartClose(0);
            return isDisable;
        }

        /// <summary>
        /// Same trade-mode test as above for a named symbol, without touching any chart.
        /// </summary>
        public bool IsPairDisabled(string symbol) => apiClient.SymbolInfoInteger(symbol,
                                                                           MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) == 0;

        /// <summary>
        /// Returns the bid or ask chosen by GetMarketInfoModeType, or 0 when the symbol's trade
        /// mode is 0 and ignoreDisabledPair is false. A symbol not selected in Market Watch is
        /// selected first, and the calling thread then blocks for 200 ms before the price is read.
        /// </summary>
        public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true)
        {
            if (apiClient.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) != 0 || ignoreDisabledPair)
            {
                if (apiClient.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SELECT) == 0)
                {
                    SelectSymbol(symbol);
                    Task.Delay(200).Wait();
                }
                return apiClient.SymbolInfoDouble(symbol, GetMarketInfoModeType(ACTION_TYPE));
            }
            return 0;
        }

        /// <summary>
        /// Maps the MtApi mode to an MQL5 symbol double property, defaulting to the bid for modes
        /// not listed, then applies the same disabled-pair and selection rules as the other
        /// overload. MODE_PROFITCALCMODE falls into the default mapping but is read instead as the
        /// integer SYMBOL_TRADE_CALC_MODE and returned as a double.
        /// </summary>
        public double MarketInfo(string symbol, MtApi.MarketInfoModeType marketInfoModeType, bool ignoreDisabledPair = false)
        {
            MtApi5.ENUM_SYMBOL_INFO_DOUBLE InfoMode;
            switch (marketInfoModeType)
            {
                case MtApi.MarketInfoModeType.MODE_BID:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                    break;
                case MtApi.MarketInfoModeType.MODE_ASK:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;
                    break;
                case MtApi.MarketInfoModeType.MODE_TICKSIZE:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_SIZE;
                    break;
                case MtApi.MarketInfoModeType.MODE_TICKVALUE:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_VALUE;
                    break;
                case MtApi.MarketInfoModeType.MODE_MINLOT:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MIN;
                    break;
                case MtApi.MarketInfoModeType.MODE_MAXLOT:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MAX;
                    break;
                case MtApi.MarketInfoModeType.MODE_LOTSTEP:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_STEP;
                    break;
                default:
                    InfoMode = MtApi5.ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                    break;
            }

            // Trade mode 0 means trading on the symbol is disabled. Such a symbol returns 0 for
            // every mode unless ignoreDisabledPair is set, so a disabled pair reports, for
            // example, a minimum lot of 0.
            if (apiClient.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) != 0 || ignoreDisabledPair)
            {
                // The selection and the blocking 200 ms pause happen on every call for a symbol
                // that is still not selected afterwards.
                if (apiClient.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SELECT) == 0)
                {
                    SelectSymbol(symbol);
                    Task.Delay(200).Wait();
                }
                if (marketInfoModeType != MtApi.MarketInfoModeType.MODE_PROFITCALCMODE)
                {
                    return apiClient.SymbolInfoDouble(symbol, InfoMode);
                }
                else
                {
                    return apiClient.SymbolInfoInteger(symbol, MtApi5.ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_CALC_MODE);
                }
            }
            return 0;
        }

        /// <summary>
        /// Sends a TRADE_ACTION_REMOVE request for the pending order with this ticket and returns
        /// only the success flag. The trade result is discarded and nothing is logged.
        /// </summary>
        public bool OrderCancel(long orderNumber)
        {
            var mqlTradeRequest = new MtApi5.MqlTradeRequest
            {
                Action = MtApi5.ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_REMOVE,
                Order = (ulong)orderNumber
            };
            return apiClient.OrderSend(mqlTradeRequest, out MtApi5.MqlTradeResult _);
        }

        /// <summary>
        /// Closes the whole position with this ticket, passing 20 as the deviation. Returns false
        /// when there is no client.
        /// </summary>
        public bool OrderClose(long orderNumber) => apiClient?.PositionClose((ulong)orderNumber, 20) ?? false;

        /// <summary>
        /// Selecting the position first means that a ticket which is not an open position returns
        /// false without sending any close request.
        /// </summary>
        public bool OrderClosePartially(long orderNumber, double lots)
        {
            if (apiClient is null)
                return false;
            return apiClient.PositionSelectByTicket((ulong)orderNumber) ? apiClient.PositionClosePartial((ulong)orderNumber, lots, ulong.MaxValue) : false;
        }

        /// <summary>
        /// Sends a TRADE_ACTION_SLTP request that sets the new stop loss and take profit, putting
        /// the same number in both the Position and Order fields. It logs the trade result and
        /// returns the success flag, or false when there is no client.
        /// </summary>
        public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
        {
            var mqlTradeRequest = new MtApi5.MqlTradeRequest
            {
                Action = MtApi5.ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_SLTP,
                Position = (ulong)orderNumber,
                Sl = newStopLoss,
                Tp = newTp,
                Order = (ulong)orderNumber,
                Type_filling = MtApi5.ENUM_ORDER_TYPE_FILLING.ORDER_FILLING_FOK,
            };
            if (apiClient is null)
                return false;
            var isSuccess = apiClient.OrderSend(mqlTradeRequest, out MtApi5.MqlTradeResult orderSendResult);
            OnLog?.Invoke(orderSendResult.ToString());
            return isSuccess;
        }

        /// <summary>
        /// Places a trade and returns the resulting order ticket. Kinds that
        /// MetatraderHelper.IsOderAction accepts become a TRADE_ACTION_PENDING request with a
        /// specified expiry, and all other kinds open a market position through PositionOpen at
        /// itemSymbolValue. The result is logged, after which a REQUOTE comment or an order number
        /// of 0 is raised as MtExecutionException. -1 is returned only when there is no client.
        /// </summary>
        public long OrderSend(string itemSymbol,
                              ACTION_TYPE tradeOperation,
                              double itemLots,
                              double itemSymbolValue,
                              double itemStopLoss,
                              double itemTp1,
                              string comment,
                              DateTime expiration,
                              int slippage,
                              long magic = 0)
        {
            MtApi5.ENUM_ORDER_TYPE enum_ORDER_TYPE = MetaTraderManager.GetOrderTypeMQL5(tradeOperation);
            if (apiClient is not null)
            {
                MtApi5.MqlTradeResult orderSendResult = default;
                if (MetatraderHelper.IsOderAction(tradeOperation))
                {
                    // Moves the expiry onto the server clock by adding the time left until
                    // expiration, measured in UTC on this machine, to the terminal's current time.
                    // For example, with server time 10:00 and an expiration two hours from now,
                    // the request expiry is 12:00 server time whatever the local time zone.
                    DateTime dateTime = apiClient.TimeCurrent();
                    TimeSpan timeSpan = expiration.ToUniversalTime() - DateTime.UtcNow;
                    dateTime += timeSpan;
                    MtApi5.MqlTradeRequest request = new()
                    {
                        Action = MtApi5.ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_PENDING,
                        Symbol = itemSymbol,
                        Comment = comment,
                        Deviation = 20,
                        Price = itemSymbolValue,
                        Sl = itemStopLoss,
                        Tp = itemTp1,
                        Type_filling = MtApi5.ENUM_ORDER_TYPE_FILLING.ORDER_FILLING_FOK,
                        Type = enum_ORDER_TYPE,
                        Volume = itemLots,
                        Expiration = dateTime,
                        Type_time = MtApi5.ENUM_ORDER_TYPE_TIME.ORDER_TIME_SPECIFIED
                    };
                    // The success flag is not checked here. Failure is detected only through the
                    // result's Comment and Order fields below.
                    apiClient.OrderSend(request, out orderSendResult);
                }
                else
                {
                    apiClient.PositionOpen(itemSymbol, enum_ORDER_TYPE, itemLots, itemSymbolValue, itemStopLoss, itemTp1, comment, out orderSendResult);
                }
                OnLog?.Invoke(orderSendResult.ToString());
                // A requote is raised with code TradeTimeout and the message "REQUOTE", which
                // keeps it distinct from the general failure below.
                if (orderSendResult.Comment == "REQUOTE")
                {
                    throw new MtApi.MtExecutionException(MtApi.MtErrorCode.TradeTimeout, "REQUOTE");
                }
                // Order 0 means no order was created. The terminal's comment becomes the exception
                // message, with code TradeNoError.
                if (orderSendResult.Order <= 0)
                {
                    throw new MtApi.MtExecutionException(MtApi.MtErrorCode.TradeNoError, orderSendResult.Comment);
                }
                return (long)orderSendResult.Order;
            }
            return -1L;
        }

        /// <summary>
        /// Starts a new connection to a terminal on the local machine at the given port. The
        /// outcome is reported through the connection-state handler.
        /// </summary>
        public void Reconnect(string host, int port)
        {
            apiClient?.BeginConnect("127.0.0.1", port);
        }

        /// <summary>
        /// Adds the symbol to Market Watch and returns false when there is no client. Both
        /// MarketInfo overloads call this before reading from an unselected symbol.
        /// </summary>
        public bool SelectSymbol(string symbol) => apiClient?.SymbolSelect(symbol, true) ?? false;

        /// <summary>
        /// True only when connected and the terminal allows both DLL imports and live trading. Any
        /// terminal info value other than 1 counts as not allowed.
        /// </summary>
        public bool SettingsAreOK()
        {
            if (apiClient.ConnectionState != MtApi5.Mt5ConnectionState.Connected)
                return false;
            bool allowedDllImport = apiClient.TerminalInfoInteger(MtApi5.ENUM_TERMINAL_INFO_INTEGER.TERMINAL_DLLS_ALLOWED) == 1;
            bool allowedLiveTrading = apiClient.TerminalInfoInteger(MtApi5.ENUM_TERMINAL_INFO_INTEGER.TERMINAL_TRADE_ALLOWED) == 1;
            return allowedDllImport && allowedLiveTrading;
        }

        /// <summary>
        /// With force, always opens a new chart on the current timeframe. Otherwise it walks the
        /// charts from ChartFirst through ChartNext until -1 and returns the first chart whose
        /// symbol matches ignoring case. A new chart is opened only when none matches, and -1 is
        /// returned when there is no client.
        /// </summary>
        public long ShowChart(string symbol, bool force = true)
        {
            if (apiClient is null)
                return -1;
            if (force)
                return apiClient.ChartOpen(symbol, MtApi5.ENUM_TIMEFRAMES.PERIOD_CURRENT);
            var chartId = apiClient.ChartFirst();
            while (chartId != -1L)
            {
                if (apiClient.ChartSymbol(chartId).ToLower().Equals(symbol.ToLower()))
                {
                    return chartId;
                }
                chartId = apiClient.ChartNext(chartId);
            }
            return apiClient.ChartOpen(symbol, MtApi5.ENUM_TIMEFRAMES.PERIOD_CURRENT);
        }

        /// <summary>
        /// Checks against the cached list, so the first call may trigger the full symbol load.
        /// Matching is case-sensitive.
        /// </summary>
        public bool SymbolExist(string symbol) => GetAllSymbols().Contains(symbol);

        /// <summary>
        /// Uncached pass-through. With selected true, MQL5 counts only Market Watch symbols, so
        /// positions here differ from those in GetAllSymbols.
        /// </summary>
        public string? SymbolName(int pos, bool selected) => apiClient?.SymbolName(pos, selected);

        /// <summary>
        /// Returns 0 when there is no client. It pairs with SymbolName for index ranges using the
        /// same selected flag.
        /// </summary>
        public int SymbolsTotal(bool selected) => apiClient?.SymbolsTotal(selected) ?? 0;

        /// <summary>
        /// Broker company name from the account, or null when there is no client.
        /// </summary>
        public string AccountCompanyName() => apiClient?.AccountInfoString(MtApi5.ENUM_ACCOUNT_INFO_STRING.ACCOUNT_COMPANY);

        public Task<PriceBarData[]> DownloadPriceHistoryAsync(string symbol, DateTime from, DateTime to, int timeframeMinutes = 1)
        {
            return Task.FromResult(Array.Empty<PriceBarData>());
        }

        public DateTime GetServerTime()
        {
            return DateTime.MinValue;
        }
    }
}
