// Stands in for TradingAPI.MT4Server, the direct MT4 broker-server API: the members the clients call, served
// from the one in-memory account (BrokerAccount) instead of a broker's server.
using Trading;

namespace TradingAPI.MT4Server;

public enum Op { OP_BUY, OP_SELL, OP_BUYLIMIT, OP_SELLLIMIT, OP_BUYSTOP, OP_SELLSTOP }
public enum ProfitMode { Forex }
public enum TradeMode { Full = 2 }
public enum OrderSort { CloseTime }
public enum PlacedType { Manual }
public enum Timeframe { M1 = 1, M5 = 5, M15 = 15, M30 = 30, H1 = 60, H4 = 240, D1 = 1440 }
public enum ErrorCode { InvalidAccount = 7 }
public enum UpdateAction { PositionOpen, PositionClose, PositionModify, PendingOpen, PendingClose, PendingFill }

public class Order
{
    public int Ticket { get; set; }
    public Op Type { get; set; }
    public string Symbol { get; set; }
    public double Lots { get; set; }
    public double OpenPrice { get; set; }
    public double ClosePrice { get; set; }
    public double StopLoss { get; set; }
    public double TakeProfit { get; set; }
    public double Profit { get; set; }
    public string Comment { get; set; }
    public DateTime OpenTime { get; set; }
    public DateTime CloseTime { get; set; }
    public DateTime Expiration { get; set; }

    internal static Order From(Deal d)
    {
        var s = BrokerAccount.Symbol(d.Symbol);
        return new Order { Ticket = (int)d.Ticket, Type = (Op)d.Type, Symbol = d.Symbol, Lots = d.Lots, OpenPrice = d.OpenPrice,
            ClosePrice = d.Closed ? d.ClosePrice : d.IsBuy ? s.Bid : s.Ask, StopLoss = d.StopLoss, TakeProfit = d.TakeProfit,
            Profit = BrokerAccount.ProfitOf(d), Comment = d.Comment, OpenTime = d.OpenTime, CloseTime = d.CloseTime, Expiration = d.Expiration };
    }
}

public class QuoteEventArgs : EventArgs { public string Symbol { get; set; } public double Bid { get; set; } public double Ask { get; set; } }
public class ConnectEventArgs : EventArgs { }
public class DisconnectEventArgs : EventArgs { public Exception Exception { get; set; } }
public class OrderUpdateEventArgs : EventArgs { public UpdateAction Action { get; set; } public Order Order { get; set; } }
public class ServerInfo { public string name; }
public class Account { public string company; public string currency; }
public class SymbolInfoEx { public double tick_size; public double tick_value; }
public class SymbolInfo { public double ContractSize; public int Digits; public ProfitMode ProfitMode; public TradeMode TradeMode; public SymbolInfoEx Ex; }
public class GroupParams { public double MinLot; public double LotStep; public double lot_max; }
public class Bar { public DateTime Time; public double Open; public double High; public double Low; public double Close; public long Volume; }

public class ServerException : Exception
{
    public ServerException(ErrorCode code, string message) : base(message) => Code = code;
    public ErrorCode Code { get; }
}

public class TimeoutException : Exception { public TimeoutException(string message) : base(message) { } }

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

public class QuoteClient
{
    private readonly int _user;
    private readonly string _password;
    private readonly HashSet<string> _subscribed = new();

    public QuoteClient() { }

    /// <summary>
    /// Host and port are not kept, so every client reaches the same in-memory account, whereas the
    /// real client connects to the broker server they name.
    /// </summary>
    public QuoteClient(int user, string password, string host, int port)
    {
        _user = user;
        _password = password;
    }

    public event EventHandler<OrderUpdateEventArgs> OnOrderUpdate;
    public event EventHandler<QuoteEventArgs> OnQuote;
    public event EventHandler<DisconnectEventArgs> OnDisconnect;
    public event EventHandler<ConnectEventArgs> OnConnect;

    public bool Connected { get; private set; }
    /// <summary>
    /// This is always false here, so an investor (read-only) login is never reported, whereas the
    /// real client reports true for a login made with the investor password.
    /// </summary>
    public bool IsInvestor => false;
    public int User => _user;
    public double AccountBalance => BrokerAccount.Balance;
    public double AccountEquity => BrokerAccount.Equity;
    public string[] Symbols => BrokerAccount.Symbols.Keys.ToArray();
    public DateTime ServerTime => BrokerAccount.ServerTime;
    public Account Account => new() { company = BrokerAccount.Company, currency = BrokerAccount.Currency };

    /// <summary>Logs in for any host; a wrong login or password is refused with ServerException.</summary>
    public void Connect()
    {
        if (!BrokerAccount.CheckLogin(_user, _password))
            throw new ServerException(ErrorCode.InvalidAccount, "Invalid account");
        BrokerAccount.QuoteChanged -= Quoted;
        BrokerAccount.QuoteChanged += Quoted;
        BrokerAccount.DealChanged -= DealChanged;
        BrokerAccount.DealChanged += DealChanged;
        Connected = true;
        OnConnect?.Invoke(this, new ConnectEventArgs());
    }

    public void Disconnect()
    {
        BrokerAccount.QuoteChanged -= Quoted;
        BrokerAccount.DealChanged -= DealChanged;
        if (!Connected) return;
        Connected = false;
        OnDisconnect?.Invoke(this, new DisconnectEventArgs());
    }

