#nullable disable
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Signal.News;
using WellaVo.Signal.Sentiment;
using WellaVo.Signal.Smart;
using WellaVo.Signal.Technical;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.ViewModel.Views;
using MetatraderApi;
using Microsoft.Win32;
using RestClientBotty;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
	public partial class MainWindowViewModel : INotifyPropertyChanged
    {

        #region Static Members

        /// <summary>
        /// Filter items.
        /// </summary>
        /// <typeparam name="T"> Element type.</typeparam>
        /// <param name="source"> Collections of elements.</param>
        /// <param name="N"> Number of elements to get.</param>
        /// <returns> List of elements</returns>
        public static IEnumerable<T> TakeLast<T>(IEnumerable<T> source, int N)
        {
            // Count() enumerates the source once and Skip enumerates it again, so a lazy source is
            // walked twice. Math.Max keeps the skip at zero when N exceeds the count, which
            // returns the whole source. For example, 3 items with N = 5 give all 3, and 10 items
            // with N = 4 skip 6.
            return source.Skip(Math.Max(0, source.Count() - N));
        }

        #endregion

        #region Main Window Members

        /// <summary>
        /// Event changed value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Should update running tarde UI.
        /// </summary>
        public bool UpdateRunningList { get; set; } = false;

        /// <summary>
        /// Get the current top running bot.
        /// </summary>
        private static long CurrentBottyId => SettingsManager.Options.Bot?.BotChat?.ChatId ?? -1;

        #endregion

        #region MainWindowViewModel

        /// <summary>
        /// Event changed value.
        /// </summary>
        /// <param name="propertyName"> Property changed name.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // The CallerMemberName attribute fills in the calling property's name when the
            // argument is left out.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Command  

        /// <summary>
        /// Command to send direct trade.
        /// </summary>
        public bool sendingTradeBusy;
        public ICommand sendTradeCommand;

        #endregion

        #region MainWindowViewModel 

        /// <summary>
        /// These locks are static, so every instance of this view model shares them.
        /// </summary>
        private static readonly object _lock_menu = new object();

        private static readonly object _lock_filter = new object();
        
        private static readonly object _lock_filterkeys = new object();
        
        private static readonly object _lock_priceRunning = new object();

        /// <summary>
        /// A menu item key and value.
        /// </summary>
        private static Dictionary<string, string> _menuDictionary;

        /// <summary>
        /// A menu item key and value.
        /// </summary>
        private readonly Dictionary<string, string> _settingsWindowDictionary = new();

        /// <summary>
        /// Controls the verison.
        /// </summary>
        private static string? Version = null;

        /// <summary>
        /// Controls the is latest version.
        /// </summary>
        private static bool IsLatestVersion = false;

        /// <summary>
        /// Controls the url version.
        /// </summary>
        private static string? UrlVersion = null;

        /// <summary>
        /// Controls the url dotnet.
        /// </summary>
        private static string? UrlDotNet = null;

        /// <summary>
        /// Main History conversations id.
        /// </summary>
        private static int messageId = 1;

        /// <summary>
        /// Update due checking changes.
        /// </summary>
        private ManualResetEvent ManualResetRunningList;

        /// <summary>
        /// Should update running tarde UI.
        /// </summary>
        private Task taskUpdateRunningList;

        /// <summary>
        /// Should update account UI.
        /// </summary>
        private Task taskUpdateAccount;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string title;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string argsLast;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string argsFilter;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string argsConversation;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private bool isRunningList;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private bool isUpdatingAccount;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string balanceDueProfitPercentage;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string balanceDueProfit;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string balanceDueProfitPercentageForeground;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string balanceDueProfitForeground;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string balanceDueLocked;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private string balanceDueLockedForeground;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private readonly CollectionViewSource historyCollectionViewSource;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private readonly CollectionViewSource traderTabCollectionViewSource;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private bool hasConversationsLoaded;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private bool isHistoryLoaded;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private bool isRunningLoaded;

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private ObservableCollection<string>? headerItems = new ObservableCollection<string>
        {
            GenericEULAViewModel.azj(134),
            GenericEULAViewModel.azj(120),
            GenericEULAViewModel.azj(143),
            GenericEULAViewModel.azj(96),
            GenericEULAViewModel.azj(87),
            GenericEULAViewModel.azj(123)
        };

        /// <summary>
        /// Values for the variables.
        /// </summary>
        private ObservableCollection<string>? messages = new ObservableCollection<string>();
        
        /// <summary>
        /// Values for the variables.
        /// </summary>
        private ObservableCollection<TelegramChatViewModel>? telegramChatsViewModel = new ObservableCollection<TelegramChatViewModel>();

        public ICommand? clearHistoricalCommand;
        public ICommand? exportToCSVCommand;
        private string? searchChartsText;
        private Brush? searchChartsForeground;
        private string? progressTextMessage;
        private Brush? progressTextColor;
        private string? progressEvaluator;
        private Brush? progressEvaluatorColor;
        private ICommand? closeLostProfitsCommand;
        private string? searchChartText;
        private bool hasConversationChanged;
        private Brush? connectionColor;
        private string? connectionTelegramStatus;
        private ICommand? historyCloseCommand;
        private ICommand? historyCloseProfitOnlyCommand;
        private bool isClosingTrades;
        private ICommand? closeProfitsCommand;
        private ICommand? refreshHistoryCommand;
        private Visibility telegramConnectingVisibility;
        private string? welcomeTitleText;
        /// <summary>
        /// The list starts with 0 and then the four SettingsManager delay values in rising order of
        /// their names.
        /// </summary>
        private ObservableCollection<int> smsItems = new ObservableCollection<int>
        {
            0,
            SettingsManager.delay_5m,
            SettingsManager.delay_15m,
            SettingsManager.delay_30m,
            SettingsManager.delay_1h
        };
        /// <summary>
        /// Holds one of the values in smsItems. The constructor sets it to delay_1h.
        /// </summary>
        private int selectedMs;
        private double historyMaxProfit;
        private double historyMaxLost;
        private string? bottyLabel;

        /// <summary>
        /// The order of steps matters: the collections and views are set up, then the events are
        /// subscribed, then the current states are pushed, and the upgrade reconnect runs last.
        /// </summary>
        public MainWindowViewModel()
        {

            // Start the background tasks.
            BackgroundTasksManager.Initalize();
            // The background tasks are initialised and the smart-bot timer started before any
            // handler below is attached. An elapsed event fired in that gap is not seen by this
            // instance.
            BackgroundTasksManager.SmartBotTimer.Start();

            // Window title.
            Title = GenericEULAViewModel.azj(120);

            // View state.
            TelegramConnectingVisibility = Visibility.Visible;

            // Update views.
            newSettingsLoaded();

            // Default connection states.
            ConnectionTelegramStatus = UIResources.lblDisconnected;
            // The default is Disconnected until the state calls near the end of the constructor
            // run.
            ConnectionStatus = UIResources.lblDisconnected;

            // Collection views.
            historyCollectionViewSource = new CollectionViewSource { Source = HistoricList };
            // Both views share one filter handler, so a filter change affects the history view and
            // the running-trades view alike.
            historyCollectionViewSource.Filter += onCollectionFilter;
            // These views must be built after the source collections exist. They are assigned only
            // here, which the readonly fields require.
            traderTabCollectionViewSource = new CollectionViewSource { Source = RunningList };
            traderTabCollectionViewSource.Filter += onCollectionFilter;

            // Default selection.
            SelectedMs = SettingsManager.delay_1h;

            // Wait setup.
            if (SettingsManager.Historical.ConversationHistorical.Count == 0)
            {

                // Welcome.
                var welcomeItem = new ConversationItem(UIResources.lblWelcomeMessage.Replace(GenericEULAViewModel.azj(139), GenericEULAViewModel.azj(120)), true);
                // On first run there is no stored conversation. The welcome item is shown at once
                // and saved on a background task, so the save may finish after the constructor
                // returns.
                ConversationList.Add(new ConversationViewModel(welcomeItem));

                // Handle the welcome message.
                Task.Run(() => saveWelcomeMessage(welcomeItem));
            }
            else
            {

                // Foreach.
                foreach (ConversationItem dialog in TakeLast(SettingsManager.Historical.ConversationHistorical, SettingsManager.delay_5m))
                {
                    // Only the most recent delay_5m entries of the stored conversation are loaded
                    // into the list. SettingsManager.delay_5m is used here as an item count.
                    ConversationList!.Add(new ConversationViewModel(dialog));
                }


                // Is updated.
                IsConversationChanged = true;

            }

            // History to list view model.
            foreach (var forexItem in SettingsManager.Historical.HistoricalForexTradeTransaction)
            {
                // Every stored trade is wrapped, with no limit, unlike the conversation list.
                HistoricList!.Add(new ForexItemViewModel(forexItem));
            }

            // Add signals.
            TelegramClientManager.OnClientReceivedMessage += onClientReceivedMessage;
            // These handlers are attached here and never detached in this code, so the managers
            // keep this instance alive through their events.
            TelegramClientManager.OnBottyCustomMessage += onCustomMessage;
            TelegramClientManager.OnConnectionChanged += onTelegramConnectionChanged;
            TelegramBotManager.OnConnectionChanged += onTelegramBotConnectionChanged;
            BackgroundTasksManager.OnUpdateAccountBalance += onProfit;
            BackgroundTasksManager.OnCheckNewUpdate += onNewUpdate;
            BackgroundTasksManager.OnSmartBotElapsed += onSmartBotEvent;
            BackgroundTasksManager.OnKeepMetatraderConnectedElapsed += onKeepMetatraderConnectedEvent;

            // This is a different MetaTraderManager from WellaVo.Managers.MetaTraderManager,
            // which is used further down. Its namespace must stay fully qualified.
            MetatraderApi.MetaTraderManager.ConnectionStateChanged += onMetatraderStateChanged;

            // Connect to telegram.
            Task.Run(connectTelegram);

            // Settings and license signals.
            LicenseManager.OnRegistrationChanged += OnLicenseInfo;
            // Both the direct newSettingsLoaded call above and this event refresh the view from
            // settings, so the refresh code must be safe to run more than once.
            SettingsManager.OnNewSettingsLoaded += onNewSettingsLoaded;

            // Do the start connection
            onMetatraderStateChanged(MetatraderApi.MetaTraderManager.IsConnected ? MetatraderConnectionState.DoConnectState : MetatraderConnectionState.DoInitializeState);
            // The handlers are called directly with the current states. A connection made before
            // the subscriptions above would otherwise never reach the UI.
            onTelegramConnectionChanged(TelegramClientManager.IsConnected);
            OnLicenseInfo(LicenseManager.IsRegistered);
            onTelegramBotConnectionChanged(TelegramBotManager.IsConnected);

            // The default loaded settings.
            if (SettingsManager.Options.UpgradeMetatraderDone)
            {

                // Reconnect metatrader.
                WellaVo.Managers.MetaTraderManager.ReconnectMetatraderUpgrade();

                // Break.
                return;
            }
            
        }

        #endregion
            
        #region Helpers

        /// <summary>
        /// Update the running trades in background.
        /// </summary>
        public void UpdateRunningTrade()
        {
            // This call does not wait for the task. Exceptions from UpdateRunningTradeAsync are
            // not observed here.
            Task.Run(UpdateRunningTradeAsync);
        }

        /// <summary>
        /// Get the risk percentage.
        /// </summary>
        /// <param name="chat"> The telegram chat.</param>
        /// <returns> The result.</returns>
        private static double GetRiskPercentage(TelegramChat chat)
        {

            // Returns a risk percentage, or 0 where the chosen mode is lot based rather than
            // percentage based. Only the per-channel Percentage branch, the per-channel default
            // and the outer default replace a zero global RiskPercentage with 1. The outer
            // Percentage mode returns it unchanged, so it can return 0.
            switch (SettingsManager.Options.TradeRisk)
            {
                case MainTradeRisk.EachChannel:

                    // Percentage based.
                    switch (chat.RiskChannel)
                    {

                        // Lots based.
                        case ChannelTradeRisk.Percentage:

                            // The result.
                            return (chat.RiskPercentage == 0 ? SettingsManager.Options.RiskPercentage == 0 ? 1 : SettingsManager.Options.RiskPercentage : chat.RiskPercentage);

                        // Lots based.
                        case ChannelTradeRisk.Lots:

                            // Get the current value.
                            return 0;

                        // Lots based.
                        case ChannelTradeRisk.EachTP:

                            // Get the current value.
                            TPTradeRisk item = chat.TpRisk.TradeRiskType;
                            // Inside a per-channel EachTP risk, TP1 takes the first non-zero of
                            // RiskPercentageTP1, TP2, TP3 in that order, and returns 0 if all
                            // three are zero. TP2 and any other value always return 0.
                            switch (item)
                            {

                                // Lots based.
                                case TPTradeRisk.TP1:

                                    // Get the first set value.
                                    return (chat.TpRisk.RiskPercentageTP1 != 0 ? chat.TpRisk.RiskPercentageTP1 : chat.TpRisk.RiskPercentageTP2 != 0 ? chat.TpRisk.RiskPercentageTP2 : chat.TpRisk.RiskPercentageTP3);

                                // Lots based.
                                case TPTradeRisk.TP2:

                                    // Get the current value.
                                    return 0;

                                // Lots based.
                                default:

                                    // Get the current value.
                                    return 0;
                            }

                        // Default.
                        default:

                            // The result.
                            return (SettingsManager.Options.RiskPercentage == 0 ? 1 : SettingsManager.Options.RiskPercentage);
                    }
                // Percentage based.
                case MainTradeRisk.Percentage:

                    // The result.
                    return SettingsManager.Options.RiskPercentage;

                // Lots based.
                case MainTradeRisk.Lots:
                // EachPair shares the Lots result of 0.
                case MainTradeRisk.EachPair:

                    // Get the current value.
                    return 0;

                // Lots based.
                case MainTradeRisk.EachTP:

                    // Get the current value.
                    return (SettingsManager.Options.TradeRiskTP == TPTradeRisk.TP2 ? 0 : SettingsManager.Options.RiskPercentageTP1);

                // Lots based.
                default:

                    // The result.
                    return (SettingsManager.Options.RiskPercentage == 0 ? 1 : SettingsManager.Options.RiskPercentage);

            }

        }

        /// <summary>
        /// Build the smart notification message.
        /// </summary>
        /// <param name="text"> The text.</param>
        /// <param name="action"> The action.</param>
        /// <param name="channel"> The channel.</param>
        /// <param name="pair"> The pair.</param>
        /// <param name="details"> The details.</param>
        /// <returns> The result.</returns>
        private static string GetSmartNotificationMessage(string text, ActionType action, string channel, string pair, string details)
        {


            // Result.
            return (SettingsManager.Options.UseSmartNotification == true ?
                $"{UIResources.lblSmartBottyNewAction}{GenericEULAViewModel.azj(144)}{details ?? string.Empty}{GenericEULAViewModel.azj(88)}{text ?? string.Empty}{GenericEULAViewModel.azj(91)}{action}{GenericEULAViewModel.azj(175)}{channel ?? string.Empty}{GenericEULAViewModel.azj(144)}{pair ?? string.Empty}"
                : string.Empty);
        }

        #endregion
    }
}
