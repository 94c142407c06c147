namespace RestClientBotty.Enums
{
    public enum RiskType
    {
        /// <summary>
        /// Percentage is 0, so an unset RiskType means percentage.
        /// </summary>
        Percentage, Lot,
        /// <summary>
        /// The risk is an amount of money rather than a share of the balance.
        /// </summary>
        RiskMoney
    }
}
