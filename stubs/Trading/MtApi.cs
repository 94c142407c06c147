// Stands in for MtApi, the bridge to a local MT4 terminal: the members the clients call. The "terminal" is logged in
// to the one in-memory account (BrokerAccount); connecting takes no login, as with the real bridge.
using Trading;

namespace MtApi;

public enum MtConnectionState { Disconnected, Connecting, Connected, Failed }
public enum TradeOperation { OP_BUY, OP_SELL, OP_BUYLIMIT, OP_SELLLIMIT, OP_BUYSTOP, OP_SELLSTOP }
public enum OrderSelectMode { SELECT_BY_POS, SELECT_BY_TICKET }
public enum OrderSelectSource { MODE_TRADES, MODE_HISTORY }
public enum MarketInfoModeType { MODE_BID = 9, MODE_ASK = 10, MODE_POINT = 11, MODE_DIGITS = 12, MODE_SPREAD = 13, MODE_TICKVALUE = 16, MODE_TICKSIZE = 17,
    MODE_MINLOT = 23, MODE_LOTSTEP = 24, MODE_MAXLOT = 25, MODE_PROFITCALCMODE = 27 }
public enum ENUM_TIMEFRAMES { PERIOD_CURRENT = 0, PERIOD_M5 = 5 }
public enum EnumAccountInfoInteger { ACCOUNT_TRADE_ALLOWED = 33 }
public enum EnumSymbolInfoInteger { SYMBOL_SELECT = 0, SYMBOL_DIGITS = 17, SYMBOL_START_TIME = 51 }
public enum EnumSymbolInfoDouble { SYMBOL_TRADE_CONTRACT_SIZE = 28 }
public enum MtTradeError { ERR_INVALID_EXPIRATION = 147 }
public enum MtErrorCode { OrderNotFound = -1, TradeNoError = 0, COMMON_ERROR = 2, NO_CONNECTION = 6, TradeTimeout = 128, MARKET_CLOSED = 132, TRADE_DISABLED = 133 }

public class MtConnectionEventArgs : EventArgs { public MtConnectionState Status { get; set; } public string ConnectionMessage { get; set; } }

public class MtExecutionException : Exception
{
    public MtExecutionException(MtErrorCode errorCode, string message) : base(message) => ErrorCode = errorCode;
    public MtErrorCode ErrorCode { get; }
}

public class MtConnectionException : Exception { public MtConnectionException(string message) : base(message) { } }

public class MtOrder
{
    public int Ticket { get; set; }
    public string Symbol { get; set; }
    public TradeOperation Operation { get; set; }
    public double Lots { get; set; }
    public double OpenPrice { get; set; }
    public double StopLoss { get; set; }
    public double TakeProfit { get; set; }
    public double Profit { get; set; }
    public string Comment { get; set; }
    public DateTime OpenTime { get; set; }
    public DateTime CloseTime { get; set; }
    public int MtCloseTime { get; set; }
    public DateTime Expiration { get; set; }

    internal static MtOrder From(Deal d) => new()
    {
        Ticket = (int)d.Ticket, Symbol = d.Symbol, Operation = (TradeOperation)d.Type, Lots = d.Lots, OpenPrice = d.OpenPrice, StopLoss = d.StopLoss,
        TakeProfit = d.TakeProfit, Profit = BrokerAccount.ProfitOf(d), Comment = d.Comment, OpenTime = d.OpenTime, CloseTime = d.CloseTime,
        MtCloseTime = d.Closed ? (int)new DateTimeOffset(d.CloseTime, TimeSpan.Zero).ToUnixTimeSeconds() : 0, Expiration = d.Expiration
    };
}

public class MtApiClient
{
    private readonly HashSet<string> _hidden = new();
    private readonly List<(long Id, string Symbol)> _charts = new();
    private long _nextChart = 1;
    private int _lastError;

    public event EventHandler<MtConnectionEventArgs> ConnectionStateChanged;

    public MtConnectionState ConnectionState { get; private set; }

    private void SetState(MtConnectionState state, string message)
    {
        ConnectionState = state;
        ConnectionStateChanged?.Invoke(this, new MtConnectionEventArgs { Status = state, ConnectionMessage = message });
    }

