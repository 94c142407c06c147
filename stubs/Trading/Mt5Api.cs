// Stands in for mtapi.mt5, the direct MT5 broker-server API: the members the clients call, served from the one
// in-memory account (BrokerAccount) instead of a broker's server.
using Trading;

namespace mtapi.mt5;

public enum OrderType { VM_ORDER_TYPE_BUY, VM_ORDER_TYPE_SELL, VM_ORDER_TYPE_BUY_LIMIT, VM_ORDER_TYPE_SELL_LIMIT, VM_ORDER_TYPE_BUY_STOP, VM_ORDER_TYPE_SELL_STOP }
public enum ConnectProgress { Connected, Exception, Disconnect }
public enum UpdateType { PositionOpened, PositionClosed, OrderCanceled, PendingOrderOpened, PendingOrderCanceled, OrderDone, OrderPartial, OrderPlaced,
    PendingOrderModified, OrderOpened, OrderModified, PositionOpenedPartially, PositionClosedPartially }
public enum TradeMode { Disabled, CloseOnly, Full }
public enum CalcMode { Forex }
public enum FillPolicy { FillAnyRemain }
public enum ExpirationType { Specified }
public enum ErrorCode { InvalidAccount }

public class Order
{
    public long Ticket { get; set; }
    public string Symbol { get; set; }
    public OrderType OrderType { get; set; }
    public double Lots { get; set; }
    public double OpenPrice { get; set; }
    public double ClosePrice { get; set; }
    public double StopLoss { get; set; }
    public double TakeProfit { get; set; }
    public double Profit { get; set; }
    public string Comment { get; set; }
    public DateTime OpenTime { get; set; }
    public DateTime CloseTime { get; set; }
    public DateTime ExpirationTime { get; set; }

    internal static Order From(Deal d)
    {
        var s = BrokerAccount.Symbol(d.Symbol);
        return new Order { Ticket = d.Ticket, Symbol = d.Symbol, OrderType = (OrderType)d.Type, Lots = d.Lots, OpenPrice = d.OpenPrice,
            ClosePrice = d.Closed ? d.ClosePrice : d.IsBuy ? s.Bid : s.Ask, StopLoss = d.StopLoss, TakeProfit = d.TakeProfit,
            Profit = BrokerAccount.ProfitOf(d), Comment = d.Comment, OpenTime = d.OpenTime, CloseTime = d.CloseTime, ExpirationTime = d.Expiration };
    }
}

public class ConnectEventArgs { public ConnectProgress Progress { get; set; } public Exception Exception { get; set; } }
public class OrderUpdate { public Order Order { get; set; } public UpdateType Type { get; set; } }
public class Quote { public string Symbol { get; set; } public double Bid { get; set; } public double Ask { get; set; } }
public class OrderHistoryEventArgs { public List<Order> Orders { get; set; } }
public class SymbolInfo { public double ContractSize; public int Digits; public CalcMode CalcMode; public double TickSize; public double TickValue; }
public class SymbolGroup { public double MinLots; public double MaxLots; public double LotsStep; public TradeMode TradeMode; }
public class Bar { public DateTime Time; public double OpenPrice; public double HighPrice; public double LowPrice; public double ClosePrice; public long Volume; }
public class Expiration { public DateTime DateTime { get; set; } public ExpirationType Type { get; set; } }
public class ClusterSummary { public ClusterGeneral General { get; set; } }
public class ClusterGeneral { public string ServerName { get; set; } }

public class AccountInfo
{
    [Flags] public enum tradeFlags { NONE = 0, INVESTOR = 1 }
    public double Balance => BrokerAccount.Balance;
    /// <summary>
    /// This is always NONE here, so an investor login is never flagged, whereas the real account
    /// info carries INVESTOR for a login made with the investor password.
    /// </summary>
    public tradeFlags TradeFlags => tradeFlags.NONE;
}

public class ServerException : Exception
{
    public ServerException(ErrorCode code, string message) : base(message) => Code = code;
    public ErrorCode Code { get; }
}

public static class Broker
{
    public class Company { public string company; public IEnumerable<Result> results; }
    public class Result { public string name; public IEnumerable<string> access; }

