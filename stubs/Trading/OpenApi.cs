// Stands in for the cTrader Open API (OpenAPI.Net: OpenClient, Token, ApiInfo, MonetaryConverter, SymbolExtensions,
// ReceiveException): the members the client calls. An OpenClient answers each request from the one in-memory account
// (BrokerAccount) instead of a cTrader server, and pushes spot and execution events the way the server does.
using Google.Protobuf;
using Trading;

namespace OpenAPI.Net.Auth
{
    public class Token
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        public DateTimeOffset ExpiresIn { get; set; }
    }

    public enum Scope { Accounts, Trading }

    /// <summary>The application registered with cTrader's sign-in: it builds the browser's sign-in address.</summary>
    public class App
    {
        public App(string clientId, string secret, string redirectUri) { ClientId = clientId; Secret = secret; RedirectUri = redirectUri; }
        public string ClientId { get; }
        public string Secret { get; }
        public string RedirectUri { get; }
        public Uri GetAuthUri(Scope scope, string authUrl) =>
            new Uri($"{authUrl}?client_id={Uri.EscapeDataString(ClientId ?? "")}&redirect_uri={Uri.EscapeDataString(RedirectUri ?? "")}&scope={scope.ToString().ToLowerInvariant()}");
    }

    /// <summary>Stands in for the sign-in server's code exchange: no server is asked, the code the redirect brought
    /// becomes the access token, which the stand-in account takes as its password.</summary>
    public static class TokenFactory
    {
        public static Task<Token> GetToken(string authorizationCode, App app, string tokenUrl) =>
            Task.FromResult(new Token { AccessToken = authorizationCode, RefreshToken = authorizationCode, TokenType = "bearer", ExpiresIn = DateTimeOffset.UtcNow.AddDays(30) });
    }
}

namespace OpenAPI.Net.Exceptions
{
    public class ReceiveException : Exception { }
}

namespace OpenAPI.Net.Helpers
{
    public enum Mode { Live, Demo }

    /// <summary>The stand-in's server runs in this process, so both modes name this machine.</summary>
    public static class ApiInfo
    {
        public const int Port = 5035;
        public static string GetHost(Mode mode) => "localhost";
    }

    /// <summary>Money and volume travel in hundredths.</summary>
    public static class MonetaryConverter
    {
        public static double FromMonetary(double value) => value / 100;
        public static long ToMonetary(double value) => (long)Math.Round(value * 100);
    }

    /// <summary>Relative prices are prices times 100000; a pip is 10^-PipPosition.</summary>
    public static class SymbolExtensions
    {
        public static double GetTickSize(this ProtoOASymbol symbol) => 1 / Math.Pow(10, symbol.Digits);
        public static double GetPipSize(this ProtoOASymbol symbol) => 1 / Math.Pow(10, symbol.PipPosition);
        public static double GetPipValue(this ProtoOASymbol symbol, double tickValue) => tickValue * symbol.GetPipSize() / symbol.GetTickSize();
        public static double GetPipsFromPrice(this ProtoOASymbol symbol, double price) => Math.Round(price / symbol.GetPipSize(), symbol.Digits - symbol.PipPosition);
        public static long GetRelativeFromPips(this ProtoOASymbol symbol, double pips) => (long)Math.Round(pips * symbol.GetPipSize() * 100000);
        public static double GetPriceFromRelative(this ProtoOASymbol symbol, long relative) => Math.Round(relative / 100000.0, symbol.Digits);
        public static long GetPointsFromPips(this ProtoOASymbol symbol, double pips) => (long)Math.Round(pips * Math.Pow(10, symbol.Digits - symbol.PipPosition));

        /// <summary>Value of one tick for one unit, in the deposit currency; conversions are (base, quote, price).</summary>
        public static double GetTickValue(this ProtoOASymbol symbol, ProtoOAAsset quoteAsset, ProtoOAAsset depositAsset,
            IEnumerable<Tuple<ProtoOAAsset, ProtoOAAsset, double>> conversions)
        {
            var value = symbol.GetTickSize();
            if (quoteAsset.AssetId == depositAsset.AssetId) return value;
            foreach (var (from, to, price) in conversions ?? Enumerable.Empty<Tuple<ProtoOAAsset, ProtoOAAsset, double>>())
            {
                if (from.AssetId == quoteAsset.AssetId && to.AssetId == depositAsset.AssetId) return value * price;
                if (to.AssetId == quoteAsset.AssetId && from.AssetId == depositAsset.AssetId && price != 0) return value / price;
            }
            return 0;
        }
    }
}

