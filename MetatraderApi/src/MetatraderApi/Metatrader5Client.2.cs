/*
 * Wraps an MT5API session behind IMetaTraderClient so callers can connect, read account and symbol
 * data, look up orders, and close or modify them. BeginConnect and Reconnect each build a fresh
 * MT5API, attach the order-update, connect-progress and quote handlers, connect, and subscribe the
 * first listed symbol; the other methods act on whichever instance the field holds when they run.
 * Close updates are appended to a static order list shared by every instance and guarded by
 * locking the list itself; GetHistoricOrder and GetRunningOrder check that list before downloading
 * recent order history. Connect progress becomes log messages, the WasConnected flag and
 * ConnectionStateChanged events.
 */
using MetatraderApi.Client.Legacy;
using MetatraderApi.Model;

using mtapi.mt5;

using System;
using System.Collections.Generic;
using System.Linq;

using Order = mtapi.mt5.Order;

namespace MetatraderApi
{
    public class Metatrader5Client : IMetaTraderClient
    {
        /// <summary>
        /// Static, so every client in the process shares it; entries are only ever added here, and
        /// lookups use LastOrDefault so the newest snapshot for a ticket wins.
        /// </summary>
        private static readonly List<Order> _allOrders = new List<Order>();
        
        /// <summary>
        /// Replaced by BeginConnect and Reconnect; methods read the field at call time, so after a
        /// reconnect they act on the new session.
        /// </summary>
        private MT5API _mt5Api;

        public event Action<MetatraderConnectionState> ConnectionStateChanged;

        public event Action<string> OnLog;

        /// <summary>
        /// Set true only by MtConnectingEvent on a Connected event for a non-investor session;
        /// DisconnectClient sets it back to false.
        /// </summary>
        public bool WasConnected { get; private set; }

        public Metatrader5Client()
        {
            // This instance has no credentials, and only the progress handler is attached; order
            // updates and quotes are not hooked until BeginConnect or Reconnect.
            _mt5Api = new MT5API();
            // Removing before adding keeps one subscription if the handler were attached twice; on
            // a brand-new instance the removal has no effect.
            _mt5Api.OnConnectProgress -= MtConnectingEvent;
            _mt5Api.OnConnectProgress += MtConnectingEvent;
        }

        public double AccountBalance()
        {
            return _mt5Api.Account.Balance;
        }

        public double AccountEquity() => _mt5Api.AccountEquity;
        
        public string AccountServer() => _mt5Api.ClusterDetails().General.ServerName;

        /// <summary>
        /// Kept so Reconnect can rebuild the session against another host and port; before
        /// BeginConnect they hold the defaults 0 and null.
        /// </summary>
        ulong _userName;
        string _password;

        /// <summary>
        /// errorMessage stays empty unless Connect or the subscription throws, in which case the
        /// message is logged and returned; if Connect returns but the session is not connected, the
        /// method returns early with errorMessage still empty.
        /// </summary>
        public void BeginConnect(
            string server,
            long     username,
            string   password,
            out string errorMessage,
            int       port = 443)
        {
            _userName = (ulong) username;
            _password = password;
            errorMessage = string.Empty;

            _mt5Api = new MT5API(_userName, _password, server, port);
            _mt5Api.OnOrderUpdate -= _mt5Api_OnOrderUpdate;
            _mt5Api.OnOrderUpdate += _mt5Api_OnOrderUpdate;
            _mt5Api.OnConnectProgress -= MtConnectingEvent;
            _mt5Api.OnConnectProgress += MtConnectingEvent;
            _mt5Api.OnQuote -= QuotesHandler;
            _mt5Api.OnQuote += QuotesHandler;

            try
            {
                _mt5Api.Connect();
                
                if (!IsConnected())
                    return;
                
                // Only the first symbol in Infos order is subscribed, and only when it is not
                // already subscribed; other symbols are left alone.
                var firstSymbol = _mt5Api.Symbols.Infos
                                       .FirstOrDefault();
                
                if (_mt5Api.IsSubscribed(firstSymbol.Key) == false)
                    _mt5Api.Subscribe(firstSymbol.Key);
            }
            catch (Exception e)
            {
                OnLog?.Invoke(e.Message);
                
                errorMessage = e.Message;
            }
        }

