// Stands in for MtApi5, the bridge to a local MT5 terminal: the members the clients call. The "terminal" is logged in
// to the one in-memory account (BrokerAccount); connecting takes no login, as with the real bridge.
using Trading;

namespace MtApi5;

public enum Mt5ConnectionState { Disconnected, Connecting, Connected, Failed }
public enum ENUM_ACCOUNT_INFO_DOUBLE { ACCOUNT_BALANCE, ACCOUNT_EQUITY }
public enum ENUM_ACCOUNT_INFO_STRING { ACCOUNT_SERVER, ACCOUNT_CURRENCY, ACCOUNT_COMPANY }
public enum ENUM_ACCOUNT_INFO_INTEGER { ACCOUNT_LOGIN, ACCOUNT_TRADE_ALLOWED }
public enum ENUM_SYMBOL_INFO_INTEGER { SYMBOL_SELECT, SYMBOL_SPREAD, SYMBOL_DIGITS, SYMBOL_TRADE_MODE, SYMBOL_TRADE_CALC_MODE }
public enum ENUM_SYMBOL_INFO_DOUBLE { SYMBOL_BID, SYMBOL_ASK, SYMBOL_POINT, SYMBOL_TRADE_TICK_VALUE, SYMBOL_TRADE_TICK_SIZE, SYMBOL_TRADE_CONTRACT_SIZE,
    SYMBOL_VOLUME_MIN, SYMBOL_VOLUME_MAX, SYMBOL_VOLUME_STEP }
public enum ENUM_SYMBOL_CALC_MODE { SYMBOL_CALC_MODE_FOREX }
public enum ENUM_ORDER_PROPERTY_STRING { ORDER_SYMBOL, ORDER_COMMENT }
public enum ENUM_ORDER_PROPERTY_DOUBLE { ORDER_VOLUME_CURRENT, ORDER_PRICE_OPEN, ORDER_SL, ORDER_TP }
public enum ENUM_ORDER_PROPERTY_INTEGER { ORDER_TICKET, ORDER_TIME_SETUP, ORDER_TYPE, ORDER_EXPIRATION }
public enum ENUM_POSITION_PROPERTY_STRING { POSITION_SYMBOL, POSITION_COMMENT }
public enum ENUM_POSITION_PROPERTY_DOUBLE { POSITION_VOLUME, POSITION_PRICE_OPEN, POSITION_SL, POSITION_TP, POSITION_PROFIT }
public enum ENUM_POSITION_PROPERTY_INTEGER { POSITION_TIME, POSITION_TYPE, POSITION_IDENTIFIER }
public enum ENUM_DEAL_PROPERTY_INTEGER { DEAL_TYPE, DEAL_TIME }
public enum ENUM_DEAL_PROPERTY_STRING { DEAL_SYMBOL, DEAL_COMMENT }
public enum ENUM_DEAL_PROPERTY_DOUBLE { DEAL_PROFIT }
public enum ENUM_ORDER_TYPE { ORDER_TYPE_BUY, ORDER_TYPE_SELL, ORDER_TYPE_BUY_LIMIT, ORDER_TYPE_SELL_LIMIT, ORDER_TYPE_BUY_STOP, ORDER_TYPE_SELL_STOP,
    ORDER_TYPE_BUY_STOP_LIMIT, ORDER_TYPE_SELL_STOP_LIMIT, ORDER_TYPE_CLOSE_BY }
public enum ENUM_TRADE_REQUEST_ACTIONS { TRADE_ACTION_PENDING = 5, TRADE_ACTION_SLTP = 6, TRADE_ACTION_REMOVE = 8 }
public enum ENUM_ORDER_TYPE_FILLING { ORDER_FILLING_FOK }
public enum ENUM_ORDER_TYPE_TIME { ORDER_TIME_SPECIFIED = 2 }
public enum ENUM_TERMINAL_INFO_INTEGER { TERMINAL_DLLS_ALLOWED, TERMINAL_TRADE_ALLOWED }
public enum ENUM_TIMEFRAMES { PERIOD_CURRENT }

public class Mt5ConnectionEventArgs : EventArgs { public Mt5ConnectionState Status { get; set; } public string ConnectionMessage { get; set; } }

public class ExecutionException : Exception
{
    public ExecutionException(int errorCode, string message) : base(message) => ErrorCode = errorCode;
    public int ErrorCode { get; }
}

public class MqlTradeRequest
{
    public ENUM_TRADE_REQUEST_ACTIONS Action { get; set; }
    public ulong Order { get; set; }
    public string Symbol { get; set; }
    public double Volume { get; set; }
    public double Price { get; set; }
    public double Sl { get; set; }
    public double Tp { get; set; }
    public ulong Deviation { get; set; }
    public ENUM_ORDER_TYPE Type { get; set; }
    public ENUM_ORDER_TYPE_FILLING Type_filling { get; set; }
    public ENUM_ORDER_TYPE_TIME Type_time { get; set; }
    public DateTime Expiration { get; set; }
    public string Comment { get; set; }
    public ulong Position { get; set; }
}

