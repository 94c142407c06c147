/*
 * Supplies the per-request and per-subscription state objects that CTraderClient hands to its
 * message callbacks. RequestAwaiter<T> holds the subscriptions, cancellation source and completion
 * source of one pending request. Each of its Handle methods queues a small handler on the thread
 * pool that logs, cancels, releases the subscriptions and completes the request.
 * SpotSubscriptionHandler does the same for the spot stream: it forwards executions, updates
 * symbol quotes under cacheLock and completes the subscribe task. AccountSetupContext.OnElapsed is
 * a timer callback that refreshes the access token under sendLock. Every completion here goes
 * through TrySetResult, so the first path to finish decides the result and later ones are ignored.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Google.Protobuf;
using MetatraderApi.Helper;
using MetatraderApi.Internals;
using MetatraderApi.Model;
using Newtonsoft.Json;
using OpenAPI.Net;
using OpenAPI.Net.Auth;
using OpenAPI.Net.Exceptions;
using OpenAPI.Net.Helpers;

namespace MetatraderApi
{
    public partial class CTraderClient : IMetaTraderClient
    {
        private sealed partial class ExecutionEventHolder
        {
            /// <summary>
            /// True when the position has the same PositionId as the held execution's order, so
            /// this method can be passed as a predicate when searching positions.
            /// </summary>
            internal bool Matches(ProtoOAPosition position)
            {
                return position.PositionId == Execution.Order.PositionId;
            }
        }

        /// <summary>
        /// Captures one symbol name so that Matches can be used as a Func predicate; the ==
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        private sealed class SymbolContext
        {
            public string TargetSymbolName;

            internal bool Matches(SymbolModel symbol)
            {
                return symbol.SymbolName == TargetSymbolName;
            }
        }

        /// <summary>
        /// Created once per outstanding request. Client and Completion must be set before any
        /// handler runs, because every path logs through Client and completes Completion; the
        /// subscription fields may stay null.
        /// </summary>
        private sealed class RequestAwaiter<T>
        {
            public IDisposable Subscription;
            public IDisposable ErrorSubscription;
            public IDisposable ExecutionSubscription;
            public CancellationTokenSource Cancellation;
            public TaskCompletionSource<T> Completion;
            public CTraderClient Client;
            public int Attempt;

            /// <summary>
            /// Disposes each non-null subscription and the cancellation source so no further
            /// messages reach this awaiter. Every path that completes the request calls it first.
            /// </summary>
            internal void Release()
            {
                Subscription?.Dispose();
                ErrorSubscription?.Dispose();
                ExecutionSubscription?.Dispose();
                Cancellation?.Dispose();
            }

            /// <summary>
            /// Does nothing if the given task was canceled or the request already has a result.
            /// Otherwise the request counts as unanswered: the attempt number and result type are
            /// logged and the request completes with default(T), which is null for message types.
            /// </summary>
            internal void OnCompleted(Task task)
            {
                if (!task.IsCanceled && !Completion.Task.IsCompleted)
                {
                    Client.logHandlers?.Invoke($"{StringDecoder.GetString(34213)}{Attempt}{StringDecoder.GetString(33947)}{typeof(T).Name}");
                    Release();
                    Completion.TrySetResult(default(T));
                }
            }

            /// <summary>
            /// Each Handle method copies its message into a handler object and runs it with
            /// Task.Run, so the stream callback returns at once and the completion work runs on the
            /// thread pool.
            /// </summary>
            internal void HandleErrorResponse(ProtoOAErrorRes errorResponse)
            {
                Task.Run(new ErrorResponseHandler<T> { Owner = this, ErrorResponse = errorResponse }.Run);
            }

            internal void HandleOrderError(ProtoOAOrderErrorEvent orderError)
            {
                Task.Run(new OrderErrorHandler<T> { Owner = this, OrderError = orderError }.Run);
            }

            internal void HandleResult(T result)
            {
                Task.Run(new ExecutionEventHandler<T> { Owner = this, Result = result }.Run);
            }

            internal void HandleException(Exception error)
            {
                Task.Run(new ExceptionHandler<T> { Owner = this, Error = error }.Run);
            }
        }

        /// <summary>
        /// Turns a generic API error reply into a failed request: it logs the error code, then
        /// cancels, releases and completes with default(T).
        /// </summary>
        private sealed class ErrorResponseHandler<T>
        {
            public ProtoOAErrorRes ErrorResponse;
            public RequestAwaiter<T> Owner;

            internal void Run()
            {
                string message = StringDecoder.GetString(34143) + ErrorResponse.ErrorCode;
                // The description is appended only when it is non-empty, so a bare error code
                // produces a shorter log line.
                if (!string.IsNullOrEmpty(ErrorResponse.Description))
                {
                    message = message + StringDecoder.GetString(33673) + ErrorResponse.Description;
                }
                Owner.Client.logHandlers?.Invoke(message);
                // Cancel must come before Release, because Release disposes the
                // CancellationTokenSource and calling Cancel on a disposed source throws
                // ObjectDisposedException.
                Owner.Cancellation.Cancel();
                Owner.Release();
                Owner.Completion.TrySetResult(default(T));
            }
        }

        private sealed class OrderErrorHandler<T>
        {
            public ProtoOAOrderErrorEvent OrderError;
            public RequestAwaiter<T> Owner;

            internal void Run()
            {
                // The log line always has the error code; description, order id and position id
                // are added only when the event carries them, using the protobuf presence flags.
                string message = StringDecoder.GetString(34099) + OrderError.ErrorCode;
                if (!string.IsNullOrEmpty(OrderError.Description))
                {
                    message = message + StringDecoder.GetString(32780) + OrderError.Description;
                }
                if (OrderError.HasOrderId)
                {
                    message = message + $"{StringDecoder.GetString(33776)}{OrderError.OrderId}{StringDecoder.GetString(33773)}";
                }
                if (OrderError.HasPositionId)
                {
                    message = message + $"{StringDecoder.GetString(33775)}{OrderError.PositionId}{StringDecoder.GetString(33773)}";
                }
                Owner.Client.logHandlers?.Invoke(message);
                Owner.Cancellation.Cancel();
                Owner.Release();
                // A caller waiting for an execution gets a synthetic OrderRejected event with the
                // error code instead of null, so it can tell a rejection from a timeout. The
                // double cast through object is what lets the concrete event be returned as the
                // generic T.
                if (typeof(T) == typeof(ProtoOAExecutionEvent))
                {
                    ProtoOAExecutionEvent errorEvent = new ProtoOAExecutionEvent
                    {
                        ExecutionType = ProtoOAExecutionType.OrderRejected,
                        ErrorCode = OrderError.ErrorCode
                    };
                    Owner.Completion.TrySetResult((T)(object)errorEvent);
                    return;
                }
                // Any other result type gets default(T), the same value that a timeout produces.
                Owner.Completion.TrySetResult(default(T));
            }
        }

        private sealed class ExecutionEventHandler<T>
        {
            public T Result;
            public RequestAwaiter<T> Owner;

            internal void Run()
            {
                // Results that are not execution events skip the checks below and complete the
                // request directly.
                if (Result is ProtoOAExecutionEvent execution)
                {
                    // OrderAccepted of a market order is only logged and does not complete the
                    // request; the awaiter stays subscribed until its fill arrives. A pending order
                    // gets no later event, so its OrderAccepted completes the request.
                    if (execution.ExecutionType == ProtoOAExecutionType.OrderAccepted
                        && execution.Order?.OrderType is not (ProtoOAOrderType.Limit or ProtoOAOrderType.Stop or ProtoOAOrderType.StopLimit))
                    {
                        // An OrderAccepted event whose Order is null also lands here, because a
                        // null OrderType matches none of the pending types; the request then keeps
                        // waiting.
                        Owner.Client.logHandlers?.Invoke($"{StringDecoder.GetString(34249)}{execution.Position?.PositionId}");
                        return;
                    }
                    // Every other execution type, such as a fill or a rejection, is logged with
                    // its position id and then completes the request with the event itself.
                    Owner.Client.logHandlers?.Invoke($"{StringDecoder.GetString(33643)}{execution.ExecutionType}{StringDecoder.GetString(33585)}{execution.Position?.PositionId}");
                }
                Owner.Cancellation.Cancel();
                Owner.Release();
                Owner.Completion.TrySetResult(Result);
            }
        }

        private sealed class ExceptionHandler<T>
        {
            public Exception Error;
            public RequestAwaiter<T> Owner;

            internal void Run()
            {
                // A ReceiveException that wraps an IOException is treated as a lost connection and
                // triggers RestoreConnection(true). Any other exception is only logged with its
                // message. In both cases the request completes with default(T).
                if (Error is ReceiveException && Error.InnerException is IOException)
                {
                    Owner.Client.logHandlers?.Invoke(StringDecoder.GetString(34089));
                    Owner.Client.RestoreConnection(true);
                }
                else
                {
                    Owner.Client.logHandlers?.Invoke(StringDecoder.GetString(33923) + Error.Message);
                }
                Owner.Cancellation.Cancel();
                Owner.Release();
                Owner.Completion.TrySetResult(default(T));
            }
        }

        /// <summary>
        /// Serves one spot subscription. It reacts to disconnect, execution, spot and error
        /// messages, and completes SubscribeCompletion once with either the subscribe reply or
        /// null.
        /// </summary>
        private sealed class SpotSubscriptionHandler
        {
            public CTraderClient Client;
            public TaskCompletionSource<ProtoOASubscribeSpotsRes> SubscribeCompletion;
            public IDisposable Subscription;
            public Action DisconnectAction;

            /// <summary>
            /// The disconnect delegate is created on first use and then reused. It raises
            /// Disconnected to listeners before DisconnectClient tears the client down.
            /// </summary>
            internal void OnDisconnect(ProtoOAClientDisconnectEvent disconnectEvent)
            {
                if (DisconnectAction == null)
                {
                    DisconnectAction = RaiseDisconnect;
                }
                Task.Run(DisconnectAction);
            }

            internal void RaiseDisconnect()
            {
                Client.connectionStateChanged?.Invoke(MetatraderConnectionState.Disconnected);
                Client.DisconnectClient();
            }

            /// <summary>
            /// ReportException, ReportError and ReportFault all log the exception's full ToString
            /// text on a pool thread; they differ only in which stream callback they are attached
            /// to.
            /// </summary>
            internal void ReportException(Exception exception)
            {
                Task.Run(new LogExceptionText { Owner = this, Exception = exception }.Run);
            }

            internal void HandleExecution(ProtoOAExecutionEvent executionEvent)
            {
                Task.Run(new ExecutionForwardAction { Owner = this, Event = executionEvent }.Run);
            }

            internal void ReportError(Exception exception)
            {
                Task.Run(new LogExceptionDetails { Owner = this, Exception = exception }.Run);
            }

            internal void HandleSpot(ProtoOASpotEvent spotEvent)
            {
                Task.Run(new SpotUpdateAction { Owner = this, SpotEvent = spotEvent }.Run);
            }

            internal void ReportFault(Exception exception)
            {
                Task.Run(new LogFaultText { Owner = this, Exception = exception }.Run);
            }

            internal void HandleSubscribed(ProtoOASubscribeSpotsRes response)
            {
                Task.Run(new SubscribeSpotsCompletion { Owner = this, Response = response }.Run);
            }

            /// <summary>
            /// Runs synchronously, unlike the other members. Completing with null tells the waiting
            /// caller that the subscribe failed, and Subscription is then disposed so no later
            /// reply can complete the task.
            /// </summary>
            internal void FailSubscription(Exception exception)
            {
                Client.logHandlers?.Invoke(exception.ToString());
                SubscribeCompletion.TrySetResult(null);
                Subscription?.Dispose();
            }
        }

        private sealed class LogExceptionText
        {
            public Exception Exception;
            public SpotSubscriptionHandler Owner;

            internal void Run()
            {
                Owner.Client.logHandlers?.Invoke(Exception.ToString());
            }
        }

        private sealed class ExecutionForwardAction
        {
            public ProtoOAExecutionEvent Event;
            public SpotSubscriptionHandler Owner;

            internal void Run()
            {
                Owner.Client.OnExecutionEvent(Event);
            }
        }

        private sealed class LogExceptionDetails
        {
            public Exception Exception;
            public SpotSubscriptionHandler Owner;

            internal void Run()
            {
                Owner.Client.logHandlers?.Invoke(Exception.ToString());
            }
        }

        private sealed class SpotUpdateAction
        {
            public ProtoOASpotEvent SpotEvent;
            public SpotSubscriptionHandler Owner;
            public Func<SymbolModel, bool> Predicate;

            /// <summary>
            /// The symbol lookup runs under cacheLock, and the match predicate is created once and
            /// cached. The price assignments below happen after the lock is released.
            /// </summary>
            internal void Run()
            {
                SymbolModel symbol = null;
                lock (Owner.Client.cacheLock)
                {
                    if (Predicate == null)
                    {
                        Predicate = MatchesSymbolId;
                    }
                    symbol = Owner.Client.model.Symbols.FirstOrDefault(Predicate);
                }
                // A spot for a symbol id that is not in the model is dropped without any log.
                if (symbol == null)
                {
                    return;
                }
                // Only the sides present in the event are updated; an event with only a bid leaves
                // the previous Ask in place. The raw relative value is cast from ulong to long and
                // converted by the symbol's own GetPriceFromRelative.
                if (SpotEvent.HasAsk)
                {
                    symbol.Ask = symbol.Data.GetPriceFromRelative((long)SpotEvent.Ask);
                }
                if (SpotEvent.HasBid)
                {
                    symbol.Bid = symbol.Data.GetPriceFromRelative((long)SpotEvent.Bid);
                }
            }

            internal bool MatchesSymbolId(SymbolModel symbol)
            {
                return symbol.Id == SpotEvent.SymbolId;
            }
        }

        private sealed class LogFaultText
        {
            public Exception Exception;
            public SpotSubscriptionHandler Owner;

            internal void Run()
            {
                Owner.Client.logHandlers?.Invoke(Exception.ToString());
            }
        }

        private sealed class SubscribeSpotsCompletion
        {
            public ProtoOASubscribeSpotsRes Response;
            public SpotSubscriptionHandler Owner;

            /// <summary>
            /// Completes the subscribe task with the reply and then disposes Subscription, so only
            /// the first reply is handled; if FailSubscription already ran, TrySetResult leaves its
            /// null result in place.
            /// </summary>
            internal void Run()
            {
                Owner.SubscribeCompletion.TrySetResult(Response);
                Owner.Subscription?.Dispose();
            }
        }

        private sealed class DealContext
        {
            public ProtoOADeal Deal;

            /// <summary>
            /// Matches a position to the deal by PositionId.
            /// </summary>
            internal bool Matches(ProtoOAPosition position)
            {
                return position.PositionId == Deal.PositionId;
            }
        }

        private sealed class AccountSetupContext
        {
            public ProtoOATrader Trader;
            public CTraderClient Owner;

            /// <summary>
            /// Picks out the trader's deposit asset by comparing AssetId with DepositAssetId.
            /// </summary>
            internal bool MatchesAsset(ProtoOAAsset asset)
            {
                return asset.AssetId == Trader.DepositAssetId;
            }

            /// <summary>
            /// Timer callback. It holds sendLock for the whole refresh so no other send can
            /// interleave. The token is refreshed when the remaining lifetime is at or below a
            /// number of minutes read from ResourceArrays, or is already zero or negative; for
            /// example, a token that expired two minutes ago has a remaining time of minus two
            /// minutes and passes the second test.
            /// </summary>
            internal void OnElapsed(object sender, ElapsedEventArgs e)
            {
                lock (Owner.sendLock)
                {
                    TimeSpan threshold = TimeSpan.FromMinutes(ResourceArrays.GetDouble(5));
                    TimeSpan remaining = Owner.accessToken.ExpiresIn - DateTimeOffset.Now;
                    if (remaining <= threshold || remaining <= TimeSpan.Zero)
                    {
                        Owner.logHandlers?.Invoke(StringDecoder.GetString(34171));
                        // Before the refresh request is sent, the client gets a fresh
                        // connectionTask and is flagged as connecting.
                        Owner.connectionTask = new TaskCompletionSource();
                        Owner.isConnecting = true;
                        ProtoOARefreshTokenReq request = new ProtoOARefreshTokenReq
                        {
                            RefreshToken = Owner.accessToken.RefreshToken
                        };
                        // The response awaiter is registered before the message is sent, so a
                        // reply that arrives immediately still has a waiter.
                        TaskCompletionSource<ProtoOARefreshTokenRes> responseSource = Owner.SendRequest<ProtoOARefreshTokenRes>(null, false, false, ResourceArrays.GetInt32(6));
                        // Both waits block the timer thread while sendLock is held. A null result,
                        // from a timeout or an error handler, leaves the old token unchanged.
                        Owner.ApiClient.SendMessage(request, null).Wait();
                        ProtoOARefreshTokenRes response = responseSource.Task.Result;
                        if (response != null)
                        {
                            // The response's ExpiresIn is read as Unix seconds and stored as an
                            // absolute expiry time, which is the value the threshold check above
                            // compares against.
                            Owner.accessToken = new Token
                            {
                                AccessToken = response.AccessToken,
                                RefreshToken = response.RefreshToken,
                                ExpiresIn = DateTimeOffset.FromUnixTimeSeconds(response.ExpiresIn),
                                TokenType = response.TokenType
                            };
                            Owner.tokenChangedHandlers?.Invoke(Owner.accessToken);
                            Owner.logHandlers?.Invoke(StringDecoder.GetString(34695));
                            // authSucceeded is cleared before RestoreConnection(false), so the
                            // restored session is not treated as already authorized under the new
                            // token.
                            Owner.authSucceeded = false;
                            Owner.RestoreConnection(false);
                        }
                    }
                }
            }
        }

        private sealed class OrderContext
        {
            public string SymbolName;

            internal bool Matches(SymbolModel symbol)
            {
                return symbol.SymbolName == SymbolName;
            }
        }

        private sealed class PositionContext
        {
            public ProtoOAPosition Position;

            /// <summary>
            /// Finds a position's symbol by the SymbolId in the position's TradeData, not by name.
            /// </summary>
            internal bool Matches(SymbolModel symbol)
            {
                return symbol.Id == Position.TradeData.SymbolId;
            }
        }

        /// <summary>
        /// ContractSizeFilter, LotSizeFilter, DigitCountFilter and MaximumLotFilter each capture
        /// one symbol name and match it exactly with ordinal comparison; an unknown name matches
        /// nothing.
        /// </summary>
        private sealed class ContractSizeFilter
        {
            public string SymbolName;

            internal bool Matches(SymbolModel symbol)
            {
                return symbol.SymbolName == SymbolName;
            }
        }

        private sealed class LotSizeFilter
        {
            public string SymbolName;

            internal bool Matches(SymbolModel symbol)
            {
                return symbol.SymbolName == SymbolName;
            }
        }

        private sealed class DigitCountFilter
        {
            public string SymbolName;

            internal bool Matches(SymbolModel symbol)
            {
                return symbol.SymbolName == SymbolName;
            }
        }

        /// <summary>
        /// Predicate is a field so a caller can store a delegate to Matches and reuse it for
        /// several searches instead of creating a new one each time.
        /// </summary>
        private sealed class HistoricOrderContext
        {
            public long PositionId;
            public Func<ProtoOAPosition, bool> Predicate;

            internal bool Matches(ProtoOAPosition position)
            {
                return position.PositionId == PositionId;
            }
        }

        private sealed class MaximumLotFilter
        {
            public string SymbolName;

            internal bool Matches(SymbolModel symbol)
            {
                return symbol.SymbolName == SymbolName;
            }
        }
    }
}