        private void _mt5Api_OnOrderUpdate(MT5API sender, OrderUpdate update)
        {
            // Only close updates are recorded, so the cache holds closed order snapshots, which
            // the lookups report as closed; lookups take the last match.
            if (update.Type == OrderUpdateType.Close)
            {
                // Both lookups take the same lock, so an add cannot overlap a read of the list.
                lock (_allOrders)
                {
                    _allOrders.Add(update.Order);
                }
            }
        }

        /// <summary>
        /// Incoming quotes are ignored; prices are read by calling GetQuote in GetBrokerSpread and
        /// MarketInfo.
        /// </summary>
        private static void QuotesHandler(MT5API sender, Quote e)
        {
        }
        
        /// <summary>
        /// No ConnectionStateChanged event is raised on disconnect; only the flag is cleared.
        /// </summary>
        public void DisconnectClient()
        {
            _mt5Api.Disconnect();

            WasConnected = false;
        }

        /// <summary>
        /// MtConnectingEvent calls this on Connected, and a true result stops it from setting
        /// WasConnected or raising the Connected event.
        /// </summary>
        public bool IsInvestor()
        {
            // Masks the trade flags down to AllowTrade; the session counts as investor when
            // AllowTrade is not set.
            return (_mt5Api.Account.TradeFlags & (AccountTradeFlags.AllowTrade)) != AccountTradeFlags.AllowTrade;
        }

        public string GetAccountNumber()
        {
            var user = _mt5Api.User;
            return user.ToString();
        }

        public string[] GetAllSymbols()
        {
            var symbols = _mt5Api.Symbols;
            return symbols.Infos.Select(c => c.Key).ToArray();
        }

        public BrokerCompanyWrap[] GetBrokerCompany(string search)
        {
            try
            {
                // Returns the wrapped search results, or null when the wrapper is null or the
                // search throws, the latter being logged.
                var result = BrokerCompanyWrapResult.FromBrokerCompany(mtapi.mt5.Broker.Search(search));

                return result != null ? result.Result : null;
            }
            catch (Exception e)
            {
                OnLog?.Invoke(e.Message);
                
                return null;
            }
        }

        /// <summary>
        /// Example: Ask 1.10025, Bid 1.10010 and 5 digits give 0.00015, a spread in price units
        /// rather than points; a missing quote after polling gives 0.
        /// </summary>
        public double GetBrokerSpread(string symbol)
        {
            Quote quote = null;
            // Polls until a quote arrives, the session drops or 2000 ms pass; then it returns 0.
            var timeout = DateTime.UtcNow.AddMilliseconds(2000);
            while (quote == null && IsConnected() && DateTime.UtcNow < timeout)
            {
                quote = _mt5Api.GetQuote(symbol, 0, 0);
                if (quote == null) System.Threading.Thread.Sleep(10);
            }
            if (quote == null) return 0;

            // Rounded to the symbol's digit count, so floating-point noise is dropped from the
            // difference.
            return Math.Round(quote.Ask - quote.Bid, (int)GetDigitCount(symbol));
        }

        public double GetContractSize(string symbol)
        {
            // The symbol is matched by exact, case-sensitive string equality on the key; the same
            // lookup is used by the digit, tick and calculation-mode methods.
            var contractSize = _mt5Api.Symbols.Infos.FirstOrDefault(key => key.Key == symbol).Value.ContractSize;
           
            return contractSize;
        }

        public double GetDigitCount(string symbol)
        {
            var digits = _mt5Api.Symbols.Infos.FirstOrDefault(key => key.Key == symbol).Value.Digits;
            return digits;
        }

        /// <summary>
        /// The cache is checked first; otherwise order history is downloaded and the first match by
        /// ticket is taken. Both paths wrap the order with the flag set to true, and a ticket found
        /// in neither returns null.
        /// </summary>
        public IMetatraderOrder GetHistoricOrder(long orderNumber)
        {
            Order order;
            lock (_allOrders)
            {
                order = _allOrders.LastOrDefault((Order o) => o.Ticket == orderNumber);
            }
            bool hasOrderBeenFound = order != null;
            
            if (!hasOrderBeenFound)
            {
                // Uses local time; called at noon, the window runs from noon 30 days ago to noon
                // tomorrow, so orders opened earlier are not found.
                var from = DateTime.Now.AddDays(-30);
                
                var historyYear = _mt5Api.DownloadOrderHistory(
                    from,
                    DateTime.Now.AddDays(1),
                    OrderSort.OpenTimeDesc,
                    true);
                
                order = historyYear.Orders.FirstOrDefault(o => o.Ticket == orderNumber);

                if (order == null)
                    return null;

                return new MetatraderOrder(order, true);
            }

            return new MetatraderOrder(order, true);
        }
        
