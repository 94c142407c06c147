namespace WellaVo.Model.Trading
{
    /// <summary>
    /// Names of the six indices that the alias tables in Const map to broker symbols.
    /// </summary>
    public static class IndicesSymbol
    {
        public const string DOWJONES = "DOWJONES";
        public const string NASDAQ = "NASDAQ";
        public const string FTSE = "FTSE";
        public const string DAX = "DAX";
        public const string NIKKEI = "NIKKEI";
        public const string HANGSENG = "HANGSENG";
        public const string US30 = "US30";
    }
}
