using a;
using WellaVo.Settings;

namespace WellaVo.Model;

/// <summary>
/// Sorts symbols into asset classes by substring markers and reads per-pair options from the
/// settings.
/// </summary>
public static class SymbolsManager
{
    /// <summary>
    /// The message and each key are lowercased and stripped of marker strings before the substring
    /// test, so differences those replacements remove do not block a match. A null message is
    /// treated as empty. Keys get three removals and the message only two.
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
    /// This compares against the upper-cased symbol. IsIndice, IsCommodities, IsCrypto and
    /// IsSymbolWhoNeedAlias match case-sensitively.
    /// </summary>
    public static bool IsSyntheticIndice(string symbol)
    {
        if (!symbol.ToUpper().Contains(e.ciz(15733)) && !symbol.ToUpper().Contains(e.ciz(15915)) &&
            !symbol.ToUpper().Contains(e.ciz(15295)) && !symbol.ToUpper().Contains(e.ciz(15282)) &&
            !symbol.ToUpper().Contains(e.ciz(15284)) && !symbol.ToUpper().Contains(e.ciz(15168))) return f.ciz(0) != 0;
        return f.ciz(1) != 0;
    }

    /// <summary>
    /// The lookup is by substring: the first entry whose Symbol contains pair wins, so a short pair
    /// can hit a longer symbol. An empty pair matches the first entry, and a null pair throws
    /// ArgumentNullException.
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
    /// This uses the same substring lookup as IsEnabled. The buy/sell restriction applies only when
    /// an entry exists and AllowUniqueActionType is set; otherwise the method returns early.
    /// </summary>
    public static bool IsActionTypeEnabled(string pair, RestClientBotty.ActionType actionType)
    {
        var pairModel = SettingsManager.Options.PairModelList.FirstOrDefault(delegate(PairModel model)
        {
            return model.Symbol.Contains(pair);
        });
        if (pairModel == null) return f.ciz(1) != 0;
        if (!pairModel.AllowUniqueActionType) return f.ciz(1) != 0;
        // Buy actions pass only when ActionTypeAllowed equals f.ciz(1). Every other action passes
        // only when it equals f.ciz(0).
        var isBuyAction = WellaVo.Managers.MetaTraderManager.IsBuyAction(actionType);
        if (isBuyAction && (int)pairModel.ActionTypeAllowed == f.ciz(1)) return f.ciz(1) != 0;
        if (isBuyAction) return f.ciz(0) != 0;
        return (int)pairModel.ActionTypeAllowed == f.ciz(0);
    }

    /// <summary>
    /// The answer rests solely on IsSymbolWhoNeedAlias, so editing that marker list changes which
    /// symbols count as forex.
    /// </summary>
    public static bool IsForex(string symbol)
    {
        return (IsSymbolWhoNeedAlias(symbol) ? 1 : 0) == f.ciz(0);
    }

    /// <summary>
    /// If none of these case-sensitive markers match, the answer comes from IsSyntheticIndice.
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
    /// Each class check runs on its own. A symbol holding markers of several classes can satisfy
    /// more than one, so callers decide the order.
    /// </summary>
    public static bool IsCommodities(string symbol)
    {
        if (!symbol.Contains(e.ciz(15157)) && !symbol.Contains(e.ciz(15067)) && !symbol.Contains(e.ciz(15009)) &&
            !symbol.Contains(e.ciz(15034))) return f.ciz(0) != 0;
        return f.ciz(1) != 0;
    }

    public static bool IsCrypto(string symbol)
    {
        if (!symbol.Contains(e.ciz(15024)) && !symbol.Contains(e.ciz(14925)) && !symbol.Contains(e.ciz(14918)) &&
            !symbol.Contains(e.ciz(14943)) && !symbol.Contains(e.ciz(14953)) && !symbol.Contains(e.ciz(1488)) &&
            !symbol.Contains(e.ciz(1506)) && !symbol.Contains(e.ciz(1070))) return f.ciz(0) != 0;
        return f.ciz(1) != 0;
    }

    /// <summary>
    /// A match on any listed marker or on IsSyntheticIndice takes the early return. Otherwise the
    /// result depends on the last marker alone.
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

    /// <summary>
    /// CAD shares the USD value, and any currency not listed falls back to it too.
    /// </summary>
    public static string GetSymbolWallet()
    {
        switch (SettingsManager.Options.AccountCurrency)
        {
            case WellaVo.Model.AccountCurrency.USD:
            case WellaVo.Model.AccountCurrency.CAD:
                return e.ciz(6076);
            case WellaVo.Model.AccountCurrency.EUR:
                return e.ciz(6066);
            case WellaVo.Model.AccountCurrency.GBP:
                return e.ciz(6070);
            case WellaVo.Model.AccountCurrency.CHF:
                return e.ciz(5963);
            default:
                return e.ciz(6076);
        }
    }

