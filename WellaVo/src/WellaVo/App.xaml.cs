/*
 * Starts the application: on the UI thread it loads settings, localization, MetaTrader state and
 * the REST client, then shows a splash window. A background task then connects the Telegram bot
 * and client, may show the registration and tutorial modals, and connects MetaTrader. An exception
 * in those steps is logged, and the main window is still built, shown and brought forward before
 * the splash closes. The window helpers marshal onto the dispatcher because the worker thread
 * calls them.
 */
using Google.Protobuf;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.Windows;
using Newtonsoft.Json;
using RestClientIxtario;
using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types.ReplyMarkups;

namespace WellaVo
{
    public partial class App : Application
    {
        /// <summary>
        /// Only read or written inside Dispatcher.Invoke, so it is touched on the UI thread; null
        /// means no splash is open.
        /// </summary>
        private SplashScreenWindow SplashWindow;
        public static RestClient RestClient { get; private set; }
        public static bool IsRestarting = false;

        private void CloseSplash()
        {
            Dispatcher.Invoke(() =>
                              {
                if (SplashWindow == null)
                {
                    return;
                }

                SplashWindow.Close();
                // Clearing the field makes a repeated CloseSplash do nothing and lets ShowSplash
                // create a fresh window.
                SplashWindow = null;
            });
        }

        private void ShowMainWindow()
        {
            Dispatcher.Invoke(() =>
                              {
                MainWindow.Show();
                // Setting Topmost to true and then back to false brings the window to the front
                // without pinning it above other windows.
                MainWindow.Topmost = true;
                MainWindow.Topmost = false;
            });
        }

        private void ShowSplash()
        {
            Dispatcher.Invoke(() =>
                              {
                if (SplashWindow == null)
                {
                    SplashWindow = new SplashScreenWindow();
                }

                SplashWindow.Show();
            });
        }

        /// <summary>
        /// Strips a leading "100" from the id's decimal text: 1001234 becomes "1234", which parses
        /// to 1234. A negative id starts with "-" and so never matches. An id of exactly 100 leaves
        /// an empty string, and Int64.Parse throws FormatException.
        /// </summary>
        internal static Int64 Remover100(Int64 id)
        {
            string trat_id = id.ToString();
            if (trat_id.StartsWith("100")) { trat_id = trat_id.Substring(3); }
            return Int64.Parse(trat_id);
        }

        private async Task ShowRegistrationWindow()
        {
            if (!await LicenseManager.IsRegisteredAsync())
            {
                UIManager.ShowRegistrationWindowsModal();
            }
        }

        private static void ConnectMetatrader()
        {
            // MetaTrader is connected here only when the legacy option is off.
            if (!SettingsManager.Options.IsMetatraderLegacy)
                MetaTraderManager.ConnectMetatraderIfReady();
        }

        private static void PreConnectionsAction()
        {
            TelegramBotManager.ConnectTelegramBotClient();
            // Wait blocks the worker thread until pre-connection completes; a failure surfaces as
            // an AggregateException, which the handler in OnStartup logs.
            TelegramClientManager.PreConnectionTelegram().Wait();
            // The test message to the bot ends the first loading; live messages pass from then on.
            _ = TelegramClientManager.TrySendTestMessageToBot();
        }

        /// <summary>
        /// Loads the settings and the backend client on the UI thread, shows the splash, then on a
        /// worker thread connects the bots, checks the licence and MetaTrader before the main window
        /// replaces the splash.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            CrashManager.Initialize();
            SettingsManager.LoadSettings();
            SettingsManager.LoadHistorical();
            SettingsManager.Initialize();
            LocalizationManager.Initialize();
            MetaTraderManager.Initialize();
            RestClient = RestClient.Initialize();
            ShowSplash();

            // Runs the network and licence work off the UI thread, so the splash stays responsive.
            Task.Run(async () =>
            {
                try
                {
                    PreConnectionsAction();
                    await ShowRegistrationWindow();
                    // A first launch opens the tutorial; one left unfinished resumes at its stored step.
                    if (SettingsManager.Options.FirstLaunch || SettingsManager.Options.TutorialPending)
                    {
                        SettingsManager.Options.FirstLaunch = false;
                        UIManager.ShowTutorialModal(SettingsManager.Options.CurrentTutorialStep);
                    }
                    ConnectMetatrader();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                // The main window is created through the dispatcher because WPF windows belong to
                // the thread that creates them, and ShowMainWindow needs MainWindow set.
                Dispatcher.Invoke(() => MainWindow = new WellaVo.MainWindow { DataContext = new ViewModel.MainWindowViewModel() });
                ShowMainWindow();
                // The splash closes only after the main window is visible, so nothing disappears
                // from the screen in between.
                CloseSplash();
            });
        }
    }
}
