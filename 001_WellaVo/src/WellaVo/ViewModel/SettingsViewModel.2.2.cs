using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using Bot.Resources;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WellaVo.Helpers;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Propiedades de paneles

        /// <summary>
        /// Each panel option calls hv after notifying, so every toggle goes through the same
        /// follow-up step.
        /// </summary>
        public bool AllowModifyTP { get { return akh; } set {
                akh = value;
                OnPropertyChanged("AllowModifyTP");
                hv();
        } }

        public bool AllowSmartEdit
        {
            get => aki;
            set {
                aki = value;
                OnPropertyChanged("AllowSmartEdit");
                hv();
            }
        }

        public bool AllowTradingBySchedule { get { return akj; } set {
                akj = value;
                OnPropertyChanged("AllowTradingBySchedule");
                hv();
            }
        }

        public bool AllowTradingByWeekDay
        {
            get { return akk; }
            set
            {
                akk = value;
                OnPropertyChanged("AllowTradingByWeekDay");
                hv();
            }
        }

        public bool AllowTradingFuture { get { return akl; } set {
                akl = value;
                OnPropertyChanged("AllowTradingFuture");
                hv();
            }
        }

        public bool AlwaysTakeLastTp
        {
            get { return akm; }
            set
            {
                akm = value;
                // TP choice is hidden while the last TP is always taken; aqy runs after the
                // property change so it sees the new value.
                TPVisibility = value == true ? Visibility.Collapsed : Visibility.Visible;
                OnPropertyChanged("AlwaysTakeLastTp");
                aqy();
                hv();
            }
        }
        
        public bool Autosubmit
        {
            get { return akn; }
            set
            {
                akn = value;
                OnPropertyChanged("Autosubmit");
                // Status is updated before consent is known, so a declined prompt briefly shows
                // the enabled status until the nested set to false replaces it.
                SetAutosubmitStatus(value);

                // The consent check runs only when turning on and while aka is set; turning off,
                // or any set while aka is false, goes straight to hv.
                if (value && aka)
                {
                    // Asks for consent whenever it is either not yet accepted or never asked; once
                    // both flags are set, enabling skips the prompt and falls through to the final
                    // hv call.
                    if (!SettingsManager.Options.EULA.Accepted || SettingsManager.Options.EULA.Asked == false)
                    {
                        if (UIManager.ShowAutomaticSubmitTradeEULA())
                        {
                            SettingsManager.Options.EULA.Accepted = true;
                            SettingsManager.Options.EULA.Asked = true;
                            SettingsManager.SaveSettings();
                            hv();
                        }
                        else
                        {
                            SettingsManager.Options.EULA.Accepted = false;
                            SettingsManager.Options.EULA.Asked = true;
                            SettingsManager.SaveSettings();
                            // Reentrant set: this runs the setter again with false, which updates
                            // the status and calls hv, so the outer call must return without a
                            // second hv.
                            Autosubmit = false;
                        }
                        // Accept path already called hv; returning here keeps hv from running
                        // twice for one change.
                        return;
                    }
                }

                hv();
            }
        }

        public string AutosubmitStatus { get { return ako; } set {
                ako = value;
                OnPropertyChanged("AutosubmitStatus");
            } }

        public Brush AutosubmitStatusColor { get { return akp; } set { akp = value; OnPropertyChanged("AutosubmitStatusColor"); } }

        public Visibility BottyPremiumVisibility { get { return akq; } set { akq = value; OnPropertyChanged("BottyPremiumVisibility"); } }

        #endregion

        #region Propiedades de ventanas

        public ICommand BrokerAliasPairSettingsCommand
        {
            get
            {
                // Commands are created lazily once and reused, so bindings always get the same
                // instance.
                if (akr == null)
                    akr = new CommandHandler(() => UIManager.ShowBrokerAlisPairWindows());
                return akr;
            }
        }

        #endregion


        #region Métodos Bot Connect

        public ICommand ShowMyAccountCommand
        {
            get
            {
                if (aqa == null)
                {
                    aqa = new CommandHandler(() =>
                    {
                        ShowMyAccount();
                    });
                }
                return aqa;
            }
        }

        static void ShowMyAccount()
        {
            ProcessStartInfo sInfo = new ProcessStartInfo();
            sInfo.FileName = akc;
            // Shell execute lets the OS open akc with its associated handler instead of requiring
            // an executable path.
            sInfo.UseShellExecute = true;

            Process.Start(sInfo);
        }

        public ICommand ChangeLicenseVisibilityCommand
        {
            get
            {
                if (aks == null)
                    aks = new CommandHandler(aqm);
                return aks;
            }
        }

        public ObservableCollection<TelegramChatLinkViewModel> ChatLinks 
        {
            get 
            {
                return this.aqb;
            }
            set 
            {
               this.aqb = value;
            }
        }

        /// <summary>
        /// Only the exact connected label turns green; any other text, including null, shows red.
        /// The colour is set before the status notification fires.
        /// </summary>
        public string ConnectionBotStatus { get { return mw; } set { mw = value; ConnectionBotStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red; OnPropertyChanged("ConnectionBotStatus"); } }

        public ICommand ConnectCommand
        {
            get
            {
                if (akt == null)
                    akt = new CommandHandler(() =>
                    {
                        UIManager.ShowMetatraderWizard();
                    });
                return akt;
            }
        }

        #endregion

    }
}
