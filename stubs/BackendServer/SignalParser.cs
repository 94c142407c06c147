// Stands in for the signal parser of the program's REST backend (/process_v2): reads symbol, direction, order type, entry or
// entry range, SL and TP1-TP3 from a trade signal's text, as the program's ForexItemModel carries them.
using System.Globalization;
using System.Text.RegularExpressions;

namespace BackendServer;

public class SignalParser(IReadOnlySet<string> currencies, SymbolsFile symbols)
{
    private const string Price = @"(OPEN|\d+(?:\.\d+)?)";
    private static readonly Regex ActionWord = new(@"\b(BUY|SELL|LONG|SHORT)\b");
    private static readonly Regex StopLoss = new(@"\b(?:SL|S/L|STOP\s*LOSS|STOPLOSS)\b[\s:=@\-]*(?:AT\s+)?" + Price);
    // An index digit right after "TP" counts only when no price digit or decimal point follows it ("TP1 1.09", not "TP 1.09").
    private static readonly Regex TakeProfit = new(@"\b(?:TP|T/P|TAKE\s*PROFIT)(?:\s*\d(?![\d.]))?[\s:=@\-]*(?:AT\s+)?" + Price);
    private static readonly Regex Pair = new(@"\b([A-Z]{3})/?([A-Z]{3})\b");
    private static readonly Regex EntryWord = new(@"\b(?:ENTRY|ENTER|PRICE|AT)\b|@");
    private static readonly Regex Entry = new(@"(\d+(?:\.\d+)?)(?:\s*(?:-|/|TO|~)\s*(\d+(?:\.\d+)?))?");
    // Percentages, pips and lot sizes are numbers that are no price.
    private static readonly Regex NoPrice = new(@"\d+(?:\.\d+)?\s*(?:%|PIPS?\b)|\bLOTS?\b[\s:=]*\d+(?:\.\d+)?");

