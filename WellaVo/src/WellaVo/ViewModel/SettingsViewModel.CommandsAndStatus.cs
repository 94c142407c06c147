/*
 * Exposes settings values, connection statuses and commands to a WPF view, raising PropertyChanged
 * through OnPropertyChanged so bindings refresh. Most setters store the backing field and notify,
 * and many then persist through SaveCurrentSettings, ask UIManager to refresh the main window, or
 * both. Each connection status string picks its own colour brush, so callers assign only the text.
 * Commands are created lazily with ??= on first read, so each property returns one cached
 * CommandHandler that opens a UIManager window, runs a settings action or launches a link through
 * the shell.
 */
using WellaVo.Command;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Turning this on hides the take-profit controls. For example, true makes TPVisibility
        /// Collapsed and raises its change notice; the change is then saved, and the main window
        /// refreshes last.
        /// </summary>
        public bool AlwaysTakeLastTp
        {
            get => alwaysTakeLastTp;
            set
            {
                alwaysTakeLastTp = value;
                TPVisibility = value ? Visibility.Collapsed : Visibility.Visible;
                OnPropertyChanged("TPVisibility");
                SaveCurrentSettings();
                UIManager.RefreshMainWindow();
            }
        }
        /// <summary>
        /// The status label is updated before any terms dialog, and the dialog's outcome is written
        /// into SettingsManager.Options.EULA and saved immediately.
        /// </summary>
        public bool Autosubmit
        {
            get => autosubmit;
            set
            {
                autosubmit = value;
                OnPropertyChanged("Autosubmit");
                SetAutosubmitStatus(value);
                // Only one case prompts: turning the option on while isInitialized is true and the terms are
                // not both accepted and asked. Because both flags are required, a user who
                // declined earlier is asked again next time.
                if (!value || !isInitialized || (SettingsManager.Options.EULA.Accepted && SettingsManager.Options.EULA.Asked))
                {
                    UIManager.RefreshMainWindow();
                }
                else if (UIManager.ShowAutomaticSubmitTradeEULA())
                {
                    // Setting both flags makes the condition above true on later enables, so the
                    // dialog is skipped from then on.
                    SettingsManager.Options.EULA.Accepted = true;
                    SettingsManager.Options.EULA.Asked = true;

                    SettingsManager.SaveSettings();
                    UIManager.RefreshMainWindow();
                }
                else
                {
                    // Asked is recorded as true even on refusal, while Accepted stays false.
                    SettingsManager.Options.EULA.Accepted = false;
                    SettingsManager.Options.EULA.Asked = true;
                    SettingsManager.SaveSettings();

                    // This goes through the property rather than the field, so it re-enters the
                    // setter with false. That pass takes the first branch, resets the status and
                    // refreshes the window without prompting again.
                    Autosubmit = false;
                }
            }
        }
        public string AutosubmitStatus
        {
            get => autosubmitStatus;
            set
            {
                autosubmitStatus = value;
                OnPropertyChanged("AutosubmitStatus");
            }
        }
        /// <summary>
        /// Unlike the connection statuses, this brush is not derived from its text here and must be
        /// assigned separately.
        /// </summary>
        public Brush AutosubmitStatusColor
        {
            get => autosubmitStatusColor;
            set
            {
                autosubmitStatusColor = value;
                OnPropertyChanged("AutosubmitStatusColor");
            }
        }
        public string HelpText
        {
            get => helpText;
            set
            {
                helpText = value;
                OnPropertyChanged("HelpText");
            }
        }
        public Visibility IxtarioPremiumVisibility
        {
            get => ixtarioPremiumVisibility;
            set
            {
                ixtarioPremiumVisibility = value;
                OnPropertyChanged("IxtarioPremiumVisibility");
            }
        }
        /// <summary>
        /// The ??= form builds the handler on the first binding read and returns the same instance
        /// afterwards.
        /// </summary>
        public ICommand BrokerAliasPairSettingsCommand => brokerAliasPairSettingsCommand ??= new CommandHandler(UIManager.ShowBrokerAlisPairWindows);
        public ICommand ShowMyAccountCommand => showMyAccountCommand ??= new CommandHandler(ShowMyAccount);
        /// <summary>
        /// Opens staticText with UseShellExecute true, so Process.Start passes it to the system
        /// shell rather than starting it as an executable path.
        /// </summary>
        static void ShowMyAccount() => Process.Start(new ProcessStartInfo { FileName = staticText, UseShellExecute = true });
        public ICommand ChangeLicenseVisibilityCommand => changeLicenseVisibilityCommand ??= new CommandHandler(LoadLicense);
        /// <summary>
        /// The view follows item changes through the ObservableCollection's own events; this setter
        /// raises no change notice when the collection is replaced.
        /// </summary>
        public ObservableCollection<TelegramChatLinkViewModel> ChatLinks
        {
            get => telegramChatLinks;
            set => telegramChatLinks = value;
        }
        public ICommand ConnectCommand => connectCommand ??= new CommandHandler(UIManager.ShowMetatraderWizard);
        public string ConnectionBotStatus
        {
            get => connectionBotStatus;
            set
            {
                connectionBotStatus = value;
                // The colour is chosen by exact string equality. Only text equal to
                // UIResources.lblConnected gives light green, and any other text, including null,
                // gives red. The colour is assigned before the text notice is raised.
                ConnectionBotStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged("ConnectionBotStatus");
            }
        }
        public Brush ConnectionBotStatusColor
        {
            get => connectionBotStatusColor;
            set
            {
                connectionBotStatusColor = value;
                OnPropertyChanged("ConnectionBotStatusColor");
            }
        }
        public string ConnectionStatus
        {
            get => connectionStatus;
            set
            {
                connectionStatus = value;
                // This uses the same exact-match rule against lblConnected as the bot status
                // above.
                ConnectionStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged("ConnectionStatus");
            }
        }
        public Brush ConnectionStatusColor
        {
            get => connectionStatusColor;
            set
            {
                connectionStatusColor = value;
                OnPropertyChanged("ConnectionStatusColor");
            }
        }
        public string ConnectionTelegramStatus
        {
            get => connectionTelegramStatus;
            set
            {
                connectionTelegramStatus = value;
                // The Telegram status follows the same exact-match rule, so any text other than
                // lblConnected shows red.
                ConnectionTelegramStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged("ConnectionTelegramStatus");
            }
        }
        public Brush ConnectionTelegramStatusColor
        {
            get => connectionTelegramStatusColor;
            set
            {
                connectionTelegramStatusColor = value;
                OnPropertyChanged("ConnectionTelegramStatusColor");
            }
        }
        public ICommand ConnectMetatraderLegacyCommand => connectMetatraderLegacyCommand ??= new CommandHandler(UIManager.ShowMetatraderLegacyLogin);
        /// <summary>
        /// SupportLink is read from the distribution options at each execution, not when the
        /// command is created.
        /// </summary>
        public ICommand ContactSupportCommand => contactSupportCommand ??= new CommandHandler(() => Process.Start(new ProcessStartInfo { FileName = SettingsManager.Options.Distribution.SupportLink, UseShellExecute = true }));
        /// <summary>
        /// Computed from MoneyManager on every read, with no backing field. The invariant culture
        /// keeps a dot as the decimal separator in any locale, so 2.5 never shows as 2,5.
        /// </summary>
        public string CurrentTargetGain => MoneyManager.GetCurrentTargetPercentage().ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Zero counts as non-negative and shows green; only values below zero show red.
        /// </summary>
        public Brush CurrentTargetGainColor => MoneyManager.GetCurrentTargetPercentage() >= 0 ? Brushes.LightGreen : Brushes.Red;
        public string CurrentUtcTime
        {
            get => currentUtcTime;
            set
            {
                currentUtcTime = value;
                OnPropertyChanged("CurrentUtcTime");
            }
        }
        /// <summary>
        /// Unlike AlwaysTakeLastTp and DuplicateTradeValue, this toggle and the two after it only
        /// notify and refresh the main window; they do not call SaveCurrentSettings here.
        /// </summary>
        public bool DivideLotByTpCount
        {
            get => divideLotByTpCount;
            set
            {
                divideLotByTpCount = value;
                OnPropertyChanged("DivideLotByTpCount");
                UIManager.RefreshMainWindow();
            }
        }
        public bool DividePercentageByTpCount
        {
            get => dividePercentageByTpCount;
            set
            {
                dividePercentageByTpCount = value;
                OnPropertyChanged("DividePercentageByTpCount");
                UIManager.RefreshMainWindow();
            }
        }
        public bool DuplicateProtection
        {
            get => duplicateProtection;
            set
            {
                duplicateProtection = value;
                OnPropertyChanged("DuplicateProtection");
                UIManager.RefreshMainWindow();
            }
        }
        /// <summary>
        /// Kept as a string and saved exactly as entered; this setter does no parsing or range
        /// checking before SaveCurrentSettings.
        /// </summary>
        public string DuplicateTradeValue
        {
            get => duplicateTradeValue;
            set
            {
                duplicateTradeValue = value;
                OnPropertyChanged("DuplicateTradeValue");
                SaveCurrentSettings();
                UIManager.RefreshMainWindow();
            }
        }
        /// <summary>
        /// Opens the per-take-profit risk editor through UIManager as a modal window.
        /// </summary>
        public ICommand EditRiskOnEachTpCommand => editRiskOnEachTpCommand ??= new CommandHandler(UIManager.ShowRiskByTpWindowsModal);
        /// <summary>
        /// All rule editors open the same modal; the modification type passed in picks which
        /// rule set it edits.
        /// </summary>
        public ICommand EditSmartBreakEvenCommand => editSmartBreakEvenCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.SetBreakeven));
        public ICommand EditSmartCloseCommand => editSmartCloseCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.Close));
        public ICommand EditIgnoreWordsCommand => editIgnoreWordsCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.WordFilter));
        public ICommand EditCloseAllWordsCommand => editCloseAllWordsCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.CloseAll));
        public ICommand EditSkipTradeWordsCommand => editSkipTradeWordsCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.SkipTrade));

        public ICommand EditSmartCloseHalfCommand => editSmartCloseHalfCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.CloseHalf));
        public ICommand EditSmartModifySlCommand => editSmartModifySlCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.SetStopLoss));
        public ICommand EditSmartModifyTPCommand => editSmartModifyTPCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.SetTakeProfit));
        public ICommand EditSmartSecureCommand => editSmartSecureCommand ??= new CommandHandler(() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.Secure));

        /// <summary>
        /// The custom end times only notify the view; nothing here saves them or checks them
        /// against any start time.
        /// </summary>
        public DateTime EndCustomTime1
        {
            get => endCustomTime1;
            set
            {
                endCustomTime1 = value;
                OnPropertyChanged("EndCustomTime1");
            }
        }
        public DateTime EndCustomTime2
        {
            get => endCustomTime2;
            set
            {
                endCustomTime2 = value;
                OnPropertyChanged("EndCustomTime2");
            }
        }
        /// <summary>
        /// Delegates directly to SettingsManager.ExportSettings with no arguments, so any choice of
        /// destination happens there.
        /// </summary>
        public ICommand ExportSettingsCommand => exportSettingsCommand ??= new CommandHandler(SettingsManager.ExportSettings);
        /// <summary>
        /// Opens the chat-forwarding modal; no state on this view model is changed by the command
        /// itself.
        /// </summary>
        public ICommand ForwardChatsCommand => forwardChatsCommand ??= new CommandHandler(UIManager.ShowForwardChatModal);
    }
}