public class MqlTradeResult
{
    public uint Retcode { get; set; }
    public ulong Order { get; set; }
    public string Comment { get; set; }
    public override string ToString() => $"Retcode={Retcode}; Order={Order}; Comment={Comment}";
}

public class MtApi5Client
{
    private readonly HashSet<string> _hidden = new();
    private readonly List<(long Id, string Symbol)> _charts = new();
    private long _nextChart = 1;
    private Deal _order, _position;
    private List<(ulong Ticket, Deal Deal, bool Exit)> _deals = new();

    public event EventHandler<Mt5ConnectionEventArgs> ConnectionStateChanged;

    public Mt5ConnectionState ConnectionState { get; private set; }

    private void SetState(Mt5ConnectionState state, string message)
    {
        ConnectionState = state;
        ConnectionStateChanged?.Invoke(this, new Mt5ConnectionEventArgs { Status = state, ConnectionMessage = message });
    }

    /// <summary>Attaches to the local terminal for any host and port.</summary>
    public void BeginConnect(string host, int port)
    {
        // Unlike the real client, which connects in the background to the terminal at the given
        // host and port, this stub ignores both. It raises Connecting and then Connected before it
        // returns, so handlers run on the caller's thread and ConnectionState is already Connected
        // when the call ends.
        SetState(Mt5ConnectionState.Connecting, "Connecting to " + host + ":" + port);
        SetState(Mt5ConnectionState.Connected, "Connected");
    }

    public void BeginDisconnect() => SetState(Mt5ConnectionState.Disconnected, "Disconnected");

    private void EnsureConnected()
    {
        if (ConnectionState != Mt5ConnectionState.Connected) throw new ExecutionException(6, "No connection with the terminal");
    }

    public double AccountInfoDouble(ENUM_ACCOUNT_INFO_DOUBLE property)
    {
        EnsureConnected();
        return property == ENUM_ACCOUNT_INFO_DOUBLE.ACCOUNT_BALANCE ? BrokerAccount.Balance : BrokerAccount.Equity;
    }

    public string AccountInfoString(ENUM_ACCOUNT_INFO_STRING property)
    {
        EnsureConnected();
        return property switch
        {
            ENUM_ACCOUNT_INFO_STRING.ACCOUNT_SERVER => BrokerAccount.Server, ENUM_ACCOUNT_INFO_STRING.ACCOUNT_CURRENCY => BrokerAccount.Currency, _ => BrokerAccount.Company
        };
    }

    /// <summary>The login is the account's trading one, so trading is allowed (1).</summary>
    public long AccountInfoInteger(ENUM_ACCOUNT_INFO_INTEGER property)
    {
        EnsureConnected();
        return property == ENUM_ACCOUNT_INFO_INTEGER.ACCOUNT_LOGIN ? BrokerAccount.Login : 1;
    }

    public DateTime TimeCurrent() { EnsureConnected(); return BrokerAccount.ServerTime; }
    /// <summary>
    /// These give 1 for every terminal property and 0 as the last error, whatever happened before.
    /// The real terminal reports its actual settings and the code of the last failed call. These
    /// two also skip EnsureConnected, so they answer even when disconnected.
    /// </summary>
    public int TerminalInfoInteger(ENUM_TERMINAL_INFO_INTEGER property) => 1;
    public int GetLastError() => 0;

    private List<string> Listed(bool selected) => BrokerAccount.Symbols.Keys.Where(n => !selected || !_hidden.Contains(n)).ToList();
    public int SymbolsTotal(bool selected) => Listed(selected).Count;
    public string SymbolName(int pos, bool selected) => Listed(selected)[pos];

    public bool SymbolSelect(string symbol, bool select)
    {
        var name = BrokerAccount.Symbol(symbol).Name;
        return select ? _hidden.Remove(name) || true : _hidden.Add(name);
    }

    /// <summary>Trade mode 4 is full trading.</summary>
    public long SymbolInfoInteger(string symbol, ENUM_SYMBOL_INFO_INTEGER property)
    {
        var s = BrokerAccount.Symbol(symbol);
        // The trade mode is always 4 (full trading) and the calc mode is always forex for every
        // symbol here, where the terminal reports each symbol's own settings.
        return property switch
        {
            ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SELECT => _hidden.Contains(s.Name) ? 0 : 1,
            ENUM_SYMBOL_INFO_INTEGER.SYMBOL_SPREAD => (long)Math.Round((s.Ask - s.Bid) / s.Point),
            ENUM_SYMBOL_INFO_INTEGER.SYMBOL_DIGITS => s.Digits,
            ENUM_SYMBOL_INFO_INTEGER.SYMBOL_TRADE_MODE => 4,
            _ => (long)ENUM_SYMBOL_CALC_MODE.SYMBOL_CALC_MODE_FOREX
        };
    }

