/*
 * Runs the app's periodic background work on repeating System.Timers timers whose intervals come
 * from Config.Settings. Initalize is the entry point: it builds and starts the account balance,
 * update check and time correction timers, then calls StartMetaTraderTimers for the Telegram
 * listener, MetaTrader connection and quotes timers. Some ticks raise static events that other
 * code subscribes to, while others call managers directly. Elapsed handlers run on thread pool
 * threads, so subscribers must not assume the caller's thread.
 */
using WellaVo.Helper;
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace WellaVo.Managers
{
    public static class BackgroundTasksManager
    {
        private static Timer _telegramListenerTimer;

        // Notify when app should keep MetaTrader connected
        public static event Action OnKeepMetatraderConnectedElapsed;

        private static Timer _metaTraderConnectionTimer;
        private static Timer _metaTraderUpdateQuotesTimer;
        private static Timer _checkNewUpdateTimer;

        // Notify when app should check whether a new update is available
        public static event Action OnCheckNewUpdate;

        // Notify when the SmartBot timer elapsed
        public static event Action OnSmartBotElapsed;

        // Notify when account balance should be updated
        public static event Action OnUpdateAccountBalance;

        private static Timer _updateAccountBalanceTimer;
        private static Timer _updateCorrectTimeTimer;
        /// <summary>
        /// Built in Initalize but not started there, so OnSmartBotElapsed never fires until other
        /// code calls Start on it; null before Initalize runs.
        /// </summary>
        public static Timer SmartBotTimer { get; private set; }

        // Start the Telegram listener and the MetaTrader quotes and connection Timers
        private static void StartMetaTraderTimers()
        {
            // AutoReset keeps each timer repeating, and the first tick comes one full interval
            // after Start, not at once.
            _telegramListenerTimer = new Timer(Config.Settings.CorrectTimeBypassTimer) { AutoReset = true };
            _telegramListenerTimer.Elapsed += (_, _) => TelegramClientManager.StartListenerChat();
            _telegramListenerTimer.Start();

            _metaTraderConnectionTimer = new Timer(Config.Settings.MetaTraderConnectionTimer) { AutoReset = true };
            _metaTraderConnectionTimer.Elapsed += (_, __) => OnKeepMetatraderConnectedElapsed?.Invoke();
            _metaTraderConnectionTimer.Start();

            _metaTraderUpdateQuotesTimer = new Timer(Config.Settings.MetaTraderQuotesTimer) { AutoReset = true };
            _metaTraderUpdateQuotesTimer.Elapsed += (_, _) => MetaTraderManager.UpdateQuotes();
            _metaTraderUpdateQuotesTimer.Start();
        }

        // Initialize every BackgroundTaskManager timers
        public static void Initalize()
        {
            _updateAccountBalanceTimer = new Timer(Config.Settings.AccountBalanceTimer) { AutoReset = true };
            // The null-conditional invoke means a tick with no subscriber does nothing and is not
            // replayed later.
            _updateAccountBalanceTimer.Elapsed += (_, __) => OnUpdateAccountBalance?.Invoke();
            _updateAccountBalanceTimer.Start();

            _checkNewUpdateTimer = new Timer(Config.Settings.AccountBalanceTimer) { AutoReset = true };
            _checkNewUpdateTimer.Elapsed += (_, __) => OnCheckNewUpdate?.Invoke();
            _checkNewUpdateTimer.Start();

            SmartBotTimer = new Timer(Config.Settings.SmartBotTimer) { AutoReset = true };
            SmartBotTimer.Elapsed += (_, __) => OnSmartBotElapsed?.Invoke();

            _updateCorrectTimeTimer = new Timer(Config.Settings.CorrectTimeBypassTimer) { AutoReset = true };
            _updateCorrectTimeTimer.Elapsed += (_, __) => DateTimeHelper.SetCorrectTimeIfNeeded();

            _updateCorrectTimeTimer.Start();
            // Runs last, so the Telegram and MetaTrader timers start only after the other timers
            // exist.
            StartMetaTraderTimers();
        }
    }
}