namespace OpenAPI.Net
{
    using OpenAPI.Net.Helpers;

    /// <summary>
    /// One connection. Requests get their answer, and spot and execution events are pushed to the observers,
    /// as the cTrader server would send them. The access token of the one account is its password.
    /// </summary>
    public class OpenClient : IObservable<IMessage>, IDisposable
    {
        private readonly List<IObserver<IMessage>> _observers = new();
        private readonly HashSet<long> _spots = new();
        private Timer _spotTimer;
        private bool _accountAuthorized;

        /// <summary>
        /// Host, port and heartbeat interval are ignored. Unlike the library's client, no socket is
        /// opened and no heartbeats are sent.
        /// </summary>
        public OpenClient(string host, int port, TimeSpan heartbeatInterval) { }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Connect completes at once with no network step.
        /// </summary>
        public Task Connect() => Task.CompletedTask;

        public IDisposable Subscribe(IObserver<IMessage> observer)
        {
            lock (_observers) _observers.Add(observer);
            return new Unsubscriber(() => { lock (_observers) _observers.Remove(observer); });
        }

        private sealed class Unsubscriber : IDisposable
        {
            private readonly Action _dispose;
            public Unsubscriber(Action dispose) => _dispose = dispose;
            public void Dispose() => _dispose();
        }

        private void Push(IMessage message)
        {
            IObserver<IMessage>[] observers;
            lock (_observers) observers = _observers.ToArray();
            foreach (var o in observers) o.OnNext(message);
        }

        public void Dispose()
        {
            IsDisposed = true;
            _spotTimer?.Dispose();
            BrokerAccount.QuoteChanged -= Quoted;
            BrokerAccount.DealChanged -= DealChanged;
        }

        private static List<ProtoOAAsset> Assets() => BrokerAccount.Symbols.Values.SelectMany(s => new[] { s.Base, s.Quote })
            .Append(BrokerAccount.Currency).Distinct().Select((name, i) => new ProtoOAAsset { AssetId = i + 1, Name = name }).ToList();

        private static long AssetId(string name) => Assets().First(a => a.Name == name).AssetId;
        private static List<SymbolSpec> Specs() => BrokerAccount.Symbols.Values.ToList();
        private static long SymbolId(string name) => Specs().FindIndex(s => s.Name == name) + 1;
        private static SymbolSpec Spec(long symbolId) => Specs()[(int)symbolId - 1];
        private static long Cents(SymbolSpec s, double lots) => MonetaryConverter.ToMonetary(lots * s.ContractSize);

        /// <summary>
        /// Unlike the library, which writes the message to the server and gets replies later, this
        /// answers synchronously. Observers receive the response on the calling thread before the
        /// returned task completes. clientMsgId is ignored, so no response carries it back.
        /// </summary>
        public Task SendMessage<T>(T message, string clientMsgId = null) where T : IMessage
        {
            if (IsDisposed) throw new ObjectDisposedException(nameof(OpenClient));
            try
            {
                Answer(message);
            }
            catch (Exception e)
            {
                // A refused trade request is answered with an order error event, as the server does.
                Push(message is ProtoOANewOrderReq or ProtoOAClosePositionReq or ProtoOACancelOrderReq or ProtoOAAmendOrderReq or ProtoOAAmendPositionSLTPReq
                    ? new ProtoOAOrderErrorEvent { ErrorCode = "TRADING_BAD_REQUEST", Description = e.Message }
                    : new ProtoOAErrorRes { ErrorCode = "INVALID_REQUEST", Description = e.Message });
            }
            return Task.CompletedTask;
        }