    /// <summary>Returns the Result name and the parsed item; a failed parse still returns the item with its ErrorMessage.</summary>
    public (string Result, ForexItemModel Item) Parse(MessageModel message)
    {
        var item = new ForexItemModel();
        string text = Normalize(message.Message ?? "");

        var symbol = FindSymbol(text, message.IsSyntheticBroker);
        if (symbol.Index >= 0)
        {
            (item.Symbol, item.SymbolBase, item.SymbolQuote) = (symbol.Value[0], symbol.Value[1], symbol.Value[2]);
            text = text.Remove(symbol.Index, symbol.Length).Insert(symbol.Index, " ");
        }
        Match action = ActionWord.Match(text);
        bool isBuy = action.Value is "BUY" or "LONG";
        item.ExecutionType = isBuy ? ActionType.Buy : ActionType.Sell;
        if (!action.Success || symbol.Index < 0)
        {
            item.ErrorMessage = !action.Success && symbol.Index < 0 ? "invalid signal"
                : !action.Success ? "invalid signal: no buy or sell" : "invalid signal: no symbol";
            return ("Error", item);
        }

        Match sl = StopLoss.Match(text);
        if (sl.Success)
        {
            item.IsSLOpen = sl.Groups[1].Value == "OPEN";
            item.StopLoss = item.IsSLOpen ? 0 : Number(sl.Groups[1].Value);
        }
        List<string> tps = TakeProfit.Matches(text).Select(m => m.Groups[1].Value).ToList();
        if (tps.Count > 3)
        {
            tps = message.ReplaceTP3ByLastTP ? [tps[0], tps[1], tps[^1]] : message.AlwaysTakeLastTP ? tps[^3..] : tps[..3];
        }
        decimal[] tp = new decimal[3];
        bool[] tpOpen = new bool[3];
        for (int i = 0; i < tps.Count; i++)
        {
            tpOpen[i] = tps[i] == "OPEN";
            tp[i] = tpOpen[i] ? 0 : Number(tps[i]);
        }

        // The entry is read from what is left once symbol, SL and TPs are taken out: after an entry word, else after the action.
        string rest = TakeProfit.Replace(StopLoss.Replace(text, " "), " ");
        action = ActionWord.Match(rest);
        Match entryWord = EntryWord.Match(rest);
        Match entry = Entry.Match(rest, entryWord.Success ? entryWord.Index : action.Index);
        if (!entry.Success) entry = Entry.Match(rest);
        if (entry.Success)
        {
            item.SymbolValue = Number(entry.Groups[1].Value);
            if (entry.Groups[2].Success) item.PriceRangeRightValue = Number(entry.Groups[2].Value);
        }

        // Market or pending from the words used; a pending order needs an entry price, smart pending orders make a plain
        // entry price a limit order (the program turns it into a stop or market order against the live price).
        string words = Regex.Replace(rest, @"STOP\s*LOSS|STOPLOSS", " ");
        bool limit = Regex.IsMatch(words, @"\bLIMIT\b") || Regex.IsMatch(words, isBuy ? @"\bBELOW\b" : @"\bABOVE\b");
        bool stop = !limit && (Regex.IsMatch(words, @"\bSTOP\b") || Regex.IsMatch(words, isBuy ? @"\bABOVE\b" : @"\bBELOW\b"));
        bool market = Regex.IsMatch(words, @"\b(?:NOW|MARKET|CMP|INSTANT)\b");
        if (!limit && !stop && !market && message.UseSmartPendingOrders) limit = true;
        if (item.SymbolValue > 0 && (limit || stop))
        {
            item.ExecutionType = isBuy ? (limit ? ActionType.BuyLimit : ActionType.BuyStop) : (limit ? ActionType.SellLimit : ActionType.SellStop);
        }

        if (item.SymbolValue > 0 && item.StopLoss > 0 && (isBuy ? item.StopLoss >= item.SymbolValue : item.StopLoss <= item.SymbolValue))
        {
            item.ErrorMessage = "invalid signal: the SL is on the wrong side of the entry";
            return ("Error", item);
        }

        (item.TP1, item.TP2, item.TP3) = (tp[0], tp[1], tp[2]);
        (item.IsTP1Open, item.IsTP2Open, item.IsTP3Open) = (tpOpen[0], tpOpen[1], tpOpen[2]);
        bool tpMissing = tps.Count == 0, slMissing = !sl.Success;
        if (tpMissing && message.NotFoundAction is NotFoundAction.CreateTpOpen or NotFoundAction.CreateTpSlOpen)
        {
            item.TPNotFound = item.IsTP1Open = true;
            tpMissing = false;
        }
        if (slMissing && message.NotFoundAction is NotFoundAction.CreateSlOpen or NotFoundAction.CreateTpSlOpen)
        {
            item.SLNotFound = item.IsSLOpen = true;
            slMissing = false;
        }
        if (tpMissing || slMissing)
        {
            item.ErrorMessage = tpMissing && slMissing ? "TP and SL not found" : tpMissing ? "TP not found" : "SL not found";
            return (slMissing ? "SlNotFound" : "TpNotFound", item);
        }
        return ("Success", item);
    }

    private static string Normalize(string message)
    {
        string text = message.ToUpperInvariant().Replace('–', '-').Replace('—', '-');
        // "2,035.50" loses its thousands comma; a comma between digits is then a decimal comma ("1,0850").
        text = Regex.Replace(text, @"(?<=\d),(?=\d{3}\.)", "");
        text = Regex.Replace(text, @"(?<=\d),(?=\d)", ".");
        return NoPrice.Replace(text, " ");
    }

    /// <summary>The first symbol in the text: a known word (synthetic names only for a synthetic broker) or a pair of two known currencies.</summary>
    private (int Index, int Length, string[] Value) FindSymbol(string text, bool synthetic)
    {
        (int Index, int Length, string[] Value) best = (-1, 0, null);
        var words = synthetic ? symbols.Aliases.Concat(symbols.Synthetic) : symbols.Aliases;
        foreach (var (word, value) in words)
        {
            Match m = Regex.Match(text, @"\b" + Regex.Escape(word.ToUpperInvariant()).Replace(@"\ ", @"\s*") + @"\b");
            if (m.Success && (best.Index < 0 || m.Index < best.Index || m.Index == best.Index && m.Length > best.Length)) best = (m.Index, m.Length, value);
        }
        foreach (Match m in Pair.Matches(text))
        {
            string a = m.Groups[1].Value, b = m.Groups[2].Value;
            if (a != b && currencies.Contains(a) && currencies.Contains(b) && (best.Index < 0 || m.Index < best.Index))
            {
                best = (m.Index, m.Length, [a + b, a, b]);
            }
        }
        return best;
    }

    private static decimal Number(string value) => decimal.Parse(value, CultureInfo.InvariantCulture);
}