    /// <summary>The stand-in broker, when its company or server name contains the search text.</summary>
    public static IList<Company> Search(string search) =>
        (BrokerAccount.Company + " " + BrokerAccount.Server).Contains(search ?? string.Empty, StringComparison.OrdinalIgnoreCase)
            ? new List<Company> { new() { company = BrokerAccount.Company, results = new[] { new Result { name = BrokerAccount.Server, access = new[] { "localhost" } } } } }
            : new List<Company>();

    public static IList<Company> SearchMQ(string search) => Search(search);
}

public class Symbols
{
    /// <summary>
    /// CalcMode is Forex for every symbol here, whereas a real server gives each symbol its own
    /// calculation mode.
    /// </summary>
    public IDictionary<string, SymbolInfo> Infos => BrokerAccount.Symbols.Values.ToDictionary(s => s.Name, s => new SymbolInfo
        { ContractSize = s.ContractSize, Digits = s.Digits, CalcMode = CalcMode.Forex, TickSize = s.Point, TickValue = BrokerAccount.TickValue(s) });

    public SymbolGroup GetGroup(string symbol)
    {
        var s = BrokerAccount.Symbol(symbol);
        // TradeMode is always Full here, so a symbol that a real server has disabled or set to
        // close-only never shows as such.
        return new SymbolGroup { MinLots = s.MinLot, MaxLots = s.MaxLot, LotsStep = s.LotStep, TradeMode = TradeMode.Full };
    }

    public bool Exist(string symbol) => symbol != null && BrokerAccount.Symbols.ContainsKey(symbol);
}

public class MT5API
{
    private readonly ulong _user;
    private readonly string _password;
    private readonly HashSet<string> _subscribed = new();

    public MT5API() { }

    /// <summary>
    /// Host and port are not kept, so every instance reaches the same in-memory account instead of
    /// the broker server they name.
    /// </summary>
    public MT5API(ulong user, string password, string host, int port)
    {
        _user = user;
        _password = password;
    }

    public event Action<MT5API, ConnectEventArgs> OnConnectProgress;
    public event Action<MT5API, OrderUpdate> OnOrderUpdate;
    public event Action<MT5API, Quote> OnQuote;

    public bool Connected { get; private set; }
    public ulong User => _user;
    public AccountInfo Account { get; } = new();
    public double AccountEquity => BrokerAccount.Equity;
    public string AccountCurrency => BrokerAccount.Currency;
    public string AccountCompanyName => BrokerAccount.Company;
    public DateTime ServerTime => BrokerAccount.ServerTime;
    public Symbols Symbols { get; } = new();

    public ClusterSummary ClusterDetails() => new() { General = new ClusterGeneral { ServerName = BrokerAccount.Server } };

    /// <summary>Logs in for any host; a wrong login or password is refused with ServerException.</summary>
    public void Connect()
    {
        if (!BrokerAccount.CheckLogin((long)_user, _password))
        {
            var refused = new ServerException(ErrorCode.InvalidAccount, "Invalid account");
            OnConnectProgress?.Invoke(this, new ConnectEventArgs { Progress = ConnectProgress.Exception, Exception = refused });
            throw refused;
        }
        BrokerAccount.QuoteChanged -= Quoted;
        BrokerAccount.QuoteChanged += Quoted;
        BrokerAccount.DealChanged -= DealChanged;
        BrokerAccount.DealChanged += DealChanged;
        Connected = true;
        OnConnectProgress?.Invoke(this, new ConnectEventArgs { Progress = ConnectProgress.Connected });
    }

    public void Disconnect()
    {
        BrokerAccount.QuoteChanged -= Quoted;
        BrokerAccount.DealChanged -= DealChanged;
        if (!Connected) return;
        Connected = false;
        OnConnectProgress?.Invoke(this, new ConnectEventArgs { Progress = ConnectProgress.Disconnect });
    }

    private void Quoted(SymbolSpec s)
    {
        if (_subscribed.Contains(s.Name)) OnQuote?.Invoke(this, new Quote { Symbol = s.Name, Bid = s.Bid, Ask = s.Ask });
    }

