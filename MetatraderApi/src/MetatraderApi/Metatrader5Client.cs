/*
 * Wraps an mtapi MT5API connection behind IMetaTraderClient for connecting, reading account and
 * symbol data, quoting prices, and sending, modifying and closing orders. BeginConnect and
 * Reconnect each build a new MT5API, attach this class's order, quote and connect-progress
 * handlers to it, and detach and disconnect the previous instance in the background. The quote and
 * progress handlers also drop events whose non-null sender is not the current mtClient. Quote
 * events fill a per-symbol bid/ask cache under _bidAskFlushGate; MarketInfo and GetBrokerSpread
 * use an entry only while it is fresh and newer than the last connect, and poll GetQuote
 * otherwise. Order updates go into a static list shared by all instances, which order lookups
 * search before downloading history.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using mtapi.mt5;
using MetatraderApi.Model;
using OpenAPI.Net.Auth;

namespace MetatraderApi;

public partial class Metatrader5Client : IMetaTraderClient
{
    /// <summary>
    /// Longest time ReconnectCore waits for Connect before it throws a TimeoutException.
    /// </summary>
    private const int CONNECT_WAIT_MS = 2000;
    /// <summary>
    /// Longest time OrderSend waits for the send before it falls back to looking up the order among
    /// open orders.
    /// </summary>
    private const int ORDER_SEND_WAIT_MS = 2000;
    private const string LoginIdServiceUrl = "http://loginid-mt5.mtapi.io";
    private const string LoginIdFallbackUrl = "http://203.0.113.10:5005";
    /// <summary>
    /// Maximum age of a cached tick for MarketInfo and GetBrokerSpread, and also the length of
    /// GetBrokerSpread's polling window.
    /// </summary>
    private const int QuoteFreshnessMs = 5000;
    /// <summary>
    /// Replaced on every BeginConnect and Reconnect; methods that need one instance for a whole
    /// operation copy it into a local first.
    /// </summary>
    private MT5API mtClient;
    /// <summary>
    /// Stored by BeginConnect so that Reconnect can build a new client with the same credentials.
    /// </summary>
    private ulong _user;
    private string _password = string.Empty;

    public Metatrader5Client()
    {
        // This placeholder instance only has the progress handler; BeginConnect detaches that
        // handler and disconnects the instance when it installs a configured client.
        mtClient = new MT5API();
        mtClient.OnConnectProgress += ConnectProgressHandler;
    }

    public double AccountBalance()
    {
        return mtClient.Account.Balance;
    }

    public double AccountEquity()
    {
        return mtClient.AccountEquity;
    }

    public string AccountServer()
    {
        return mtClient.ClusterDetails().General.ServerName;
    }

    /// <summary>
    /// Backing delegates for the events below; the accessors swap them atomically, and each raise
    /// reads them once through ?.Invoke.
    /// </summary>
    private Action<MetatraderConnectionState>? onConnectionStateChanged;
    private Action<string>? onLog;

    /// <summary>
    /// Guards _bidAskBySymbol, which is written from quote events and read by pricing calls on
    /// other threads.
    /// </summary>
    private readonly object _bidAskFlushGate = new();
    /// <summary>
    /// Holds the latest tick per symbol with its local UTC receipt time; each quote overwrites the
    /// entry, and the whole map is cleared on disconnect and after each connect.
    /// </summary>
    private readonly Dictionary<string, (double Ask, double Bid, DateTime ReceivedUtc)> _bidAskBySymbol = new();

    /// <summary>
    /// Time of the last successful connect; cached ticks received at or before it count as stale,
    /// so prices from an earlier session are not reused.
    /// </summary>
    private DateTime _reconnectCoreAtUtc = DateTime.MinValue;

    /// <summary>
    /// Static, so every Metatrader5Client instance shares it; every access locks the list itself.
    /// </summary>
    private static readonly List<Order> Orders = [];
    /// <summary>
    /// Upper bound for DownloadOrdersHistory before it throws a TimeoutException.
    /// </summary>
    private static readonly TimeSpan OrderHistoryDownloadTimeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Removing before adding means repeated calls on the same instance leave exactly one
    /// subscription per handler.
    /// </summary>
    private void InitClientEvents(MT5API client)
    {
        client.OnOrderUpdate -= UpdateOrder;
        client.OnOrderUpdate += UpdateOrder;
        client.OnConnectProgress -= ConnectProgressHandler;
        client.OnConnectProgress += ConnectProgressHandler;
        client.OnQuote -= QuoteEvent;
        client.OnQuote += QuoteEvent;
    }

    /// <param name="client">Client instance to disconnect (passed explicitly so the task does not read the mutable <see cref="mtClient"/> field).</param>
    private void DisconnectClientInBackground(MT5API? client)
    {
        if (client == null)
            return;

        // The handlers are detached synchronously, so the old instance stops calling into this
        // object before its disconnect even starts.
        client.OnOrderUpdate -= UpdateOrder;
        client.OnQuote -= QuoteEvent;
        client.OnConnectProgress -= ConnectProgressHandler;

        // The disconnect runs on the thread pool so the caller does not wait; any exception from
        // it is swallowed.
        _ = Task.Run(() =>
        {
            try
            {
                client.Disconnect();
            }
            catch
            {
                // Ignored
            }
        });
    }

    public event Action<MetatraderConnectionState> ConnectionStateChanged
    {
        add
        {
            Action<MetatraderConnectionState>? prev, next;
            // Lock-free compare-exchange loop: when another thread changes the field between the
            // read and the swap, the loop retries, so concurrent add and remove calls lose no
            // handler.
            do
            {
                prev = onConnectionStateChanged;
                next = (Action<MetatraderConnectionState>?)Delegate.Combine(prev, value);
            } while (!ReferenceEquals(Interlocked.CompareExchange(ref onConnectionStateChanged, next, prev), prev));
        }
        remove
        {
            Action<MetatraderConnectionState>? prev, next;
            do
            {
                prev = onConnectionStateChanged;
                next = (Action<MetatraderConnectionState>?)Delegate.Remove(prev, value);
            } while (!ReferenceEquals(Interlocked.CompareExchange(ref onConnectionStateChanged, next, prev), prev));
        }
    }

    public event Action<string> OnLog
    {
        add
        {
            // Same compare-exchange retry loop as ConnectionStateChanged, applied to the log
            // delegate.
            Action<string>? prev, next;
            do
            {
                prev = onLog;
                next = (Action<string>?)Delegate.Combine(prev, value);
            } while (!ReferenceEquals(Interlocked.CompareExchange(ref onLog, next, prev), prev));
        }
        remove
        {
            Action<string>? prev, next;
            do
            {
                prev = onLog;
                next = (Action<string>?)Delegate.Remove(prev, value);
            } while (!ReferenceEquals(Interlocked.CompareExchange(ref onLog, next, prev), prev));
        }
    }

    /// <summary>
    /// Set to true only when a Connected progress arrives for a non-investor account;
    /// DisconnectClient resets it.
    /// </summary>
    public bool WasConnected { get; private set; }

    /// <summary>
    /// Blocks for up to CONNECT_WAIT_MS. Connect failures and timeouts are not thrown; they are
    /// logged and returned through errorMessage, which stays empty on success.
    /// </summary>
    public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443, Token? tokens = null)
    {
        _user = (ulong)username;
        _password = password;
        // accounts is the same list object as Orders, so the lock and the Clear act on the shared
        // static cache.
        List<Order> accounts = Orders;

        lock (accounts)
        {
            // Drops cached order updates from any earlier login, so lookups do not return tickets
            // from another account.
            Orders.Clear();
        }

        MT5API currentClient = mtClient;
        // The new client gets its handlers before the old one is disconnected, so no connect event
        // is lost between the two.
        mtClient = new MT5API(_user, _password, server, port);
        InitClientEvents(mtClient);

        DisconnectClientInBackground(currentClient);
        
        errorMessage = string.Empty;
        
        try
        {
            // Throws a TimeoutException or the login's own exception; both are handled by the
            // catch below.
            ReconnectCore();

            if (IsConnected())
            {
                // Only the first symbol is subscribed here. On an empty symbol list,
                // FirstOrDefault returns a default pair and Subscribe receives a null key.
                var firstSymbol = mtClient.Symbols.Infos.FirstOrDefault();
                mtClient.Subscribe(firstSymbol.Key);
            }
        }
        catch (Exception connectException)
        {
            onLog?.Invoke(connectException.Message);
            errorMessage = connectException.Message;
        }
    }

    /// <summary>
    /// Requests orders from 30 days before to 30 days after local now on a worker task. A null
    /// history or a null order list becomes an empty array, so this never returns null.
    /// </summary>
    private Order[]? DownloadOrdersHistory()
    {
        Task<Order[]> downloadTask = Task.Run(() =>
        {
            OrderHistoryEventArgs? history =
                mtClient.DownloadOrderHistory(DateTime.Now.AddDays(-30), DateTime.Now.AddDays(30));
            if (history == null)
                return null;

            List<Order>? orders = history.Orders;
            if (orders == null)
                return null;

            return orders.ToArray();
        });

        // When the wait times out, the download task keeps running in the background. A failure
        // inside the task surfaces from Wait as an AggregateException.
        if (!downloadTask.Wait(OrderHistoryDownloadTimeout))
            throw new TimeoutException("MT5 order history download timed out.");

        return downloadTask.Result ?? [];
    }

    private void UpdateOrder(MT5API sender, OrderUpdate update)
    {
        Order order = update.Order;
        UpdateType type = update.Type;

        // Only the update types listed below are recorded; any other UpdateType falls through the
        // switch and is dropped.
        switch (type)
        {
            case UpdateType.PositionOpened:
            case UpdateType.PositionClosed:
            case UpdateType.OrderCanceled:
            case UpdateType.PendingOrderOpened:
            case UpdateType.PendingOrderCanceled:
            case UpdateType.OrderDone:
            case UpdateType.OrderPartial:
            case UpdateType.OrderPlaced:
            case UpdateType.PendingOrderModified:
            case UpdateType.OrderOpened:
            case UpdateType.OrderModified:
            case UpdateType.PositionOpenedPartially:
            case UpdateType.PositionClosedPartially:
                // Every matching update is appended, so one ticket can appear many times. Lookups
                // with LastOrDefault return its newest entry.
                lock (Orders)
                {
                    Orders.Add(order);
                }
                break;
        }
    }

    private void QuoteEvent(MT5API sender, Quote quote)
    {
        // Ignores quotes from a client that has already been replaced; a null sender is still
        // accepted.
        if (sender != null && !ReferenceEquals(sender, mtClient))
            return;

        lock (_bidAskFlushGate)
        {
            // The receipt time comes from the local UTC clock rather than from the quote, so the
            // freshness checks measure local arrival age.
            _bidAskBySymbol[quote.Symbol] = (quote.Ask, quote.Bid, DateTime.UtcNow);
        }
    }

    public void DisconnectClient()
    {
        // Clears the cache so that no tick is served after the disconnect. The disconnect runs
        // synchronously on the current client, and its handlers stay attached.
        WasConnected = false;
        lock (_bidAskFlushGate)
            _bidAskBySymbol.Clear();
        mtClient.Disconnect();
    }

    public bool IsInvestor()
    {
        // Any nonzero result of the bit test means the INVESTOR flag is set on the account.
        return (mtClient.Account.TradeFlags & AccountInfo.tradeFlags.INVESTOR) > 0;
    }

    public string GetAccountNumber()
    {
        return mtClient.User.ToString();
    }

    public string[] GetAllSymbols()
    {
        return mtClient.Symbols.Infos.Select(item => item.Key).ToArray();
    }

    /// <summary>
    /// Tries SearchMQ first and, if it throws, logs the error and tries Search instead. Returns
    /// null when both throw or when the wrapper is null.
    /// </summary>
    public BrokerCompanyWrap[]? GetBrokerCompany(string search)
    {
        try
        {
            BrokerCompanyWrapResult? wrap = BrokerCompanyWrapResult.FromBrokerCompany(Broker.SearchMQ(search));
            return wrap?.Result;
        }
        catch (Exception e)
        {
            onLog?.Invoke(e.Message);
            try
            {
                BrokerCompanyWrapResult? wrap = BrokerCompanyWrapResult.FromBrokerCompany(Broker.Search(search));
                return wrap?.Result;
            }
            catch (Exception exception)
            {
                onLog?.Invoke(exception.Message);
                return null;
            }
        }
    }

    public double GetBrokerSpread(string symbol)
    {
        // Cached tick Ask − Bid; polls GetQuote when no fresh tick is cached.
        lock (_bidAskFlushGate)
        {
            if (_bidAskBySymbol.TryGetValue(symbol, out (double ask, double bid, DateTime receivedUtc) ask))
            {
                // Example: a tick received 4900 ms ago is used (4900 ≤ 5000), while one received
                // 5100 ms ago falls through to polling. A tick is also skipped if it predates the
                // last connect or if its ask or bid is 0.
                if ((DateTime.UtcNow - ask.receivedUtc).TotalMilliseconds <= QuoteFreshnessMs &&
                    ask.receivedUtc > _reconnectCoreAtUtc && ask.ask != 0)
                {
                    if (ask.bid != 0)
                        return Math.Round(ask.ask - ask.bid, 12);
                }
            }
        }

        // Calls GetQuote every 20 ms without holding the cache lock. It returns 0 when GetQuote
        // throws or when no quote arrives within QuoteFreshnessMs, so 0 stands for an unknown
        // spread.
        DateTime pollDeadlineUtc = DateTime.UtcNow.AddMilliseconds(QuoteFreshnessMs);
        while (true)
        {
            Quote? quote;
            try
            {
                quote = mtClient.GetQuote(symbol, 0, 0);
            }
            catch (Exception exception)
            {
                onLog?.Invoke($"Failed to get spread for {symbol}: {exception.Message}");
                return 0;
            }

            if (quote != null)
                return Math.Round(quote.Ask - quote.Bid, 12);

            if (DateTime.UtcNow >= pollDeadlineUtc)
            {
                onLog?.Invoke(
                    $"No quote for {symbol} after {QuoteFreshnessMs} ms (mt5api retry window).");
                return 0;
            }

            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Linear scan over all symbol infos, matching the symbol name against each key.
    /// </summary>
    public double GetContractSize(string symbol) =>
        mtClient.Symbols.Infos.FirstOrDefault(item => item.Key == symbol).Value.ContractSize;

    public double GetDigitCount(string symbol)
    {
        return mtClient.Symbols.Infos.FirstOrDefault(item => item.Key == symbol).Value.Digits;
    }

    public IMetatraderOrder? GetHistoricOrder(long orderNumber)
    {
        Order? order;
        // Searches the cached updates first and takes the newest entry for the ticket. orderNumber
        // is cast to int, so under the default unchecked context a value above int.MaxValue is
        // truncated before the comparison.
        lock (Orders) order = Orders.LastOrDefault(x => x.Ticket == (int)orderNumber);

        if (order != null)
        {
            return new MetatraderOrder(order, true);
        }

        // Falls back to the ±30-day history download, which can throw a TimeoutException to the
        // caller.
        Order? result = DownloadOrdersHistory()?.FirstOrDefault(x => x.Ticket == (int)orderNumber);
        return result != null ? new MetatraderOrder(result, true) : null;
    }

    /// <summary>
    /// Returns true only when a TCP connect to host:port completes within timeout. A timeout or any
    /// exception returns false, and disposing the client abandons a connect that is still pending.
    /// </summary>
    private static bool ProbeBrokerTcpEndpoint(string host, int port, TimeSpan timeout)
    {
        try
        {
            using var client = new System.Net.Sockets.TcpClient();

            IAsyncResult result = client.BeginConnect(host, port, null, null);
            bool success = result.AsyncWaitHandle.WaitOne(timeout);

            if (!success)
            {
                return false;
            }

            client.EndConnect(result);
            return true;
        }
        catch
        {
            return false;
        }
    }

    private static bool IsOptionsConnectException(Exception? ex)
    {
        if (ex == null)
            return false;

        var msg = ex.Message;
        // A null message leaves optionsEndpointIndex null, and the lifted comparison null >= 0 is
        // false, so such exceptions return false.
        int? optionsEndpointIndex = msg?.IndexOf("options", StringComparison.OrdinalIgnoreCase);
        const int index = 0;

        bool containsOptionsError = optionsEndpointIndex >= index;

        return containsOptionsError;
    }

    /// <summary>
    /// Lot limits and trade mode come from the symbol's group settings, not from its SymbolInfo.
    /// </summary>
    public double GetLotStep(string symbol) => mtClient.Symbols.GetGroup(symbol).LotsStep;

    public double GetMaximumLot(string symbol)
        => mtClient.Symbols.GetGroup(symbol).MaxLots;

    public double GetMinLot(string symbol)
    {
        try
        {
            return mtClient.Symbols.GetGroup(symbol).MinLots;
        }
        catch
        {
            // Any failure, such as an unknown symbol, is reported as a minimum lot of 0.
            return 0;
        }
    }

    public int GetOpenOrdersCount() => mtClient.GetOpenedOrders().Length;

    public int GetProfitCalculationMode(string symbol)
    {
        KeyValuePair<string, SymbolInfo>
            symbolInfo = mtClient.Symbols.Infos.FirstOrDefault(item => item.Key == symbol);

        // Only a numeric CalcMode of 1 maps to 2; every other mode, and an unknown symbol's
        // default value, returns 0.
        if ((int)symbolInfo.Value.CalcMode == 1)
        {
            return 2;
        }

        return 0;
    }

    public string GetProfitCalculationModeString(string symbol)
    {
        KeyValuePair<string, SymbolInfo>
            symbolInfo = mtClient.Symbols.Infos.FirstOrDefault(item => item.Key == symbol);

        // Returns the enum member's name, or its number when the value has no named member.
        return $"{symbolInfo.Value.CalcMode}";
    }

    public string AccountCompanyName() => mtClient.AccountCompanyName;

    /// <summary>
    /// Resolves an order whose ticket matches <paramref name="orderNumber"/>.
    /// </summary>
    public IMetatraderOrder? GetRunningOrder(long orderNumber)
    {
        Order? order;
        try
        {
            mtClient.UpdateProfits();
            order = mtClient.GetOpenedOrders().FirstOrDefault(item => item.Ticket == orderNumber);
            // Treating a missing ticket as an exception sends it through the same fallback as a
            // library failure: first the newest cached update, then the downloaded history. The
            // message is logged and null returned only when both miss.
            if (order == null)
                throw new Exception("Not found TICKET");

            return new MetatraderOrder(order, false);
        }
        catch (Exception exception)
        {
            lock (Orders) order = Orders.LastOrDefault(item => item.Ticket == (int)orderNumber);
            if (order != null)
            {
                return new MetatraderOrder(order, true);
            }

            order = DownloadOrdersHistory()?.FirstOrDefault(item => item.Ticket == (int)orderNumber);
            if (order != null)
            {
                return new MetatraderOrder(order, true);
            }
            onLog?.Invoke(exception.Message);
            return null;
        }
    }

    public double GetTickSize(string symbol) =>
        mtClient.Symbols.Infos.FirstOrDefault(item => item.Key == symbol).Value.TickSize;

    public double GetTickValue(string symbol, bool isBuy) =>
        mtClient.Symbols.Infos.FirstOrDefault(item => item.Key == symbol).Value.TickValue;

    public string GetWalletSymbol() => mtClient.AccountCurrency;

    public bool IsConnected() => mtClient.Connected;

    public bool IsPairDisabled(string symbol)
    {
        TradeMode enabled = mtClient.Symbols.GetGroup(symbol).TradeMode;
        bool isDisabled;
        // Both Disabled and CloseOnly count as disabled; every other trade mode allows new trades.
        if (enabled == TradeMode.Disabled || enabled == TradeMode.CloseOnly)
        {
            isDisabled = true;
            return isDisabled;
        }

        isDisabled = false;
        return isDisabled;
    }

    public bool SymbolExist(string symbol) => mtClient.Symbols.Exist(symbol);

    /// <summary>
    /// Sell-side actions are priced at the bid and buy-side actions at the ask. Returns 0 for an
    /// unknown symbol, for a disabled pair unless ignoreDisabledPair is set, and when no quote is
    /// obtained.
    /// </summary>
    public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true)
    {
        if (!SymbolExist(symbol))
            return 0;

        if (!IsPairDisabled(symbol) || ignoreDisabledPair)
        {
            Quote? quote;
            lock (_bidAskFlushGate)
            {
                if (_bidAskBySymbol.TryGetValue(symbol, out (double ask, double bid, DateTime receivedUtc) ask))
                {
                    TimeSpan sinceTickUtc = DateTime.UtcNow - ask.receivedUtc;
                    // Unlike GetBrokerSpread, this cached path does not reject a zero ask or bid.
                    // An action type outside both switch groups skips the cache and later reaches
                    // the throwing default arm.
                    if (sinceTickUtc.TotalMilliseconds <= QuoteFreshnessMs &&
                        ask.receivedUtc > _reconnectCoreAtUtc)
                    {
                        switch (ACTION_TYPE)
                        {
                            case ACTION_TYPE.SELL:
                            case ACTION_TYPE.SELL_LIMIT:
                            case ACTION_TYPE.SELL_STOP:
                                return ask.bid;
                            case ACTION_TYPE.BUY:
                            case ACTION_TYPE.BUY_LIMIT:
                            case ACTION_TYPE.BUY_STOP:
                                return ask.ask;
                        }
                    }
                }
            }

            quote = null;
            // With wait set, GetQuote is called up to 8 times with no delay between attempts, and
            // exceptions propagate. Otherwise a single call passes 1000 * 20 as its second
            // argument, and any exception yields 0.
            if (wait)
            {
                int retries = 0;
                while (quote == null && retries < 8)
                {
                    retries++;
                    quote = mtClient.GetQuote(symbol, 0, 0);
                }
            }
            else
            {
                try
                {
                    quote = mtClient.GetQuote(symbol, 1000 * 20, 0);
                }
                catch
                {
                    return 0;
                }
            }

            if (quote == null)
            {
                return 0;
            }

            return ACTION_TYPE switch
            {
                ACTION_TYPE.SELL or ACTION_TYPE.SELL_LIMIT or ACTION_TYPE.SELL_STOP => quote.Bid,
                ACTION_TYPE.BUY or ACTION_TYPE.BUY_LIMIT or ACTION_TYPE.BUY_STOP => quote.Ask,
                _ => throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null)
            };
        }

        return 0;
    }

    public bool OrderCancel(long orderNumber)
    {
        bool success;
        try
        {
            // If the ticket is not among the open orders, order is null, and the resulting
            // NullReferenceException is caught, logged and reported as false.
            Order? order = mtClient.GetOpenedOrders().FirstOrDefault(item => item.Ticket == orderNumber);
            // The close reuses the order's own symbol, close price, full lot size, type and
            // comment; a non-null result counts as success.
            var closed = mtClient.OrderClose(orderNumber, order.Symbol, order.ClosePrice, order.Lots, order.OrderType, comment: order.Comment);

            success = closed != null;
        }
        catch (Exception e)
        {
            onLog?.Invoke(e.Message);
            success = false;
        }

        return success;
    }

    public bool OrderClose(long orderNumber)
    {
        bool success;
        try
        {
            Order? order = mtClient.GetOpenedOrders().FirstOrDefault(item => item.Ticket == orderNumber);
            // Same lookup and close as OrderCancel: the full lot size at the order's close price,
            // with a non-null result counting as success.
            var closed = mtClient.OrderClose(orderNumber, order.Symbol, order.ClosePrice, order.Lots, order.OrderType, comment: order.Comment);

            success = closed != null;
        }
        catch (Exception e)
        {
            onLog?.Invoke(e.Message);
            success = false;
        }

        return success;
    }

    public bool OrderClosePartially(long orderNumber, double lots)
    {
        try
        {
            Order? order = mtClient.GetOpenedOrders().FirstOrDefault(item => item.Ticket == orderNumber);
            // Identical to OrderClose except that only the given lots are closed.
            var modified = mtClient.OrderClose(orderNumber, order.Symbol, order.ClosePrice, lots, order.OrderType, comment: order.Comment);
            return modified != null;
        }
        catch (Exception e)
        {
            onLog?.Invoke(e.Message);
            return false;
        }
    }

    public IMetatraderOrder[] GetAllOpenedOrders()
    {
        // The profits are updated before the snapshot of open orders is taken, and every order is
        // wrapped with false as its second argument.
        mtClient.UpdateProfits();
        Order[] openedOrders = mtClient.GetOpenedOrders();
        return openedOrders.Select(o => new MetatraderOrder(o, false)).Cast<IMetatraderOrder>().ToArray();
    }

    public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
    {
        // A ticket that is not open leaves order null, so the next line throws. Errors propagate
        // to the caller, and the method returns true whenever OrderModify returns without
        // throwing.
        Order? order = mtClient.GetOpenedOrders().FirstOrDefault(item => item.Ticket == orderNumber);
        mtClient.OrderModify(orderNumber, order.Symbol, order.Lots, newPrice, order.OrderType, newStopLoss, newTp,
            0, 0, new Expiration { DateTime = newExpiration, Type = ExpirationType.Specified });
        return true;
    }

    private static bool OrderExceptionTreated(Exception exception)
    {
        string exceptionMessage = exception.Message;
        string? lowerCaseMessage = exceptionMessage?.ToLowerInvariant();
        lowerCaseMessage ??= string.Empty;

        // Matching is case-insensitive on the lowered message, and a null message counts as empty.
        // OrderSend's own timeout is a TimeoutException whose message also contains "exceeded".
        if (exception is TimeoutException || lowerCaseMessage.Contains("maximum wait time") ||
            lowerCaseMessage.Contains("infinite") || lowerCaseMessage.Contains("exceeded"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Market orders are sent at the live price and pending ones at their own price, with the
    /// expiration moved onto the server clock as on MT4. A send that times out or fails with a
    /// treated exception may still have been executed, so the newest open order of the symbol with
    /// the same comment is returned instead (0 when there is none); other errors propagate.
    /// </summary>
    public long OrderSend(string itemSymbol, ACTION_TYPE tradeOperation, double itemLots, double itemSymbolValue,
        double itemStopLoss, double itemTp1, string comment, DateTime expiration, int slippage, long magicNumber = 0)
    {
        // Captured once so that the send and the fallback lookup use the same instance even if
        // Reconnect swaps mtClient in the meantime.
        MT5API client = mtClient;
        comment ??= string.Empty;
        bool pending = MetatraderHelper.IsOderAction(tradeOperation);
        // MarketInfo can return 0 when no quote is available, and that 0 is then sent as the
        // price.
        double price = pending ? itemSymbolValue : MarketInfo(itemSymbol, tradeOperation);
        Expiration? expirationOrder = pending
            ? new Expiration { DateTime = client.ServerTime + (expiration.ToUniversalTime() - DateTime.UtcNow), Type = ExpirationType.Specified }
            : null;
        Task<Order> send = Task.Run(() => client.OrderSend(itemSymbol, itemLots, price, tradeOperation.ACTION_TYPEToOrderType(),
            itemStopLoss, itemTp1, (ulong)slippage, comment, magicNumber, FillPolicy.FillAnyRemain, expirationOrder));
        try
        {
            // WhenAny completes with whichever task finishes first, so its Result never throws. If
            // the delay wins, the send keeps running, and the thrown TimeoutException is handled
            // by the filter below.
            if (!ReferenceEquals(Task.WhenAny(send, Task.Delay(ORDER_SEND_WAIT_MS)).Result, send))
                throw new TimeoutException("MT5 order send exceeded " + ORDER_SEND_WAIT_MS + " ms.");
            // GetAwaiter().GetResult() rethrows the send's own exception unwrapped, which lets the
            // filter inspect its real type and message.
            return send.GetAwaiter().GetResult().Ticket;
        }
        catch (Exception e) when (OrderExceptionTreated(e))
        {
            onLog?.Invoke(e.Message);
            // Because comment was normalized to empty, a null comment matches orders with an empty
            // comment. When several orders match, the last one returned by GetOpenedOrders wins.
            return client.GetOpenedOrders().LastOrDefault(o => o.Symbol == itemSymbol && o.Comment == comment)?.Ticket ?? 0;
        }
    }

    /// <summary>
    /// Logs the current client in, waiting at most CONNECT_WAIT_MS. A refused login rethrows its
    /// own exception and a connect that takes longer throws a TimeoutException.
    /// </summary>
    private void ReconnectCore()
    {
        MT5API client = mtClient;
        // Runs the blocking Connect on the thread pool so the wait below can be bounded.
        Task connect = Task.Run(client.Connect);
        if (!ReferenceEquals(Task.WhenAny(connect, Task.Delay(CONNECT_WAIT_MS)).Result, connect))
            throw new TimeoutException("MT5 connect exceeded " + CONNECT_WAIT_MS + " ms.");
        // Rethrows the connect's own exception unwrapped. After a timeout, the connect task keeps
        // running unobserved.
        connect.GetAwaiter().GetResult();
    }

    /// <summary>
    /// Unlike BeginConnect, exceptions from ReconnectCore reach the caller. On success it drops
    /// cached ticks and resubscribes every symbol, unsubscribing them first.
    /// </summary>
    public void Reconnect(string host, int port)
    {
        MT5API currentMtClient = mtClient;
        mtClient = new MT5API(_user, _password, host, port);
        InitClientEvents(mtClient);
        DisconnectClientInBackground(currentMtClient);

        ReconnectCore();

        if (!IsConnected())
            return;

        lock (_bidAskFlushGate)
            _bidAskBySymbol.Clear();
        // Stamped after the connect returns, so ticks that arrived before this point are treated
        // as stale even if the Connected progress already stamped an earlier time.
        _reconnectCoreAtUtc = DateTime.UtcNow;
        mtClient.Unsubscribe(GetAllSymbols());
        mtClient.Subscribe(GetAllSymbols());
    }

    /// <summary>
    /// Every progress value is logged. Connected resets the tick cache and the connect stamp, but
    /// only non-investor logins set WasConnected and raise Connected. Exception and Disconnect both
    /// raise Error, and any other value is only logged.
    /// </summary>
    private void ConnectProgressHandler(MT5API sender, ConnectEventArgs args)
    {
        if (sender != null && !ReferenceEquals(sender, mtClient))
            return;

        onLog?.Invoke(args.Progress.ToString());
        switch (args.Progress)
        {
            case ConnectProgress.Connected:
            {
                lock (_bidAskFlushGate)
                    _bidAskBySymbol.Clear();
                _reconnectCoreAtUtc = DateTime.UtcNow;

                if (!IsInvestor())
                {
                    WasConnected = true;
                    onConnectionStateChanged?.Invoke(MetatraderConnectionState.Connected);
                }

                break;
            }
            case ConnectProgress.Exception:
                onLog?.Invoke("Connection failed: " + args.Exception);
                onConnectionStateChanged?.Invoke(MetatraderConnectionState.Error);
                break;
            case ConnectProgress.Disconnect:
                onConnectionStateChanged?.Invoke(MetatraderConnectionState.Error);
                break;
        }
    }

    public async Task<PriceBarData[]> DownloadPriceHistoryAsync(string symbol, DateTime from, DateTime to, int timeframeMinutes = 1)
    {
        try
        {
            MT5API? client = this.mtClient;
            // A null client and a disconnected client both return an empty array without calling
            // the library.
            if (client is not { Connected: true })
            {
                onLog?.Invoke("Cannot download price history: not connected");
                return Array.Empty<PriceBarData>();
            }

            Bar[]? bars = await client.DownloadQuoteHistoryAsync(symbol, from, to, timeframeMinutes);
            if (bars is null || bars.Length == 0)
                return Array.Empty<PriceBarData>();

            // Volume is cast to long, which truncates any fractional part.
            return bars.Select(b => new PriceBarData
            {
                Time = b.Time,
                Open = b.OpenPrice,
                High = b.HighPrice,
                Low = b.LowPrice,
                Close = b.ClosePrice,
                Volume = (long)b.Volume
            }).ToArray();
        }
        catch (Exception ex)
        {
            onLog?.Invoke($"DownloadPriceHistoryAsync failed for {symbol}: {ex.Message}");
            return Array.Empty<PriceBarData>();
        }
    }

    /// <inheritdoc />
    public DateTime GetServerTime()
    {
        MT5API? client = this.mtClient;
        // DateTime.MinValue signals that there is no connection to read server time from.
        if (client is not { Connected: true })
            return DateTime.MinValue;

        return client.ServerTime;
    }
}
