namespace WellaVo.Model.Enums
{
    /// <summary>
    /// The terminal platform; MT4 is 0, so an unset choice reads as MT4.
    /// </summary>
    public enum Metatrader
    {
        MT4,
        MT5
    }
}
