/*
 * Backs the settings screen with bindable values: string and bool trading settings that are saved
 * on every write, licence and loading display state that is only shown, two commands created on
 * first use, and option lists for pickers. A write to a saved property assigns the field, notifies
 * bindings and then persists, so each edit made in the view leads to its own save call.
 * Localization adds a further step after saving, which runs only once the static isInitialized
 * flag is set. The list properties hand out their backing collections directly and raise no
 * notification when replaced.
 */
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
        /// Settings setters store the value, raise PropertyChanged, then call SaveCurrentSettings(). There is no
        /// equality check, so assigning the same value again still notifies and still reaches SaveCurrentSettings().
        /// The string values are kept as typed, and nothing here parses or range-checks them.
        /// </summary>
        public string GabPipsPendingOrder
        {
            get => this.gabPipsPendingOrder;
            set
            {
                // The field is assigned before OnPropertyChanged and SaveCurrentSettings, so bound
                // readers and the save both see the new value; moving the assignment after either
                // call would make them read the old one.
                this.gabPipsPendingOrder = value;
                this.OnPropertyChanged(nameof(GabPipsPendingOrder));
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Built on first read and cached in the field through ??, so every later read returns the
        /// same CommandHandler, which wraps InitializeTelegramBot.
        /// </summary>
        public ICommand GenerateTelegramBotCommand => this.generateTelegramBotCommand ?? (this.generateTelegramBotCommand = new CommandHandler(this.InitializeTelegramBot));

        public string HighAfterMin
        {
            get => this.highAfterMin;
            set
            {
                this.highAfterMin = value;
                this.OnPropertyChanged(nameof(HighAfterMin));
                this.SaveCurrentSettings();
            }
        }

        public string HighBeforeMin
        {
            get => this.highBeforeMin;
            set
            {
                this.highBeforeMin = value;
                this.OnPropertyChanged(nameof(HighBeforeMin));
                this.SaveCurrentSettings();
            }
        }

        public string HighBeforeMinStopper
        {
            get => this.highBeforeMinStopper;
            set
            {
                this.highBeforeMinStopper = value;
                this.OnPropertyChanged(nameof(HighBeforeMinStopper));
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Same lazy caching as the bot command, but the handler wraps the static
        /// SettingsManager.ImportSettings rather than an instance method.
        /// </summary>
        public ICommand ImportSettingsCommand => this.importSettingsCommand ?? (this.importSettingsCommand = new CommandHandler(SettingsManager.ImportSettings));

        /// <summary>
        /// This property and the licence properties below only notify the view. They never call
        /// SaveCurrentSettings().
        /// </summary>
        public bool IsBotGenerationNotBusy
        {
            get => this.isBotGenerationNotBusy;
            set
            {
                this.isBotGenerationNotBusy = value;
                this.OnPropertyChanged(nameof(IsBotGenerationNotBusy));
            }
        }

        public string License
        {
            get => this.license;
            set
            {
                this.license = value;
                this.OnPropertyChanged(nameof(License));
            }
        }

        public Brush LicenseStateColor
        {
            get => this.licenseStateColor;
            set
            {
                this.licenseStateColor = value;
                this.OnPropertyChanged(nameof(LicenseStateColor));
            }
        }

        public string LicenseStatus
        {
            get => this.licenseStatus;
            set
            {
                this.licenseStatus = value;
                this.OnPropertyChanged(nameof(LicenseStatus));
            }
        }

        /// <summary>
        /// The getter and setter use the imageSource field, and the value is an ImageSource, not a
        /// Visibility, despite the property name.
        /// </summary>
        public ImageSource LicenseVisibility
        {
            get => this.imageSource;
            set
            {
                this.imageSource = value;
                this.OnPropertyChanged(nameof(LicenseVisibility));
            }
        }

        /// <summary>
        /// These list setters only swap the reference and raise no PropertyChanged, so a view
        /// already bound to the old collection keeps showing it. Adding or removing items in the
        /// current collection is still reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> ListAccountCurrency { get => this.brokers; set => this.brokers = value; }
        public ObservableCollection<string> ListLanguages { get => this.languages; set => this.languages = value; }
        public ObservableCollection<string> ListPartialClosurePercentage { get => this.listPartialClosurePercentage; set => this.listPartialClosurePercentage = value; }
        public ObservableCollection<string> ListPriceRangeSelection { get => this.priceOptions; set => this.priceOptions = value; }

        /// <summary>
        /// Like the licence properties, this only notifies the view and is never persisted.
        /// </summary>
        public Visibility LoadingPremiumVisibility
        {
            get => this.loadingPremiumVisibility;
            set
            {
                this.loadingPremiumVisibility = value;
                this.OnPropertyChanged(nameof(LoadingPremiumVisibility));
            }
        }

        public string Localization
        {
            get => this.localization;
            set
            {
                this.localization = value;

                this.OnPropertyChanged(nameof(Localization));
                // Saving happens before the isInitialized check, so a language chosen during
                // start-up is still stored even though the notice is skipped.
                this.SaveCurrentSettings();

                // Reinitialisation and the restart notice happen only while the static flag isInitialized is
                // set. Otherwise the new value is just stored, notified and passed to iz().
                if (SettingsViewModel.isInitialized)
                {
                    // Runs before the restart notice is shown, so the manager is reinitialised
                    // even if the dialog later fails.
                    LocalizationManager.Initialize();

                    // The task is discarded, so the setter returns without waiting for the user to
                    // close the message, and any fault in that task is not observed here.
                    _ = this.dialogCoordinator.ShowMessageAsync(this, UIResources.lblLanguage, UIResources.msgChangesWillOnlyBeAppliedAfterAnApplicationRestart,
                        MessageDialogStyle.Affirmative, null);
                }
            }
        }

        public string LowAfterMin
        {
            get => this.lowAfterMin;
            set
            {
                this.lowAfterMin = value;
                this.OnPropertyChanged(nameof(LowAfterMin));
                this.SaveCurrentSettings();
            }
        }

        public string LowBeforeMin
        {
            get => this.lowBeforeMin;
            set
            {
                this.lowBeforeMin = value;
                this.OnPropertyChanged(nameof(LowBeforeMin));
                this.SaveCurrentSettings();
            }
        }

        public string LowBeforeMinStopper
        {
            get => this.lowBeforeMinStopper;
            set
            {
                this.lowBeforeMinStopper = value;
                this.OnPropertyChanged(nameof(LowBeforeMinStopper));
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Same as the other lists: replacing the collection is not announced to bindings.
        /// </summary>
        public ObservableCollection<string> MartingaleMultiplierList { get => this.martingaleMultiplierList; set => this.martingaleMultiplierList = value; }

        /// <summary>
        /// Stored as text like the other numeric-looking settings, so any later numeric use has to
        /// parse it.
        /// </summary>
        public string MaximalTradeCount
        {
            get => this.maximalTradeCount;
            set
            {
                this.maximalTradeCount = value;
                this.OnPropertyChanged(nameof(MaximalTradeCount));
                this.SaveCurrentSettings();
            }
        }

        public ObservableCollection<string> MaxMartingaleEntriesList { get => this.maxMartingaleEntriesList; set => this.maxMartingaleEntriesList = value; }

        public string MaxSLSize
        {
            get => this.maxSLSize;
            set
            {
                this.maxSLSize = value;
                this.OnPropertyChanged(nameof(MaxSLSize));
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// The only bool here that is persisted. It follows the same assign, notify, save order as
        /// the string settings.
        /// </summary>
        public bool UseTrendFilter
        {
            get => this.useTrendFilter;
            set
            {
                this.useTrendFilter = value;
                this.OnPropertyChanged(nameof(UseTrendFilter));
                this.SaveCurrentSettings();
            }
        }

        public string TrendFilterAdxLevel
        {
            get => this.trendFilterAdxLevel;
            set
            {
                this.trendFilterAdxLevel = value;
                this.OnPropertyChanged(nameof(TrendFilterAdxLevel));
                this.SaveCurrentSettings();
            }
        }

        /// <summary>
        /// These getters return the backing List instances themselves, and List raises no change
        /// events, so items added or removed after binding do not update the view.
        /// </summary>
        public List<string> TrendFilterModeItems => this.trendFilterModes;
        public List<string> TrendFilterTimeframeItems => this.trendFilterOptions;
        public List<string> TrendFilterMacdTypeItems => this.trendFilterTypes;
        public List<string> TrendFilterMacdConditionItems => this.trendFilterConditions;
        public List<string> TrendFilterNoDataItems => this.trendFilterNoDataOptions;
    }
}
