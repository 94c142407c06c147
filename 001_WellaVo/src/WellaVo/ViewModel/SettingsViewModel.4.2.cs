using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the endCustomTime2
        /// </summary>
        public DateTime EndCustomTime2
        {
            get
            {
                return this.endCustomTime2;
            }

            set
            {
                this.endCustomTime2 = value;
                this.OnPropertyChanged("EndCustomTime2");
            }
        }

        /// <summary>
        /// Gets the export settings command.
        /// </summary>
        /// <value>The export settings command.</value>
        public ICommand ExportSettingsCommand
        {
            get
            {
                return this.exportSettingsCommand ?? (this.exportSettingsCommand = new CommandHandler(
                           SettingsManager.ExportSettings));
            }
        }

        /// <summary>
        /// Gets the forward chats command.
        /// </summary>
        /// <value>The forward chats command.</value>
        public ICommand ForwardChatsCommand
        {
            get
            {
                return this.forwardChatsCommand ?? (this.forwardChatsCommand = new CommandHandler(UIManager.ShowForwardChatModal));
            }
        }

        /// <summary>
        /// Gets or sets the gabPipsPendingOrder
        /// </summary>
        public string GabPipsPendingOrder
        {
            get
            {
                return this.gabPipsPendingOrder;
            }

            set
            {
                this.gabPipsPendingOrder = value;
                this.OnPropertyChanged("GabPipsPendingOrder");
                this.Save();
            }
        }

        /// <summary>
        /// Gets the generate telegram bot command.
        /// </summary>
        /// <value>The generate telegram bot command.</value>
        public ICommand GenerateTelegramBotCommand
        {
            get
            {
                return this.generateTelegramBotCommand ?? (this.generateTelegramBotCommand = new CommandHandler(this.GenerateTelegramBot));
            }
        }

        /// <summary>
        /// Gets or sets the highAfterMin
        /// </summary>
        public string HighAfterMin
        {
            get
            {
                return this.highAfterMin;
            }

            set
            {
                this.highAfterMin = value;
                this.OnPropertyChanged("HighAfterMin");
                this.Save();
            }
        }

        /// <summary>
        /// Gets or sets the highBeforeMin
        /// </summary>
        public string HighBeforeMin
        {
            get
            {
                return this.highBeforeMin;
            }

            set
            {
                this.highBeforeMin = value;
                this.OnPropertyChanged("HighBeforeMin");
                this.Save();
            }
        }

        /// <summary>
        /// Gets or sets the highBeforeMinStopper
        /// </summary>
        public string HighBeforeMinStopper
        {
            get
            {
                return this.highBeforeMinStopper;
            }

            set
            {
                this.highBeforeMinStopper = value;
                this.OnPropertyChanged("HighBeforeMinStopper");
                this.Save();
            }
        }

        /// <summary>
        /// Gets the import settings command.
        /// </summary>
        /// <value>The import settings command.</value>
        public ICommand ImportSettingsCommand
        {
            get
            {
                return this.importSettingsCommand ?? (this.importSettingsCommand = new CommandHandler(
                           SettingsManager.ImportSettings));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a bot generation not busy.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a bot generation not busy; otherwise, <c>false</c>.
        /// </value>
        public bool IsBotGenerationNotBusy
        {
            get
            {
                return this.isBotGenerationNotBusy;
            }

            set
            {
                this.isBotGenerationNotBusy = value;
                this.OnPropertyChanged("IsBotGenerationNotBusy");
            }
        }

        /// <summary>
        /// Gets or sets the License.
        /// </summary>
        /// <value>The License.</value>
        public string License
        {
            get
            {
                return this.license;
            }

            set
            {
                this.license = value;
                this.OnPropertyChanged("License");
            }
        }

        /// <summary>
        /// The license state color
        /// </summary>
        public Brush LicenseStateColor
        {
            get
            {
                return this.licenseStateColor;
            }

            set
            {
                this.licenseStateColor = value;
                this.OnPropertyChanged("LicenseStateColor");
            }
        }

        /// <summary>
        /// The license status
        /// </summary>
        public string LicenseStatus
        {
            get
            {
                return this.licenseStatus;
            }

            set
            {
                this.licenseStatus = value;
                this.OnPropertyChanged("LicenseStatus");
            }
        }

        /// <summary>
        /// The license visibility
        /// </summary>
        public ImageSource LicenseVisibility
        {
            get
            {
                return this.licenseVisibility;
            }

            set
            {
                this.licenseVisibility = value;
                this.OnPropertyChanged("LicenseVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the list account currency.
        /// </summary>
        /// <value>The list account currency.</value>
        public ObservableCollection<string> ListAccountCurrency { get; set; }

        /// <summary>
        /// The list languages
        /// </summary>
        public ObservableCollection<string> ListLanguages { get; set; }

        /// <summary>
        /// The list partial closure percentage
        /// </summary>
        public ObservableCollection<string> ListPartialClosurePercentage { get; set; }

        /// <summary>
        /// The loading premium visibility
        /// </summary>
        public Visibility LoadingPremiumVisibility
        {
            get
            {
                return this.loadingPremiumVisibility;
            }

            set
            {
                this.loadingPremiumVisibility = value;
                this.OnPropertyChanged("LoadingPremiumVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the localization.
        /// </summary>
        /// <value>The localization.</value>
        /// <autogeneratedoc />
        public string Localization
        {
            get
            {
                return this.localization;
            }

            set
            {
                this.localization = value;
                this.OnPropertyChanged("Localization");
                this.Save();

                if (!needRestart)
                {
                    return;
                }

                LocalizationManager.Initialize();
                this.dialogCoordinator.ShowMessageAsync(
                    this,
                    UIResources.lblLanguage,
                    UIResources.msgChangesWillOnlyBeAppliedAfterAnApplicationRestart);
            }
        }
        #endregion Public Properties
    }
}
