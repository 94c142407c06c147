/*
 * View-model settings for take-profit follow-ups, trailing stop, close-all, stop-at-target, unique
 * trade per pair and trade-risk mode are exposed here, plus licence, premium-list and Telegram
 * helpers. Every boolean option stores its field, calls SaveCurrentSettings and raises
 * PropertyChanged, though the order of those two calls varies between setters. The four risk-mode
 * flags also record the selected mode in mainTradeRisk. Visibility and message properties only
 * notify and are not saved. Dispose detaches the manager and settings event handlers.
 */
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenAPI.Net;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.ViewModel.ItemViewModel;
using System.Net.Http;
using Telegram.Bot.Types;
using System.Windows.Media.Imaging;
using WellaVo.Windows;
using WellaVo.Utils;
using System.ComponentModel;

using WellaVo.Model.Interface;
using Bot.Resources;
using RestClientBotty;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Saved before notifying, so handlers of PropertyChanged see the value already passed to
        /// SaveCurrentSettings.
        /// </summary>
        public bool SmartTpMultipleWhenTp1Hit
        {
            get
            {
                return smartTpMultipleWhenTp1Hit;
            }
            set
            {
                smartTpMultipleWhenTp1Hit = value;
                SaveCurrentSettings();
                OnPropertyChanged("SmartTpMultipleWhenTp1Hit");
            }
        }

        /// <summary>
        /// Here the order is reversed: PropertyChanged fires first, then the value is saved.
        /// </summary>
        public bool SmartTpMultipleWhenTp2Hit
        {
            get
            {
                return smartTpMultipleWhenTp2Hit;
            }
            set
            {
                smartTpMultipleWhenTp2Hit = value;
                OnPropertyChanged("SmartTpMultipleWhenTp2Hit");
                SaveCurrentSettings();
            }
        }

        public bool SmartTpUniqueWhenTp1Hit
        {
            get
            {
                return smartTpUniqueWhenTp1Hit;
            }
            set
            {
                smartTpUniqueWhenTp1Hit = value;
                SaveCurrentSettings();
                OnPropertyChanged("SmartTpUniqueWhenTp1Hit");
            }
        }

        public bool SmartTpUniqueWhenTp2Hit
        {
            get
            {
                return smartTpUniqueWhenTp2Hit;
            }
            set
            {
                smartTpUniqueWhenTp2Hit = value;
                OnPropertyChanged("SmartTpUniqueWhenTp2Hit");
                SaveCurrentSettings();
            }
        }

        public bool UseSmartTrailingStop
        {
            get
            {
                return useSmartTrailingStop;
            }
            set
            {
                useSmartTrailingStop = value;
                SaveCurrentSettings();
                OnPropertyChanged("UseSmartTrailingStop");
            }
        }

        public bool UseSmartCloseAll
        {
            get
            {
                return useSmartCloseAll;
            }
            set
            {
                useSmartCloseAll = value;
                SaveCurrentSettings();
                OnPropertyChanged("UseSmartCloseAll");
            }
        }

        public bool UseStopTradingWithTarget
        {
            get
            {
                return useStopTradingWithTarget;
            }
            set
            {
                useStopTradingWithTarget = value;
                SaveCurrentSettings();
                OnPropertyChanged("UseStopTradingWithTarget");
            }
        }

        public bool UseTradeRiskChannel
        {
            get
            {
                return useTradeRiskChannel;
            }
            set
            {
                useTradeRiskChannel = value;
                // Selecting a risk mode records it in mainTradeRisk; clearing it leaves mainTradeRisk unchanged, so
                // the last mode selected stays in force.
                if (value)
                {
                    mainTradeRisk = MainTradeRisk.EachChannel;
                }
                OnPropertyChanged("UseTradeRiskChannel");
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// Only raises PropertyChanged; nothing here persists it, unlike the trade options above.
        /// </summary>
        public Visibility IsNotPassionTrading
        {
            get
            {
                return isNotPassionTrading;
            }
            set
            {
                isNotPassionTrading = value;
                OnPropertyChanged("IsNotPassionTrading");
            }
        }

        /// <summary>
        /// Setting this true does not clear the other three risk flags; only mainTradeRisk follows
        /// whichever flag was last set true.
        /// </summary>
        public bool UseTradeRiskLots
        {
            get
            {
                return useTradeRiskLots;
            }
            set
            {
                useTradeRiskLots = value;
                // For example, setting Percentage true and then Lots true leaves both flags true
                // but mainTradeRisk at Lots.
                if (value)
                {
                    mainTradeRisk = MainTradeRisk.Lots;
                }
                // Notification runs before the save in all four risk-mode setters, so
                // mainTradeRisk is already updated when handlers run.
                OnPropertyChanged("UseTradeRiskLots");
                SaveCurrentSettings();
            }
        }

        public bool UseTradeRiskPercentage
        {
            get
            {
                return useTradeRiskPercentage;
            }
            set
            {
                useTradeRiskPercentage = value;
                if (value)
                {
                    mainTradeRisk = MainTradeRisk.Percentage;
                }
                OnPropertyChanged("UseTradeRiskPercentage");
                SaveCurrentSettings();
            }
        }

        public bool UseTradeRiskTP
        {
            get
            {
                return useTradeRiskTP;
            }
            set
            {
                useTradeRiskTP = value;
                if (value)
                {
                    mainTradeRisk = MainTradeRisk.EachTP;
                }
                OnPropertyChanged("UseTradeRiskTP");
                SaveCurrentSettings();
            }
        }

        public bool UseUniqueTradePerPair
        {
            get
            {
                return useUniqueTradePerPair;
            }
            set
            {
                useUniqueTradePerPair = value;
                SaveCurrentSettings();
                OnPropertyChanged("UseUniqueTradePerPair");
            }
        }

        public bool UseWhenTpIsHit
        {
            get
            {
                return useWhenTpIsHit;
            }
            set
            {
                useWhenTpIsHit = value;
                OnPropertyChanged("UseWhenTpIsHit");
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// A display-only value: it is notified for binding but never saved.
        /// </summary>
        public string WarningTpMessage
        {
            get
            {
                return warningTpMessage;
            }
            set
            {
                warningTpMessage = value;
                OnPropertyChanged("WarningTpMessage");
            }
        }

        public Visibility WarningTpVisibility
        {
            get
            {
                return warningTpVisibility;
            }
            set
            {
                warningTpVisibility = value;
                OnPropertyChanged("WarningTpVisibility");
            }
        }

        /// <summary>
        /// Replacing the collection raises no PropertyChanged, so bound views keep the old
        /// instance; only changes inside the ObservableCollection reach them.
        /// </summary>
        public ObservableCollection<WeekDayItemViewModel> WeekOfDayViewModel
        {
            get
            {
                return weekDays;
            }
            set
            {
                weekDays = value;
            }
        }

        public void LoadPremium()
        {
            // The licence box is set once per window (each LoadLicense call toggles its mask); the
            // connection handlers are the constructor's. The list below reloads on each call.
            if (!staticFlag)
            {
                staticFlag = true;
                LoadLicense();
            }
            ChatLinks.Clear();
            // Shown before the background update starts; the method returns at once without
            // waiting for it.
            LoadingPremiumVisibility = Visibility.Visible;
            // The Func<Task> overload of Task.Run unwraps the async work, running
            // UpdateInformationAboutMaterClass on the thread pool.
            Task.Run(new Func<Task>(UpdateInformationAboutMaterClass));
        }

        /// <summary>
        /// Removing with new delegates works because delegate equality compares target and method,
        /// so these detach the handlers added in the constructor.
        /// </summary>
        public void Dispose()
        {
            // Through the alias this is the MetatraderApi class's event, not the WellaVo.Managers
            // one used in LoadCTraderAccount.
            MetaTraderManager.ConnectionStateChanged -= new Action<MetatraderConnectionState>(ChargeBySelectedMetatraderConnectionStatus);
            TelegramClientManager.OnConnectionChanged -= new Action<bool>(SetTelegramConnectionUI);
            TelegramBotManager.OnConnectionChanged -= new Action<bool>(SetBotConnectionUI);
            WellaVo.Managers.LicenseManager.OnRegistrationChanged -= OnLicenseInfo;
            Settings.SettingsManager.OnNewSettingsLoaded -= ReloadSettings;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }
            // Setters here pass explicit names, so CallerMemberName only applies when a caller
            // omits the argument.
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SetDialogCoordinator(IDialogCoordinator dialogCoordinators)
        {
            // Stored for dialogs shown later; nothing in this file checks it for null.
            dialogCoordinator = dialogCoordinators;
        }

        private static void LoadCTraderAccount()
        {
            // Fire-and-forget: ConnectMetatraderIfReady runs on the thread pool and the caller
            // does not wait for it.
            Task.Run(() => Managers.MetaTraderManager.ConnectMetatraderIfReady());
        }

        private void LoadLicense()
        {
            string license;
            // With no stored licence, both License and the mask flag stay unchanged.
            if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out license))
            {
                return;
            }
            if (!isLicenseMasked)
            {
                // Requires at least 21 characters, since Substring throws otherwise; a
                // 30-character key shows its first 21 followed by 16 asterisks, hiding its real
                // length.
                License = string.Concat(license.Substring(0, 21), "****************");
                LicenseVisibility = new BitmapImage(new Uri("pack://application:,,,/WellaVo;component/Images/Eye-05-512.png"));
            }
            else
            {
                License = license;
                LicenseVisibility = new BitmapImage(new Uri("pack://application:,,,/WellaVo;component/Images/Eye-06-512.png"));
            }
            // Flipping after each successful load makes repeated calls alternate between the
            // partial and full key and their two icons.
            isLicenseMasked = !isLicenseMasked;
        }

        private void UpdateConnectionBotStatus()
        {
            // The status is read right after this call returns, so the label reflects the state
            // after the connection attempt.
            TelegramBotManager.ConnectTelegramBotClient();
            if (TelegramBotManager.IsConnected)
            {
                ConnectionBotStatus = UIResources.lblConnected;
                return;
            }
            ConnectionBotStatus = UIResources.lblDisconnected;
        }

        private void ShowTelegramConnectionWindow()
        {
            // ShowDialog is modal and blocks this method until the window closes.
            new TelegramConnectionWindows().ShowDialog();
        }

        private void OnTelegramDisconnected()
        {
            // The UI is marked disconnected first; the logout below runs in the background and may
            // finish after this method returns.
            ConnectionTelegramStatus = UIResources.lblDisconnected;
            TelegramConnectedVisibility = Visibility.Hidden;
            Task.Run(new Func<Task>(TelegramClientManager.LogoutAsync));
        }
    }
}