    private void DealChanged(Deal d, DealChange change)
    {
        var type = change switch
        {
            DealChange.Opened => UpdateType.PositionOpened, DealChange.Placed => UpdateType.PendingOrderOpened, DealChange.Filled => UpdateType.OrderDone,
            DealChange.Modified => d.IsPending ? UpdateType.PendingOrderModified : UpdateType.OrderModified, DealChange.Cancelled => UpdateType.PendingOrderCanceled,
            DealChange.PartiallyClosed => UpdateType.PositionClosedPartially, _ => UpdateType.PositionClosed
        };
        OnOrderUpdate?.Invoke(this, new OrderUpdate { Order = Order.From(d), Type = type });
    }

    private void EnsureConnected()
    {
        if (!Connected) throw new InvalidOperationException("Not connected");
    }

    public void Subscribe(string symbol)
    {
        EnsureConnected();
        _subscribed.Add(BrokerAccount.Symbol(symbol).Name);
        Quoted(BrokerAccount.Symbol(symbol));
    }

    public void Subscribe(string[] symbols) { foreach (var s in symbols) Subscribe(s); }

    public void Unsubscribe(string[] symbols) => _subscribed.ExceptWith(symbols);

    /// <summary>
    /// The timeout is ignored because the quote comes from the account at once, so this never waits
    /// for a quote as the real call can.
    /// </summary>
    public Quote GetQuote(string symbol, int timeoutMs, int unused)
    {
        EnsureConnected();
        var s = BrokerAccount.Symbol(symbol);
        return new Quote { Symbol = s.Name, Bid = s.Bid, Ask = s.Ask };
    }

    /// <summary>Profits are always current here, so there is nothing to refresh.</summary>
    public void UpdateProfits() => EnsureConnected();

    public Order[] GetOpenedOrders()
    {
        EnsureConnected();
        return BrokerAccount.OpenOrders().Select(Order.From).ToArray();
    }

    public OrderHistoryEventArgs DownloadOrderHistory(DateTime from, DateTime to)
    {
        EnsureConnected();
        return new OrderHistoryEventArgs { Orders = BrokerAccount.ClosedOrders()
            .Where(d => d.CloseTime >= from.ToUniversalTime() && d.CloseTime <= to.ToUniversalTime()).Select(Order.From).ToList() };
    }

    public Order OrderSend(string symbol, double lots, double price, OrderType type, double sl, double tp, ulong deviation, string comment,
        long expertId, FillPolicy fillPolicy, Expiration expiration = null)
    {
        EnsureConnected();
        // Deviation and fillPolicy are not passed on, so no price check against the market and no
        // partial fill can happen here, unlike on a real server.
        return Order.From(BrokerAccount.Send(symbol, (int)type, lots, price, sl, tp, comment, expertId, expiration?.DateTime ?? default));
    }

    /// <summary>Closes a position (in whole or in part) or deletes a pending order.</summary>
    public Order OrderClose(long ticket, string symbol, double price, double lots, OrderType type, ulong deviation = 0,
        FillPolicy fillPolicy = FillPolicy.FillAnyRemain, long expertId = 0, string comment = null)
    {
        EnsureConnected();
        return Order.From((int)type > 1 ? BrokerAccount.Cancel(ticket) : BrokerAccount.Close(ticket, lots));
    }

    public Order OrderModify(long ticket, string symbol, double lots, double price, OrderType type, double sl, double tp, ulong deviation,
        long expertId, Expiration expiration)
    {
        EnsureConnected();
        return Order.From(BrokerAccount.Modify(ticket, price, sl, tp, expiration?.DateTime ?? default));
    }

    public Task<Bar[]> DownloadQuoteHistoryAsync(string symbol, DateTime from, DateTime to, int timeframeMinutes)
    {
        EnsureConnected();
        // The task is already complete when it is returned, because the bars come from memory
        // rather than over the network as they do in the real API.
        return Task.FromResult(BrokerAccount.Bars(symbol, from, to, timeframeMinutes)
            .Select(b => new Bar { Time = b.Time, OpenPrice = b.Open, HighPrice = b.High, LowPrice = b.Low, ClosePrice = b.Close, Volume = b.Volume }).ToArray());
    }
}