        public double GetLotStep(string symbol)
        {
            // Lot values come from the symbol's group; GetMinLot alone turns any exception into
            // 0.0, while this and GetMaximumLot let exceptions propagate.
            return _mt5Api.Symbols.GetGroup(symbol).LotsStep;
        }

        public double GetMaximumLot(string symbol)
        {
            return _mt5Api.Symbols.GetGroup(symbol).MaxLots;
        }

        public double GetMinLot(string symbol)
        {
            try
            {
                return _mt5Api.Symbols.GetGroup(symbol).MinLots;
            }
            catch 
            {
                return 0.0;
            }
        }

        public int GetOpenOrdersCount()
        {
            var count = _mt5Api.GetOpenedOrders(OrderSort.OpenTimeDesc, true).Length;
            return count;
        }

        /// <summary>
        /// Only a CalcMode whose numeric value is 1 maps to 5; every other mode maps to 0.
        /// </summary>
        public int GetProfitCalculationMode(string symbol)
        {
            var symbols = _mt5Api.Symbols;
            var group   = symbols.Infos.FirstOrDefault(c => c.Key == symbol);

            if ((int)group.Value.CalcMode == 1)
                return 5;
            return 0;
        }

        /// <summary>
        /// Returns the enum name of CalcMode as text, unmapped.
        /// </summary>
        public string GetProfitCalculationModeString(string symbol)
        {
            var symbols = _mt5Api.Symbols;
            var group   = symbols.Infos.FirstOrDefault(c => c.Key == symbol);
            var result  = group.Value.CalcMode.ToString();

            return result;
        }

        /// <summary>
        /// Open orders are tried first and wrapped with the flag false; a missing ticket throws on
        /// purpose so the catch searches the close cache, then history, wrapping either hit with
        /// true.
        /// </summary>
        public IMetatraderOrder GetRunningOrder(long orderNumber)
        {
            try
            {
                _mt5Api.UpdateProfits();
                
                Order openTrade = _mt5Api
                                  .GetOpenedOrders(OrderSort.Ticket, true)
                                  .FirstOrDefault(o => o.Ticket == orderNumber);

                if (openTrade == null)
                    throw new Exception("The order is not opened! trying download trade history order");
                
                return new MetatraderOrder(openTrade, false);
            }
            catch (Exception e)
            {
                Order running;
                lock (_allOrders)
                {
                    running = _allOrders.LastOrDefault(o => o.Ticket == orderNumber);
                }

                var isNotEmpty = running != null;
                if (isNotEmpty)
                    return new MetatraderOrder(running, true);

                var history = _mt5Api.DownloadOrderHistory(
                                      DateTime.Now.AddDays(-30),
                                      DateTime.Now.AddDays(1),
                                      OrderSort.OpenTimeDesc,
                                      true)
                                  .Orders.ToArray();

                var order = history.FirstOrDefault(o => o.Ticket == orderNumber);
                
                var isDone = order != null;
                
                if (isDone)
                    return new MetatraderOrder(order, true);

                // Logged only when neither the cache nor history has the ticket; the message is
                // either the not-opened text or the library's own exception, and null is returned.
                OnLog?.Invoke(e.Message);
            }
            
            return null;
        }

        public double GetTickSize(string symbol)
        {
            var symbols = _mt5Api.Symbols;
            var group   = symbols.Infos.FirstOrDefault(c => c.Key == symbol);
            var ticket  = group.Value.TickSize;
            return ticket;
        }

        public double GetTickValue(string symbol)
        {
            var tickValue = _mt5Api.Symbols.Infos.FirstOrDefault(key => key.Key == symbol).Value.TickValue;
            return tickValue;
        }

        public string GetWalletSymbol()
        {
            string currency = _mt5Api.AccountCurrency;
            return currency;
        }

