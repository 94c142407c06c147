namespace WellaVo.Managers
{
    /// <summary>
    /// Result of TrendFilterManager.CheckAsync; Allowed is the name callers test for Passed.
    /// </summary>
    public enum TrendFilterOutcome
    {
        Passed,
        Allowed = Passed,
        Rejected,
        Unavailable
    }
}

namespace WellaVo
{
    /// <summary>
    /// Options.TrendFilterMode, in the order of the settings list (both, ADX, MACD).
    /// </summary>
    public enum TrendFilterMode
    {
        Both,
        ADXOnly,
        MACDOnly
    }

    /// <summary>
    /// Options.TrendFilterMacdType: the moving average behind the MACD lines.
    /// </summary>
    public enum MacdPriceMode
    {
        EMA,
        SMA
    }
}