        private void Answer(IMessage message)
        {
            switch (message)
            {
                case ProtoOAApplicationAuthReq:
                    Push(new ProtoOAApplicationAuthRes());
                    break;
                case ProtoOAGetAccountListByAccessTokenReq r:
                    // Both token checks compare against the account's password, so only a token
                    // equal to it passes. The listed account is always reported as not live.
                    if (r.AccessToken != BrokerAccount.Password) { Refuse(); break; }
                    Push(new ProtoOAGetAccountListByAccessTokenRes { CtidTraderAccount = { new ProtoOACtidTraderAccount
                        { CtidTraderAccountId = (ulong)BrokerAccount.Login, IsLive = false, TraderLogin = BrokerAccount.Login } } });
                    break;
                case ProtoOAAccountAuthReq r:
                    if (r.AccessToken != BrokerAccount.Password || r.CtidTraderAccountId != BrokerAccount.Login) { Refuse(); break; }
                    _accountAuthorized = true;
                    BrokerAccount.DealChanged -= DealChanged;
                    BrokerAccount.DealChanged += DealChanged;
                    Push(new ProtoOAAccountAuthRes());
                    break;
                case ProtoOARefreshTokenReq r:
                    if (r.RefreshToken != BrokerAccount.Password) { Refuse(); break; }
                    Push(new ProtoOARefreshTokenRes { AccessToken = BrokerAccount.Password, RefreshToken = BrokerAccount.Password, TokenType = "bearer",
                        ExpiresIn = DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds() });
                    break;
                case var _ when !_accountAuthorized:
                    Push(new ProtoOAErrorRes { ErrorCode = "CH_CTID_TRADER_ACCOUNT_NOT_FOUND", Description = "Account not authorized" });
                    break;
                case ProtoOATraderReq:
                    // Leverage is always reported as 10000 in cents, and the broker name is the
                    // account's company, not values taken from a real trader record.
                    Push(new ProtoOATraderRes { Trader = new ProtoOATrader { Balance = MonetaryConverter.ToMonetary(BrokerAccount.Balance),
                        BrokerName = BrokerAccount.Company, TraderLogin = BrokerAccount.Login, LeverageInCents = 10000,
                        DepositAssetId = AssetId(BrokerAccount.Currency) } });
                    break;
                case ProtoOAAssetListReq:
                    Push(new ProtoOAAssetListRes { Asset = { Assets() } });
                    break;
                case ProtoOASymbolsListReq:
                    Push(new ProtoOASymbolsListRes { Symbol = { Specs().Select(s => new ProtoOALightSymbol { SymbolId = SymbolId(s.Name),
                        SymbolName = s.Name, Enabled = true, BaseAssetId = AssetId(s.Base), QuoteAssetId = AssetId(s.Quote) }) } });
                    break;
                case ProtoOASymbolByIdReq r:
                    Push(new ProtoOASymbolByIdRes { Symbol = { r.SymbolId.Select(id => Spec(id)).Select(s => new ProtoOASymbol { SymbolId = SymbolId(s.Name),
                        Digits = s.Digits, PipPosition = s.Digits - 1, LotSize = Cents(s, 1), MinVolume = Cents(s, s.MinLot), MaxVolume = Cents(s, s.MaxLot) }) } });
                    break;
                case ProtoOASubscribeSpotsReq r:
                    lock (_spots) _spots.UnionWith(r.SymbolId);
                    BrokerAccount.QuoteChanged -= Quoted;
                    BrokerAccount.QuoteChanged += Quoted;
                    // The timer re-pushes every subscribed symbol each second whether or not its
                    // quote changed. One timer serves the client until Dispose, and unsubscribing
                    // all symbols does not stop it.
                    _spotTimer ??= new Timer(_ => { foreach (var s in Specs()) Quoted(s); }, null, 1000, 1000);
                    Push(new ProtoOASubscribeSpotsRes());
                    foreach (var id in r.SymbolId) Quoted(Spec(id));
                    break;
                case ProtoOAUnsubscribeSpotsReq r:
                    // No ProtoOAUnsubscribeSpotsRes is pushed, although the real server answers
                    // this request with one.
                    lock (_spots) _spots.ExceptWith(r.SymbolId);
                    break;
                case ProtoOAReconcileReq:
                    var open = BrokerAccount.OpenOrders();
                    Push(new ProtoOAReconcileRes { Order = { open.Where(d => d.IsPending).Select(d => Order(d, false, d.Lots)) },
                        Position = { open.Where(d => !d.IsPending).Select(d => Position(d, d.Lots)) } });
                    break;
                case ProtoOADealListReq:
                    Push(new ProtoOADealListRes { Deal = { BrokerAccount.ClosedOrders().Where(d => !d.IsPending).Select(d => Deal(d, d.Lots)) } });
                    break;
                case ProtoOANewOrderReq r:
                    var spec = Spec(r.SymbolId);
                    var sell = r.TradeSide == ProtoOATradeSide.Sell;
                    var lots = r.Volume / (double)Cents(spec, 1);
                    if (r.OrderType is ProtoOAOrderType.Market or ProtoOAOrderType.MarketRange)
                    {
                        var price = sell ? spec.Bid : spec.Ask;
                        var sign = sell ? -1 : 1;
                        BrokerAccount.Send(spec.Name, sell ? 1 : 0, lots, price,
                            r.RelativeStopLoss == 0 ? 0 : Math.Round(price - sign * r.RelativeStopLoss / 100000.0, spec.Digits),
                            r.RelativeTakeProfit == 0 ? 0 : Math.Round(price + sign * r.RelativeTakeProfit / 100000.0, spec.Digits), r.Comment, long.TryParse(r.Label, out var m) ? m : 0, default);
                    }
                    else
                    {
                        var type = (r.OrderType == ProtoOAOrderType.Limit ? 2 : 4) + (sell ? 1 : 0);
                        BrokerAccount.Send(spec.Name, type, lots, r.OrderType == ProtoOAOrderType.Limit ? r.LimitPrice : r.StopPrice, r.StopLoss, r.TakeProfit,
                            r.Comment, long.TryParse(r.Label, out var m) ? m : 0, DateTimeOffset.FromUnixTimeMilliseconds(r.ExpirationTimestamp).UtcDateTime);
                    }
                    break;
                case ProtoOAClosePositionReq r:
                    BrokerAccount.Close(r.PositionId, r.Volume / (double)Cents(BrokerAccount.Symbol(BrokerAccount.Find(r.PositionId)?.Symbol), 1));
                    break;
                case ProtoOACancelOrderReq r:
                    BrokerAccount.Cancel(r.OrderId);
                    break;
                case ProtoOAAmendOrderReq r:
                    BrokerAccount.Modify(r.OrderId, r.LimitPrice != 0 ? r.LimitPrice : r.StopPrice, r.StopLoss, r.TakeProfit,
                        DateTimeOffset.FromUnixTimeMilliseconds(r.ExpirationTimestamp).UtcDateTime);
                    break;
                case ProtoOAAmendPositionSLTPReq r:
                    BrokerAccount.Modify(r.PositionId, 0, r.StopLoss, r.TakeProfit, default);
                    break;
            }
        }

