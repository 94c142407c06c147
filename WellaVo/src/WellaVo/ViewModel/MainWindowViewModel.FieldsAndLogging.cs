#nullable disable
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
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

        #endregion

        #region Main Window Members

        /// <summary>
        /// Get the current top running bot.
        /// </summary>
        private static long CurrentBottyId => SettingsManager.Options.Bot?.BotChat?.ChatId ?? -1;

        #endregion

        #region MainWindowViewModel

        #endregion

        #region Command  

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

        #endregion
            
        #region Helpers

        /// <summary>
        /// Shows a trade event in the conversation; with smart notifications on it also goes to
        /// the bot chat.
        /// </summary>
        private void LogTrade(string description, ActionType action, string symbol, string message, string title)
        {
            var notification = GetSmartNotificationMessage(message, action, title, symbol, description);
            if (string.IsNullOrEmpty(notification) || CurrentBottyId == -1)
            {
                AddToHistoricList($"{title}: {message}");
                return;
            }
            _ = Sendmessagetousers(notification, CurrentBottyId);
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
