/*
 * Wraps two cTrader Open API connections, one to the demo host and one to the live host, behind
 * the IMetaTraderClient interface. BeginConnect must run first: it creates and opens both
 * OpenClient instances, sends the same application-auth request on each, and blocks until a
 * completion source from SendRequest finishes. Account figures and the ApiClient selector read the
 * shared model and client fields. Four events use lock-free delegate fields that other methods
 * invoke to report connection state, log text, order updates and token changes.
 */
using MetatraderApi.Model;
using OpenAPI.Net;
using OpenAPI.Net.Auth;
using OpenAPI.Net.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace MetatraderApi
{
    public partial class CTraderClient : IMetaTraderClient
    {
        private readonly string? subscriptionId;
        private Timer? connectionTimer;
        private readonly object connectLock = new();
        private readonly object sendLock = new();
        private readonly object cacheLock = new();
        private readonly object orderLock = new();
        private readonly object ordersLock = new();
        private object closeLock = new();
        /// <summary>
        /// Holds the demo-host connection and secondaryClient the live-host one; both stay null
        /// until BeginConnect assigns them.
        /// </summary>
        private OpenClient? client;
        private OpenClient? secondaryClient;
        private bool isDisconnectRequested;
        private bool authSucceeded;
        private CTraderClientModel? model;
        private bool isConnecting;
        private Token? accessToken;
        private bool accountConnected;
        private bool wasConnectedFlag;

        /// <summary>
        /// A fresh TaskCompletionSource that starts incomplete.
        /// </summary>
        private TaskCompletionSource connectionTask = new();

        private Action<MetatraderConnectionState>? connectionStateChanged;
        private Action<string>? logHandlers;
        private Action<(OrderUpdateAction, IMetatraderOrder)>? orderUpdateHandlers;
        private Action<Token>? tokenChangedHandlers;

        public CTraderClient(string? stripeSubID = null)
        {
            StripeSubID = stripeSubID;
        }

        // Network status event
        public event Action<MetatraderConnectionState>? ConnectionStateChanged
        {
            // Retries Interlocked.CompareExchange until no other thread has replaced the delegate
            // between the read and the swap, so concurrent subscribers are never lost without a
            // lock.
            add
            {
                Action<MetatraderConnectionState>? current = connectionStateChanged, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref connectionStateChanged, (Action<MetatraderConnectionState>?)Delegate.Combine(previous, value), previous);
                }
                while (current != previous);
            }
            // Same retry loop as add; removing a handler that was never added leaves the delegate
            // unchanged.
            remove
            {
                Action<MetatraderConnectionState>? current = connectionStateChanged, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref connectionStateChanged, (Action<MetatraderConnectionState>?)Delegate.Remove(previous, value), previous);
                }
                while (current != previous);
            }
        }

        // Log diagnostic messages event
        public event Action<string>? OnLog
        {
            add
            {
                Action<string>? current = logHandlers, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref logHandlers, (Action<string>?)Delegate.Combine(previous, value), previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<string>? current = logHandlers, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref logHandlers, (Action<string>?)Delegate.Remove(previous, value), previous);
                }
                while (current != previous);
            }
        }

        public event Action<(OrderUpdateAction, IMetatraderOrder)>? OnOrderUpdate
        {
            add
            {
                Action<(OrderUpdateAction, IMetatraderOrder)>? current = orderUpdateHandlers, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref orderUpdateHandlers, (Action<(OrderUpdateAction, IMetatraderOrder)>?)Delegate.Combine(previous, value), previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<(OrderUpdateAction, IMetatraderOrder)>? current = orderUpdateHandlers, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref orderUpdateHandlers, (Action<(OrderUpdateAction, IMetatraderOrder)>?)Delegate.Remove(previous, value), previous);
                }
                while (current != previous);
            }
        }

        public event Action<Token>? OnTokenChanged
        {
            add
            {
                Action<Token>? current = tokenChangedHandlers, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref tokenChangedHandlers, (Action<Token>?)Delegate.Combine(previous, value), previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<Token>? current = tokenChangedHandlers, previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref tokenChangedHandlers, (Action<Token>?)Delegate.Remove(previous, value), previous);
                }
                while (current != previous);
            }
        }

        public bool DisconnectedByUser
        {
            get
            {
                return isDisconnectRequested;
            }
            // The UserDisconnected notification fires before the flag is stored, so a handler that
            // reads DisconnectedByUser during the callback still sees the old value. Setting false
            // raises nothing.
            set
            {
                if (value)
                {
                    connectionStateChanged?.Invoke(MetatraderConnectionState.UserDisconnected);
                }
                isDisconnectRequested = value;
            }
        }

        public bool IsAccountConnected
        {
            get => accountConnected;
            private set => accountConnected = value;
        }

        /// <summary>
        /// Always false; no proxy connection exists in this client.
        /// </summary>
        public bool IsProxyConnected => false;

        public string? StripeSubID
        {
            get => subscriptionId;
            private init => subscriptionId = value;
        }

        public bool WasConnected
        {
            get => wasConnectedFlag;
            set => wasConnectedFlag = value;
        }

        /// <summary>
        /// Chooses the live-host connection only when a model exists and its account reports IsLive
        /// as true; a null model or a false or null IsLive selects the demo connection. Before
        /// BeginConnect, the result is null despite the null-forgiving operator.
        /// </summary>
        private OpenClient ApiClient => model != null && model.Account.IsLive == true ? secondaryClient! : client!;

        public double AccountBalance()
        {
            return MonetaryConverter.FromMonetary((double)GetTrader(false).Balance);
        }

        /// <summary>
        /// Adds the profit of every open order to the balance. For example, a balance of 1000 with
        /// orders at 12.5 and -3 gives 1009.5. The orders and the balance are read in two separate
        /// calls.
        /// </summary>
        public double AccountEquity()
        {
            double profit = 0;
            IMetatraderOrder[] orders = GetAllOpenedOrders();
            for (int index = 0; index < orders.Length; index++)
            {
                profit += orders[index].Profit;
            }
            return AccountBalance() + profit;
        }

        public string AccountServer()
        {
            // Requires model to be set; a null model throws NullReferenceException here.
            return model!.Account.AccountServer;
        }

        public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443, Token? tokens = null)
        {
            errorMessage = string.Empty;
            // The token is stored as given, including null, replacing any earlier one.
            accessToken = tokens;

            secondaryClient = new OpenClient(ApiInfo.GetHost(Mode.Live), ApiInfo.Port, TimeSpan.FromSeconds(8));
            client = new OpenClient(ApiInfo.GetHost(Mode.Demo), ApiInfo.Port, TimeSpan.FromSeconds(8));
            // Both Connect calls block the caller; a failed connect surfaces as an
            // AggregateException from Wait, and the second connect only starts after the first
            // finishes.
            secondaryClient.Connect().Wait();
            client.Connect().Wait();

            var request = new ProtoOAApplicationAuthReq()
            {
                ClientId = "YOUR_CLIENT_ID",
                ClientSecret = "YOUR_CLIENT_SECRET"
            };
            // The completion source is obtained before either request is sent, so the code has it
            // in hand before any response can arrive.
            TaskCompletionSource<ProtoOAApplicationAuthRes> src = SendRequest<ProtoOAApplicationAuthRes>(errorMessage, false, false, 30000);

            // The same request object is sent on both connections, one after the other, each send
            // blocking until it completes.
            secondaryClient.SendMessage(request).Wait();
            client.SendMessage(request).Wait();

            // Blocks with no timeout of its own; if the task faults, Wait rethrows and neither
            // flag below is updated.
            src.Task.Wait();
            // Both flags become true only when the awaited result is non-null; a null result marks
            // the client as neither connected nor authenticated.
            WasConnected = src.Task.Result != null;
            authSucceeded = src.Task.Result != null;
        }
    }
}