    /// <summary>Attaches to the local terminal for any host and port.</summary>
    public void BeginConnect(string host, int port)
    {
        // Both states are raised before this returns, so the client is connected at once; MtApi
        // itself connects in the background and reports Connected later through
        // ConnectionStateChanged.
        SetState(MtConnectionState.Connecting, "Connecting to " + host + ":" + port);
        SetState(MtConnectionState.Connected, "Connected");
    }

    public void BeginDisconnect() => SetState(MtConnectionState.Disconnected, "Disconnected");

    private void EnsureConnected()
    {
        if (ConnectionState != MtConnectionState.Connected) throw new MtConnectionException("No connection with the terminal");
    }

    public double AccountBalance() { EnsureConnected(); return BrokerAccount.Balance; }
    public double AccountEquity() { EnsureConnected(); return BrokerAccount.Equity; }
    public string AccountServer() { EnsureConnected(); return BrokerAccount.Server; }
    public string AccountCurrency() { EnsureConnected(); return BrokerAccount.Currency; }
    public string AccountCompany() { EnsureConnected(); return BrokerAccount.Company; }
    public int AccountNumber() { EnsureConnected(); return (int)BrokerAccount.Login; }
    public DateTime TimeCurrent() { EnsureConnected(); return BrokerAccount.ServerTime; }
    /// <summary>The terminal is logged in with the account's trading password, so trading is allowed (1).</summary>
    public long AccountInfoInteger(EnumAccountInfoInteger property) { EnsureConnected(); return 1; }
    /// <summary>
    /// These answer true without asking the terminal, whereas MtApi returns the terminal's
    /// settings.
    /// </summary>
    public bool IsDllsAllowed() => true;
    public bool IsExpertEnabled() => true;
    public bool IsTradeAllowed() => true;
    /// <summary>The terminal has no MQL5 community id set.</summary>
    public int GetLastError() => _lastError;
    /// <summary>
    /// Returns the enum name, or the bare number for a code not in MtErrorCode, instead of the
    /// terminal's description text.
    /// </summary>
    public string ErrorDescription(int errorCode) => ((MtErrorCode)errorCode).ToString();

    public double MarketInfo(string symbol, MarketInfoModeType type)
    {
        EnsureConnected();
        var s = BrokerAccount.Symbol(symbol);
        return type switch
        {
            MarketInfoModeType.MODE_BID => s.Bid, MarketInfoModeType.MODE_ASK => s.Ask, MarketInfoModeType.MODE_POINT => s.Point,
            MarketInfoModeType.MODE_DIGITS => s.Digits, MarketInfoModeType.MODE_SPREAD => Math.Round((s.Ask - s.Bid) / s.Point),
            MarketInfoModeType.MODE_TICKVALUE => BrokerAccount.TickValue(s), MarketInfoModeType.MODE_TICKSIZE => s.Point,
            MarketInfoModeType.MODE_MINLOT => s.MinLot, MarketInfoModeType.MODE_LOTSTEP => s.LotStep, MarketInfoModeType.MODE_MAXLOT => s.MaxLot,
            _ => 0
        };
    }

    public long SymbolInfoInteger(string symbol, EnumSymbolInfoInteger property)
    {
        var s = BrokerAccount.Symbol(symbol);
        return property switch
        {
            EnumSymbolInfoInteger.SYMBOL_SELECT => _hidden.Contains(s.Name) ? 0 : 1,
            EnumSymbolInfoInteger.SYMBOL_DIGITS => s.Digits,
            _ => new DateTimeOffset(BrokerAccount.ServerTime.Date, TimeSpan.Zero).ToUnixTimeSeconds()
        };
    }

    /// <summary>
    /// The property is ignored, so every property gives the contract size, whereas MtApi returns
    /// the property asked for.
    /// </summary>
    public double SymbolInfoDouble(string symbol, EnumSymbolInfoDouble property) => BrokerAccount.Symbol(symbol).ContractSize;