        public bool IsConnected()
        {
            bool isConnected = _mt5Api.Connected;
            return isConnected;
        }

        /// <summary>
        /// Disabled and CloseOnly trade modes both count as disabled; every other mode gives false.
        /// </summary>
        public bool IsPairDisabled(string symbol)
        {
            var   disabled = _mt5Api.Symbols.GetGroup(symbol).TradeMode;
            bool result = 
                disabled == TradeMode.Disabled 
                || disabled == TradeMode.CloseOnly;

            return result;
        }

        public bool SymbolExist(string symbol)
        {
            var isExists = _mt5Api.Symbols.Exist(symbol);
            return isExists;
        }
        
        /// <summary>
        /// A missing symbol, or a disabled one when ignoreDisabledPair is false, returns 0.0 before
        /// any quote is requested.
        /// </summary>
        public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false,
            bool wait = true)
        {
            var symbolExists = SymbolExist(symbol);
            if (symbolExists == false)
                return 0.0;
            
            bool isNotDisabled = IsPairDisabled(symbol) == false;

            // isNotDisabled != false is just isNotDisabled, so the price is read when the pair is
            // enabled or the caller asked to ignore the disabled state.
            bool canBeUsed =
                isNotDisabled != false
                || ignoreDisabledPair;
            if (canBeUsed == false)
            {
                return 0.0;
            }

            Quote quote = null;
            if (wait)
            {
                // Calls GetQuote back to back until it returns a quote, with no pause or time
                // limit; exceptions in this branch propagate, unlike the single call below, which
                // maps them to 0.0.
                while (quote == null)
                {
                    quote = _mt5Api.GetQuote(symbol, 0, 0);
                }
            }
            else
            {
                try
                {
                    quote = _mt5Api.GetQuote(symbol, 0, 0);
                }
                catch
                {
                    return 0.0;
                }
            }

            var resolvedType = ACTION_TYPE;

            // Sell-side types are priced at Bid and buy-side types at Ask, so BUY_LIMIT returns
            // Ask; any other action type throws ArgumentOutOfRangeException.
            switch (resolvedType)
            {
                case ACTION_TYPE.SELL:
                case ACTION_TYPE.SELL_LIMIT:
                case ACTION_TYPE.SELL_STOP:
                    return quote.Bid;

                case ACTION_TYPE.BUY:
                case ACTION_TYPE.BUY_LIMIT:
                case ACTION_TYPE.BUY_STOP:
                    return quote.Ask;

                default:
                    throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
            }
        }

