namespace RestClientBotty.Enums
{
    public enum RiskType
    {
        /// <summary>
        /// Percentage is 0, so an unset RiskType means percentage.
        /// </summary>
        Percentage, Lot
    }
}
