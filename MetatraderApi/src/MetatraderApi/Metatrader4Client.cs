/*
 * Adapts a QuoteClient and OrderClient trading connection to IMetaTraderClient, covering account
 * data, symbol parameters, prices, order lookup and order placement. One QuoteClient is current at
 * a time. BeginConnect and Reconnect build a fresh one and wire its events before detaching and
 * disconnecting the previous one, and the handlers ignore events from any client that is no longer
 * current. Quote events fill a per-symbol cache that MarketInfo and GetBrokerSpread use while an
 * entry is at most two seconds old and newer than the latest connect; otherwise they query the
 * client directly. Close updates are kept in a static list so closed orders can be found without
 * downloading history. Connect and disconnect events drive ConnectionStateChanged and the lost
 * flag that IsConnected reads.
 */
using MetatraderApi;
using MetatraderApi.Model;
using TradingAPI.MT4Server;

namespace MetatraderApi;

public partial class Metatrader4Client : IMetaTraderClient
{
    /// <summary>
    /// Holds closed orders gathered by OnOrderUpdate. Because it is static, every instance shares
    /// it, and BeginConnect empties it. Every access locks the list itself.
    /// </summary>
    private static readonly List<Order> CachedOrders = new();

    /// <summary>
    /// Holds the last ask and bid per symbol with the UTC time each arrived, guarded by _quoteSync.
    /// An entry counts only when it is at most 2000 ms old and was received after
    /// _connectionStartedUtc.
    /// </summary>
    private readonly Dictionary<string, (double Ask, double Bid, DateTime ReceivedUtc)> _latestQuotes = new();
    private readonly object _quoteSync = new();

    private QuoteClient _client;

    private const int TIMEOUT_ON_CONNECT = 2000;
    private const int TIMEOUT_ON_SENDING = 2000;
    /// <summary>
    /// Sets how long FetchOrderHistory waits for the order-history download before it throws a
    /// timeout.
    /// </summary>
    private static readonly TimeSpan TIMEOUT_ON_REPEAT_SEND = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Moved forward on each connect and each successful Reconnect. Cached quotes stamped at or
    /// before it are ignored by both cache readers, so quotes from a previous session are not
    /// served.
    /// </summary>
    private DateTime _connectionStartedUtc = DateTime.MinValue;

    /// <summary>
    /// Set by the disconnect handler and cleared on connect or when a new client is built. It is
    /// volatile because event handlers write it while IsConnected reads it.
    /// </summary>
    private volatile bool _connectionLost;
    
    public Metatrader4Client()
    {
        _client = new QuoteClient();
        SubscribeToClientEvents(_client);
    }

    private void SubscribeToClientEvents(QuoteClient client)
    {
        // Each handler is removed before it is added, so a second call on the same client does not
        // register it twice and double every event.
        client.OnOrderUpdate -= OnOrderUpdate;
        client.OnQuote -= ClientOnOnQuote;
        client.OnDisconnect -= ClientOnOnDisconnect;
        client.OnConnect -= ClientOnOnConnect;
        
        client.OnOrderUpdate += OnOrderUpdate;
        client.OnQuote += ClientOnOnQuote;
        client.OnDisconnect += ClientOnOnDisconnect;
        client.OnConnect += ClientOnOnConnect;
    }

    private void UnsubscribeFromClientEvents(QuoteClient client)
    {
        if (client == null)
            return;

        client.OnOrderUpdate -= OnOrderUpdate;
        client.OnQuote -= ClientOnOnQuote;
        client.OnConnect -= ClientOnOnConnect;
        client.OnDisconnect -= ClientOnOnDisconnect;

        // The handlers are detached first, so the old client's own disconnect cannot reach this
        // instance. The disconnect then runs in the background and any exception from it is
        // ignored, so switching clients does not block here.
        Task.Run(() =>
        {
            try
            {
                client.Disconnect();
            }
            catch
            {
            }
        });
    }
    
