using MetatraderApi.Model;
using MtApi;
using OpenAPI.Net.Auth;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MetatraderApi.Client.Legacy
{
    /// <summary>
    /// Wraps an MtApiClient and maps its connection states, orders and market data onto
    /// IMetaTraderClient. Most members return 0, -1, false or an empty string when there is no
    /// client.
    /// </summary>
    public class Metatrader4Client : IMetaTraderClient
    {
        private readonly MtApiClient client;
        private Action<MetatraderConnectionState> _connectionStateChanged;
        private Action<string> _onLog;
        private bool wasConnected;
        private readonly List<string> symbols = new List<string>();
        /// <summary>
        /// Lock object for the symbol cache.
        /// </summary>
        private object _getAllOpenedOrders = new object();

        /// <summary>
        /// This constructor does not subscribe to ConnectionStateChanged. State events,
        /// WasConnected and the clearing of the symbol cache then do not happen for this instance.
        /// </summary>
        public Metatrader4Client(MtApiClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// Showing a chart of Symbol.
        /// </summary>
        /// <param name="symbol">The symbol that needs to open a chart </param>
        /// <param name="force">If true the function looks for all the charts across the terminal and only opens one if there was not one already shown. </param>
        /// <returns></returns>
        public long ShowChart(string symbol, bool force = true)
        {
            // -1 is returned with no client, the same value ChartFirst and ChartNext use for "no
            // chart".
            if (client == null)
                return -1;

            // Without force a new chart is always opened, even if one already shows the symbol.
            if (force == false)
                return client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_CURRENT);

            var chart = client.ChartFirst();
            while (chart != -1)
            {
                // Symbols are compared without regard to case. The walk ends when ChartNext
                // returns -1.
                if (client.ChartSymbol(chart).ToLower().Equals(symbol.ToLower()))
                    return chart;
                chart = client.ChartNext(chart);
            }

            return client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_CURRENT);
        }

        public Metatrader4Client()
        {
            client = new MtApiClient();
            // Removing before adding keeps the handler from being attached twice.
            client.ConnectionStateChanged -= Client_ConnectionStateChanged;
            client.ConnectionStateChanged += Client_ConnectionStateChanged;
        }
           

        /// <summary>
        /// Checks if Settings in Metatrader Terminal are activated
        /// </summary>
        /// <returns></returns>
        public bool SettingsAreOK()
        {
            if(client.IsDllsAllowed())
            {
                if(client.IsExpertEnabled())
                {
                    return client.IsTradeAllowed();
                }
            }
            return false;
        }

        public event Action<MetatraderConnectionState> ConnectionStateChanged
        {
            add
            {
                Action<MetatraderConnectionState> action;
                Action<MetatraderConnectionState> connectionStateChanged = _connectionStateChanged;
                // Lock-free add: the new delegate is stored only if the field still holds the
                // delegate read at the start of this pass. If another thread swapped it in
                // between, the loop retries with the newer value, so no subscriber is lost.
                do
                {
                    action = connectionStateChanged;
                    Action<MetatraderConnectionState> value2 = (Action<MetatraderConnectionState>)Delegate.Combine(action, value);
                    connectionStateChanged = System.Threading.Interlocked.CompareExchange(ref _connectionStateChanged, value2, action);
                }
                while ((object)connectionStateChanged != action);
            }
            remove
            {
                Action<MetatraderConnectionState> action;
                Action<MetatraderConnectionState> connectionStateChanged = _connectionStateChanged;
                // Same retry pattern as add. Removing a handler that was never added leaves the
                // list unchanged.
                do
                {
                    action = connectionStateChanged;
                    Action<MetatraderConnectionState> value2 = (Action<MetatraderConnectionState>)Delegate.Remove(action, value);
                    connectionStateChanged = System.Threading.Interlocked.CompareExchange(ref _connectionStateChanged, value2, action);
                }
                while ((object)connectionStateChanged != action);
            }
        }

        public event Action<string> OnLog
        {
            add
            {
                Action<string> action;
                Action<string> onLog = _onLog;
                // Same compare-exchange retry as ConnectionStateChanged, applied to the log
                // delegate.
                do
                {
                    action = onLog;
                    Action<string> value2 = (Action<string>)Delegate.Combine(action, value);
                    onLog = System.Threading.Interlocked.CompareExchange(ref _onLog, value2, action);
                }
                while ((object)onLog != action);
            }
            remove
            {
                Action<string> action;
                Action<string> onLog = _onLog;
                // Retries until the removal lands on the current delegate list.
                do
                {
                    action = onLog;
                    Action<string> value2 = (Action<string>)Delegate.Remove(action, value);
                    onLog = System.Threading.Interlocked.CompareExchange(ref _onLog, value2, action);
                }
                while ((object)onLog != action);
            }
        }

        public bool WasConnected { get => wasConnected; private set => wasConnected = value; }

        /// <summary>
        /// Returns account balance value of the current trading account.
        /// </summary>
        /// <returns></returns>
        public double AccountBalance()
        {
            if (client == null) return 0;
            return client.AccountBalance();
        }

        /// <summary>
        /// Returns account equity value of the current trading account.
        /// </summary>
        /// <returns></returns>
        public double AccountEquity()
        {
            if (client == null) return 0;
            return client.AccountEquity();
        }

        /// <summary>
        /// Gets the digit count of a symbol
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public double GetDigitCount(string symbol)
        {
            if (client == null) return 0;
            return client.MarketInfo(symbol, MarketInfoModeType.MODE_DIGITS);

        }

        public IMetatraderOrder GetHistoricOrder(long orderNumber)
        {
            return new MetatraderOrder( client.GetOrder((int)orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_HISTORY) , true);
        }

        /// <summary>
        /// Get Step of Lotsize
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public double GetLotStep(string symbol)
        {
            // Returns 0 when the symbol is disabled.
            return MarketInfo(symbol, MarketInfoModeType.MODE_LOTSTEP , true);
        }

        /// <summary>
        /// Gets maximum Lotsize
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public double GetMaximumLot(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_MAXLOT, true);
        }

        /// <summary>
        /// Gets minimum Lotsize
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public double GetMinLot(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_MINLOT  , true);

        }

        /// <summary>
        /// Returns the number of opened orders.
        /// </summary>
        /// <returns></returns>
        public int GetOpenOrdersCount()
        {
            int totalOrders = client.GetOrders(OrderSelectSource.MODE_TRADES).Count;
            return totalOrders;
        }

        /// <summary>
        /// Retrieving Profit Calculation Modes of a Symbol
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public int GetProfitCalculationMode(string symbol)
        {
            // Returns 0 for a disabled symbol because ignoreDisabledPair is true.
            return (int)MarketInfo(symbol, MarketInfoModeType.MODE_PROFITCALCMODE , true, true);
        }

        /// <summary>
        /// Retrieving Profit Calculation Modes of a Symbol
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public string GetProfitCalculationModeString(string symbol)
        {
            // The numeric mode is cast to ProfitMode only to get its enum name.
            return ((TradingAPI.MT4Server.ProfitMode)MarketInfo(symbol, MarketInfoModeType.MODE_PROFITCALCMODE,true,true)).ToString();
        }

        public IMetatraderOrder GetRunningOrder(long orderNumber)
        {
            try
            {
                return new MetatraderOrder(client.GetOrder((int)orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_TRADES) , false);
            }
            catch
            {
                // Any failure in the open-trades lookup retries in history. The true flag marks
                // the order as closed.
                return new MetatraderOrder(client.GetOrder((int)orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_HISTORY) , true);
            }
        }

        /// <summary>
        /// Gets the Tick Size
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public double GetTickSize(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_TICKSIZE   , true);
        }

        /// <summary>
        /// Gets the Tick Value
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="isBuy"></param>
        /// <returns></returns>
        public double GetTickValue(string symbol, bool isBuy)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_TICKVALUE, true, true);
        }

        /// <summary>
        /// Returns the name computer's server, the connection is established (empty string in the absence of connection).
        /// </summary>
        /// <returns></returns>
        public string AccountServer()
        {
            return client?.AccountServer() ?? string.Empty;
        }

        /// <summary>
        /// Begins connection to server using login, server and password.
        /// </summary>
        /// <param name="server">Address of your server</param>
        /// <param name="username">Login of your account</param>
        /// <param name="password">Password of your account</param>
        /// <param name="errorMessage"></param>
        /// <param name="port">The port of your server (443 default port)</param>
        /// <param name="token">Spotware token for spotware connection type.</param>
        public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443, Token token = null)
        {
            errorMessage = string.Empty;
            if (client == null) return;
            client.BeginConnect(server, port);
        }

        /// <summary>
        /// Begins disconnection from server.
        /// </summary>
        public void DisconnectClient()
        {
            // WasConnected is reset before the call, so it stays false even when BeginDisconnect
            // throws. That exception is swallowed.
            WasConnected = false;

            try
            {
                client.BeginDisconnect();
            }
            catch { }   
        }

        /// <summary>
        /// Returns true if connected acccount is Investor
        /// </summary>
        /// <returns></returns>
        public bool IsInvestor()
        {
            return client.AccountInfoInteger(EnumAccountInfoInteger.ACCOUNT_TRADE_ALLOWED) == 0;
        }

        /// <summary>
        /// Performs lookup for specified symbol for executed symbols for account.
        /// </summary>
        /// <param name="symbol">Name of server symbol to lookup in list of acceptable</param>
        /// <returns></returns>
        public bool SymbolExist(string symbol)
        {
            // The check uses the cached symbol list and is case-sensitive.
            return GetAllSymbols().Contains(symbol);
        }

        public void Reconnect(string host, int port)
        {
            if (client == null) return;
            client.BeginConnect(host, port);
        }

        private string GetError(int errorCode)
        {
            return client?.ErrorDescription(errorCode) ?? string.Empty;
        }

        public string GetLastError()
        {
            // With a null client GetError also returns an empty string, so the result is empty.
            if (client == null) return GetError(1);
            return GetError(client.GetLastError());
        }

        public IMetatraderOrder GetOrder(long orderNumber, OrderSelectMode selectMode, OrderSelectSource selectSource)
        {
            try
            {
                if (!client.OrderSelect((int)orderNumber, selectMode, selectSource))
                {
                    _onLog?.Invoke("OrderSelect has been failed.");
                    // Only last error 51 returns null. Any other OrderSelect failure still falls
                    // through to GetOrder.
                    if (client.GetLastError() == 51)
                    {
                        _onLog?.Invoke("Unknown symbol.");
                        return null;
                    }
                }
                return new MetatraderOrder(client?.GetOrder((int)orderNumber, selectMode, selectSource)  , true);
            }
            catch (Exception ex)
            {
                if (ex is MtExecutionException err)
                {
                    // Error code -1 yields an empty order marked false instead of throwing.
                    if ((int)err.ErrorCode == -1)
                    {
                        _onLog?.Invoke("Order was not found.");
                        return new MetatraderOrder(false);
                    }
                }

                try
                {
                    _onLog?.Invoke("Order was not found.");
                    _onLog?.Invoke(ex.ToString());

                    // The fallback scans every order from the source for a matching ticket. With
                    // no match, FirstOrDefault gives null to MetatraderOrder.
                    var orders = client?.GetOrders(selectSource) ?? new List<MtOrder>();
                    return new MetatraderOrder(orders.FirstOrDefault(a => a.Ticket == orderNumber), true);
                }
                catch (MtExecutionException eex)
                {
                    if((int)eex.ErrorCode == -1)
                    {
                        _onLog?.Invoke("Order was not found.");
                        return new MetatraderOrder(false);
                    }
                    // Any error other than -1 in the fallback is logged and rethrown.
                    _onLog?.Invoke("Native error message.");
                    throw;
                }
            }
        }

        public int GetOrdersCount(OrderSelectSource orderSelectSource)
        {
            return client?.GetOrders(orderSelectSource).Count ?? 0;
        }

        public bool IsPairDisabled(bool close = true)
        {
            string symbol = client?.ChartSymbol(0) ?? null;
            // With a null client the comparison is null == 0, which is false, so the pair counts
            // as enabled and no chart is closed.
            bool isDisabled = client?.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_SELECT) == 0;
            if (isDisabled && close)
            {
                // Chart id 0 is the same chart whose symbol was read above.
                client.ChartClose(0);
            }
            return isDisabled;
        }

        public bool ClientIsNull()
        {
            return client == null;
        }

        public bool IsConnected()
        {
            return client.ConnectionState == MtConnectionState.Connected;
        }

        public bool IsPairDisabled(string symbol)
        {
            return client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_SELECT) == 0;
        }

        public double MarketInfo(string symbol, MarketInfoModeType marketInfoModeType, bool ignoreDisabledPair = false, bool wait = true)
        {
            // A disabled symbol returns 0 only when ignoreDisabledPair is set. Otherwise the
            // lookup continues and the symbol may be selected below.
            if (client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_SELECT) == 0)
            {
                //disabled
                if (ignoreDisabledPair) return 0;
            }

            // A start time of 0 triggers a selection of the symbol, then a 10 ms pause before the
            // value is read.
            if (client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_START_TIME) == 0)
            {
                SelectSymbol(symbol);
                Task.Delay(10).Wait();
            }

            return client?.MarketInfo(symbol, marketInfoModeType) ?? 0;
        }

        public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true)
        {
            if (client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_SELECT) == 0)
            {
                //diabled
                if (ignoreDisabledPair) return 0;
            }

            // Same select-and-pause step as the MarketInfoModeType overload.
            if (client.SymbolInfoInteger(symbol, EnumSymbolInfoInteger.SYMBOL_START_TIME) == 0)
            {
                SelectSymbol(symbol);
                Task.Delay(10).Wait();
            }

            // The action type is mapped to a MarketInfoModeType before the lookup.
            return client?.MarketInfo(symbol, MetaTraderManager.GetMarketInfoModeType(ACTION_TYPE)) ?? 0;
        }

        public bool OrderClose(long orderNumber)
        {
            if (client == null) return false;
            // Closes the full order with slippage 0.
            return client?.OrderClose((int)orderNumber, 0) ?? false;
        }

        public bool OrderClosePartially(long orderNumber, double lots)
        {
            if (client == null) return false;
            // Closes only the given lots with slippage 0.
            return client.OrderClose((int)orderNumber, lots, 0);
        }

        public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
        {
            if (client == null) return false;
            return client.OrderModify((int)orderNumber, newPrice, newStopLoss, newTp, newExpiration);
        }

        /// <summary>
        /// This function (C++ function) is used for opening a position or placing pending order
        /// </summary>
        /// <param name="itemSymbol">Symbol for trading.</param>
        /// <param name="tradeOperation">Operation type. It can be any of the Trade operation enumeration (ENUM_TRADE_OPERATION) values.</param>
        /// <param name="itemLots">Number of lots.</param>
        /// <param name="itemSymbolValue">Preferred price of the trade.</param>
        /// <param name="itemStopLoss">Stop Loss level of the trade.</param>
        /// <param name="comment"></param>
        /// <param name="expiration">Pending order expiration time</param>
        /// <param name="slippage"></param>
        /// <param name="magic">Order magic number. May be used as user defined ID.</param>
        /// <param name="itemTp1">Take Profit level</param>
        /// <returns></returns>
        public long OrderSend(string itemSymbol, ACTION_TYPE tradeOperation, double itemLots, double itemSymbolValue, double itemStopLoss, double itemTp1, string comment, DateTime expiration , int slippage , long magic = 0)
        {
            // A null comment becomes an empty string, so OrderSend never receives null.
            if (string.IsNullOrEmpty(comment))
            {
                comment = string.Empty;
            }

            // Market actions (not IsOderAction) take the immediate-execution path. Pending actions
            // take the pending path with expiration and magic.
            if (!MetatraderHelper.IsOderAction(tradeOperation))
            {
                if (client == null) return -1;
                // For market orders the price comes from MarketInfo for the action type, not from
                // itemSymbolValue.
                return client.OrderSend(itemSymbol, MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, MarketInfo(itemSymbol, tradeOperation), slippage, itemStopLoss, itemTp1, comment, (int)magic);
            }
            else
            {
                long ticket;
                try
                {
                    // The expiration is turned into an offset from the local UTC clock and applied
                    // to the terminal's server time. The order then expires after the same span on
                    // the server clock. For example, an expiration 30 minutes from now becomes
                    // TimeCurrent() + 30 minutes.
                    var timeOffset = expiration.ToUniversalTime() - System.DateTime.UtcNow;
                    var time = client.TimeCurrent();
                    time = time + timeOffset;
                    ticket = client?.OrderSend(itemSymbol, MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, itemSymbolValue, 0, itemStopLoss, itemTp1, comment, (int)magic, time) ?? -1;
                }
                catch (MtExecutionException err)
                {
                    if ((int)err.ErrorCode == (int)MtTradeError.ERR_INVALID_EXPIRATION)
                    {
                        // The retry passes no expiration, so the resent order carries symbol,
                        // type, lots, price, stops, comment and magic.
                        _onLog?.Invoke(err.Message + " Sending order without expiration");
                        ticket = client?.OrderSend(itemSymbol, MetaTraderManager.GetTradeOperation(tradeOperation), itemLots, itemSymbolValue, 0, itemStopLoss, itemTp1, comment, (int)magic) ?? -1;
                    }
                    else
                        throw;
                }
                return ticket;
            }
        }

        /// <summary>
        /// On connection state Changed
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Client_ConnectionStateChanged(object sender, MtConnectionEventArgs e)
        {
            _onLog?.Invoke(e?.Status.ToString());
            _onLog?.Invoke(e.ConnectionMessage);
            
            // A terminal-side Disconnected is reported as WrongSettings, while Failed and unknown
            // states are reported as Disconnected.
            var _connectionState = e.Status switch
            {
                MtConnectionState.Failed => MetatraderConnectionState.Disconnected,
                MtConnectionState.Connected => MetatraderConnectionState.Connected,
                MtConnectionState.Connecting => MetatraderConnectionState.Connecting,
                MtConnectionState.Disconnected => MetatraderConnectionState.WrongSettings,
                _ => MetatraderConnectionState.Disconnected,
            };

            // Both disconnect states drop the cached symbols so the list is reloaded after the
            // next connection.
            if(_connectionState == MetatraderConnectionState.Disconnected || _connectionState == MetatraderConnectionState.WrongSettings)
            {
                symbols.Clear();
            }

            // WasConnected is set only here and cleared only in DisconnectClient.
            if (_connectionState == MetatraderConnectionState.Connected)
                WasConnected = true;


            _connectionStateChanged?.Invoke(_connectionState);
        }


        /// <summary>
        /// Reterives all available trading sessions.
        /// 
        /// </summary>
        /// <param name="search">Name of target trading platform.</param>
        /// <returns></returns>
        public BrokerCompanyWrap[] GetBrokerCompany(string search)
        {
            try
            {
                // A failed search is logged and returns null. A null wrap result also returns
                // null.
                var resut = BrokerCompanyWrapResult.FromBrokerCompany(TradingAPI.MT4Server.Broker.Search(search));
                return resut?.Result;
            }
            catch (Exception ex)
            {
                _onLog?.Invoke(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Gets broker spread
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public double GetBrokerSpread(string symbol)
        {
            var spread = client.MarketInfo(symbol, MarketInfoModeType.MODE_SPREAD);
            var tickSize = client.MarketInfo(symbol, MarketInfoModeType.MODE_POINT);
            // The spread in points multiplied by the point size gives a price distance. For
            // example, 15 points × 0.00001 = 0.00015.
            return spread * tickSize; //point size
        }

        /// <summary>
        /// Return deposit currency.
        /// </summary>
        /// <returns></returns>
        public string GetWalletSymbol()
        {
            return client.AccountCurrency();
        }

        /// <summary>
        /// Return Trading account number.
        /// </summary>
        /// <returns></returns>
        public string GetAccountNumber()
        {
            return client?.AccountNumber().ToString() ?? string.Empty;
        }

        /// <summary>
        /// Gets all trading symbols (Pairs)
        /// </summary>
        /// <returns></returns>
        public string[] GetAllSymbols()
        {
            // Filling and copying the symbol cache both happen under this lock. The cache is
            // filled only while empty, so after the connection handler clears it, the next call
            // reloads it from the terminal.
            lock (_getAllOpenedOrders)
            {
                if (symbols.Count == 0)
                {
                    // Passing true counts and names only symbols selected in Market Watch, so the
                    // cache holds that subset.
                    int n = client.SymbolsTotal(true);

                    for (int i = 0; i < n; i++)
                    {
                        symbols.Add(client.SymbolName(i, true));
                    }
                }
                // The cache is returned as a copy, so callers cannot change it.
                return symbols.ToArray();
            }
        }

        /// <summary>
        /// Return all opened orders on trading account
        /// </summary>
        /// <returns></returns>
        public IMetatraderOrder[] GetAllOpenedOrders()
        {
            List<IMetatraderOrder> result = new List<IMetatraderOrder>();

            foreach(var order in client.GetOrders(OrderSelectSource.MODE_TRADES))
            {
                result.Add(new MetatraderOrder(order, false));
            }
            
            return result.ToArray();
        }

        /// <summary>
        /// Gets Contract size
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public double GetContractSize(string symbol)
        {
            try
            {
                // Any exception from the terminal yields 0.
                return (client?.SymbolInfoDouble(symbol, EnumSymbolInfoDouble.SYMBOL_TRADE_CONTRACT_SIZE) ?? 0);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public bool OrderCancel(long orderNumber)
        {
            if (client == null) return false;
            return client.OrderDelete((int)orderNumber);
        }

        /// <summary>
        /// Enable a pair for trading
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public bool SelectSymbol(string symbol)
        {
            if (client == null) return false;
            return client.SymbolSelect(symbol, true);
        }

        /// <summary>
        /// Gets connected user's companyname
        /// </summary>
        /// <returns></returns>
        public string AccountCompanyName()
        {
            return client?.AccountCompany();
        }

        /// <summary>
        /// Download M1 price history for a symbol.
        /// MT4 API does not provide price history downloading.
        /// </summary>
        public Task<PriceBarData[]> DownloadPriceHistoryAsync(string symbol, DateTime from, DateTime to, int timeframeMinutes = 1)
        {
            // MT4 API does not support price history downloading
            return Task.FromResult(Array.Empty<PriceBarData>());
        }

        /// <summary>
        /// Gets the trade server's current time.
        /// MT4 does not provide a direct server time API; returns DateTime.MinValue.
        /// </summary>
        public DateTime GetServerTime()
        {
            // DateTime.MinValue signals that no server time is available.
            return DateTime.MinValue;
        }
    }
}
