using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Class;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Utils;
using WellaVo.Utils.Command;
using WellaVo.ViewModel.ItemViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using MtApi;
using Newtonsoft.Json;
using RestClientBotty;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using TelegramWrapperV3;
using TelegramWrapperV3.Utils;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Properties

        public bool UseTradeRiskLots
        {
            get => useTradeRiskLots;
            set
            {
                // Setting false only clears this flag; the risk mode changes only when an option
                // is switched on, so the last option turned on decides it.
                bool isOnItself = value == false;
                useTradeRiskLots = value;
                if(!isOnItself)
                    amb = MainTradeRisk.Pips;
                // Notifies under a fixed name rather than this property, so only bindings on that
                // name refresh.
                OnPropertyChanged("lastTpSell");
                UpdatesSettings();
            }
        }

        public bool UseTradeRiskPercentage
        {
            get => useTradeRiskPercentage;
            set
            {
                bool isOnItself = value == false;
                useTradeRiskPercentage = value;
                if (!isOnItself)
                    amb = MainTradeRisk.Percent;
                OnPropertyChanged("lastTpSell");
                UpdatesSettings();
            }
        }
        public bool UseTradeRiskTP
        {
            get => apv;
            set
            {
                // Unlike the other two risk setters, the field is assigned before the check; the
                // result is the same.
                apv = value;
                bool isOnItself = value == false;
                if (!isOnItself)
                {
                    amb = MainTradeRisk.TP;
                }
                OnPropertyChanged("lastTpSell");
                UpdatesSettings();
            }
        }

        public bool UseUniqueTradePerPair
        {
            get => apw;
            set
            {
                apw = value;
                OnPropertyChanged("_useUniqueTradePerPair");
                UpdatesSettings();
            }
        }

        public bool UseWhenTpIsHit
        {
            get => apx;
            set
            {
                apx = value;
                OnPropertyChanged("_useWhenTpIsHit");
                UpdatesSettings();
            }
        }
        public string WarningTpMessage
        {
            get => apy;
            set
            {
                apy = value;
                OnPropertyChanged(nameof(WarningTpMessage));

            }
        }
        public Visibility WarningTpVisibility
        {
            get => apz;
            set
            {
                apz = value;
                OnPropertyChanged(nameof(WarningTpVisibility));
            }
        }

        public ObservableCollection<WeekDayItemViewModel> WeekOfDayViewModel
        {
            get => aqk;
            set => aqk = value;
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            // Unsubscribes from the static manager events, which would otherwise keep this view
            // model alive and keep calling it.
            MetaTraderManager.ConnectionStateChanged -= MetaTraderManager_ConnectionStateChanged;
            TelegramBotManager.OnConnectionChanged -= TelegramBotManager_OnConnectionChanged;
            TelegramClientManager.OnConnectionChanged -= TelegramClientManager_OnConnectionChanged;
        }

        public void LoadPremium()
        {
            // Guards against starting a second load while one is already flagged as running; the
            // flag is set before the list is cleared.
            if (akb) return;

            akb = true;
            ChatLinks.Clear();

            LoadingPremiumVisibility = Visibility.Visible;

            // The chat links load on a worker thread so the settings screen stays responsive while
            // the loading indicator shows.
            Task.Run(LoadSignalValidateChat);
        }


        public void SetDialogCoordinator(IDialogCoordinator dialogCoordinators)
        {
            hd = dialogCoordinators;
        }
        #endregion
        #region Private methods

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Nothing is raised when no handler is attached.
            if (hl == null) return;
            hl(this, new PropertyChangedEventArgs(propertyName));
        }


        #region Member/Check

        /// <summary>
        /// Runs the membership toggle off the calling thread; the caller neither waits for it nor
        /// sees its errors.
        /// </summary>
        private static void EnableOrDisableMembershipPossibility()
        {
            Task.Run(() =>
            {
                SendSignalsCommand sendSignalsCommand = new SendSignalsCommand();
                sendSignalsCommand.ToogleMembershipActivity();
            });
        }

        /// <summary>
        /// To show or mask the stored license
        /// </summary>
        private void LoadLicense()
        {
            // When no key is stored, the text, icon and toggle state all stay as they were.
            if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out string tmpLicense))
                return;

            if (alu)
            {
                License = tmpLicense;
                LicenseVisibility = new BitmapImage(new Uri("/Resources/Image/suppression_clef_10.png", UriKind.Relative));
            }
            else
            {
                // Shows only the first 32 characters followed by a mask, so a stored key shorter
                // than 32 characters makes Substring throw.
                License =$"{tmpLicense.Substring(0 ,32)}••••";
                LicenseVisibility = new BitmapImage(new Uri("/Resources/Image/clef_10.png",UriKind.Relative));
            }
            // Each call flips the mode, so the next call shows the other form: full key with the
            // remove icon, or masked key with the key icon.
            alu = !alu;
        }

        #endregion

        #region Bot
        private void ConnectionBotMethods()
        {
            // The status is read right after the connect call returns, so it shows the state at
            // that moment.
            TelegramBotManager.ConnectTelegramBotClient();

            ConnectionBotStatus = TelegramBotManager.IsConnected ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected;
         
        }

        #endregion

        /// <summary>
        /// To connec the client on the telegram client account
        /// </summary>
        private void TelegramClientAccountConnect()
        {
            //Launch the windows
            var telegramClietnConnectionWindows = new Windows.TelegramConnectionWindows();
            // Blocks until the login window closes, so the bot connection starts only after the
            // user has finished with it.
            telegramClietnConnectionWindows.ShowDialog();


            Task.Run(ConnectBotMethodAsync);
        }
        #endregion




    }
}