        /// <summary>
        /// Closes the order with its own lots and close price and reports true whenever OrderClose
        /// does not throw, ignoring its return value; a ticket not among the open orders leaves
        /// order null, so reading its fields throws and the method logs and returns false.
        /// </summary>
        public bool OrderCancel(long orderNumber)
        {
            var result = false;
            try
            {
                var order = _mt5Api.GetOpenedOrders(OrderSort.Ticket, true).FirstOrDefault(o => o.Ticket == orderNumber);

                _mt5Api.OrderClose(
                    orderNumber, order.Symbol, order.ClosePrice,
                    order.Lots, order.OrderType, 0,
                    FillPolicy.FillAnyRemain, 0,
                    order.Comment, 0, PlacedType.AnyType);

                return true;
            }
            catch (Exception e)
            {
                OnLog?.Invoke(e.Message);

                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same request as OrderCancel, with FillAnyRemain and the order's comment, but success
        /// also needs a non-null result from OrderClose.
        /// </summary>
        public bool OrderClose(long orderNumber)
        {
            var result = false;
            try
            {
                Order order = _mt5Api.GetOpenedOrders(OrderSort.Ticket, true)
                    .FirstOrDefault(o => o.Ticket == orderNumber);

                var close = _mt5Api.OrderClose(
                    orderNumber, order.Symbol, order.ClosePrice,
                    order.Lots, order.OrderType, 0,
                    FillPolicy.FillAnyRemain, 0,
                    order.Comment, 0, PlacedType.AnyType);
                // Success means OrderClose did not throw and returned a result, as in the
                // partial close.
                return close != null;
            }
            catch (Exception e)
            {
                OnLog?.Invoke(e.Message);
                
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Closes the caller's lots instead of the order's: an order of 1.0 lots with lots = 0.4
        /// requests a close of 0.4, with the rest taken from the open order.
        /// </summary>
        public bool OrderClosePartially(long orderNumber, double lots)
        {
            var result = false;
            try
            {
                Order order = _mt5Api.GetOpenedOrders(OrderSort.Ticket, true)
                    .FirstOrDefault(o => o.Ticket == orderNumber);

                var close = _mt5Api.OrderClose(
                    orderNumber, order.Symbol, order.ClosePrice,
                    lots, order.OrderType, 0,
                    FillPolicy.FillAnyRemain, 0,
                    order.Comment, 0, PlacedType.AnyType);

                result = close != null;
                
            }
            catch (Exception e)
            {
                OnLog?.Invoke(e.Message);
                
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Open orders are sorted by ticket and each is wrapped with the flag false, as
        /// GetRunningOrder does for open trades.
        /// </summary>
        public IMetatraderOrder[] GetAllOpenedOrders()
        {
            _mt5Api.UpdateProfits();

            var orders = _mt5Api.GetOpenedOrders(OrderSort.Ticket, true)
                               .Select(o => new MetatraderOrder(o, false))
                               .Cast<IMetatraderOrder>()
                               .ToArray();
            
            return orders;
        }

        /// <summary>
        /// Symbol, lots and order type are kept from the open order, and the expiration is always
        /// sent as Specified with newExpiration; a ticket that is not open makes the call inside
        /// the try throw, so the method logs and returns false.
        /// </summary>
        public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
        {
            bool result = false;
            
            Order order = _mt5Api
                            .GetOpenedOrders(OrderSort.Ticket, true)
                            .FirstOrDefault(o => o.Ticket == orderNumber);

            try
            {
                _mt5Api.OrderModify(orderNumber, order.Symbol, order.Lots, newPrice, order.OrderType, newStopLoss, newTp, 0, 0, new Expiration()
                {
                    DateTime = newExpiration, Type = ExpirationType.Specified
                });

                result = true;
            }
            catch (Exception e)
            {
                OnLog?.Invoke(e.Message);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the session with the credentials stored by BeginConnect; unlike BeginConnect,
        /// exceptions from Connect or the subscription propagate to the caller and are not logged.
        /// </summary>
        public void Reconnect(string host, int port)
        {
            _mt5Api = new MT5API(_userName, _password, host, port);

            // Handlers are attached before Connect, so progress events raised during this connect
            // reach MtConnectingEvent.
            _mt5Api.OnOrderUpdate -= _mt5Api_OnOrderUpdate;
            _mt5Api.OnOrderUpdate += _mt5Api_OnOrderUpdate;

            _mt5Api.OnConnectProgress -= MtConnectingEvent;
            _mt5Api.OnConnectProgress += MtConnectingEvent;

            _mt5Api.OnQuote -= QuotesHandler;
            _mt5Api.OnQuote += QuotesHandler;

            _mt5Api.Connect();

            if (!IsConnected())
                return;
            
            var firstSymbol = _mt5Api.Symbols.Infos.FirstOrDefault();
                
            if (_mt5Api.IsSubscribed(firstSymbol.Key) == false)
                _mt5Api.Subscribe(firstSymbol.Key);
        }

        /// <summary>
        /// Every progress value is logged first. Connected on a non-investor session sets
        /// WasConnected and raises Connected; Error logs the exception and raises DisaledPair;
        /// Failed raises DisaledPair without the extra log; other values are only logged.
        /// </summary>
        private void MtConnectingEvent(MT5API sender, ConnectEventArgs args)
        {
            OnLog?.Invoke(args.Progress.ToString());

            ConnectProgress progress = args.Progress;
            switch (progress)
            {
                case ConnectProgress.Connected:
                
                    if (IsInvestor())
                        return;
                
                    WasConnected = true;
                    ConnectionStateChanged?.Invoke(MetatraderConnectionState.Connected);
                
                    break;

                case ConnectProgress.Error:
                    OnLog?.Invoke("Error while connecting " + args.Exception);

                    ConnectionStateChanged?.Invoke(MetatraderConnectionState.DisaledPair);
                    break;
                
                case ConnectProgress.Failed:
                    ConnectionStateChanged?.Invoke(MetatraderConnectionState.DisaledPair);
                    break;
            }
        }
    }
}