    /// <summary>Shows or hides a symbol in Market Watch.</summary>
    public bool SymbolSelect(string symbol, bool select)
    {
        var name = BrokerAccount.Symbol(symbol).Name;
        return select ? _hidden.Remove(name) || true : _hidden.Add(name);
    }

    private List<string> Listed(bool selected) => BrokerAccount.Symbols.Keys.Where(n => !selected || !_hidden.Contains(n)).ToList();
    public int SymbolsTotal(bool selected) => Listed(selected).Count;
    public string SymbolName(int pos, bool selected) => Listed(selected)[pos];

    public long ChartOpen(string symbol, ENUM_TIMEFRAMES period)
    {
        _charts.Add((_nextChart, BrokerAccount.Symbol(symbol).Name));
        return _nextChart++;
    }

    public long ChartFirst() => _charts.Count == 0 ? -1 : _charts[0].Id;
    public long ChartNext(long chartId)
    {
        var i = _charts.FindIndex(c => c.Id == chartId);
        return i < 0 || i + 1 >= _charts.Count ? -1 : _charts[i + 1].Id;
    }

    /// <summary>Chart 0 is the current chart, the first one open.</summary>
    public string ChartSymbol(long chartId) => chartId == 0 ? _charts.FirstOrDefault().Symbol : _charts.FirstOrDefault(c => c.Id == chartId).Symbol;
    public bool ChartClose(long chartId) => _charts.RemoveAll(c => c.Id == chartId || chartId == 0 && c.Id == ChartFirst()) > 0;

    private Deal[] Source(OrderSelectSource source) => source == OrderSelectSource.MODE_TRADES ? BrokerAccount.OpenOrders() : BrokerAccount.ClosedOrders();

    public List<MtOrder> GetOrders(OrderSelectSource source)
    {
        EnsureConnected();
        return Source(source).Select(MtOrder.From).ToList();
    }

    public bool OrderSelect(int index, OrderSelectMode mode, OrderSelectSource source)
    {
        EnsureConnected();
        var orders = Source(source);
        var found = mode == OrderSelectMode.SELECT_BY_POS ? index >= 0 && index < orders.Length : orders.Any(d => d.Ticket == index);
        _lastError = found ? 0 : (int)MtErrorCode.OrderNotFound;
        return found;
    }

    public MtOrder GetOrder(int index, OrderSelectMode mode, OrderSelectSource source)
    {
        if (!OrderSelect(index, mode, source)) throw new MtExecutionException(MtErrorCode.OrderNotFound, "Order " + index + " not found");
        var orders = Source(source);
        return MtOrder.From(mode == OrderSelectMode.SELECT_BY_POS ? orders[index] : orders.First(d => d.Ticket == index));
    }

    private T Trade<T>(Func<T> trade)
    {
        EnsureConnected();
        try
        {
            return trade();
        }
        catch (InvalidOperationException e)
        {
            // Every refusal from the account becomes COMMON_ERROR, whereas MtApi passes on the
            // terminal's own trade error code.
            throw new MtExecutionException(MtErrorCode.COMMON_ERROR, e.Message);
        }
    }

    public int OrderSend(string symbol, TradeOperation cmd, double volume, double price, int slippage, double stoploss, double takeprofit, string comment, int magic) =>
        OrderSend(symbol, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, default);

    public int OrderSend(string symbol, TradeOperation cmd, double volume, double price, int slippage, double stoploss, double takeprofit, string comment,
        int magic, DateTime expiration) =>
        Trade(() => (int)BrokerAccount.Send(symbol, (int)cmd, volume, price, stoploss, takeprofit, comment, magic, expiration).Ticket);

    public bool OrderClose(int ticket, int slippage) => Trade(() => BrokerAccount.Close(ticket, double.MaxValue) != null);
    public bool OrderClose(int ticket, double lots, int slippage) => Trade(() => BrokerAccount.Close(ticket, lots) != null);
    public bool OrderDelete(int ticket) => Trade(() => BrokerAccount.Cancel(ticket) != null);
    public bool OrderModify(int ticket, double price, double stoploss, double takeprofit, DateTime expiration) =>
        Trade(() => BrokerAccount.Modify(ticket, price, stoploss, takeprofit, expiration) != null);
}