    /// <summary>
    /// Only events from the current client are accepted. A sender that is not a QuoteClient is
    /// always accepted, including the null sender BeginConnect passes when login fails.
    /// </summary>
    private bool CanUsedClient(object sender)
    {
        if (sender is not QuoteClient client)
            return true;
        return client == _client;
    }
    
    
    
    public event Action<MetatraderConnectionState> ConnectionStateChanged;
    
    public event Action<string> OnLog;
    
    private int _login;
    
    private string _password;
    
    public bool WasConnected { get; private set; }

    public double AccountBalance()
    {
        return _client.AccountBalance;
    }

    public double AccountEquity()
    {
        return _client.AccountEquity;
    }

    public string AccountServer()
    {
        return _client.GetServerInfo().name;
    }

    
    /// <summary>
    /// Replaces the client with a fresh one for these credentials and logs in synchronously. A
    /// failure does not throw: the message goes to errorMessage and OnLog, and the disconnect path
    /// runs.
    /// </summary>
    public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443,
        OpenAPI.Net.Auth.Token tokens = null)
    {
        errorMessage = string.Empty;
        _login = (int)username;
        _password = password;
        lock (CachedOrders) CachedOrders.Clear();

        var oldClient = _client;

        // _client already points at the new client before the old one is detached, so
        // CanUsedClient rejects any late events from the old one.
        _client = new QuoteClient((int)username, password, server, port);
        SubscribeToClientEvents(_client);
        UnsubscribeFromClientEvents(oldClient);

        // Cleared before Connect so that IsConnected reflects only this client's session.
        _connectionLost = false;

        try
        {
            RegisterCurrencyEvents();

            if (IsConnected())
            {
                // Subscribing to the first symbol starts quote events for it. If the symbol list
                // is empty, FirstOrDefault passes null.
                _client.Subscribe(_client.Symbols.FirstOrDefault());
            }
        }
        catch (Exception ex)
        {
            OnLog?.Invoke(ex.Message);
            errorMessage = ex.Message;
            // The null sender passes CanUsedClient, so the connection is marked lost and
            // ConnectionFailed is raised just as for a real disconnect.
            ClientOnOnDisconnect(null, new DisconnectEventArgs() { Exception = ex });
        }
    }

    /// <summary>
    /// Logs the current client in. Its events are already wired, so from here on it reports the
    /// connect, then quotes and order updates; a refused login throws.
    /// </summary>
    private void RegisterCurrencyEvents()
    {
        _client.Connect();
    }

    private void ClientOnOnQuote(object sender, QuoteEventArgs e)
    {
        if (!CanUsedClient(sender))
            return;

        lock (_quoteSync)
        {
            // Overwrites the symbol's previous quote and stamps it with the local UTC receipt
            // time, which the freshness checks compare against.
            _latestQuotes[e.Symbol] = (e.Ask, e.Bid, DateTime.UtcNow);
        }
    }

    private void ClientOnOnConnect(object sender, ConnectEventArgs e)
    {
        if (!CanUsedClient(sender)) 
            return;

        _connectionLost = false;

        lock (_quoteSync)
        {
            // Quotes from before this connect are dropped and the start time moves forward, so the
            // cache readers fall back to live queries until new quotes arrive.
            _latestQuotes.Clear();
        }

        _connectionStartedUtc = DateTime.UtcNow;

        // An investor login stops here: the lost flag is cleared, but WasConnected is not set and
        // no Connected state is raised.
        if (IsInvestor())
            return;

        // Connected is reported only when MetaTraderManager.IsConnected is also true; otherwise
        // this handler raises nothing.
        if (MetaTraderManager.IsConnected)
        {
            WasConnected = true;
            ConnectionStateChanged?.Invoke(MetatraderConnectionState.Connected);
        }
    }

    public void DisconnectClient()
    {
        // Resets WasConnected and drops cached quotes before disconnecting the current client,
        // which stays assigned to _client.
        WasConnected = false;
        lock (_quoteSync)
        {
            _latestQuotes.Clear();
        }
        _client.Disconnect();
    }

    
    public bool IsInvestor() =>  _client.IsInvestor;

    public string GetAccountNumber() => _client.User.ToString();

    public string[] GetAllSymbols() => _client.Symbols;

    public IMetatraderOrder[] GetAllOpenedOrders()
    {
        _client.UpdateProfits(null);
        var openedOrders = _client.GetOpenedOrders();
        return openedOrders.Select(x => new MetatraderOrder(x, false)).Cast<IMetatraderOrder>().ToArray();
    }

    public BrokerCompanyWrap[] GetBrokerCompany(string search)
    {
        try
        {
            // The MQ search runs first. If it throws, the error is logged and the plain Search is
            // tried; a second failure is logged and returns null rather than throwing.
            var result = BrokerCompanyWrapResult.FromBrokerCompany(Broker.SearchMQ(search));
            return result?.Result;
        }
        catch (Exception ex)
        {
            OnLog?.Invoke(ex.Message);
            try
            {
                var result = BrokerCompanyWrapResult.FromBrokerCompany(Broker.Search(search));
                return result?.Result;
            }
            catch (Exception e)
            {
                OnLog?.Invoke(e.Message);
                return null;
            }
        }
        
    }

    public double GetBrokerSpread(string symbol)
    {
        (double Ask, double Bid, DateTime ReceivedUtc) cached;
        lock (_quoteSync)
        {
            // The cache is used only if the quote is at most 2000 ms old, newer than the current
            // connection, and has a non-zero ask and bid. For example, ask 1.10025 and bid 1.10010
            // give 0.00015 after rounding to five decimals.
            if (_latestQuotes.TryGetValue(symbol, out cached))
            {
                var age = DateTime.UtcNow - cached.ReceivedUtc;
                var isFreshEnough = age.TotalMilliseconds <= 2000;
                var isAfterCurrentConnection = cached.ReceivedUtc > _connectionStartedUtc;

                if (isFreshEnough && isAfterCurrentConnection && cached.Ask != 0 && cached.Bid != 0)
                {
                    return Math.Round(cached.Ask - cached.Bid, 5);
                }
            }
        }

        // Otherwise the client is polled every 10 ms for up to 2000 ms. A null quote is retried,
        // while an exception or the timeout is logged and returns 0, so 0 means no spread was
        // obtained.
        var timeout = DateTime.UtcNow.AddMilliseconds(2000);

        while (true)
        {
            try
            {
                var quote = _client.GetQuote(symbol);
                if (quote != null)
                {
                    return Math.Round(quote.Ask - quote.Bid, 5);
                }
            }
            catch (Exception ex)
            {
                OnLog?.Invoke("GetBrokerSpread(" + symbol + ") failed: " + ex.Message);
                return 0;
            }

            if (DateTime.UtcNow >= timeout)
            {
                OnLog?.Invoke("GetBrokerSpread timeout: " + symbol + " after " + 2000 + "ms");
                return 0;
            }

            Thread.Sleep(10);
        }
    }

        public double GetContractSize(string symbol) => _client.GetSymbolInfo(symbol).ContractSize;

    public double GetDigitCount(string symbol) => _client.GetSymbolInfo(symbol).Digits;
    
    public IMetatraderOrder GetHistoricOrder(long orderNumber)
    {
        Order order;
        // Closed orders seen through update events are checked first, which avoids a download.
        // Otherwise history is fetched, which can throw on timeout. The ticket is compared after a
        // cast to int, and the result is null when the ticket is in neither place.
        lock (CachedOrders) order = CachedOrders.FirstOrDefault(x => x.Ticket == (int)orderNumber);
        if (order != null)
        {
            return new MetatraderOrder(order, true);
        }
        order = FetchOrderHistory().FirstOrDefault(x => x.Ticket == (int)orderNumber);
        return order != null ? new MetatraderOrder(order, true) : null;
    }

    public double GetLotStep(string symbol) => _client.GetSymbolGroupParams(symbol).LotStep;
    public double GetMaximumLot(string symbol) => _client.GetSymbolGroupParams(symbol).lot_max;
    /// <summary>
    /// An unknown symbol gives 0 instead of a group-parameter query.
    /// </summary>
    public double GetMinLot(string symbol) => !_client.Symbols.Contains(symbol) ? 0 : _client.GetSymbolGroupParams(symbol).MinLot;
    
    public bool SymbolExist(string symbol) => _client.Symbols.Contains(symbol);
    
    public int GetOpenOrdersCount() => _client.GetOpenedOrders().Length;

    public int GetProfitCalculationMode(string symbol)
        => (int)_client.GetSymbolInfo(symbol).ProfitMode;

    public string GetProfitCalculationModeString(string symbol)
    {
        var info = _client.GetSymbolInfo(symbol);
        return info.ProfitMode.ToString();
    }

    /// <summary>
    /// Looks the ticket up among open orders. If it is missing or the lookup throws, falls back to
    /// cached and then downloaded closed orders, returned flagged as historic. Only when all of
    /// these fail does it log and return null; a timeout in the history download escapes from the
    /// catch block.
    /// </summary>
    public IMetatraderOrder GetRunningOrder(long orderNumber)
    {
        try
        {
            _client.UpdateProfits(null);
            var order = _client.GetOpenedOrder((int)orderNumber);

            if (order == null)
            {
                // Throwing here sends a missing ticket into the same closed-order fallback as a
                // failed lookup.
                throw new Exception("Can't find running order.");
            }
     
            return new MetatraderOrder(order, false);
        }
        catch (Exception ex)
        {
            Order order;
            lock (CachedOrders) order = CachedOrders.FirstOrDefault(x => x.Ticket == (int)orderNumber);
            if (order != null)
            {
                return new MetatraderOrder(order, true);
            }
            order = FetchOrderHistory().FirstOrDefault(x => x.Ticket == (int)orderNumber);
            if (order != null)
            {
                return new MetatraderOrder(order, true);
            }
            OnLog?.Invoke(ex.Message);
           
        }
        return null;
    }

    private Order[] FetchOrderHistory()
    {
        // The current client is captured so a Reconnect during the download does not switch
        // connections mid-call. The window runs ten days either side of local now, sorted by close
        // time.
        var client = _client;
        var task = Task.Run(() => client.DownloadOrderHistory(DateTime.Now.AddDays(-10), DateTime.Now.AddDays(10),
            OrderSort.CloseTime, true));

        // After TIMEOUT_ON_REPEAT_SEND, which is 15 seconds, the wait gives up and throws.
        if (!task.Wait(TIMEOUT_ON_REPEAT_SEND))
            throw new TradingAPI.MT4Server.TimeoutException("Timeout getting order history");

        var result = task.Result;
        // A null download becomes an empty array so callers can search it directly.
        return result ?? Array.Empty<Order>();
    }

    private void OnOrderUpdate(object sender, OrderUpdateEventArgs e)
    {
        // Only position closes and pending closes are cached; every other action is ignored.
        // Entries build up until BeginConnect clears the list.
        if (e.Action != UpdateAction.PositionClose && e.Action != UpdateAction.PendingClose)
        {
            return;
        }

        lock (CachedOrders) CachedOrders.Add(e.Order);
    }
    
    public double GetTickSize(string symbol)
    {
        var d = _client.GetSymbolInfo(symbol);
        return d.Ex.tick_size;
    }

    public double GetTickValue(string symbol, bool isBuy)
      => _client.GetSymbolInfo(symbol).Ex.tick_value;

    public string GetWalletSymbol()  => _client.Account.currency;

    public bool IsConnected()
    {
        // True only when the library reports a connection and no disconnect event has arrived
        // since the last connect or client switch.
        if (_client.Connected)
            return _connectionLost == false;
        return false;
    }

    public bool IsPairDisabled(string symbol)
    {
        var info = _client.GetSymbolInfo(symbol);
        var tradeMode = info.TradeMode;
        // True when the trade mode's integer value is 0 or 1. MarketInfo returns 0 for such
        // symbols unless ignoreDisabledPair is set.
        var relevant = (int)tradeMode <= 1;
        return relevant;
    }

    /// <summary>
    /// Tries a TCP connect to host and port. It returns true only if the connect completes within
    /// timeout; any exception counts as false.
    /// </summary>
    private static bool PingHost(string host, int port, TimeSpan timeout) {
        try {
            using var client = new System.Net.Sockets.TcpClient();
            var result = client.BeginConnect(host, port, null, null);
            if (!result.AsyncWaitHandle.WaitOne(timeout)) {
                return false;
            }

            client.EndConnect(result);
            return true;
        } catch { return false; }
    }


    /// <summary>
    /// Recognizes a file-lock failure by a case-insensitive search for this text in the message. A
    /// null exception or a null message gives false.
    /// </summary>
    private static bool IsFileLockException(Exception ex) {
        if (ex == null)
            return false;

        const string msg =
            "The process cannot access the file";
        return ex.Message?.IndexOf(msg, StringComparison.OrdinalIgnoreCase) >= 0;
    }



    private static string GetCurrentMethod() {
        return "43";
    }
    
    /// <summary>
    /// Returns the bid for sell-side action types and the ask for buy-side ones. It returns 0 when
    /// the symbol is unknown, when the pair is disabled and ignoreDisabledPair is false, or when no
    /// quote is obtained.
    /// </summary>
    public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true)
    {
        if (!SymbolExist(symbol))
            return 0;

        if (IsPairDisabled(symbol) && !ignoreDisabledPair)
            return 0;

        lock (_quoteSync)
        {
            if (_latestQuotes.TryGetValue(symbol, out var cached))
            {
                var age = DateTime.UtcNow - cached.ReceivedUtc;
                var fresh = age.TotalMilliseconds <= 2000;
                var afterCurrentConnect = cached.ReceivedUtc > _connectionStartedUtc;

                // Unlike GetBrokerSpread, zero prices are not rejected here. An action type
                // outside the six listed cases falls through to the live query and then throws at
                // the final switch.
                if (fresh && afterCurrentConnect)
                {
                    switch (ACTION_TYPE)
                    {
                        case ACTION_TYPE.SELL:
                        case ACTION_TYPE.SELL_LIMIT:
                        case ACTION_TYPE.SELL_STOP:
                            return cached.Bid;

                        case ACTION_TYPE.BUY:
                        case ACTION_TYPE.BUY_LIMIT:
                        case ACTION_TYPE.BUY_STOP:
                            return cached.Ask;
                    }
                }
            }
        }

        QuoteEventArgs quote = null;

        // With wait, GetQuote is retried up to 30 times while it returns null, and any exception
        // propagates. Without wait, one call with explicit arguments is made and any exception
        // returns 0.
        if (wait)
        {
            var attempts = 0;
            while (quote == null && attempts < 30)
            {
                attempts++;
                quote = _client.GetQuote(symbol);
            }
        }
        else
        {
            try
            {
                quote = _client.GetQuote(symbol, 50000, 0);
            }
            catch
            {
                return 0;
            }
        }

        if (quote == null)
            return 0;

        switch (ACTION_TYPE)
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

    public bool OrderCancel(long orderNumber)
    {
        // Deletes the order using the type, symbol and close price read from its open-order
        // record. Any failure, including the lookup, is logged and returns false.
        var c = new OrderClient(_client);
        try
        {
            var orderB = _client.GetOpenedOrder((int)orderNumber);
            c.OrderDelete((int)orderNumber, orderB.Type, orderB.Symbol, orderB.ClosePrice, 0);
            return true;
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            return false;
        }
    }

    public bool OrderClose(long orderNumber)
    {
        // Closes all of the order's lots at its current close price. Failures are logged and
        // return false.
        var c = new OrderClient(_client);
        try
        {
            var originOrder = _client.GetOpenedOrder((int)orderNumber);
            c.OrderClose(originOrder.Symbol, (int)orderNumber, originOrder.Lots, originOrder.ClosePrice, 0);
            return true;
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            return false;
        }
    }

    public bool OrderClosePartially(long orderNumber, double lots)
    {
        var c = new OrderClient(_client);
        try
        {
            var originOrder = _client.GetOpenedOrder((int)orderNumber);
            // Works like OrderClose but for the given lot amount, which is passed on without being
            // checked against the order's size.
            c.OrderClose(originOrder.Symbol, (int)orderNumber, lots, originOrder.ClosePrice, 0);
            return true;
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            return false;
        }
    }

    public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp,
        DateTime newExpiration)
    {
        // There is no try here, so a failed lookup or modify throws to the caller, and true means
        // the call completed without an exception. Symbol, type and lots are taken from the open
        // order.
        var originOrder = _client.GetOpenedOrder((int)orderNumber);
        var c = new OrderClient(_client);
        c.OrderModify((int)orderNumber, originOrder.Symbol,  originOrder.Type,  originOrder.Lots, newPrice, newStopLoss, newTp,  newExpiration);
        return true;
    }

    public long OrderSend(string itemSymbol, ACTION_TYPE tradeOperation, double itemLots, double itemSymbolValue,
        double itemStopLoss,
        double itemTp1, string comment, DateTime expiration, int slippage, long magicNumber = 0L)
    {
        // A null comment becomes an empty string before it is passed on.
        if (string.IsNullOrEmpty(comment))
        {
            comment = string.Empty;
        }

        var c = new OrderClient(_client);
        // Non-pending actions ignore itemSymbolValue and expiration and trade at the current
        // MarketInfo price, waiting for a quote if needed.
        if (!MetatraderHelper.IsOderAction(tradeOperation))
        {
            // Instant or manual
            return c.OrderSend(itemSymbol, MetatraderHelper.ACTION_TYPEToOperation(tradeOperation), itemLots,
                MarketInfo(itemSymbol, tradeOperation, false, true), slippage, itemStopLoss, itemTp1, comment, 0,
                default, PlacedType.Manual).Ticket;
        }

        // Pending order
        var timeDifference = expiration.ToUniversalTime() - DateTime.UtcNow;
        // Expiration is moved from local time to server time by carrying over the remaining
        // interval. For example, an expiration 30 minutes from now becomes server time plus 30
        // minutes, whatever the offset between the two clocks.
        var expirationOrder = _client.ServerTime;
        expirationOrder += timeDifference;
        try
        {
            return c.OrderSend(itemSymbol, MetatraderHelper.ACTION_TYPEToOperation(tradeOperation), itemLots,
                itemSymbolValue, slippage, itemStopLoss, itemTp1, comment, 0, expirationOrder,
                PlacedType.Manual).Ticket;
        }
        catch (Exception e)
        {
            // If the message contains "Error code is 148", or contains "limit" in any case, the
            // same request is sent once more with no expiration. Any other error is rethrown with
            // its stack intact, and a second failure propagates.
            if (e.Message.Contains("Error code is 148") || e.Message.ToLower().Contains("limit"))
            {
                OnLog?.Invoke(e.Message + ", Trying to send as an instant order.");
                return c.OrderSend(itemSymbol, MetatraderHelper.ACTION_TYPEToOperation(tradeOperation), itemLots,
                    itemSymbolValue, slippage, itemStopLoss, itemTp1, comment, 0, default,
                    PlacedType.Manual).Ticket;
            }
            else
            {
                throw;
            }
        }
    }

    public string AccountCompanyName()
    {
        return _client.Account.company;
    }

    /// <summary>
    /// Builds a new client for this host and port with the credentials stored by BeginConnect,
    /// wiring it before detaching the old one. Unlike BeginConnect, a failed Connect throws. On
    /// success it resets the quote cache and connection start, then unsubscribes and resubscribes
    /// every symbol.
    /// </summary>
    public void Reconnect(string host, int port)
    {
        var oldClient = _client;
        _client = new QuoteClient(_login, _password, host, port);
        SubscribeToClientEvents(_client);
        UnsubscribeFromClientEvents(oldClient);

        _connectionLost = false;
        RegisterCurrencyEvents();

        if (IsConnected())
        {
            lock (_quoteSync)
            {
                _latestQuotes.Clear();
            }
            _connectionStartedUtc = DateTime.UtcNow;
            _client.Unsubscribe(GetAllSymbols());
            _client.Subscribe(GetAllSymbols());
        }
    }

    private void ClientOnOnDisconnect(object sender, DisconnectEventArgs e)
    {
        if (!CanUsedClient(sender))
            return;

        // This flag makes IsConnected false even if the library still reports a connection; a
        // later connect event clears it.
        _connectionLost = true;
        OnLog?.Invoke("On disconnect " + (e.Exception));
        ConnectionStateChanged?.Invoke(MetatraderConnectionState.ConnectionFailed);
    }
    

    /// <summary>
    /// Downloads bars in pages of up to 50000, starting at from and stopping at to, and converts
    /// each bar to PriceBarData. Timeframes not listed map to M1, yet paging still advances by
    /// timeframeMinutes. Being disconnected, or any exception, is logged and returns an empty
    /// array, dropping bars already gathered.
    /// </summary>
    public async Task<PriceBarData[]> DownloadPriceHistoryAsync(
          string symbol, 
          DateTime from, 
          DateTime to,
          int timeframeMinutes = 1)
      {
          try
          {
              var client = _client;
              if (client == null || !client.Connected)
              {
                  OnLog?.Invoke("DownloadPriceHistoryAsync: Not connected to server");
                  return Array.Empty<PriceBarData>();
              }

              TradingAPI.MT4Server.Timeframe timeframeParam = timeframeMinutes switch
              {
                  1 => TradingAPI.MT4Server.Timeframe.M1,
                  5 => TradingAPI.MT4Server.Timeframe.M5,
                  15 => TradingAPI.MT4Server.Timeframe.M15,
                  30 => TradingAPI.MT4Server.Timeframe.M30,
                  60 => TradingAPI.MT4Server.Timeframe.H1,
                  240 => TradingAPI.MT4Server.Timeframe.H4,
                  1440 => TradingAPI.MT4Server.Timeframe.D1,
                  _ => TradingAPI.MT4Server.Timeframe.M1
              };

              var currentFrom = from;
              var allBars = new List<PriceBarData>();

            while (currentFrom < to)
              {
                  // The captured client serves every page, even if _client changes in the
                  // meantime.
                  var bars = await Task.Run(() => client.DownloadQuoteHistory(symbol, timeframeParam, currentFrom, 50000));
                  if (bars == null || bars.Length == 0)
                      break;

                  foreach (var bar in bars)
                  {
                      // This ends only the loop over the current page, dropping bars past to. Then
                      // either the short-page check or the advanced start time ends the outer
                      // loop.
                      if (bar.Time > to)
                          break;

                      allBars.Add(new PriceBarData()
                      {
                          Time = bar.Time,
                          Open = bar.Open,
                          High = bar.High,
                          Low = bar.Low,
                          Close = bar.Close,
                          Volume = (long)bar.Volume
                      });
                  }

                  if (bars.Length < 50000)
                      break;

                  // The next page starts one bar after the last one: with 60-minute bars ending at
                  // 10:00, the next request starts at 11:00.
                  currentFrom = bars.Last().Time.AddMinutes(timeframeMinutes);

                await Task.Delay(10);
            }

            return allBars.ToArray();
        }
        catch (Exception ex)
        {
            OnLog?.Invoke($"DownloadPriceHistoryAsync error for {symbol}: {ex.Message}");
            return Array.Empty<PriceBarData>();
        }
    }

    public DateTime GetServerTime()
    {
         var mt5_conn = _client;
         // Returns MinValue when there is no connection, instead of throwing.
         if (mt5_conn == null  || !mt5_conn.Connected)
         {
             return DateTime.MinValue;
         }

         return mt5_conn.ServerTime;
    }
}