    public double SymbolInfoDouble(string symbol, ENUM_SYMBOL_INFO_DOUBLE property)
    {
        var s = BrokerAccount.Symbol(symbol);
        // Tick size is always the symbol's point here, while a real terminal may report a tick
        // size that differs from the point.
        return property switch
        {
            ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_BID => s.Bid, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_ASK => s.Ask, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_POINT => s.Point,
            ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_VALUE => BrokerAccount.TickValue(s), ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_TICK_SIZE => s.Point,
            ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_TRADE_CONTRACT_SIZE => s.ContractSize, ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MIN => s.MinLot,
            ENUM_SYMBOL_INFO_DOUBLE.SYMBOL_VOLUME_MAX => s.MaxLot, _ => s.LotStep
        };
    }

    private Deal[] Pending() { EnsureConnected(); return BrokerAccount.OpenOrders().Where(d => d.IsPending).ToArray(); }
    private Deal[] Positions() { EnsureConnected(); return BrokerAccount.OpenOrders().Where(d => !d.IsPending).ToArray(); }
    public int OrdersTotal() => Pending().Length;
    public int PositionsTotal() => Positions().Length;

    /// <summary>The ticket at an index, 0 when there is none.</summary>
    public ulong OrderGetTicket(int index) => index >= 0 && index < Pending().Length ? (ulong)Pending()[index].Ticket : 0;
    public bool OrderSelect(ulong ticket) => (_order = Pending().FirstOrDefault(d => d.Ticket == (long)ticket)) != null;
    public string OrderGetString(ENUM_ORDER_PROPERTY_STRING property) => property == ENUM_ORDER_PROPERTY_STRING.ORDER_SYMBOL ? _order.Symbol : _order.Comment;
    public double OrderGetDouble(ENUM_ORDER_PROPERTY_DOUBLE property) => property switch
    {
        ENUM_ORDER_PROPERTY_DOUBLE.ORDER_VOLUME_CURRENT => _order.Lots, ENUM_ORDER_PROPERTY_DOUBLE.ORDER_PRICE_OPEN => _order.OpenPrice,
        ENUM_ORDER_PROPERTY_DOUBLE.ORDER_TP => _order.TakeProfit, _ => _order.StopLoss
    };
    public long OrderGetInteger(ENUM_ORDER_PROPERTY_INTEGER property) => property switch
    {
        ENUM_ORDER_PROPERTY_INTEGER.ORDER_TIME_SETUP => Seconds(_order.OpenTime), ENUM_ORDER_PROPERTY_INTEGER.ORDER_TYPE => _order.Type,
        ENUM_ORDER_PROPERTY_INTEGER.ORDER_EXPIRATION => Seconds(_order.Expiration), _ => _order.Ticket
    };

    public ulong PositionGetTicket(int index) => index >= 0 && index < Positions().Length ? (ulong)Positions()[index].Ticket : 0;
    public bool PositionSelectByTicket(ulong ticket) => (_position = Positions().FirstOrDefault(d => d.Ticket == (long)ticket)) != null;
    public string PositionGetString(ENUM_POSITION_PROPERTY_STRING property) => property == ENUM_POSITION_PROPERTY_STRING.POSITION_SYMBOL ? _position.Symbol : _position.Comment;
    public double PositionGetDouble(ENUM_POSITION_PROPERTY_DOUBLE property) => property switch
    {
        ENUM_POSITION_PROPERTY_DOUBLE.POSITION_VOLUME => _position.Lots, ENUM_POSITION_PROPERTY_DOUBLE.POSITION_PRICE_OPEN => _position.OpenPrice,
        ENUM_POSITION_PROPERTY_DOUBLE.POSITION_SL => _position.StopLoss, ENUM_POSITION_PROPERTY_DOUBLE.POSITION_TP => _position.TakeProfit,
        _ => BrokerAccount.ProfitOf(_position)
    };
    public long PositionGetInteger(ENUM_POSITION_PROPERTY_INTEGER property) => property switch
    {
        ENUM_POSITION_PROPERTY_INTEGER.POSITION_TIME => Seconds(_position.OpenTime), ENUM_POSITION_PROPERTY_INTEGER.POSITION_TYPE => _position.Type, _ => _position.Ticket
    };

    private static long Seconds(DateTime time) => time == default ? 0 : new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeSeconds();

