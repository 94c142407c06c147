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
using Bot.Community;
using Bot.Controller;
using Bot.Resources;
using Bot.Settings;
using WellaVo.Managers;
using WellaVo.Model;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        public bool AlwaysTakeLastTp
        {
            get => afx;
            set
            {
                afx = value;
                // The take-profit controls are shown only when this is off. TPVisibility is raised
                // by hand because the view binds to it separately.
                TPVisibility = value ? Visibility.Collapsed : Visibility.Visible;
                OnPropertyChanged("TPVisibility");
                UpdateTradeSettings();
                UIManager.RefreshMainWindow();
            }
        }
        public bool Autosubmit
        {
            get => afy;
            set
            {
                afy = value;
                OnPropertyChanged("Autosubmit");
                SetAutosubmitStatus(value);
                // Only one case prompts: turning the option on while afk is true and the terms are
                // not both accepted and asked. Because both flags are required, a user who
                // declined earlier is asked again next time.
                if (!value || !afk || (SettingsManager.Options.EULA.Accepted && SettingsManager.Options.EULA.Asked))
                {
                    UIManager.RefreshMainWindow();
                }
                else if (UIManager.ShowAutomaticSubmitTradeEULA())
                {
                    // Both flags are saved at once so later enables skip the prompt.
                    SettingsManager.Options.EULA.Accepted = true;
                    SettingsManager.Options.EULA.Asked = true;

                    SettingsManager.SaveSettings();
                    UIManager.RefreshMainWindow();
                }
                else
                {
                    // A decline is recorded as asked but not accepted, and saved before the value
                    // is rolled back.
                    SettingsManager.Options.EULA.Accepted = false;
                    SettingsManager.Options.EULA.Asked = true;
                    SettingsManager.SaveSettings();

                    // This re-enters the setter with false, which takes the first branch, so the
                    // prompt cannot loop. It also updates the status and notifies the view again.
                    Autosubmit = false;
                }
            }
        }
        public string AutosubmitStatus
        {
            get => afz;
            set
            {
                afz = value;
                OnPropertyChanged("AutosubmitStatus");
            }
        }
        public Brush AutosubmitStatusColor
        {
            get => aga;
            set
            {
                aga = value;
                OnPropertyChanged("AutosubmitStatusColor");
            }
        }
        public string HelpText
        {
            get => agb;
            set
            {
                agb = value;
                OnPropertyChanged("HelpText");
            }
        }
        public Visibility IxtarioPremiumVisibility
        {
            get => agc;
            set
            {
                agc = value;
                OnPropertyChanged("IxtarioPremiumVisibility");
            }
        }
        /// <summary>
        /// Each command is created on first read and the same instance is reused afterwards.
        /// </summary>
        public ICommand BrokerAliasPairSettingsCommand => agd ??= new CommandHandler(UIManager.ShowBrokerAlisPairWindows);
        public ICommand ShowMyAccountCommand => amk ??= new CommandHandler(ShowMyAccount);
        /// <summary>
        /// UseShellExecute must be true on .NET 8 for Process.Start to open a link with its default
        /// handler.
        /// </summary>
        static void ShowMyAccount() => Process.Start(new ProcessStartInfo { FileName = afm, UseShellExecute = true });
        public ICommand ChangeLicenseVisibilityCommand => age ??= new CommandHandler(OnCommunityClick);
        public ObservableCollection<TelegramChatLinkViewModel> ChatLinks
        {
            get => aml;
            set => aml = value;
        }
        public ICommand ConnectCommand => agf ??= new CommandHandler(UIManager.ShowMetatraderWizard);
        public string ConnectionBotStatus
        {
            get => on;
            set
            {
                on = value;
                // Only an exact match with the connected label gives green. Any other text,
                // including null, shows red. The colour is set before this property is raised.
                ConnectionBotStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged("ConnectionBotStatus");
            }
        }
        public Brush ConnectionBotStatusColor
        {
            get => oo;
            set
            {
                oo = value;
                OnPropertyChanged("ConnectionBotStatusColor");
            }
        }
        public string ConnectionStatus
        {
            get => op;
            set
            {
                op = value;
                ConnectionStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged("ConnectionStatus");
            }
        }
        public Brush ConnectionStatusColor
        {
            get => oq;
            set
            {
                oq = value;
                OnPropertyChanged("ConnectionStatusColor");
            }
        }
        public string ConnectionTelegramStatus
        {
            get => @or;
            set
            {
                @or = value;
                ConnectionTelegramStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged("ConnectionTelegramStatus");
            }
        }
        public Brush ConnectionTelegramStatusColor
        {
            get => os;
            set
            {
                os = value;
                OnPropertyChanged("ConnectionTelegramStatusColor");
            }
        }
        public ICommand ConnectTelegramCommand => agg ??= new CommandHandler(ConnectTelegram);
        public ICommand ConnectMetatraderLegacyCommand => agh ??= new CommandHandler(UIManager.ShowMetatraderLegacyLogin);
        /// <summary>
        /// The support link is read from settings each time the command runs, not when it is
        /// created.
        /// </summary>
        public ICommand ContactSupportCommand => ot ??= new CommandHandler(() => Process.Start(new ProcessStartInfo { FileName = SettingsManager.Options.Distribution.SupportLink, UseShellExecute = true }));
        /// <summary>
        /// Worked out from MoneyManager on every read, with no change notice from here, so the view
        /// sees new values only when it rebinds or refreshes. Invariant culture keeps a dot as the
        /// decimal separator, so 2.5 never shows as "2,5".
        /// </summary>
        public string CurrentTargetGain => MoneyManager.GetCurrentTargetPercentage().ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Zero counts as a gain and shows green.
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
        /// Differs from the command below only in the argument passed to DisconnectAccount.
        /// </summary>
        public ICommand DisconnectBotCommand => agi ??= new CommandHandler(() => Bot.Controller.BotController.DisconnectAccount(true));
        public ICommand DisconnectMetatraderCommand => agj ??= new CommandHandler(() => BotController.DisconnectAccount());
        public ICommand DisconnectTelegramCommand => agk ??= new CommandHandler(() => Bot.Controller.BotController.DisconnectTelegram());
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
            get => agl;
            set
            {
                agl = value;
                OnPropertyChanged("DividePercentageByTpCount");
                UIManager.RefreshMainWindow();
            }
        }
        public bool DuplicateProtection
        {
            get => agm;
            set
            {
                agm = value;
                OnPropertyChanged("DuplicateProtection");
                UIManager.RefreshMainWindow();
            }
        }
        public string DuplicateTradeValue
        {
            get => agn;
            set
            {
                agn = value;
                OnPropertyChanged("DuplicateTradeValue");
                UpdateTradeSettings();
                UIManager.RefreshMainWindow();
            }
        }
        public ICommand EditRiskOnEachTpCommand => ago ??= new CommandHandler(UIManager.ShowRiskByTpWindowsModal);
        /// <summary>
        /// All advanced rule editors open the same modal; the resource label passed in picks which
        /// rule set it edits.
        /// </summary>
        public ICommand EditSmartBreakEvenCommand => agp ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblSmartBreakEven));
        public ICommand EditSmartCloseCommand => agt ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(Bot.Resources.UIResources.lblSmartClose));
        public ICommand EditIgnoreWordsCommand => agq ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblIgnoreWords));
        public ICommand EditCloseAllWordsCommand => agr ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblCloseAllWords));
        public ICommand EditSkipTradeWordsCommand => ags ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblSkipTrade));

        public ICommand EditSmartCloseHalfCommand => agu ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblSmartCloseHalf));
        public ICommand EditSmartModifySlCommand => agv ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblSmartModifyAllSl));
        public ICommand EditSmartModifyTPCommand => agw ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblSmartModifyAllTp));
        public ICommand EditSmartSecureCommand => agx ??= new CommandHandler(() => UIManager.ShowAdvancedWindowsModal(UIResources.lblSmartSecure));

        public DateTime EndCustomTime1
        {
            get => agy;
            set
            {
                agy = value;
                OnPropertyChanged("EndCustomTime1");
            }
        }
        public DateTime EndCustomTime2
        {
            get => agz;
            set
            {
                agz = value;
                OnPropertyChanged("EndCustomTime2");
            }
        }
        public ICommand ExportSettingsCommand => aha ??= new CommandHandler(SettingsManager.ExportSettings);
        public ICommand ForwardChatsCommand => ahb ??= new CommandHandler(UIManager.ShowForwardChatModal);
    }
}
