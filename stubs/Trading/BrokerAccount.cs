// Stands in for the broker server behind all five trading APIs (TradingAPI.MT4Server, mtapi.mt5, MtApi,
// MtApi5 and the cTrader Open API): one account in memory, its symbols and prices read from broker.csv
// beside this assembly. Nothing goes over the network; every API stand-in in this project talks to it.
using System.Globalization;

namespace Trading;

public class SymbolSpec
{
    public string Name; public double ContractSize; public int Digits; public double Point;
    public double MinLot; public double LotStep; public double MaxLot; public double Bid; public double Ask;
    public string Base => Name.Substring(0, 3);
    public string Quote => Name.Substring(3);
}

/// <summary>An order or position; Type is the MQL order type: 0 buy, 1 sell, 2 buy limit, 3 sell limit, 4 buy stop, 5 sell stop.</summary>
public class Deal
{
    public long Ticket; public string Symbol; public int Type; public double Lots; public double OpenPrice; public double ClosePrice;
    public double StopLoss; public double TakeProfit; public string Comment; public long Magic; public DateTime Expiration;
    public DateTime OpenTime; public DateTime CloseTime; public double Profit; public bool Closed;
    public bool IsPending => Type > 1;
    public bool IsBuy => Type % 2 == 0;
}

public enum DealChange { Opened, Placed, Filled, Modified, Closed, PartiallyClosed, Cancelled }

public static class BrokerAccount
{
    private static readonly object Gate = new();
    private static readonly List<Deal> OpenDeals = new(), History = new();
    private static readonly Dictionary<string, List<(DateTime Time, double Bid)>> Ticks = new();
    private static long _nextTicket;

    public static long Login { get; private set; }
    public static string Password { get; private set; }
    public static double Balance { get; private set; }
    public static string Currency { get; private set; }
    public static string Company { get; private set; }
    public static string Server { get; private set; }
    public static Dictionary<string, SymbolSpec> Symbols { get; } = new();

    /// <summary>Raised after a symbol's price changed.</summary>
    public static event Action<SymbolSpec> QuoteChanged;

    /// <summary>Raised after an order was opened, placed, filled, modified, closed or cancelled.</summary>
    public static event Action<Deal, DealChange> DealChanged;

    static BrokerAccount() => Reset();