    private void Quoted(SymbolSpec s)
    {
        if (_subscribed.Contains(s.Name)) OnQuote?.Invoke(this, new QuoteEventArgs { Symbol = s.Name, Bid = s.Bid, Ask = s.Ask });
    }

    private void DealChanged(Deal d, DealChange change)
    {
        var action = change switch
        {
            DealChange.Opened => UpdateAction.PositionOpen, DealChange.Placed => UpdateAction.PendingOpen, DealChange.Filled => UpdateAction.PendingFill,
            DealChange.Modified => UpdateAction.PositionModify, DealChange.Cancelled => UpdateAction.PendingClose, _ => UpdateAction.PositionClose
        };
        OnOrderUpdate?.Invoke(this, new OrderUpdateEventArgs { Action = action, Order = Order.From(d) });
    }

    private void EnsureConnected()
    {
        if (!Connected) throw new InvalidOperationException("Not connected");
    }

    public ServerInfo GetServerInfo() => new() { name = BrokerAccount.Server };

    public void Subscribe(string symbol)
    {
        EnsureConnected();
        _subscribed.Add(BrokerAccount.Symbol(symbol).Name);
        Quoted(BrokerAccount.Symbol(symbol));
    }

    public void Subscribe(string[] symbols) { foreach (var s in symbols) Subscribe(s); }

    public void Unsubscribe(string[] symbols) => _subscribed.ExceptWith(symbols);

    /// <summary>Profits are always current here, so there is nothing to refresh.</summary>
    public void UpdateProfits(object unused) => EnsureConnected();

    public Order[] GetOpenedOrders()
    {
        EnsureConnected();
        return BrokerAccount.OpenOrders().Select(Order.From).ToArray();
    }

    public Order GetOpenedOrder(int ticket) => GetOpenedOrders().FirstOrDefault(o => o.Ticket == ticket);

    public QuoteEventArgs GetQuote(string symbol)
    {
        EnsureConnected();
        var s = BrokerAccount.Symbol(symbol);
        return new QuoteEventArgs { Symbol = s.Name, Bid = s.Bid, Ask = s.Ask };
    }

    /// <summary>
    /// The timeout is ignored because the quote is read from the account at once, so this never
    /// waits for a fresh quote as the real client does.
    /// </summary>
    public QuoteEventArgs GetQuote(string symbol, int timeoutMs, int unused) => GetQuote(symbol);

    public SymbolInfo GetSymbolInfo(string symbol)
    {
        var s = BrokerAccount.Symbol(symbol);
        // ProfitMode and TradeMode are fixed to Forex and Full for every symbol, whereas a real
        // server reports each symbol's own modes.
        return new SymbolInfo { ContractSize = s.ContractSize, Digits = s.Digits, ProfitMode = ProfitMode.Forex, TradeMode = TradeMode.Full,
            Ex = new SymbolInfoEx { tick_size = s.Point, tick_value = BrokerAccount.TickValue(s) } };
    }

    public GroupParams GetSymbolGroupParams(string symbol)
    {
        var s = BrokerAccount.Symbol(symbol);
        return new GroupParams { MinLot = s.MinLot, LotStep = s.LotStep, lot_max = s.MaxLot };
    }

    public Order[] DownloadOrderHistory(DateTime from, DateTime to, OrderSort sort, bool unused)
    {
        EnsureConnected();
        return BrokerAccount.ClosedOrders().Where(d => d.CloseTime >= from.ToUniversalTime() && d.CloseTime <= to.ToUniversalTime())
            .OrderBy(d => d.CloseTime).Select(Order.From).ToArray();
    }

    public Bar[] DownloadQuoteHistory(string symbol, Timeframe timeframe, DateTime from, int count)
    {
        EnsureConnected();
        return BrokerAccount.Bars(symbol, from, DateTime.MaxValue, (int)timeframe, count)
            .Select(b => new Bar { Time = b.Time, Open = b.Open, High = b.High, Low = b.Low, Close = b.Close, Volume = b.Volume }).ToArray();
    }
}

public class OrderClient
{
    private readonly QuoteClient _client;

    public OrderClient(QuoteClient client) => _client = client;

    private void EnsureConnected()
    {
        if (!_client.Connected) throw new InvalidOperationException("Not connected");
    }

    public Order OrderSend(string symbol, Op op, double lots, double price, int slippage, double sl, double tp, string comment, int magic,
        DateTime expiration, PlacedType placedType)
    {
        EnsureConnected();
        // Slippage and placedType are not passed on, so nothing here checks the price against the
        // market and no requote can happen, unlike on a broker server.
        return Order.From(BrokerAccount.Send(symbol, (int)op, lots, price, sl, tp, comment, magic, expiration));
    }

    public void OrderClose(string symbol, int ticket, double lots, double price, int slippage)
    {
        EnsureConnected();
        // Symbol, price and slippage are not passed on, so nothing here checks them against the
        // market as a broker server would.
        BrokerAccount.Close(ticket, lots);
    }

    public void OrderDelete(int ticket, Op type, string symbol, double price, int slippage)
    {
        EnsureConnected();
        BrokerAccount.Cancel(ticket);
    }

    public void OrderModify(int ticket, string symbol, Op type, double lots, double price, double sl, double tp, DateTime expiration)
    {
        EnsureConnected();
        BrokerAccount.Modify(ticket, price, sl, tp, expiration);
    }
}
