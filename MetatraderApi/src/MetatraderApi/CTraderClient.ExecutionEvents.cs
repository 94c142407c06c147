/*
 * Turns cTrader Open API execution events into order-update notifications, rebuilds the connection
 * after it is lost, and runs request/response exchanges over the observable ApiClient stream. A
 * request subscribes to its expected response type before the message is sent, then completes a
 * TaskCompletionSource when the response, an error or the timeout arrives; callers such as
 * GetAllHistoricOrder block on that result. Spot, disconnect and execution subscriptions are
 * stored on model so RestoreConnection can dispose them before connecting a new client. The
 * remaining public members answer quote lookups from the current bid or ask, or return fixed
 * values.
 */
using Google.Protobuf;
using MetatraderApi.Model;
using OpenAPI.Net;
using OpenAPI.Net.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace MetatraderApi
{
    public partial class CTraderClient : IMetaTraderClient
    {
        /// <summary>
        /// Picks an OrderUpdateAction from the execution type, order type and closing flag, then
        /// reports it to orderUpdateHandlers with a CTraderTrade built from either the order or the
        /// position.
        /// </summary>
        private void OnExecutionEvent(ProtoOAExecutionEvent obj)
        {
            var holder = new ExecutionEventHolder { Execution = obj };
            // Branches that only update state, such as a filled market order or a cancelled market
            // order, leave this Unknown, which suppresses the notification below.
            var action = MetatraderApi.OrderUpdateAction.Unknown;

            // Order and position data from the event are applied before the switch, so every
            // branch starts from the already-updated state.
            UpdateOrder(obj.Order);
            UpdateRunningPosition(obj.Position);
            logHandlers?.Invoke("异常类型 " + obj.ExecutionType.ToString());

            switch (obj.ExecutionType)
            {
                case ProtoOAExecutionType.OrderAccepted:
                    // With `is ... or ...` binding tighter than `&&`, this reads as: a Limit, Stop
                    // or StopLimit order whose status is Accepted.
                    if (obj.Order.OrderType is ProtoOAOrderType.Limit or ProtoOAOrderType.Stop or ProtoOAOrderType.StopLimit
                        && obj.Order.OrderStatus == ProtoOAOrderStatus.OrderStatusAccepted)
                    {
                        action = MetatraderApi.OrderUpdateAction.PendingOpen;
                    }
                    else if (obj.Order.OrderType is ProtoOAOrderType.Market or ProtoOAOrderType.MarketRange && !obj.Order.ClosingOrder)
                    {
                        action = MetatraderApi.OrderUpdateAction.Open;
                        AddRunningPosition(obj.Position);
                    }
                    else if (obj.Order.OrderType == ProtoOAOrderType.StopLossTakeProfit && obj.Order.ClosingOrder)
                    {
                        action = MetatraderApi.OrderUpdateAction.Modify;
                    }
                    else if (obj.Order.OrderType is ProtoOAOrderType.Market or ProtoOAOrderType.MarketRange && obj.Order.ClosingOrder)
                    {
                        // The order volume is compared with the position volume: a closing order
                        // of 100000 against a position of 300000 is a partial close, while 300000
                        // against 300000 is a full Close.
                        if (obj.Order.TradeData.Volume != obj.Position.TradeData.Volume)
                        {
                            action = MetatraderApi.OrderUpdateAction.PartialyClosed;
                            // orderLock guards model.Running; the tracked entry's volume shrinks
                            // by the closed amount, so 300000 minus 100000 leaves 200000. If no
                            // entry matches, nothing changes.
                            lock (orderLock)
                            {
                                var running = model.Running.FirstOrDefault(holder.Matches);
                                if (running != null)
                                {
                                    running.TradeData.Volume -= obj.Order.TradeData.Volume;
                                }
                            }
                        }
                        else
                        {
                            action = MetatraderApi.OrderUpdateAction.Close;
                        }
                    }
                    break;
                case ProtoOAExecutionType.OrderFilled:
                    // A filled pending order is only recorded, and a filled market opening only
                    // adds the running position; neither sets an action, so neither raises a
                    // notification.
                    if (obj.Order.OrderType is ProtoOAOrderType.Limit or ProtoOAOrderType.Stop or ProtoOAOrderType.StopLimit
                        && obj.Order.OrderStatus == ProtoOAOrderStatus.OrderStatusAccepted)
                    {
                        AddOrder(obj.Order);
                    }
                    else if (obj.Order.OrderType is ProtoOAOrderType.Market or ProtoOAOrderType.MarketRange && !obj.Order.ClosingOrder)
                    {
                        AddRunningPosition(obj.Position);
                    }
                    else if (obj.Deal != null && obj.Position.PositionStatus == ProtoOAPositionStatus.PositionStatusClosed)
                    {
                        action = MetatraderApi.OrderUpdateAction.Close;
                    }
                    break;
                case ProtoOAExecutionType.OrderReplaced:
                    if (obj.Order.OrderType is ProtoOAOrderType.Limit or ProtoOAOrderType.Stop or ProtoOAOrderType.StopLimit)
                    {
                        action = MetatraderApi.OrderUpdateAction.PendingModify;
                    }
                    else if (obj.Order.OrderType == ProtoOAOrderType.StopLossTakeProfit)
                    {
                        // A replaced stop-loss/take-profit order that carries a deal is treated as
                        // a Close; without a deal it is a Modify.
                        action = obj.Deal != null ? MetatraderApi.OrderUpdateAction.Close : MetatraderApi.OrderUpdateAction.Modify;
                    }
                    break;
                case ProtoOAExecutionType.OrderCancelled:
                case ProtoOAExecutionType.OrderExpired:
                case ProtoOAExecutionType.OrderRejected:
                case ProtoOAExecutionType.OrderCancelRejected:
                    // Cancelled, expired or rejected pending orders are reported as PendingClose;
                    // for any other order type the position event is applied at once, with no
                    // notification.
                    if (obj.Order.OrderType is ProtoOAOrderType.Limit or ProtoOAOrderType.Stop or ProtoOAOrderType.StopLimit)
                    {
                        action = MetatraderApi.OrderUpdateAction.PendingClose;
                    }
                    else
                    {
                        ApplyPositionEvent(obj.Position);
                    }
                    break;
            }

            if (action != MetatraderApi.OrderUpdateAction.Unknown)
            {
                // The quote is looked up with a blocking wait. A buy position is priced at the ask
                // and a sell at the bid, and a null quote gives a price of 0.
                var symbol = GetSymbolName(obj.Order.TradeData.SymbolId);
                var quote = FetchAccountDataAsync(obj.Position.TradeData.SymbolId).Result;
                var price = quote == null ? 0 : obj.Position.TradeData.TradeSide == ProtoOATradeSide.Buy ? quote.Ask : quote.Bid;
                if (orderUpdateHandlers != null)
                {
                    // PendingOpen, PendingModify and Open are built from the order together with
                    // the symbol's data; every other action is built from the position. Only a
                    // PartialyClosed action passes a remaining volume (position minus order, for
                    // example 300000 − 100000 = 200000); the rest pass 0.
                    orderUpdateHandlers(new(action,
                        action is not (MetatraderApi.OrderUpdateAction.PendingOpen or MetatraderApi.OrderUpdateAction.PendingModify or MetatraderApi.OrderUpdateAction.Open)
                        ? new CTraderTrade(obj.Position, symbol, price, 0, GetContractSize(symbol), action is MetatraderApi.OrderUpdateAction.PartialyClosed ? obj.Position.TradeData.Volume - obj.Order.TradeData.Volume : 0)
                        : new CTraderTrade(obj.Order, symbol, price, 0, model.Symbols.FirstOrDefault(x => x.LightSymbol.SymbolName == symbol)?.Data, GetContractSize(symbol))));
                }
            }
            // The position event is applied only after the handlers have run, so handlers receive
            // the trade before the close reaches the stored state.
            if (action is MetatraderApi.OrderUpdateAction.PendingClose or MetatraderApi.OrderUpdateAction.Close)
            {
                ApplyPositionEvent(obj.Position);
            }
        }

        /// <summary>
        /// Runs under connectLock and does nothing when already connected or when no earlier
        /// connection succeeded. Waiters on connectionTask are released in every outcome.
        /// </summary>
        private void RestoreConnection(bool instant = true)
        {
            lock (connectLock)
            {
                if (IsConnected()) return;
                if (WasConnected)
                {
                    // With instant false, the existing connectionTask is kept and completed in the
                    // finally block instead of a new one.
                    if (instant) connectionTask = new();
                    isConnecting = true;
                    try
                    {
                        // These are the subscriptions stored by SubscribeSpots; they are disposed
                        // before the clients so the old stream feeds no handlers.
                        model.SpotSubscriptions?.Dispose();
                        model.Disconnection?.Dispose();
                        model.OnTradeUpdate?.Dispose();
                        connectionTimer?.Dispose();
                        // Dispose failures are swallowed so one failing client cannot stop the
                        // other from being disposed or block the reconnect.
                        try
                        {
                            secondaryClient?.Dispose();
                        }
                        catch { }
                        try
                        {
                            client?.Dispose();
                        }
                        catch { }

                        // Reconnects with a 10000 ms timeout and the stored access token, then
                        // selects the account again.
                        BeginConnect(null, 0, null, out _, 10000, accessToken);
                        if (!CTradeSetAccountID(model.Account))
                        {
                            logHandlers?.Invoke("重新连接完成");
                            connectionStateChanged?.Invoke(MetatraderConnectionState.Disconnected);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure clears authSucceeded and reports Disconnected instead of
                        // throwing to the caller.
                        logHandlers?.Invoke("连接遇到错误 " + ex.Message);
                        authSucceeded = false;
                        connectionStateChanged?.Invoke(MetatraderConnectionState.Disconnected);

                    }
                    finally
                    {
                        // TrySetResult tolerates a task that is already complete, and isConnecting
                        // is cleared even after an exception.
                        connectionTask.TrySetResult();
                        isConnecting = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the completion source without sending anything. The caller must send the request
        /// afterwards, so the response subscription already exists when the reply arrives.
        /// </summary>
        private TaskCompletionSource<T> SendRequest<T>(string action = null, bool isQuote = false, bool isStillTry = false, int timeOut = 10000) where T : IMessage, IMessage<T>, new()
        {
            var awaiter = new RequestAwaiter<T>();
            awaiter.Client = this;
            awaiter.Attempt = timeOut;
            // A disposed client triggers an immediate reconnect before any subscription is made on
            // it.
            if (ApiClient.IsDisposed)
            {
                RestoreConnection(true);
            }
            awaiter.Completion = new TaskCompletionSource<T>();
            awaiter.Subscription = null;
            awaiter.ErrorSubscription = null;
            awaiter.ExecutionSubscription = null;
            awaiter.Cancellation = new CancellationTokenSource();
            // ContinueWith uses no options, so OnCompleted runs when the delay of timeOut
            // milliseconds ends and also when Cancellation is cancelled.
            _ = Task.Delay(awaiter.Attempt, awaiter.Cancellation.Token).ContinueWith(awaiter.OnCompleted, TaskScheduler.Default);
            // ProtoOAErrorRes responses are always watched; this subscription is stored in
            // ExecutionSubscription.
            awaiter.ExecutionSubscription = ApiClient.OfType<ProtoOAErrorRes>().Subscribe(awaiter.HandleErrorResponse);
            if (isQuote)
            {
                // Order error events are watched only when isQuote is set.
                awaiter.ErrorSubscription = ApiClient.OfType<ProtoOAOrderErrorEvent>().Subscribe(awaiter.HandleOrderError);
            }
            // Results and stream exceptions for T go to the awaiter, which owns completing the
            // returned source.
            awaiter.Subscription = ApiClient.OfType<T>().Subscribe(awaiter.HandleResult, awaiter.HandleException);

            return awaiter.Completion;
        }

        /// <summary>
        /// Stores the disconnect, execution and spot subscriptions on model, where
        /// RestoreConnection disposes them. The returned task completes through the handler when
        /// the subscribe response arrives.
        /// </summary>
        private Task SubscribeSpots(IEnumerable<long> symbolIds)
        {
            var handler = new SpotSubscriptionHandler();
            handler.Client = this;
            model.Disconnection = ApiClient.OfType<ProtoOAClientDisconnectEvent>().Subscribe(handler.OnDisconnect, handler.ReportException);
            model.OnTradeUpdate = ApiClient.OfType<ProtoOAExecutionEvent>().Subscribe(handler.HandleExecution, handler.ReportError);
            var request = new ProtoOASubscribeSpotsReq { CtidTraderAccountId = model.Account.AccountID, SymbolId = { symbolIds } };
            model.SpotSubscriptions = ApiClient.OfType<ProtoOASpotEvent>().Subscribe(handler.HandleSpot, handler.ReportFault);
            handler.SubscribeCompletion = new TaskCompletionSource<ProtoOASubscribeSpotsRes>();
            handler.Subscription = null;
            // The response subscription is in place before the request is sent, and the send
            // itself is awaited synchronously.
            handler.Subscription = ApiClient.OfType<ProtoOASubscribeSpotsRes>().Subscribe(handler.HandleSubscribed, handler.FailSubscription);
            ApiClient.SendMessage(request).Wait();

            return handler.SubscribeCompletion.Task;
        }

        /// <summary>
        /// Blocks until the account is initialized and the deal list arrives, with a 30000 ms
        /// timeout for the response.
        /// </summary>
        public IMetatraderOrder[] GetAllHistoricOrder()
        {
            List<IMetatraderOrder> trades = new List<IMetatraderOrder>();
            InitializeAccountAsync().Wait();
            // The awaiter is created before the request is sent so the deal list response cannot
            // be missed.
            var response = SendRequest<ProtoOADealListRes>(null, false, false, 30000);
            var request = new ProtoOADealListReq { CtidTraderAccountId = model.Account.AccountID };

            ApiClient.SendMessage(request).Wait();
            foreach (var deal in response.Task.Result.Deal)
            {
                // Only deals with close-position details become trades; opening deals are skipped.
                if (deal.ClosePositionDetail != null)
                {
                    var symbol = GetSymbolName(deal.SymbolId);
                    // Each closing deal is paired with the first stored deal of the same position
                    // id, or null if there is none.
                    trades.Add(new CTraderTrade(deal, symbol, GetContractSize(symbol), model.Deals.FirstOrDefault(x => x.PositionId == deal.PositionId)));
                }
            }
            return trades.ToArray();
        }

        public IMetatraderOrder[] GetOpenOrders()
        {
            return GetAllOpenedOrders();
        }

        public string GetAccountSymbolCurrency()
        {
            // Reads the deposit asset's name from the model.
            return model.AccountDepositAsset.Name;
        }

        public int GetProfitCalculationMode(string symbol)
        {
            // Returns 0 for every symbol.
            return 0;
        }

        public string GetProfitCalculationModeString(string symbol)
        {
            // Returns null for every symbol.
            return null;
        }

        public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair, bool wait)
        {
            // Sell-side action types read the bid and buy-side types read the ask, each with a
            // blocking quote lookup. A missing quote returns 0, and any other action type throws.
            switch (ACTION_TYPE)
            {
                case ACTION_TYPE.SELL:
                case ACTION_TYPE.SELL_LIMIT:
                case ACTION_TYPE.SELL_STOP:
                    if (FetchAccountDataAsync(GetSymbolId(symbol)).Result is { } sellQuote)
                        return sellQuote.Bid;
                    return 0;
                case ACTION_TYPE.BUY:
                case ACTION_TYPE.BUY_LIMIT:
                case ACTION_TYPE.BUY_STOP:
                    if (FetchAccountDataAsync(GetSymbolId(symbol)).Result is { } buyQuote)
                        return buyQuote.Ask;
                    return 0;
                default: throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
            }
        }

        public Task<PriceBarData[]> DownloadPriceHistoryAsync(string symbol, DateTime from, DateTime to, int timeframeMinutes = 1)
        {
            // Returns an already completed task holding an empty array, whatever the symbol or
            // range.
            return Task.FromResult(Array.Empty<PriceBarData>());
        }

        public DateTime GetServerTime()
        {
            // Returns DateTime.MinValue on every call.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Holds a bid/ask pair with their timestamps; the properties can be set only during
        /// initialization.
        /// </summary>
        private class PriceQuote
        {

            public PriceQuote() { }
            public double Ask { get; init; }
            public long AskTimestamp { get; init; }
            public double Bid { get; init; }
            public long BidTimestamp { get; init; }
        }

        /// <summary>
        /// Pairs static delegate fields with instance methods of matching shape on a single shared
        /// Instance; the methods read single fields of symbols or accounts.
        /// </summary>
        private sealed class DelegateCache
        {
            public static Func<SymbolModel, long> SymbolIdSelector;
            public static Func<SymbolModel, long> SymbolIdKeySelector;
            public static Func<ProtoOACtidTraderAccount, CTraderAccount> AccountFromCtidAccount;
            public static Func<SymbolModel, string> SymbolNameSelector;
            public static Func<SymbolModel, bool> ZeroBidPredicate;
            public static Func<ProtoOALightSymbol, long> LightSymbolIdSelector;
            public static Func<ProtoOALightSymbol, bool> LightSymbolEnabledPredicate;
            public static readonly DelegateCache Instance = new DelegateCache();

            internal long SelectSymbolId(SymbolModel symbol)
            {
                return symbol.Id;
            }

            internal long SelectSymbolIdKey(SymbolModel symbol)
            {
                return symbol.Id;
            }

            internal CTraderAccount CreateAccount(ProtoOACtidTraderAccount account)
            {
                // Converts the cTrader account id to long and copies the login and live flag.
                return new CTraderAccount { AccountID = (long)account.CtidTraderAccountId, LoginID = account.TraderLogin, IsLive = account.IsLive };
            }

            internal string GetSymbolName(SymbolModel symbol)
            {
                return symbol.LightSymbol.SymbolName;
            }

            internal bool IsBidZero(SymbolModel symbol)
            {
                return symbol.Bid != 0;
            }

            internal long GetLightSymbolId(ProtoOALightSymbol symbol)
            {
                return symbol.SymbolId;
            }

            internal bool IsLightSymbolEnabled(ProtoOALightSymbol symbol)
            {
                return symbol.Enabled;
            }
        }

        private sealed partial class ExecutionEventHolder
        {
            /// <summary>
            /// The event being wrapped; the holder's Matches method is the predicate used to find
            /// the running position in OnExecutionEvent.
            /// </summary>
            public ProtoOAExecutionEvent Execution;
        }
    }
}