    /// <summary>Reloads broker.csv and forgets every order, e.g. between tests.</summary>
    public static void Reset()
    {
        lock (Gate)
        {
            OpenDeals.Clear(); History.Clear(); Symbols.Clear(); Ticks.Clear();
            _nextTicket = 1000;
            var start = DateTime.UtcNow.AddDays(-2);
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "broker.csv")))
            {
                var f = line.Split(';');
                if (f[0] == "account")
                {
                    Login = long.Parse(f[1]); Password = f[2]; Balance = D(f[3]); Currency = f[4]; Company = f[5]; Server = f[6];
                }
                else if (f[0] == "symbol")
                {
                    Symbols[f[1]] = new SymbolSpec { Name = f[1], ContractSize = D(f[2]), Digits = int.Parse(f[3]), Point = D(f[4]),
                        MinLot = D(f[5]), LotStep = D(f[6]), MaxLot = D(f[7]), Bid = D(f[8]), Ask = D(f[9]) };
                    Ticks[f[1]] = new() { (start, D(f[8])) };
                }
            }
        }
    }

    private static double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);

    public static DateTime ServerTime => DateTime.UtcNow;

    /// <summary>True only for the account's own login and password; the host does not matter.</summary>
    public static bool CheckLogin(long login, string password) => login == Login && password == Password;

    public static SymbolSpec Symbol(string name) =>
        name != null && Symbols.TryGetValue(name, out var s) ? s : throw new ArgumentException("Unknown symbol " + name);

    public static double Equity { get { lock (Gate) return Balance + OpenDeals.Sum(ProfitOf); } }

    /// <summary>An amount in the symbol's quote currency, in the account currency.</summary>
    public static double ToAccount(SymbolSpec s, double amount)
    {
        if (s.Quote == Currency) return amount;
        if (s.Base == Currency) return amount / s.Bid;
        if (Symbols.TryGetValue(s.Quote + Currency, out var direct)) return amount * direct.Bid;
        return Symbols.TryGetValue(Currency + s.Quote, out var inverse) ? amount / inverse.Bid : amount;
    }

    /// <summary>Money value of one tick for one lot.</summary>
    public static double TickValue(SymbolSpec s) => ToAccount(s, s.Point * s.ContractSize);

    public static double ProfitOf(Deal d)
    {
        if (d.IsPending) return 0;
        var s = Symbol(d.Symbol);
        var close = d.Closed ? d.ClosePrice : d.IsBuy ? s.Bid : s.Ask;
        return Math.Round(ToAccount(s, (d.IsBuy ? close - d.OpenPrice : d.OpenPrice - close) * d.Lots * s.ContractSize), 2);
    }

    public static Deal[] OpenOrders() { lock (Gate) { Refresh(); return OpenDeals.ToArray(); } }

    public static Deal[] ClosedOrders() { lock (Gate) return History.ToArray(); }

    public static Deal Find(long ticket)
    {
        lock (Gate) { Refresh(); return OpenDeals.FirstOrDefault(d => d.Ticket == ticket) ?? History.FirstOrDefault(d => d.Ticket == ticket); }
    }

    private static void Refresh() { foreach (var d in OpenDeals) d.Profit = ProfitOf(d); }

    /// <summary>Opens a market order at the current price, or places a pending one at its price.</summary>
    public static Deal Send(string symbol, int type, double lots, double price, double sl, double tp, string comment, long magic, DateTime expiration)
    {
        Deal d;
        lock (Gate)
        {
            var s = Symbol(symbol);
            if (lots < s.MinLot || lots > s.MaxLot || Math.Abs(lots / s.LotStep - Math.Round(lots / s.LotStep)) > 1e-6)
                throw new InvalidOperationException("Invalid volume " + lots);
            d = new Deal { Ticket = ++_nextTicket, Symbol = symbol, Type = type, Lots = lots, StopLoss = sl, TakeProfit = tp,
                Comment = comment ?? string.Empty, Magic = magic, Expiration = expiration, OpenTime = ServerTime,
                OpenPrice = type > 1 ? price : type == 0 ? s.Ask : s.Bid };
            OpenDeals.Add(d);
        }
        DealChanged?.Invoke(d, d.IsPending ? DealChange.Placed : DealChange.Opened);
        return d;
    }

    /// <summary>
    /// Closes lots of an open position at the current price. A partial close leaves the rest open under a new
    /// ticket, and the closed part, kept in history under the old ticket, has the comment "from #new ticket".
    /// </summary>
    public static Deal Close(long ticket, double lots)
    {
        Deal d, rest = null;
        lock (Gate)
        {
            d = OpenDeals.FirstOrDefault(x => x.Ticket == ticket && !x.IsPending) ?? throw new InvalidOperationException("No open position " + ticket);
            var s = Symbol(d.Symbol);
            lots = Math.Round(Math.Min(lots, d.Lots), 2);
            if (lots <= 0) throw new InvalidOperationException("Invalid volume " + lots);
            if (lots < d.Lots)
            {
                rest = new Deal { Ticket = ++_nextTicket, Symbol = d.Symbol, Type = d.Type, Lots = Math.Round(d.Lots - lots, 2), OpenPrice = d.OpenPrice,
                    StopLoss = d.StopLoss, TakeProfit = d.TakeProfit, Comment = "from #" + ticket, Magic = d.Magic, OpenTime = d.OpenTime };
                OpenDeals.Add(rest);
                d.Lots = lots;
                d.Comment = "from #" + rest.Ticket;
            }
            d.ClosePrice = d.IsBuy ? s.Bid : s.Ask;
            d.Closed = true;
            d.CloseTime = ServerTime;
            d.Profit = ProfitOf(d);
            Balance = Math.Round(Balance + d.Profit, 2);
            OpenDeals.Remove(d);
            History.Add(d);
        }
        DealChanged?.Invoke(d, rest == null ? DealChange.Closed : DealChange.PartiallyClosed);
        if (rest != null) DealChanged?.Invoke(rest, DealChange.Opened);
        return d;
    }

    public static Deal Cancel(long ticket)
    {
        Deal d;
        lock (Gate)
        {
            d = OpenDeals.FirstOrDefault(x => x.Ticket == ticket && x.IsPending) ?? throw new InvalidOperationException("No pending order " + ticket);
            d.Closed = true;
            d.CloseTime = ServerTime;
            OpenDeals.Remove(d);
            History.Add(d);
        }
        DealChanged?.Invoke(d, DealChange.Cancelled);
        return d;
    }

    /// <summary>Changes SL and TP, and for a pending order its price (when not 0) and expiration.</summary>
    public static Deal Modify(long ticket, double price, double sl, double tp, DateTime expiration)
    {
        Deal d;
        lock (Gate)
        {
            d = OpenDeals.FirstOrDefault(x => x.Ticket == ticket) ?? throw new InvalidOperationException("No open order " + ticket);
            d.StopLoss = sl;
            d.TakeProfit = tp;
            if (d.IsPending && price != 0) d.OpenPrice = price;
            if (d.IsPending && expiration != default) d.Expiration = expiration;
        }
        DealChanged?.Invoke(d, DealChange.Modified);
        return d;
    }

    /// <summary>Moves a symbol's price (for tests and tries); pending orders whose price is reached are filled.</summary>
    public static void SetPrice(string symbol, double bid, double ask)
    {
        SymbolSpec s;
        List<Deal> filled;
        lock (Gate)
        {
            s = Symbol(symbol);
            s.Bid = bid;
            s.Ask = ask;
            Ticks[symbol].Add((ServerTime, bid));
            filled = OpenDeals.Where(d => d.Symbol == symbol && d.IsPending && d.Type switch
            {
                2 => ask <= d.OpenPrice, 3 => bid >= d.OpenPrice, 4 => ask >= d.OpenPrice, _ => bid <= d.OpenPrice
            }).ToList();
            foreach (var d in filled)
            {
                d.Type %= 2;
                d.OpenPrice = d.IsBuy ? ask : bid;
                d.OpenTime = ServerTime;
            }
        }
        QuoteChanged?.Invoke(s);
        foreach (var d in filled) DealChanged?.Invoke(d, DealChange.Filled);
    }

    /// <summary>Bars of timeframeMinutes built from the recorded prices, from two days before the account was loaded.</summary>
    public static List<(DateTime Time, double Open, double High, double Low, double Close, long Volume)> Bars(
        string symbol, DateTime from, DateTime to, int timeframeMinutes, int max = int.MaxValue)
    {
        lock (Gate)
        {
            var ticks = Ticks[Symbol(symbol).Name];
            var step = TimeSpan.FromMinutes(Math.Max(1, timeframeMinutes));
            var t = new DateTime(Math.Max(from.Ticks, ticks[0].Time.Ticks) / step.Ticks * step.Ticks);
            var end = to < ServerTime ? to : ServerTime;
            var bars = new List<(DateTime, double, double, double, double, long)>();
            for (; t <= end && bars.Count < max; t += step)
            {
                var last = ticks.LastOrDefault(x => x.Time < t, ticks[0]).Bid;
                var inBar = ticks.Where(x => x.Time >= t && x.Time < t + step).Select(x => x.Bid).ToList();
                var all = inBar.Prepend(last).ToList();
                bars.Add((t, last, all.Max(), all.Min(), all[^1], inBar.Count));
            }
            return bars;
        }
    }
}
