using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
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
using WellaVo.Model.CTrader;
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
        /// Each smart take-profit, trailing-stop and close-all toggle calls UpdateDanger so the
        /// warning reflects the new combination of options.
        /// </summary>
        public bool SmartTpMultipleWhenTp1Hit
        {
            get
            {
                return alq;
            }
            set
            {
                alq = value;
                UpdateDanger();
                OnPropertyChanged("SmartTpMultipleWhenTp1Hit");
            }
        }

        public bool SmartTpMultipleWhenTp2Hit
        {
            get
            {
                return alr;
            }
            set
            {
                alr = value;
                OnPropertyChanged("SmartTpMultipleWhenTp2Hit");
                UpdateDanger();
            }
        }

        public bool SmartTpUniqueWhenTp1Hit
        {
            get
            {
                return als;
            }
            set
            {
                als = value;
                UpdateDanger();
                OnPropertyChanged("SmartTpUniqueWhenTp1Hit");
            }
        }

        public bool SmartTpUniqueWhenTp2Hit
        {
            get
            {
                return alt;
            }
            set
            {
                alt = value;
                OnPropertyChanged("SmartTpUniqueWhenTp2Hit");
                UpdateDanger();
            }
        }

        public bool UseSmartTrailingStop
        {
            get
            {
                return alu;
            }
            set
            {
                alu = value;
                UpdateDanger();
                OnPropertyChanged("UseSmartTrailingStop");
            }
        }

        public bool UseSmartCloseAll
        {
            get
            {
                return alv;
            }
            set
            {
                alv = value;
                UpdateDanger();
                OnPropertyChanged("UseSmartCloseAll");
            }
        }

        public bool UseStopTradingWithTarget
        {
            get
            {
                return alw;
            }
            set
            {
                alw = value;
                UpdateDanger();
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
                // Selecting a risk mode records it in ahq; clearing it leaves ahq unchanged, so
                // the last mode selected stays in force.
                if (value)
                {
                    ahq = MainTradeRisk.Balance_Percentage;
                }
                OnPropertyChanged("UseTradeRiskChannel");
                UpdateDanger();
            }
        }

        public Visibility IsNotPassionTrading
        {
            get
            {
                return om;
            }
            set
            {
                om = value;
                OnPropertyChanged("IsNotPassionTrading");
            }
        }

        public bool UseTradeRiskLots
        {
            get
            {
                return useTradeRiskLots;
            }
            set
            {
                useTradeRiskLots = value;
                if (value)
                {
                    ahq = MainTradeRisk.Lots;
                }
                OnPropertyChanged("UseTradeRiskLots");
                UpdateDanger();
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
                    ahq = MainTradeRisk.DynamicLots;
                }
                OnPropertyChanged("UseTradeRiskDynamicLots");
                UpdateDanger();
            }
        }

        public bool UseTradeRiskTP
        {
            get
            {
                return alx;
            }
            set
            {
                alx = value;
                if (value)
                {
                    ahq = MainTradeRisk.StrictTP;
                }
                OnPropertyChanged("UseTradeRiskTP");
                UpdateDanger();
            }
        }

        public bool UseUniqueTradePerPair
        {
            get
            {
                return aly;
            }
            set
            {
                aly = value;
                UpdateDanger();
                OnPropertyChanged("UseUniqueTradePerPair");
            }
        }

        public bool UseWhenTpIsHit
        {
            get
            {
                return alz;
            }
            set
            {
                alz = value;
                OnPropertyChanged("UseWhenTpIsHit");
                UpdateDanger();
            }
        }

        public string WarningTpMessage
        {
            get
            {
                return ama;
            }
            set
            {
                ama = value;
                OnPropertyChanged("WarningTpMessage");
            }
        }

        public Visibility WarningTpVisibility
        {
            get
            {
                return amb;
            }
            set
            {
                amb = value;
                OnPropertyChanged("WarningTpVisibility");
            }
        }

        public ObservableCollection<WeekDayItemViewModel> WeekOfDayViewModel
        {
            get
            {
                return anl;
            }
            set
            {
                anl = value;
            }
        }

        public void LoadPremium()
        {
            // Runs only once, so the three connection handlers are never subscribed twice.
            if (afl)
            {
                return;
            }
            afl = true;
            MetaTraderManager.ConnectionStateChanged += OnMetaConnectionStateChanged;
            TelegramClientManager.OnConnectionChanged += OnConnectionChanged;
            TelegramBotManager.OnConnectionChanged += OnConnectionBotChanged;
            LoadLicense();
            // Cleared before the background load starts.
            ChatLinks.Clear();
            // Shown before the snapshot task starts so the loading indicator is already visible
            // while it runs.
            LoadingPremiumVisibility = Visibility.Visible;
            // Not awaited; the snapshot loads on the thread pool while the screen stays
            // responsive.
            Task.Run(new Func<Task>(LoadTrendSnapshot));
            // All seven days start enabled, Monday first.
            WeekOfDayViewModel = new ObservableCollection<WeekDayItemViewModel>(new WeekDayItemViewModel[]
            {
                new WeekDayItemViewModel(DayOfWeek.Monday, "MO", true),
                new WeekDayItemViewModel(DayOfWeek.Tuesday, "TU", true),
                new WeekDayItemViewModel(DayOfWeek.Wednesday, "WE", true),
                new WeekDayItemViewModel(DayOfWeek.Thursday, "TH", true),
                new WeekDayItemViewModel(DayOfWeek.Friday, "FR", true),
                new WeekDayItemViewModel(DayOfWeek.Saturday, "SA", true),
                new WeekDayItemViewModel(DayOfWeek.Sunday, "SU", true)
            });
        }

        /// <summary>
        /// Removing with new delegates works because delegate equality compares target and method,
        /// so these detach the handlers added in LoadPremium.
        /// </summary>
        public void Dispose()
        {
            MetaTraderManager.ConnectionStateChanged -= new Action<MetatraderConnectionState>(OnMetaConnectionStateChanged);
            TelegramClientManager.OnConnectionChanged -= new Action<bool>(OnConnectionChanged);
            TelegramBotManager.OnConnectionChanged -= new Action<bool>(OnConnectionBotChanged);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null invocation.
            PropertyChangedEventHandler handler = ip;
            if (handler == null)
            {
                return;
            }
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SetDialogCoordinator(IDialogCoordinator dialogCoordinators)
        {
            ih = dialogCoordinators;
        }

        private static void LoadCTraderAccount()
        {
            // Runs on the thread pool and is not awaited, so connection errors do not reach the
            // caller.
            Task.Run(() => CTraderManager.InitializeConnectionAsync());
        }

        private void LoadLicense()
        {
            string license;
            // With no stored licence, nothing changes, including the masked or visible toggle.
            if (!CredentialManager.TryGetPassword(Const.LICENSE_ID, out license))
            {
                return;
            }
            // Each call flips between the masked and the full key; the first call shows the masked
            // form.
            if (!ahj)
            {
                // Shows the first 21 characters followed by a fixed mask.
                License = string.Concat(license.Substring(0, 21), "****************");
                LicenseVisibility = new BitmapImage(new Uri("pack://application:,,,/GarmenexBotty;component/Images/Eye-05-512.png"));
            }
            else
            {
                License = license;
                LicenseVisibility = new BitmapImage(new Uri("pack://application:,,,/GarmenexBotty;component/Images/Eye-06-512.png"));
            }
            ahj = !ahj;
        }

        private void UpdateConnectionBotStatus()
        {
            // Connects first, so the status shown is the state right after this call returns.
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
            // ShowDialog blocks until the connection window closes.
            new TelegramConnectionWindows().ShowDialog();
        }

        private void DisconnectMetatrader()
        {
            // Set on the calling thread before the background disconnect starts, so the UI sees
            // the disconnecting state immediately.
            MetatraderDisconnecting = true;
            Task.Run(delegate ()
            {
                // The task returned by DisconnectAsync is not awaited here.
                MetaTraderManager.DisconnectAsync();
            });
        }

        private void OnTelegramDisconnected()
        {
            // The UI is marked disconnected first; logout then runs in the background without
            // being awaited.
            ConnectionTelegramStatus = UIResources.lblDisconnected;
            TelegramConnectedVisibility = Visibility.Hidden;
            Task.Run(new Func<Task>(TelegramClientManager.LogoutAsync));
        }
    }
}