    /// <summary>Each closed position has an entry deal (ticket*10) and an exit deal (ticket*10+1) that carries the profit.</summary>
    private static List<(ulong, Deal, bool)> DealsOf(IEnumerable<Deal> closed) =>
        closed.Where(d => !d.IsPending).SelectMany(d => new[] { ((ulong)d.Ticket * 10, d, false), ((ulong)d.Ticket * 10 + 1, d, true) }).ToList();

    public bool HistorySelectByPosition(long position) => (_deals = DealsOf(BrokerAccount.ClosedOrders().Where(d => d.Ticket == position))).Count > 0;
    public int HistoryDealsTotal() => _deals.Count;
    public ulong HistoryDealGetTicket(int index) => index >= 0 && index < _deals.Count ? _deals[index].Ticket : 0;
    public bool HistoryDealSelect(ulong ticket) => (_deals = DealsOf(BrokerAccount.ClosedOrders().Where(d => d.Ticket == (long)ticket / 10))).Count > 0;
    private (ulong Ticket, Deal Deal, bool Exit) DealOf(ulong ticket) => _deals.First(x => x.Ticket == ticket);
    public long HistoryDealGetInteger(ulong ticket, ENUM_DEAL_PROPERTY_INTEGER property) => property == ENUM_DEAL_PROPERTY_INTEGER.DEAL_TIME
        ? Seconds(DealOf(ticket).Exit ? DealOf(ticket).Deal.CloseTime : DealOf(ticket).Deal.OpenTime)
        : DealOf(ticket).Exit ? 1 - DealOf(ticket).Deal.Type : DealOf(ticket).Deal.Type;
    public string HistoryDealGetString(ulong ticket, ENUM_DEAL_PROPERTY_STRING property) =>
        property == ENUM_DEAL_PROPERTY_STRING.DEAL_SYMBOL ? DealOf(ticket).Deal.Symbol : DealOf(ticket).Deal.Comment;
    public double HistoryDealGetDouble(ulong ticket, ENUM_DEAL_PROPERTY_DOUBLE property) => DealOf(ticket).Exit ? DealOf(ticket).Deal.Profit : 0;

    /// <summary>
    /// No chart is opened and the period is ignored; only a new id paired with the symbol's name is
    /// recorded. Ids start at 1 and are never reused.
    /// </summary>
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

    /// <summary>Runs a trade; a refused one returns false with retcode 10006 and the reason in the comment.</summary>
    private bool Trade(Func<Deal> trade, out MqlTradeResult result)
    {
        EnsureConnected();
        try
        {
            result = new MqlTradeResult { Retcode = 10009, Order = (ulong)trade().Ticket, Comment = "Request executed" };
            return true;
        }
        catch (InvalidOperationException e)
        {
            result = new MqlTradeResult { Retcode = 10006, Comment = e.Message };
            return false;
        }
    }

    /// <summary>
    /// Deviation, Type_filling and Type_time are ignored here, whereas the terminal applies them to
    /// the request. Any action other than remove, SL/TP or pending is sent as an immediate trade at
    /// request.Price.
    /// </summary>
    public bool OrderSend(MqlTradeRequest request, out MqlTradeResult result) => Trade(() => request.Action switch
    {
        ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_REMOVE => BrokerAccount.Cancel((long)request.Order),
        ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_SLTP => BrokerAccount.Modify((long)(request.Position != 0 ? request.Position : request.Order), 0, request.Sl, request.Tp, default),
        ENUM_TRADE_REQUEST_ACTIONS.TRADE_ACTION_PENDING => BrokerAccount.Send(request.Symbol, (int)request.Type, request.Volume, request.Price, request.Sl, request.Tp,
            request.Comment, 0, request.Expiration),
        _ => BrokerAccount.Send(request.Symbol, (int)request.Type, request.Volume, request.Price, request.Sl, request.Tp, request.Comment, 0, default)
    }, out result);

    public bool PositionOpen(string symbol, ENUM_ORDER_TYPE orderType, double volume, double price, double sl, double tp, string comment, out MqlTradeResult result) =>
        Trade(() => BrokerAccount.Send(symbol, (int)orderType, volume, price, sl, tp, comment, 0, default), out result);

    /// <summary>
    /// The deviation is ignored, and double.MaxValue asks the account to close the whole volume.
    /// The trade result is discarded, so a caller sees only true or false.
    /// </summary>
    public bool PositionClose(ulong ticket, ulong deviation) => Trade(() => BrokerAccount.Close((long)ticket, double.MaxValue), out _);

    public bool PositionClosePartial(ulong ticket, double volume, ulong deviation = ulong.MaxValue) => Trade(() => BrokerAccount.Close((long)ticket, volume), out _);
}
