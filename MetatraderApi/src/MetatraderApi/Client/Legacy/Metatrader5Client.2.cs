/*
 * Wraps an MtApi5Client connection to a MetaTrader 5 terminal behind IMetaTraderClient, turning
 * account, symbol, chart and trade calls into terminal queries and MqlTradeRequest submissions.
 * Connection events from the wrapped client flow through _client_ConnectionStateChanged, which
 * maps them to MetatraderConnectionState, sets WasConnected and clears the cached symbol list.
 * GetAllSymbols fills that list once under a lock, and SymbolExist reads it. The MarketInfo
 * overloads handle price and volume reads: they return -1 for symbols whose trade mode is
 * disabled, and they select unselected symbols before reading. OrderSend logs each trade result
 * and throws MtExecutionException when the terminal gives back no order ticket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MtApi;
using MtApi5;
using MetatraderApi.Model;

namespace MetatraderApi.Client.Legacy
{
    public partial class Metatrader5Client : IMetaTraderClient
    {
        /// <summary>
        /// Holds symbol names filled lazily by GetAllSymbols and emptied on Disconnecting. It is
        /// read and written only while holding _isAllSymbolsGetLocker.
        /// </summary>
        readonly List<string> _allSymbols = new List<string>();

        readonly MtApi5Client _client;

        public event Action<MetatraderConnectionState> ConnectionStateChanged;
        public event Action<string> OnLog;

        /// <summary>
        /// Serializes the fill in GetAllSymbols against the clear in the connection handler, so a
        /// reader never sees a half-filled or half-cleared list.
        /// </summary>
        readonly object _isAllSymbolsGetLocker = new object();

        public bool WasConnected { get; private set; } = false;

        /// <summary>
        /// Subscribes to the given client's connection events, so state changes are reported and
        /// the symbol cache is reset from the first event on.
        /// </summary>
        public Metatrader5Client(MtApi5Client client)
        {
            _client = client;
            _client.ConnectionStateChanged += _client_ConnectionStateChanged;
        }

        /// <summary>
        /// Creates its own MtApi5Client and subscribes to it the same way as the other constructor.
        /// </summary>
        public Metatrader5Client()
        {
            _client = new MtApi5Client();
            _client.ConnectionStateChanged += _client_ConnectionStateChanged;
        }

        /// <summary>
        /// Sell-side actions read the bid and buy-side actions read the ask, including the limit
        /// and stop variants. Any action not listed falls back to the bid.
        /// </summary>
        public static ENUM_SYMBOL_INFO_DOUBLE GetMarketInfoModeType(ACTION_TYPE actionType)
        {
            switch (actionType)
            {
                case ACTION_TYPE.SELL:
                    return ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                case ACTION_TYPE.BUY:
                    return ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;
                case ACTION_TYPE.SELL_LIMIT:
                    return ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                case ACTION_TYPE.BUY_LIMIT:
                    return ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;
                case ACTION_TYPE.BUY_STOP:
                    return ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;
                case ACTION_TYPE.SELL_STOP:
                    return ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
            }

            return ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
        }
        /// <summary>
        /// Takes seconds since the Unix epoch. The returned DateTime carries UTC clock time but has
        /// DateTimeKind.Unspecified, so calling ToLocalTime on it treats it as local time.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(int unixTimeStamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTimeStamp).DateTime;
        }

        /// <summary>
        /// Returns 0.0 instead of throwing when no client is present; AccountEquity below follows
        /// the same pattern.
        /// </summary>
        public double AccountBalance()
        {
            return _client?.AccountInfoDouble(ENUM_ACCOUNT_INFO_DOUBLE.ACCOUNT_BALANCE) ?? 0.0;
        }

        public double AccountEquity()
        {
            return _client?.AccountInfoDouble(ENUM_ACCOUNT_INFO_DOUBLE.ACCOUNT_EQUITY) ?? 0.0;
        }

        public string AccountServer()
        {
            return _client?.AccountInfoString(ENUM_ACCOUNT_INFO_STRING.ACCOUNT_SERVER);
        }

        /// <summary>
        /// Only the port is used: the connection target is always the local host, and errorMessage
        /// is always empty. The connection is asynchronous, and its outcome arrives through
        /// ConnectionStateChanged.
        /// </summary>
        public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443)
        {
            errorMessage = string.Empty;
            if (_client == null) return;
            _client.BeginConnect("127.0.0.1", port);
        }

        public bool ClientIsNull()
        {
            return this._client == null;
        }

        /// <summary>
        /// WasConnected is reset before the disconnect call. Any exception from BeginDisconnect is
        /// swallowed, including the one raised when _client is null.
        /// </summary>
        public void DisconnectClient()
        {
            this.WasConnected = false;
            try
            {
                _client.BeginDisconnect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The login number is returned as text, or as an empty string when no client is present.
        /// </summary>
        public string GetAccountNumber()
        {
            return _client?.AccountInfoInteger(ENUM_ACCOUNT_INFO_INTEGER.ACCOUNT_LOGIN).ToString() ?? string.Empty;

        }

        /// <summary>
        /// The count is read again on each pass of the loop, and each entry is fetched by its
        /// position among open trades.
        /// </summary>
        public IMetatraderOrder[] GetAllOpenedOrders()
        {
            List<IMetatraderOrder> positions = new List<IMetatraderOrder>();

            for (var i = 0; i < GetOpenOrdersCount(); i++)
            {
                positions.Add(GetOrder(i, OrderSelectMode.SELECT_BY_POS, OrderSelectSource.MODE_TRADES));
            }

            return positions.ToArray();
        }

        /// <summary>
        /// The first call to find the cache empty fills it from every symbol the terminal knows,
        /// because selected is false and the list is not limited to Market Watch. Later calls
        /// return a copy of the cache. If the terminal reports zero symbols, the cache stays empty
        /// and every call queries it again.
        /// </summary>
        public string[] GetAllSymbols()
        {
            lock (_isAllSymbolsGetLocker)
            {
                var isAllSymbolsOp = _allSymbols.Count == 0;

                if (!isAllSymbolsOp) 
                {
                    return _allSymbols.ToArray();
                }

                int stidx = 0, totalSymbols = _client.SymbolsTotal(false);
                while (stidx < totalSymbols)
                {
                    _allSymbols.Add(_client.SymbolName(stidx++, false));
                }
                return _allSymbols.ToArray();
            } 
        }

        /// <summary>
        /// Failures from the broker search are passed to OnLog as the exception message and
        /// reported as null, so callers must handle a null array.
        /// </summary>
        public BrokerCompanyWrap[] GetBrokerCompany(string search)
        {
            try
            {
                var brokerCompanyWrapResult = BrokerCompanyWrapResult.FromBrokerCompany(mtapi.mt5.Broker.Search(search));
                return brokerCompanyWrapResult?.Result;
            }
            catch(Exception ex)
            {
                OnLog?.Invoke(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The result is the spread in points times the point size. For example, a spread of 15
        /// points with a point of 0.00001 gives 0.00015. Without a client the point is 0.0, so the
        /// product is zero.
        /// </summary>
        public double GetBrokerSpread(string symbol)
        {
            var divider = _client?.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SPREAD) ?? -1;
            var spread = _client?.SymbolInfoDouble(symbol, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_POINT) ?? 0.0;


            return divider * spread;
        }

        public double GetContractSize(string symbol)
        {
            try
            {
                return _client?.SymbolInfoDouble(symbol, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_CONTRACT_SIZE) ?? 0.0;
            }
            catch
            {
                return 0.0;

            }
        }

        /// <summary>
        /// Returns -1 when no client is present.
        /// </summary>
        public double GetDigitCount(string symbol)
        {
            return _client?.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_DIGITS) ?? -1;
        }

        public IMetatraderOrder GetHistoricOrder(long orderNumber)
        {
            return GetOrder(orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_HISTORY);
        }

        /// <summary>
        /// The error code is followed by a newline, and "0" is used when no client is present.
        /// </summary>
        public string GetLastError()
        {
            var err = _client?.GetLastError() ?? 0;

            return $"{err.ToString()}{Environment.NewLine}";
        }

        public double GetLotStep(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_LOTSTEP);
        }

        public double GetMaximumLot(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_MAXLOT);
        }

        public double GetMinLot(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_MINLOT);
        }

        public int GetOpenOrdersCount()
        {
            return GetOrdersCount(OrderSelectSource.MODE_TRADES);
        }

        /// <summary>
        /// The result is pending orders plus open positions. For example, 2 orders and 3 positions
        /// give 5, whatever the orderSelectSource argument is.
        /// </summary>
        public int GetOrdersCount(OrderSelectSource orderSelectSource)
        {
            var ordersCount = _client.OrdersTotal();
            var positionsCount = _client.PositionsTotal();
            _client.HistoryOrdersTotal();

            return positionsCount + ordersCount;
        }

        public int GetProfitCalculationMode(string symbol)
        {
            return (int)MarketInfo(symbol, MarketInfoModeType.MODE_PROFIT_CALCULATION_MODE);
        }

        /// <summary>
        /// MarketInfo returns -1 for a disabled symbol. Casting -1 to the enum and calling ToString
        /// gives the text "-1" rather than a mode name.
        /// </summary>
        public string GetProfitCalculationModeString(string symbol)
        {
            var type = (ENUM_SYMBOL_CALC_MODE)MarketInfo(symbol, MarketInfoModeType.MODE_PROFIT_CALCULATION_MODE);

            return type.ToString();
        }

        public IMetatraderOrder GetRunningOrder(long orderNumber)
        {
            return GetOrder(orderNumber, OrderSelectMode.SELECT_BY_TICKET, OrderSelectSource.MODE_TRADES);
        }

        public double GetTickSize(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_TICKSIZE);
        }

        public double GetTickValue(string symbol)
        {
            return MarketInfo(symbol, MarketInfoModeType.MODE_TICKVALUE);
        }

        public string GetWalletSymbol()
        {
            return _client.AccountInfoString(ENUM_ACCOUNT_INFO_STRING.ACCOUNT_CURRENCY);
        }

        public bool IsConnected()
        {
            return _client.ConnectionState == Mt5ConnectionState.Connected;
        }

        public bool IsInvestor()
        {
            // A login without trade permission is treated as an investor, read only, login.
            return _client.AccountInfoInteger(ENUM_ACCOUNT_INFO_INTEGER.ACCOUNT_TRADE_ALLOWED) == 0;
        }

        /// <summary>
        /// Checks the symbol of chart 0. A trade mode of 0 means trading is disabled for it, and in
        /// that case chart 0 is also closed when close is true.
        /// </summary>
        public bool IsPairDisabled(bool close = true)
        {
            var symbol = _client.ChartSymbol(0);

            var isPairDisabled = _client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) == 0;

            if (close && isPairDisabled)
            {
                _client.ChartClose(0);
            }

            return isPairDisabled;
        }

        public bool IsPairDisabled(string symbol)
        {
            return _client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) == 0;
        }

        /// <summary>
        /// The symbol's trade mode must be nonzero unless ignoreDisabledPair is set; otherwise the
        /// method returns -1. An unselected symbol is selected first, and then the calling thread
        /// is blocked for 30 seconds before the bid or ask is read.
        /// </summary>
        public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true)
        {
            var isOrderable = _client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) != 0 ||
                              ignoreDisabledPair == true;
            if (!isOrderable)
            {
                return -1;
            }

            var isSelected = _client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SELECT) == 1;
            if (!isSelected)
            {
                SelectSymbol(symbol);
                Task.Delay(30000).Wait();
            }

            return _client.SymbolInfoDouble(symbol, GetMarketInfoModeType(ACTION_TYPE));
        }

        /// <summary>
        /// The mode maps to a double symbol property, and unlisted modes fall back to the bid.
        /// MODE_PROFIT_CALCULATION_MODE instead reads the integer SYMBOL_TRADE_CALC_MODE. The
        /// disabled check, the -1 result and the 30-second wait after selecting work as in the
        /// overload above, so GetLotStep, GetTickValue and the similar getters can also return -1
        /// or block.
        /// </summary>
        public double MarketInfo(string symbol, MarketInfoModeType marketInfoModeType, bool ignoreDisabledPair = false)
        {
            var symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;

            switch (marketInfoModeType)
            {
                case MarketInfoModeType.MODE_BID:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                    break;
                case MarketInfoModeType.MODE_ASK:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK;
                    break;
                case MarketInfoModeType.MODE_TICKVALUE:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_VALUE;
                    break;
                case MarketInfoModeType.MODE_TICKSIZE:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_SIZE;
                    break;
                case MarketInfoModeType.MODE_MINLOT:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MIN;
                    break;
                case MarketInfoModeType.MODE_LOTSTEP:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_STEP;
                    break;
                case MarketInfoModeType.MODE_MAXLOT:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MAX;
                    break;
                default:
                    symbolProperty = ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID;
                    break;
            }

            var isOrderable = _client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE) != 0 || ignoreDisabledPair == true;

            if (!isOrderable)
            {
                return -1;
            }

            var isSelected = _client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SELECT) == 1;

            if (!isSelected)
            {
                SelectSymbol(symbol);
                Task.Delay(30000).Wait();
            }

            return marketInfoModeType == MarketInfoModeType.MODE_PROFIT_CALCULATION_MODE
                       ? _client.SymbolInfoInteger(symbol, ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_CALC_MODE)
                       : _client.SymbolInfoDouble(symbol, symbolProperty);
        }

        /// <summary>
        /// Asks the terminal to remove the pending order with this ticket. Only the boolean from
        /// OrderSend is returned, and the trade result is discarded.
        /// </summary>
        public bool OrderCancel(long orderNumber)
        {
            var result = false;

            MqlTradeRequest request = new MqlTradeRequest
            {
                Action = ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_REMOVE,
                Order = (ulong)orderNumber
            };

            var res = new MqlTradeResult();

            result = _client.OrderSend(request, out res);

            return result;
        }

        /// <summary>
        /// Returns false without a client, or when no position with this ticket can be selected.
        /// Otherwise it returns the outcome of the partial close.
        /// </summary>
        public bool OrderClosePartially(long orderNumber, double lots)
        {
            var result = false;
            if (_client == null)
            {
                return result;
            }
            if (_client.PositionSelectByTicket((ulong)orderNumber) != true)
            {
                return result;
            }

            result = _client.PositionClosePartial((ulong)orderNumber, lots);

            return result;
        }

        /// <summary>
        /// Sends a stop-loss and take-profit change with the ticket used as both position and
        /// order, and logs the trade result. isStopLossUpdated is true only when no client is
        /// present, which makes the method return false.
        /// </summary>
        public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
        {
            var result = true;

            bool isStopLossUpdated = _client == null;
            if (isStopLossUpdated)
            {
                return false;
            }
            MqlTradeRequest request = new MqlTradeRequest
            {
                Action = ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_SLTP,
                Position = (ulong)orderNumber,
                Sl = newStopLoss,
                Tp = newTp,
                Order = (ulong)orderNumber,
                Type_filling = ENUM_ORDER_TYPE_FILLING.ORDER_FILLING_FOK
            };

            var res = new MqlTradeResult();
            result = _client.OrderSend(request, out res);

            OnLog?.Invoke(res.ToString());

            return result;
        }

        /// <summary>
        /// Market actions open a position directly. Order actions build a pending request whose
        /// expiration is shifted onto terminal time: the request uses terminal time plus the gap
        /// between expiration and UTC now. For example, an expiration two hours ahead with terminal
        /// time 14:00 gives 16:00.
        /// </summary>
        public long OrderSend(string itemSymbol, ACTION_TYPE tradeOperation, double itemLots, double itemSymbolValue,
            double itemStopLoss, double itemTp1, string comment, DateTime expiration, int slippage)
        {
            var orderType = MetaTraderManager.GetOrderTypeMQL5(tradeOperation);

            if (_client == null)
            {
                return -1;
            }

            var result = new MqlTradeResult();
            if (MetatraderHelper.IsOderAction(tradeOperation) != true)
            {
                _client.PositionOpen(itemSymbol, orderType, itemLots, itemSymbolValue, itemStopLoss, itemTp1, comment,
                                     out result);
            }
            else
            {
                DateTime currentTimeInGmt = _client.TimeCurrent();

                TimeSpan diff = expiration.ToUniversalTime() - DateTime.UtcNow;

                MqlTradeRequest request = new MqlTradeRequest
                {
                    Action = ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_PENDING,
                    Symbol = itemSymbol,
                    Comment = comment,
                    Deviation = 10,
                    Price = itemSymbolValue,
                    Sl = itemStopLoss,
                    Tp = itemTp1,
                    Type_filling = ENUM_ORDER_TYPE_FILLING.ORDER_FILLING_FOK,
                    Type = orderType,
                    Volume = itemLots,
                    Expiration = currentTimeInGmt + diff,
                    Type_time = ENUM_ORDER_TYPE_TIME.ORDER_TIME_SPECIFIED,
                };

                _client.OrderSend(request, out result);
            }

            OnLog?.Invoke(result.ToString());

            // The exact comment "Invalid stops" gets its own error code. Any other result without
            // a positive ticket is reported as TradeNotAccepted, with the terminal's comment as
            // the message.
            if (result.Comment == "Invalid stops")
                throw new MtExecutionException(MtErrorCode.InvalidStops, "Invalid stops");
            if (result.Order <= 0)
                throw new MtExecutionException(MtErrorCode.TradeNotAccepted, result.Comment);
            return (long)result.Order;
        }

        /// <summary>
        /// As in BeginConnect, the host argument is not used and the connection goes to the local
        /// host on the given port.
        /// </summary>
        public void Reconnect(string host, int port)
        {
            _client?.BeginConnect("127.0.0.1", port);
        }

        /// <summary>
        /// Returns true only when the client is connected and the terminal allows both DLL imports
        /// and trading.
        /// </summary>
        public bool SettingsAreOK()
        {
            var result = false;

            if (_client.ConnectionState != Mt5ConnectionState.Connected)
            {
                return false;
            }

            var isDllAllowed = _client.TerminalInfoInteger(ENUM_TERMINAL_INFO_INTEGER.TERMINAL_DLLS_ALLOWED) == 1;

            var isExpertAllowed = _client.TerminalInfoInteger(ENUM_TERMINAL_INFO_INTEGER.TERMINAL_TRADE_ALLOWED) == 1;

            result = isDllAllowed & isExpertAllowed;


            return result;
        }

        /// <summary>
        /// With force set, a new chart is always opened. Otherwise the open charts are walked from
        /// ChartFirst through ChartNext until -1, comparing symbols without regard to case. A new
        /// chart is opened only when none matches. The method returns -1 without a client.
        /// </summary>
        public long ShowChart(string symbol, bool force = true)
        {
            if (_client == null)
            {
                return -1;
            }

            long chart = -1;

            if (force)
            {
                chart = _client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_CURRENT);
            }
            else
            {
                var chartFirst = _client.ChartFirst();

                while (chartFirst != -1)
                {
                    var chartSymbol = _client.ChartSymbol(chartFirst);

                    var isIt = chartSymbol.ToLower().Equals(symbol.ToLower());

                    if (isIt)
                    {
                        chart = chartFirst;
                        break;
                    }

                    chartFirst = _client.ChartNext(chartFirst);
                }

                if (chart == -1)
                {
                    chart = _client.ChartOpen(symbol, ENUM_TIMEFRAMES.PERIOD_CURRENT);
                }
            }

            return chart;
        }

        /// <summary>
        /// This goes through the shared cache, so the first call may load the whole symbol list
        /// from the terminal.
        /// </summary>
        public bool SymbolExist(string symbol)
        {
            return GetAllSymbols().Contains(symbol);
        }

        public string SymbolName(int pos, bool selected)
        {
            return _client?.SymbolName(pos, selected);
        }

        public int SymbolsTotal(bool selected)
        {
            return _client?.SymbolsTotal(selected) ?? 0;
        }

        /// <summary>
        /// The status and message are logged first, and then the terminal state is mapped to the
        /// wrapper's enum and raised. WasConnected is set only on Connected, and states not listed
        /// map to DISCONNECTING.
        /// </summary>
        void _client_ConnectionStateChanged(object sender, Mt5ConnectionEventArgs e)
        {
            OnLog?.Invoke(e.Status.ToString());
            OnLog?.Invoke(e.ConnectionMessage);

            MetatraderConnectionState connectionState;

            switch (e.Status)
            {
                case Mt5ConnectionState.Connecting:
                    connectionState = MetatraderConnectionState.CONNECTING;
                    break;
                case Mt5ConnectionState.Connected:
                    WasConnected = true;
                    connectionState = MetatraderConnectionState.CONNECTED;
                    break;
                case Mt5ConnectionState.Disconnecting:
                    // Clearing the symbol cache on disconnect forces GetAllSymbols to reload the
                    // list from the next connected terminal. This runs on the event thread under
                    // the symbol lock.
                    lock (_isAllSymbolsGetLocker)
                    {
                        _allSymbols.Clear();
                    }
                    connectionState = MetatraderConnectionState.DISCONNECTING;
                    break;
                case Mt5ConnectionState.Disconnected:
                    connectionState = MetatraderConnectionState.DISCONNECTED;
                    break;
                default:
                    connectionState = MetatraderConnectionState.DISCONNECTING;
                    break;
            }

            ConnectionStateChanged?.Invoke(connectionState);
        }
    }
}
