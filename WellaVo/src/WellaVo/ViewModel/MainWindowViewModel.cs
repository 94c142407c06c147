/*
 * View model of the main window, split over partial class files. The constructor builds the bound
 * lists and restores saved conversation and trade history. It subscribes to Telegram client and
 * bot, Firebase, background-timer and MetaTrader events, then applies the current connection and
 * license states once. Messages from the bot chat, from chats picked for copying and from the
 * Firebase feed all pass through TL_OnNewMessageReceived; the tasks it returns are run in order by
 * RunSignalTasks. AppplyHomeCurrencyValue finds a conversion rate between a trade's quote currency
 * and the account currency by trying several pair names and, as a last step, a server request.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.ItemViewModel;
using MetatraderApi;
using RestClientBotty;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TelegramWrapper.Model;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using WellaVo.Model.Enums;

namespace WellaVo.ViewModel
{

    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        private static readonly object _LocalOrderLock = new object();
        private static readonly object _RemoteOrderLock = new object();
        private static readonly object _DelewLock = new object();
        private static readonly object _ClearOrderLock = new object();
        /// <summary>
        /// Static, so the dictionary is shared by every instance of this view model rather than
        /// held per window.
        /// </summary>
        private static Dictionary<string, string> openedOrderdic = new();
        private static string currechatId;
        private static bool CustomTradeOpenned;
        private static string lastOpenedchat;
        private static string lastBotMessageId;
        private static int ohlcCandleLimit;
        private ManualResetEvent CommandHandlerFinished;
        private Task OpenTradesTask;
        private Task ClientConnectTask;

        private PropertyChangedEventHandler _PropertyChanged;
        private bool _updateRunningList;

        /// <summary>
        /// Static map from a user id to a time, paired with the five-second RateLimit below; both
        /// are shared across instances.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<long, DateTime> LastUsagePerUserDict = new();
        private static readonly TimeSpan RateLimit = TimeSpan.FromSeconds(5);


        public bool sendingTradeBusy;
        public ICommand sendTradeCommand;

        #region Read only
        readonly Dictionary<string, string> mappingOrderDict = new();
        #endregion

        #region Backing fields
        private string _connectionBotStatus;
        private string _connectionStatus;
        private string _connectionTelegramStatus;
        private string _selectedRunningPair;
        private bool _isBrokerConnected;
        private string _selectedCurrency;
        private string _searchText;
        private string _title;
        private string _historicalFilter;
        private string _runningFilter;
        private string _lastMessage;
        private bool _isTelegramConnected;
        private bool _isBotConnected;
        private bool _isSmartBotRunning;
        private ObservableCollection<string> _runningPairList;
        private ObservableCollection<string> _allCurrencyList;
        private ObservableCollection<TelegramChatViewModel> _telegramChatList;
        private Visibility _botConnectingVisibility;
        public ICommand clearHistoricalCommand;
        public ICommand exportToCSVCommand;
        private string _accountBalanceText;
        private Brush _accountBalanceBrush;
        private string _profitText;
        private Brush _profitBrush;
        private string _marginText;
        private Brush _marginBrush;
        private ICommand _sendMessageCommand;
        private ICommand _clearConversationCommand;
        private readonly CollectionViewSource historicalTradeViewSource;
        private readonly CollectionViewSource runningTradeViewSource;
        private string _licenseText;
        private bool _isLicensed;
        private Brush _licenseBrush;
        private string _userName;
        private ICommand _connectCommand;
        private bool _isConversationChanged;
        private ICommand _openSettingsCommand;
        private ICommand _refreshCommand;
        private ICommand _closeTradeCommand;
        private ICommand _closeAllTradesCommand;
        private Visibility _telegramConnectingVisibility;
        private string _messageText;
        private ObservableCollection<ConversationViewModel> _conversationList;
        private ObservableCollection<ForexItemViewModel> _historicList;
        private ObservableCollection<int> _timeFrameList;
        private ObservableCollection<MetatraderOrderViewModel> _runningList;
        private int _selectedMs;
        private double _totalProfit;
        private double _totalLoss;
        private string _version;
        private Brush _connectionBotStatusColor;
        private Brush _connectionStatusColor;
        private Brush _connectionTelegramStatusColor;
        private ICommand _contactSupportCommand;
        private ICommand _navigateCommand;
        private ICommand _showStatusCommand;
        private ICommand _closeAllPositiveCommand;
        private ICommand _closeAllNegativeCommand;
        private bool _showStatus;
        private double _balance;
        private double _equity;
        /// <summary>
        /// Filled once at construction with the names of every ActionType member, in declaration
        /// order.
        /// </summary>
        private ObservableCollection<string> _actionTypeList = new(Enum.GetNames<ActionType>());
        private string _actionTypeSelected;
        private string _atPrice;
        private string _sendResult;
        private bool _sendToTelegramChannel;
        private string _stopLoss;
        private string _symbolValue;
        private string _tp1;
        private string _tp2;
        private string _tp3;
        private bool _usePendingOrder;
        private bool _useTP2;
        private bool _useTP3;
        private Visibility _isNotDalnoVel;
        private int _reconnectAttempts;
        private ManualResetEvent _reconnectPause;
        /// <summary>
        /// Static lock object, shared by all instances of the class.
        /// </summary>
        private static readonly object HistoricalLock = new object();
        #endregion

        #region native
        public event PropertyChangedEventHandler? PropertyChanged
        {
            add
            {
                // Lock-free add: take a snapshot, build the combined delegate, and swap it in only
                // if the field still holds the snapshot. If another thread changed the field in
                // between, CompareExchange returns the newer value and the loop retries with it,
                // so no concurrent subscription is lost.
                PropertyChangedEventHandler? originalValue = _PropertyChanged;
                PropertyChangedEventHandler? expectedValue;
                do
                {
                    expectedValue = originalValue;
                    PropertyChangedEventHandler? newValue = (PropertyChangedEventHandler)Delegate.Combine(expectedValue, value);
                    originalValue = Interlocked.CompareExchange(ref _PropertyChanged, newValue, expectedValue);
                } while (originalValue != expectedValue);
            }
            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler
                // that was never added leaves the list as it was.
                PropertyChangedEventHandler? originalValue = _PropertyChanged;
                PropertyChangedEventHandler? expectedValue;
                do
                {
                    expectedValue = originalValue;
                    PropertyChangedEventHandler? newValue = (PropertyChangedEventHandler)Delegate.Remove(expectedValue, value);
                    originalValue = Interlocked.CompareExchange(ref _PropertyChanged, newValue, expectedValue);
                } while (originalValue != expectedValue);
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Invokes a single read of the backing field, so a concurrent unsubscribe cannot null
            // it between the check and the call; handlers run on whichever thread raised the
            // change.
            _PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Native Properties
        /// <summary>
        /// Plain flag with no change notification, so bindings are not told when it changes.
        /// </summary>
        public bool UpdateRunningList
        {
            get { return _updateRunningList; }
            set { _updateRunningList = value; }
        }

        /// <summary>
        /// Yields -1 when no bot or bot chat is configured, so a message counts as a bot-chat
        /// message only if its chat id equals that value.
        /// </summary>
        private static long BotChatId => SettingsManager.Options.Bot?.BotChat?.ChatId ?? -1L;
        #endregion

        #region class helper method
        public static IEnumerable<T> TakeLast<T>(IEnumerable<T> source, int N)
        {
            // Count() enumerates the source once, and Skip enumerates it again. With 20 items and
            // N = 15, 5 are skipped and the last 15 returned; when N is at least the count,
            // nothing is skipped.
            return source.Skip(Math.Max(0, source.Count() - N));
        }
        #endregion

        #region ctor and view binder utilities
        /// <summary>
        /// ViewModel ctor
        /// </summary>
        public MainWindowViewModel()
        {
            // The first entry is the localized "all" label, followed by five fixed pairs.
            _runningPairList = new ObservableCollection<string> { UIResources.lblAll, "EUR/USD", "GBP/USD", "AUD/USD", "USD/JPY", "USD/CHF" };
            _allCurrencyList = new ObservableCollection<string>();
            _telegramChatList = new ObservableCollection<TelegramChatViewModel>();
            _conversationList = new ObservableCollection<ConversationViewModel>();
            _historicList = new ObservableCollection<ForexItemViewModel>();

            _timeFrameList = new ObservableCollection<int>
            {
                (int)OHLCCandleLimit._0Candle,
                (int)OHLCCandleLimit._15Candle,
                (int)OHLCCandleLimit._24Candle,
                (int)OHLCCandleLimit._34Candle,
                (int)OHLCCandleLimit._50Candle
            };

            _runningList = new ObservableCollection<MetatraderOrderViewModel>();
            // Initalize has to run before SmartBotTimer is touched on the next line.
            BackgroundTasksManager.Initalize();

            BackgroundTasksManager.SmartBotTimer.Start();
            Title = Const.PRODUCT_NAME;
            TelegramConnectingVisibility = Visibility.Visible;
            LoadManualTradeSettings();
            ConnectionTelegramStatus = UIResources.lblConnecting;
            ConnectionStatus = UIResources.lblConnecting;
            ConnectionBotStatus = UIResources.lblConnecting;
            // Both views use Strings_Filter, so a single search text filters history and running
            // trades alike.
            historicalTradeViewSource = new() { Source = HistoricList };
            historicalTradeViewSource.Filter += Strings_Filter;
            runningTradeViewSource = new() { Source = RunningList };
            runningTradeViewSource.Filter += Strings_Filter;
            SelectedMs = (int)OHLCCandleLimit._50Candle;

            // Empty saved history shows a welcome entry instead; otherwise the recent saved
            // entries are restored.
            switch (SettingsManager.Historical.ConversationHistorical.Count)
            {
                case 0:
                    var conversationItem = new ConversationItem(UIResources.lblWelcomeMessage, true);
                    ConversationList.Add(new ConversationViewModel(conversationItem));

                    // Fire and forget on the thread pool: the welcome text is logged to Firebase
                    // and the user record updated, only when a user name is set.
                    _ = Task.Run(async () =>
                    {
                        if (!string.IsNullOrEmpty(WellaVo.Settings.SettingsManager.Options.UserInfo.Name))
                        {
                            await FirebaseManager.AddMessageAsync(WellaVo.Settings.SettingsManager.Options.UserInfo.Name, $"{conversationItem.Now} - {UIResources.lblWelcomeMessage}").ConfigureAwait(false);
                            await FirebaseManager.UpdateUserAsync(WellaVo.Settings.SettingsManager.Options.UserInfo.Name, useBotLastOpenedTime: true).ConfigureAwait(false);
                        }
                    });
                    break;
                default:
                    // GetHashCode of an int-based enum member returns its value, so this takes the
                    // last 15 saved conversation entries.
                    var chatHistory = TakeLast(SettingsManager.Historical.ConversationHistorical, OHLCCandleLimit._15Candle.GetHashCode());
                    foreach (var history in chatHistory)
                    {
                        ConversationList.Add(new ConversationViewModel(history));
                    }
                    // Marks the conversation as changed after the restored entries are added.
                    IsConversationChanged = true;
                    break;
            }

            foreach (var archive in SettingsManager.Historical.HistoricalForexTradeTransaction)
            {
                HistoricList.Add(new ForexItemViewModel(archive));
            }

            // Subscriptions are made on the static managers, so the handlers stay attached for as
            // long as those managers hold them.
            TelegramClientManager.OnClientReceivedMessage += TelegramClientManager_OnClientReceivedMessage;
            TelegramClientManager.OnBottyCustomMessage += TelegramClientManager_OnBottyCustomMessage;
            TelegramClientManager.OnConnectionChanged += TelegramClientManager_OnConnectionChanged;
            TelegramBotManager.OnConnectionChanged += TelegramBotManager_OnConnectionChanged;
            FirebaseManager.OnNewMessage += FirebaseManager_OnNewMessage;
            BackgroundTasksManager.OnUpdateAccountBalance += BackgroundTasksManager_OnUpdateAccountBalance;
            // Each update check also reinitializes the Firebase message queue; the lambda is async
            // void, so the event does not wait for it.
            BackgroundTasksManager.OnCheckNewUpdate += async () => await FirebaseManager.InitializeMessageQueue();
            // The update check runs on every start (DoForexWork) and then on each tick of the timer.
            BackgroundTasksManager.OnCheckNewUpdate += PostRequirementFunctionCheck;
            // Runs on the thread pool so the constructor returns without waiting for it.
            _ = Task.Run(DoForexWork);

            //metatrader
            BackgroundTasksManager.OnSmartBotElapsed += BackgroundTasksManager_OnSmartBotElapsed;
            BackgroundTasksManager.OnKeepMetatraderConnectedElapsed += BackgroundTasksManager_OnKeepMetatraderConnectedElapsed;
            MetaTraderManager.ConnectionStateChanged += OnMetaConnectionChange;

            // Posts a Firebase message with no text under the current user's name, without
            // waiting.
            _ = Task.Run(async () =>
            {
                UserInfoModel user = WellaVo.Settings.SettingsManager.Options.UserInfo;
                await FirebaseManager.AddMessageAsync(user.Name, null).ConfigureAwait(false);
            });

            #region start background manager
            WellaVo.Managers.LicenseManager.OnRegistrationChanged += OnLicenseInfo;
            SettingsManager.OnNewSettingsLoaded += LoadManualTradeSettings;
            // The handlers are called directly with the present states, because the events only
            // report later changes and the status fields would otherwise stay at "connecting".
            OnMetaConnectionChange(MetaTraderManager.IsConnected ? MetatraderConnectionState.Connected : MetatraderConnectionState.Disconnected);
            OnLicenseInfo(WellaVo.Managers.LicenseManager.IsRegistered);
            TelegramBotManager_OnConnectionChanged(TelegramBotManager.IsConnected);
            TelegramClientManager_OnConnectionChanged(TelegramClientManager.IsConnected);
            #endregion

            // After the upgrade, the account is connected again.
            if (SettingsManager.Options.UpgradeMetatraderDone)
            {
                WellaVo.Managers.MetaTraderManager.ReconnectMetatraderUpgrade();
            }
        }
        #endregion

        /// <summary>
        /// Values of the candle-count list; each value is its count.
        /// </summary>
        public enum OHLCCandleLimit
        {
            _0Candle = 0,
            _15Candle = 15,
            _24Candle = 24,
            _34Candle = 34,
            _50Candle = 50
        }

        #region event handlers
        /// <summary>
        /// A message of the bot chat goes to the dashboard commands, a message of a chat picked
        /// for copying goes to the signal flow; any other chat is ignored.
        /// </summary>
        private void TelegramClientManager_OnClientReceivedMessage(IMessage message, bool recovered)
        {
            // A message can be both from the bot chat and listed for copying; in that case the
            // configured chat entry is used.
            bool fromBot = message.ChatID == BotChatId;
            var chat = SettingsManager.Options.ForwardChats?.FirstOrDefault(c => c.ChatID == message.ChatID);
            if (!fromBot && chat == null) return;
            // The program's own notices in the bot chat are not commands.
            if (fromBot && TelegramBotManager.IsOwnNotice(message)) return;
            // The bot chat is no chat picked for copying: it gets a chat entry of its own, with
            // the default risk and not-found action.
            chat ??= new TelegramChat(message.ChatID, Const.PRODUCT_NAME, null, default(ChannelTradeRisk), 0, 0, null, false, null, default(NotFoundAction));

            // The handler returns at once; inside the task, the list of notices is built first and
            // then run in order.
            Task.Run(async () => await RunSignalTasks(await TL_OnNewMessageReceived(message, chat, fromBot, null)));
        }

        /// <summary>
        /// A command or signal of the Firebase feed goes through the signal flow as a message of
        /// the Firebase chat; a reply keeps the id of the signal it answers.
        /// </summary>
        private async Task RunFirebaseMsgCommand(string text, long messageId, long replyToMessageId, string firebaseId)
        {
            // The Firebase message id and reply id become the message's Id and ReplyToMsgID, and
            // the chat id is the Firebase chat's. fromBot is always false on this path.
            var message = new IMessage { Message = text, Id = messageId, ReplyToMsgID = replyToMessageId, ChatID = FirebaseManager.FIREBASE_CHAT.ChatID, AuthorSignature = string.Empty };
            await RunSignalTasks(await TL_OnNewMessageReceived(message, FirebaseManager.FIREBASE_CHAT, false, firebaseId));
        }

        /// <summary>
        /// Starts the notices the signal flow queued, in order, and waits for them.
        /// </summary>
        private static async Task RunSignalTasks(List<Task> tasks)
        {
            // A null list means there is nothing to run.
            if (tasks == null) return;
            foreach (var task in tasks)
            {
                // Tasks built but not started are started here; tasks already running are only
                // awaited. Because each is awaited before the next starts, one notice finishes
                // before the next begins.
                if (task.Status == TaskStatus.Created) task.Start();
                await task;
            }
        }

        private void TelegramClientManager_OnBottyCustomMessage(string message, bool sendToChannel)
        {
            PrintMessage(message, sendToChannel);
        }

        private void TelegramClientManager_OnConnectionChanged(bool isConnected)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // The connecting indicator collapses whatever the result. Once it has collapsed,
                // FirebaseManager_OnNewMessage starts passing feed messages on.
                ConnectionTelegramStatus = isConnected ? UIResources.lblConnected : UIResources.lblDisconnected;
                TelegramConnectingVisibility = Visibility.Collapsed;
            });
            // The chat listener is started only on a connect, never on a disconnect.
            if (isConnected) TelegramClientManager.StartListenerChat();
        }

        private void TelegramBotManager_OnConnectionChanged(bool isConnected)
        {
            // Status text is changed on the UI thread because it is bound to the view.
            ThreadManager.InvokeOnMainThread(() => ConnectionBotStatus = isConnected ? UIResources.lblConnected : UIResources.lblDisconnected);
        }

        private void BackgroundTasksManager_OnUpdateAccountBalance() => UpdateAccountInfo();

        private void BackgroundTasksManager_OnSmartBotElapsed() => MonitorTrade();

        private void BackgroundTasksManager_OnKeepMetatraderConnectedElapsed() => PreRequirementFunctionCheck();

        /// <summary>
        /// Shared filter of the history and running-trades views: an empty search text shows all,
        /// otherwise the rows whose symbol holds the text, case ignored.
        /// </summary>
        private void Strings_Filter(object sender, FilterEventArgs e)
        {
            // Items of any other type give a null symbol, treated as empty text, so they are
            // hidden whenever the search text is not empty.
            var symbol = e.Item is ForexItemViewModel forexItem ? forexItem.Symbol : (e.Item as MetatraderOrderViewModel)?.Symbol;
            e.Accepted = string.IsNullOrEmpty(HistorySearchText) || (symbol ?? string.Empty).Contains(HistorySearchText, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        private void FirebaseManager_OnNewMessage(string json, long read, long length, string lastModified)
        {
            var signal = json;
            // The duplicate key joins the channel constant, the Firebase chat name and the raw
            // JSON. The unchanged JSON is kept in signal for processing.
            json = string.Concat(Const.CHANNEL, "", FirebaseManager.FIREBASE_CHAT.Name, "", json);
            // Only the previous key is remembered, so only back-to-back repeats are dropped: A, A,
            // B gives A and B, but A, B, A processes A twice.
            if (lastOpenedchat == json)
            {
                return;
            }

            // The key is stored before the visibility check, so a message skipped while connecting
            // still blocks an identical repeat that arrives next.
            lastOpenedchat = json;
            Task.Run(async () =>
            {
                // Acts only once the Telegram connecting indicator is no longer visible; the
                // signal then runs through the signal flow as a message of the Firebase chat.
                if (Visibility.Visible != TelegramConnectingVisibility)
                {
                    // The read and length values go in as message id and reply-to id, and
                    // lastModified as the Firebase id.
                    await RunFirebaseMsgCommand(signal, read, length, lastModified);
                }
            });
        }

        /// <summary>
        /// Empties the running list on the UI thread, then starts the loop that refills it from
        /// the terminal while its tab is open.
        /// </summary>
        public void UpdateRunningTrade()
        {
            ThreadManager.InvokeOnMainThread(RefreshRunningTrades);
            StartBackgroundTask();
        }

        #region Get Symbol Helper Method
        /// <summary>
        /// Sets QuoteHomeCurrency and QuoteHomeCurrencyValue on the item passed by ref. Order of
        /// attempts: the account+quote name (or its alias), then quote+account with the rate
        /// inverted, then a server lookup. If all fail, the whole search runs once more with
        /// ignoreDisabledPair set to true.
        /// </summary>
        public void AppplyHomeCurrencyValue(ref ForexItem forexItem, bool ignoreDisabledPair = false)
        {
            bool reverse = false;
            // Example: account currency USD and quote JPY give the name "USDJPY".
            forexItem.QuoteHomeCurrency = SettingsManager.Options.AccountCurrency.ToString() + forexItem.SymbolQuote;
            // Returns when the account and quote currencies match, ignoring case;
            // QuoteHomeCurrencyValue is left as it was.
            if (!(SettingsManager.Options.AccountCurrency.ToString().ToUpper() != forexItem.SymbolQuote.ToUpper())) return;

            // The first alias entry whose Pair matches the name exactly, case included, replaces
            // it. Later fallbacks build names without the alias.
            foreach (var item in SettingsManager.Options.BrokerPairAliasList)
            {
                if (item.Pair.Equals(forexItem.QuoteHomeCurrency))
                {
                    forexItem.QuoteHomeCurrency = item.Alias;
                    break;
                }
            }

            // .Result blocks the calling thread until the price arrives; a value of 0 means no
            // price was found.
            forexItem.QuoteHomeCurrencyValue = GetSymbolValue(forexItem.QuoteHomeCurrency, forexItem.ActionType, ignoreDisabledPair).Result;
            if (forexItem.QuoteHomeCurrencyValue == 0)
            {
                // Tries the pair the other way round, for example "JPYUSD" for the case above.
                forexItem.QuoteHomeCurrency = forexItem.SymbolQuote + SettingsManager.Options.AccountCurrency.ToString();
                forexItem.QuoteHomeCurrencyValue = GetSymbolValue(forexItem.QuoteHomeCurrency, forexItem.ActionType, ignoreDisabledPair).Result;
                if (forexItem.QuoteHomeCurrencyValue == 0)
                {
                    // reverse records that both pair names failed; the name is set back to
                    // account+quote.
                    reverse = true;
                    forexItem.QuoteHomeCurrency = SettingsManager.Options.AccountCurrency.ToString() + forexItem.SymbolQuote;
                    // The server is asked only when both the license id and app id can be read
                    // from the credential store. The request carries the account currency and the
                    // quote currency in the Email and TransactionID fields.
                    if (WellaVo.Managers.CredentialManager.TryGetPassword(Utils.Const.LICENSE_ID, out string licenseID) && WellaVo.Managers.CredentialManager.TryGetPassword(Utils.Const.APP_ID, out string appID))
                    {
                        var valueData = RequestServerManager.GetPairValue(new LicenseModel()
                        {
                            License = licenseID,
                            AppID = appID,
                            Email = SettingsManager.Options.AccountCurrency.ToString(),
                            TransactionID = forexItem.SymbolQuote
                        }).Result;

                        // A non-Ok result leaves the value at 0.
                        if (valueData.Result == RestClientBotty.Result.Ok)
                        {
                            forexItem.QuoteHomeCurrencyValue = valueData.Data;
                        }
                    }
                }

                if (forexItem.QuoteHomeCurrencyValue != 0)
                {
                    // Only the reversed-pair price is inverted. For example, if "JPYUSD" gave
                    // 0.005, the value becomes 1 / 0.005 = 200 under the name "USDJPY".
                    if (!reverse)
                    {
                        forexItem.QuoteHomeCurrency = SettingsManager.Options.AccountCurrency.ToString() + forexItem.SymbolQuote;
                        forexItem.QuoteHomeCurrencyValue = 1.0M / forexItem.QuoteHomeCurrencyValue;
                        return;
                    }
                }

                // Runs when both pair names failed, whether or not the server returned a value.
                // The nested call passes true, so the recursion goes at most one level deep.
                if (!ignoreDisabledPair)
                {
                    AppplyHomeCurrencyValue(ref forexItem, true);
                }
            }
        }

        #endregion


    }
}
