namespace WellaVo.Managers
{
    public static class TelegramManager
    {
        /// <summary>
        /// Line added at the end of a signal whose symbol must go through the broker alias.
        /// </summary>
        public const string BROKER_ALIAS_CHARACTER = "#";
    }
}
