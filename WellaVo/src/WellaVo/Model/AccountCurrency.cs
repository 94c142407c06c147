namespace WellaVo.Model
{
    /// <summary>
    /// The account's deposit currency; the name is sent to the backend as the currency code.
    /// </summary>
    public enum AccountCurrency
    {
        USD,
        EUR,
        GBP,
        CHF,
        CAD,
        AUD,
        BTC,
        BNB
    }
}
