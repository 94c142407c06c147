namespace WellaVo.Model.Enums
{
    /// <summary>
    /// Bar sizes of the trend filter; each value is its length in minutes, as
    /// Options.TrendFilterTimeframe stores it.
    /// </summary>
    public enum TrendFilterTimeframe
    {
        M1 = 1,
        M2 = 2,
        M4 = 4,
        M5 = 5,
        M6 = 6,
        M10 = 10,
        M12 = 12,
        M15 = 15,
        M20 = 20,
        M30 = 30,
        H1 = 60,
        H2 = 120,
        H4 = 240,
        H6 = 360,
        H8 = 480,
        H12 = 720,
        Daily = 1440
    }
}
