/*
 * Sorts trading symbol strings into categories by substring tests against marker strings taken
 * from e.ciz. Message matching uses keys from SymbolDictionary, and the enabled check reads the
 * pair list from SettingsManager.Options. IsIndice and IsSymbolWhoNeedAlias fall back on
 * IsSyntheticIndice, so anything it matches also counts for them.
 */
using a;
using WellaVo.Settings;

namespace WellaVo.Model;

public static partial class SymbolsManager
{
    /// <summary>
    /// A null message is treated as empty. The message and each key are lowercased and have
    /// separator strings removed before the containment test, and the first key found stops the
    /// search. A key that normalizes to an empty string matches every message.
    /// </summary>
    public static bool MessageHasSymbol(string message)
    {
        var normalizedMessage = (message == null ? string.Empty : message).ToLowerInvariant().Replace(e.ciz(12836), string.Empty)
            .Replace(e.ciz(12853), string.Empty);
        return SymbolDictionary.Keys.Any(delegate(string key)
        {
            var normalizedKey = key.ToLowerInvariant().Replace(e.ciz(12855), string.Empty).Replace(e.ciz(15819), string.Empty)
                .Replace(e.ciz(15836), string.Empty);
            return normalizedMessage.Contains(normalizedKey);
        });
    }

    /// <summary>
    /// Matching is done on the upper-cased symbol against six markers, so marker case in the input
    /// does not matter. A null symbol throws.
    /// </summary>
    public static bool IsSyntheticIndice(string symbol)
    {
        if (!symbol.ToUpper().Contains(e.ciz(15733)) && !symbol.ToUpper().Contains(e.ciz(15915)) &&
            !symbol.ToUpper().Contains(e.ciz(15295)) && !symbol.ToUpper().Contains(e.ciz(15282)) &&
            !symbol.ToUpper().Contains(e.ciz(15284)) && !symbol.ToUpper().Contains(e.ciz(15168))) return f.ciz(0) != 0;
        return f.ciz(1) != 0;
    }

    /// <summary>
    /// Uses the first list entry whose Symbol contains pair, so list order decides. For example,
    /// pair "EUR" against [EURUSD, EURGBP] returns EURUSD's Enabled flag. With no match, the fixed
    /// fallback result is returned.
    /// </summary>
    public static bool IsEnabled(string pair)
    {
        var pairModel = SettingsManager.Options.PairModelList.FirstOrDefault(delegate(PairModel model)
        {
            return model.Symbol.Contains(pair);
        });
        if (pairModel == null) return f.ciz(0) != 0;
        return pairModel.Enabled;
    }

    /// <summary>
    /// Fourteen markers are tested case-sensitively. A symbol matching none of them is still an
    /// index if IsSyntheticIndice accepts it.
    /// </summary>
    public static bool IsIndice(string symbol)
    {
        if (!symbol.Contains(e.ciz(15195)) && !symbol.Contains(e.ciz(15197)) && !symbol.Contains(e.ciz(15189)) &&
            !symbol.Contains(e.ciz(15214)) && !symbol.Contains(e.ciz(15200)) && !symbol.Contains(e.ciz(15227)) &&
            !symbol.Contains(e.ciz(15229)) && !symbol.Contains(e.ciz(15217)) && !symbol.Contains(e.ciz(15113)) &&
            !symbol.Contains(e.ciz(15107)) && !symbol.Contains(e.ciz(15110)) && !symbol.Contains(e.ciz(15135)) &&
            !symbol.Contains(e.ciz(15127)) && !symbol.Contains(e.ciz(15149))) return IsSyntheticIndice(symbol);
        return f.ciz(1) != 0;
    }

    /// <summary>
    /// Case-sensitive test against four markers.
    /// </summary>
    public static bool IsCommodities(string symbol)
    {
        if (!symbol.Contains(e.ciz(15157)) && !symbol.Contains(e.ciz(15067)) && !symbol.Contains(e.ciz(15009)) &&
            !symbol.Contains(e.ciz(15034))) return f.ciz(0) != 0;
        return f.ciz(1) != 0;
    }

    /// <summary>
    /// Case-sensitive test against eight markers.
    /// </summary>
    public static bool IsCrypto(string symbol)
    {
        if (!symbol.Contains(e.ciz(15024)) && !symbol.Contains(e.ciz(14925)) && !symbol.Contains(e.ciz(14918)) &&
            !symbol.Contains(e.ciz(14943)) && !symbol.Contains(e.ciz(14953)) && !symbol.Contains(e.ciz(1488)) &&
            !symbol.Contains(e.ciz(1506)) && !symbol.Contains(e.ciz(1070))) return f.ciz(0) != 0;
        return f.ciz(1) != 0;
    }

    /// <summary>
    /// Twenty-five markers and the synthetic check come first. When all of them fail, the answer is
    /// whether one final marker occurs, so that marker counts the same as the others.
    /// </summary>
    public static bool IsSymbolWhoNeedAlias(string symbol)
    {
        if (!symbol.Contains(e.ciz(1992)) && !symbol.Contains(e.ciz(2030)) && !symbol.Contains(e.ciz(1968)) &&
            !symbol.Contains(e.ciz(1874)) && !symbol.Contains(e.ciz(1878)) && !symbol.Contains(e.ciz(1903)) &&
            !symbol.Contains(e.ciz(1802)) && !symbol.Contains(e.ciz(2370)) && !symbol.Contains(e.ciz(2403)) &&
            !symbol.Contains(e.ciz(2405)) && !symbol.Contains(e.ciz(2430)) && !symbol.Contains(e.ciz(2423)) &&
            !symbol.Contains(e.ciz(2312)) && !symbol.Contains(e.ciz(2341)) && !symbol.Contains(e.ciz(5441)) &&
            !symbol.Contains(e.ciz(5471)) && !symbol.Contains(e.ciz(5503)) && !symbol.Contains(e.ciz(5385)) &&
            !symbol.Contains(e.ciz(5377)) && !symbol.Contains(e.ciz(5402)) && !symbol.Contains(e.ciz(5395)) &&
            !symbol.Contains(e.ciz(5410)) && !symbol.Contains(e.ciz(5435)) && !symbol.Contains(e.ciz(5436)) &&
            !symbol.Contains(e.ciz(5322)) && !IsSyntheticIndice(symbol)) return symbol.Contains(e.ciz(5325));
        return f.ciz(1) != 0;
    }

}
