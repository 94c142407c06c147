namespace WellaVo.Managers
{
    /// <summary>
    /// Fixed settings of the program that the user does not change.
    /// </summary>
    public static class Config
    {
        public static TimerSettings Settings { get; } = new TimerSettings();
    }

    /// <summary>
    /// Intervals of the background timers, in milliseconds.
    /// </summary>
    public class TimerSettings
    {
        public int MetaTraderConnectionTimer { get; } = 1_000 * 30;

        public int MetaTraderQuotesTimer { get; } = 1_000 * 60 * 5;

        public int AccountBalanceTimer { get; } = 1_000 * 60 * 20;

        public int SmartBotTimer { get; } = 1_000 * 60;

        public int CorrectTimeBypassTimer { get; } = 1_000 * 60;
    }
}