        private void Refuse() => Push(new ProtoOAErrorRes { ErrorCode = "CH_ACCESS_TOKEN_INVALID", Description = "Invalid access token" });

        private void Quoted(SymbolSpec s)
        {
            var id = SymbolId(s.Name);
            bool subscribed;
            lock (_spots) subscribed = _spots.Contains(id);
            if (subscribed && !IsDisposed)
                Push(new ProtoOASpotEvent { SymbolId = id, Bid = (ulong)Math.Round(s.Bid * 100000), Ask = (ulong)Math.Round(s.Ask * 100000) });
        }

        private static ProtoOATradeData TradeData(Deal d, double lots) => new()
        {
            SymbolId = SymbolId(d.Symbol), Volume = Cents(BrokerAccount.Symbol(d.Symbol), lots), TradeSide = d.IsBuy ? ProtoOATradeSide.Buy : ProtoOATradeSide.Sell,
            Comment = d.Comment, Label = d.Magic.ToString(), OpenTimestamp = new DateTimeOffset(d.OpenTime, TimeSpan.Zero).ToUnixTimeMilliseconds()
        };

        /// <summary>Orders and positions share the account's ticket as their id.</summary>
        private static ProtoOAOrder Order(Deal d, bool closing, double lots)
        {
            var o = new ProtoOAOrder { OrderId = d.Ticket, PositionId = d.Ticket, TradeData = TradeData(d, lots), ClosingOrder = closing,
                OrderType = d.Type switch { 2 or 3 => ProtoOAOrderType.Limit, 4 or 5 => ProtoOAOrderType.Stop, _ => ProtoOAOrderType.Market },
                OrderStatus = d.Closed || !d.IsPending ? ProtoOAOrderStatus.OrderStatusFilled : ProtoOAOrderStatus.OrderStatusAccepted };
            if (d.Type is 2 or 3) o.LimitPrice = d.OpenPrice;
            if (d.Type is 4 or 5) o.StopPrice = d.OpenPrice;
            if (d.IsPending && d.Expiration != default) o.ExpirationTimestamp = new DateTimeOffset(d.Expiration, TimeSpan.Zero).ToUnixTimeMilliseconds();
            if (d.StopLoss != 0) o.StopLoss = d.StopLoss;
            if (d.TakeProfit != 0) o.TakeProfit = d.TakeProfit;
            return o;
        }

