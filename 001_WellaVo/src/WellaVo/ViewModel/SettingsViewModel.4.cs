using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Settings setters store the value, raise PropertyChanged, then call iz(). There is no
        /// equality check, so assigning the same value again still notifies and still reaches iz().
        /// The string values are kept as typed, and nothing here parses or range-checks them.
        /// </summary>
        public string GabPipsPendingOrder
        {
            get => this.ahc;
            set
            {
                this.ahc = value;
                this.OnPropertyChanged(nameof(GabPipsPendingOrder));
                this.iz();
            }
        }

        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand GenerateTelegramBotCommand => this.ahd ?? (this.ahd = new CommandHandler(this.ant));

        public string HighAfterMin
        {
            get => this.ahe;
            set
            {
                this.ahe = value;
                this.OnPropertyChanged(nameof(HighAfterMin));
                this.iz();
            }
        }

        public string HighBeforeMin
        {
            get => this.ahf;
            set
            {
                this.ahf = value;
                this.OnPropertyChanged(nameof(HighBeforeMin));
                this.iz();
            }
        }

        public string HighBeforeMinStopper
        {
            get => this.ahg;
            set
            {
                this.ahg = value;
                this.OnPropertyChanged(nameof(HighBeforeMinStopper));
                this.iz();
            }
        }

        /// <summary>
        /// This wraps the static SettingsManager.ImportSettings and, like the other command, is
        /// built once and reused.
        /// </summary>
        public ICommand ImportSettingsCommand => this.ahh ?? (this.ahh = new CommandHandler(SettingsManager.ImportSettings));

        /// <summary>
        /// This property and the licence properties below only notify the view. They never call
        /// iz().
        /// </summary>
        public bool IsBotGenerationNotBusy
        {
            get => this.ahi;
            set
            {
                this.ahi = value;
                this.OnPropertyChanged(nameof(IsBotGenerationNotBusy));
            }
        }

        public string License
        {
            get => this.aeu;
            set
            {
                this.aeu = value;
                this.OnPropertyChanged(nameof(License));
            }
        }

        public Brush LicenseStateColor
        {
            get => this.oz;
            set
            {
                this.oz = value;
                this.OnPropertyChanged(nameof(LicenseStateColor));
            }
        }

        public string LicenseStatus
        {
            get => this.pa;
            set
            {
                this.pa = value;
                this.OnPropertyChanged(nameof(LicenseStatus));
            }
        }

        public ImageSource LicenseVisibility
        {
            get => this.ahk;
            set
            {
                this.ahk = value;
                this.OnPropertyChanged(nameof(LicenseVisibility));
            }
        }

        /// <summary>
        /// These setters raise no change notification, so existing bindings do not pick up a
        /// replaced collection. Only changes made inside the current collection reach the view.
        /// </summary>
        public ObservableCollection<string> ListAccountCurrency { get => this.amm; set => this.amm = value; }
        public ObservableCollection<string> ListLanguages { get => this.amn; set => this.amn = value; }
        public ObservableCollection<string> ListPartialClosurePercentage { get => this.amo; set => this.amo = value; }
        public ObservableCollection<string> ListPriceRangeSelection { get => this.amp; set => this.amp = value; }

        public Visibility LoadingPremiumVisibility
        {
            get => this.ahl;
            set
            {
                this.ahl = value;
                this.OnPropertyChanged(nameof(LoadingPremiumVisibility));
            }
        }

        public string Localization
        {
            get => this.ahm;
            set
            {
                this.ahm = value;

                this.OnPropertyChanged(nameof(Localization));
                this.iz();

                // Reinitialisation and the restart notice happen only while the static flag afk is
                // set. Otherwise the new value is just stored, notified and passed to iz().
                if (SettingsViewModel.afk)
                {
                    LocalizationManager.Initialize();

                    // The dialog task is discarded, so the setter returns before the user closes
                    // the message, and any fault from the dialog is not observed here.
                    _ = this.ih.ShowMessageAsync(this, UIResources.lblLanguage, UIResources.msgChangesWillOnlyBeAppliedAfterAnApplicationRestart,
                        MessageDialogStyle.Affirmative, null);
                }
            }
        }

        public string LowAfterMin
        {
            get => this.ahn;
            set
            {
                this.ahn = value;
                this.OnPropertyChanged(nameof(LowAfterMin));
                this.iz();
            }
        }

        public string LowBeforeMin
        {
            get => this.aho;
            set
            {
                this.aho = value;
                this.OnPropertyChanged(nameof(LowBeforeMin));
                this.iz();
            }
        }

        public string LowBeforeMinStopper
        {
            get => this.ahp;
            set
            {
                this.ahp = value;
                this.OnPropertyChanged(nameof(LowBeforeMinStopper));
                this.iz();
            }
        }

        public ObservableCollection<string> MartingaleMultiplierList { get => this.amq; set => this.amq = value; }

        public string MaximalTradeCount
        {
            get => this.ahr;
            set
            {
                this.ahr = value;
                this.OnPropertyChanged(nameof(MaximalTradeCount));
                this.iz();
            }
        }

        public ObservableCollection<string> MaxMartingaleEntriesList { get => this.amr; set => this.amr = value; }

        public string MaxSLSize
        {
            get => this.ahs;
            set
            {
                this.ahs = value;
                this.OnPropertyChanged(nameof(MaxSLSize));
                this.iz();
            }
        }

        public bool UseTrendFilter
        {
            get => this.aht;
            set
            {
                this.aht = value;
                this.OnPropertyChanged(nameof(UseTrendFilter));
                this.iz();
            }
        }

        public string TrendFilterAdxLevel
        {
            get => this.ahu;
            set
            {
                this.ahu = value;
                this.OnPropertyChanged(nameof(TrendFilterAdxLevel));
                this.iz();
            }
        }

        /// <summary>
        /// These are plain lists without a setter. The view reads them, but later edits to their
        /// contents are not signalled.
        /// </summary>
        public List<string> TrendFilterModeItems => this.ams;
        public List<string> TrendFilterTimeframeItems => this.amt;
        public List<string> TrendFilterMacdTypeItems => this.amu;
        public List<string> TrendFilterMacdConditionItems => this.amv;
        public List<string> TrendFilterNoDataItems => this.amw;
    }
}
