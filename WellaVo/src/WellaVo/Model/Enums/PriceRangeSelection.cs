namespace WellaVo.Model.Enums
{
    /// <summary>
    /// Which price of an entry range (e.g. "1.1000 - 1.1050") is taken as the entry.
    /// </summary>
    public enum PriceRangeSelection
    {
        LeftPrice,
        MiddlePrice,
        RightPrice
    }
}