    /// <summary>
    /// MessageHasSymbol tests message text against these keys, and several keys map to the same
    /// value. A duplicate key would throw while the static initializer runs, which breaks the first
    /// use of the class.
    /// </summary>
    public static Dictionary<string, string> SymbolDictionary = new()
    {
        { e.ciz(6015), e.ciz(6000) }, { e.ciz(5708), e.ciz(5701) }, { e.ciz(5731), e.ciz(5732) },
        { e.ciz(5666), e.ciz(4459) }, { e.ciz(4357), e.ciz(4382) }, { e.ciz(4384), e.ciz(4409) },
        { e.ciz(4322), e.ciz(4225) }, { e.ciz(4257), e.ciz(4282) }, { e.ciz(4173), e.ciz(4166) },
        { e.ciz(4202), e.ciz(4195) }, { e.ciz(4214), e.ciz(4111) }, { e.ciz(4130), e.ciz(4157) },
        { e.ciz(5075), e.ciz(5089) }, { e.ciz(4614), e.ciz(4639) }, { e.ciz(4664), e.ciz(4657) },
        { e.ciz(7633), e.ciz(7658) }, { e.ciz(7566), e.ciz(8085) }, { e.ciz(8015), e.ciz(8019) },
        { e.ciz(8049), e.ciz(7946) }, { e.ciz(7983), e.ciz(7994) }, { e.ciz(7822), e.ciz(7815) },
        { e.ciz(7843), e.ciz(7759) }, { e.ciz(7805), e.ciz(7798) }, { e.ciz(7726), e.ciz(6611) },
        { e.ciz(6651), e.ciz(6652) }, { e.ciz(6573), e.ciz(6566) }, { e.ciz(6468), e.ciz(6493) },
        { e.ciz(6401), e.ciz(6421) }, { e.ciz(6346), e.ciz(6339) }, { e.ciz(6378), e.ciz(6369) },
        { e.ciz(6273), e.ciz(6298) }, { e.ciz(6323), e.ciz(6324) }, { e.ciz(6229), e.ciz(6254) },
        { e.ciz(6155), e.ciz(6172) }, { e.ciz(6201), e.ciz(7117) }, { e.ciz(7149), e.ciz(7142) },
        { e.ciz(7043), e.ciz(7044) }, { e.ciz(7078), e.ciz(7096) }, { e.ciz(7089), e.ciz(6985) },
        { e.ciz(7027), e.ciz(7028) }, { e.ciz(6936), e.ciz(6929) }, { e.ciz(6951), e.ciz(6968) },
        { e.ciz(6857), e.ciz(6850) }, { e.ciz(6870), e.ciz(6888) }, { e.ciz(6791), e.ciz(6733) },
        { e.ciz(6743), e.ciz(6771) }, { e.ciz(25927), e.ciz(25944) }, { e.ciz(25967), e.ciz(25955) },
        { e.ciz(25971), e.ciz(25867) }, { e.ciz(25883), e.ciz(25885) }, { e.ciz(25889), e.ciz(25892) },
        { e.ciz(25806), e.ciz(25796) }, { e.ciz(26115), e.ciz(26116) }, { e.ciz(26147), e.ciz(26169) },
        { e.ciz(25036), e.ciz(25050) }, { e.ciz(25081), e.ciz(25796) }, { e.ciz(25073), e.ciz(24818) },
        { e.ciz(24765), e.ciz(25410) }, { e.ciz(25462), e.ciz(25382) }, { e.ciz(25248), e.ciz(25266) },
        { e.ciz(25200), e.ciz(25113) }, { e.ciz(28109), e.ciz(28126) }, { e.ciz(28027), e.ciz(27912) },
        { e.ciz(27844), e.ciz(27724) }, { e.ciz(27602), e.ciz(27537) }, { e.ciz(27407), e.ciz(27448) },
        { e.ciz(27278), e.ciz(27282) }, { e.ciz(27237), e.ciz(27145) }, { e.ciz(30168), e.ciz(30117) },
        { e.ciz(30075), e.ciz(30064) }, { e.ciz(30002), e.ciz(29896) }, { e.ciz(29697), e.ciz(29720) },
        { e.ciz(30678), e.ciz(30688) }, { e.ciz(30629), e.ciz(30642) }, { e.ciz(30492), e.ciz(30506) },
        { e.ciz(29205), e.ciz(32194) }, { e.ciz(32128), e.ciz(32302) }, { e.ciz(31127), e.ciz(31152) },
        { e.ciz(31003), e.ciz(25410) }, { e.ciz(30993), e.ciz(25382) }, { e.ciz(31023), e.ciz(25266) },
        { e.ciz(31032), e.ciz(25113) }, { e.ciz(30923), e.ciz(28126) }, { e.ciz(30888), e.ciz(30881) },
        { e.ciz(30799), e.ciz(30784) }, { e.ciz(30823), e.ciz(30840) }, { e.ciz(30765), e.ciz(30758) },
        { e.ciz(31704), e.ciz(31635) }, { e.ciz(31588), e.ciz(31418) }, { e.ciz(31335), e.ciz(31235) },
        { e.ciz(31282), e.ciz(17875) }, { e.ciz(17850), e.ciz(17844) }, { e.ciz(17751), e.ciz(17789) },
        { e.ciz(17682), e.ciz(17707) }, { e.ciz(17712), e.ciz(17609) }, { e.ciz(17623), e.ciz(17640) },
        { e.ciz(17542), e.ciz(17552) }, { e.ciz(17479), e.ciz(17506) }, { e.ciz(17432), e.ciz(17449) },
        { e.ciz(18379), e.ciz(18394) }, { e.ciz(18402), e.ciz(18427) }, { e.ciz(18319), e.ciz(18304) },
        { e.ciz(18346), e.ciz(18339) }, { e.ciz(18359), e.ciz(16458) }
    };
}