        private static ProtoOAPosition Position(Deal d, double lots)
        {
            var p = new ProtoOAPosition { PositionId = d.Ticket, TradeData = TradeData(d, lots), Price = d.OpenPrice, Swap = 0, Commission = 0, MoneyDigits = 2,
                PositionStatus = d.Closed ? ProtoOAPositionStatus.PositionStatusClosed : d.IsPending ? ProtoOAPositionStatus.PositionStatusCreated : ProtoOAPositionStatus.PositionStatusOpen };
            if (d.StopLoss != 0) p.StopLoss = d.StopLoss;
            if (d.TakeProfit != 0) p.TakeProfit = d.TakeProfit;
            return p;
        }

        private static ProtoOADeal Deal(Deal d, double lots) => new()
        {
            PositionId = d.Ticket, SymbolId = SymbolId(d.Symbol), TradeSide = d.IsBuy ? ProtoOATradeSide.Sell : ProtoOATradeSide.Buy, MoneyDigits = 2,
            ExecutionPrice = d.ClosePrice, CreateTimestamp = new DateTimeOffset(d.CloseTime, TimeSpan.Zero).ToUnixTimeMilliseconds(),
            UtcLastUpdateTimestamp = new DateTimeOffset(d.CloseTime, TimeSpan.Zero).ToUnixTimeMilliseconds(),
            ClosePositionDetail = new ProtoOAClosePositionDetail { ClosedVolume = Cents(BrokerAccount.Symbol(d.Symbol), lots), GrossProfit = MonetaryConverter.ToMonetary(d.Profit) }
        };

        private void Execution(ProtoOAExecutionType type, ProtoOAOrder order, ProtoOAPosition position, ProtoOADeal deal = null) =>
            Push(new ProtoOAExecutionEvent { ExecutionType = type, Order = order, Position = position, Deal = deal });

        private void DealChanged(Deal d, DealChange change)
        {
            if (IsDisposed) return;
            switch (change)
            {
                case DealChange.Opened:
                    Execution(ProtoOAExecutionType.OrderAccepted, Order(d, false, d.Lots), Position(d, d.Lots));
                    Execution(ProtoOAExecutionType.OrderFilled, Order(d, false, d.Lots), Position(d, d.Lots));
                    break;
                case DealChange.Placed:
                    Execution(ProtoOAExecutionType.OrderAccepted, Order(d, false, d.Lots), Position(d, d.Lots));
                    break;
                case DealChange.Filled:
                    Execution(ProtoOAExecutionType.OrderFilled, Order(d, false, d.Lots), Position(d, d.Lots));
                    break;
                case DealChange.Modified:
                    var amended = Order(d, !d.IsPending, d.Lots);
                    if (!d.IsPending) amended.OrderType = ProtoOAOrderType.StopLossTakeProfit;
                    Execution(ProtoOAExecutionType.OrderReplaced, amended, Position(d, d.Lots));
                    break;
                case DealChange.Cancelled:
                    Execution(ProtoOAExecutionType.OrderCancelled, Order(d, false, d.Lots), Position(d, d.Lots));
                    break;
                default:
                    // A partial close leaves the rest open under the ticket named in the closed part's comment.
                    var rest = change == DealChange.PartiallyClosed ? BrokerAccount.OpenOrders().FirstOrDefault(x => d.Comment == "from #" + x.Ticket) : null;
                    Execution(ProtoOAExecutionType.OrderAccepted, Order(d, true, d.Lots), Position(d, d.Lots + (rest?.Lots ?? 0)));
                    Execution(ProtoOAExecutionType.OrderFilled, Order(d, true, d.Lots), Position(d, d.Lots), Deal(d, d.Lots));
                    break;
            }
        }
    }
}
