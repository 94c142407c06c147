using WellaVo.Base;
using WellaVo.Command;
using WellaVo.Logging;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using MetatraderApi;
using MetatraderApi.Model;
using MetatraderApi.Requests;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel.Views
{
    public class MetatraderWizardViewModel : INotifyPropertyChanged
    {
        #region Fields

        private Visibility _brokerChoiceVisibility;
        private string _brokerNameSelected;
        private Visibility _brokerSearchVisibility;
        private Visibility _companyListVisibility;
        private BrokerCompanyWrap _companySelected;
        private bool _connectEnabled;
        private ICommand _connectMetatrader;
        private string _login;
        private string _metatraderSelected;
        private string _password;
        private string _port;
        private ICommand _searchCommand;
        private ICommand _connectMetatraderLegacyCommand;
        private Visibility _searchLoadingVisibility;
        private string _searchText;
        private BrokerServerWrap _serverSelected;
        private Brush _statusColor;
        private string _statusMessage;
        private readonly bool _fromMT4;
        private Visibility _statusMessageVisibility;
        private Visibility _legacyButtonVisibility;
        private Visibility _connectionLoadVisibility;
        private Visibility _userInfoVisibility;
        public bool searchEnabled;

        #endregion Fields

        #region Propiedades

        public event Action<bool> TaskIsRunning;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action OnClose;

        public Visibility BrokerChoiceVisibility
        {
            get
            {
                return _brokerChoiceVisibility;
            }
            set
            {
                _brokerChoiceVisibility = value;
                OnPropertyChanged();
            }
        }

        public string BrokerNameSelected
        {
            get
            {
                return _brokerNameSelected;
            }
        }

        public Visibility BrokerSearchVisibility
        {
            get
            {
                return _brokerSearchVisibility;
            }
            set
            {
                _brokerSearchVisibility = value;
                OnPropertyChanged();
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<BrokerCompanyWrap> CompanyList { get; set; } = new System.Collections.ObjectModel.ObservableCollection<BrokerCompanyWrap>();

        public Visibility CompanyListVisibility
        {
            get
            {
                return _companyListVisibility;
            }
            set
            {
                _companyListVisibility = value;
                OnPropertyChanged();
            }
        }

        public bool SearchEnabled
        {
            get
            {
                return searchEnabled;
            }
            set
            {
                searchEnabled = value;
                OnPropertyChanged();
            }
        }
        public BrokerCompanyWrap CompanySelected
        {
            get
            {
                return _companySelected;
            }
            set
            {
                _companySelected = value;

                OnPropertyChanged();

                ServerList.Clear();

                if (value == null)
                {
                    ServerSelected = null;
                    return;
                }

                BrokerServerWrap[] servers = value.BrokerServer;

                for (int i = 0; i < servers.Length; i++)
                {
                    BrokerServerWrap server = servers[i];
                    ServerList.Add(server);
                }

                ServerSelected = ServerList.FirstOrDefault();
            }
        }

        public bool ConnectEnabled
        {
            get
            {
                return _connectEnabled;
            }
            set
            {
                _connectEnabled = value;

                OnPropertyChanged();
            }
        }

        public ICommand ConnectMetatrader
        {
            get
            {
                return _connectMetatrader ?? (_connectMetatrader = new CommandHandler(ConnectToMetatrader));
            }
        }

        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                _login = value;

                OnPropertyChanged();
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> MetatraderBroker { get; set; } = new System.Collections.ObjectModel.ObservableCollection<string>();

        public System.Collections.ObjectModel.ObservableCollection<string> MetatraderChoice { get; set; } = new System.Collections.ObjectModel.ObservableCollection<string>()
        {
            string.Empty,
            Bot.Resources.UIResources.lblMT4Platform,
            Bot.Resources.UIResources.lblMT5Platform
        };

        public string MetatraderSelected
        {
            get
            {
                return _metatraderSelected;
            }
            set
            {
                _metatraderSelected = value;

                OnPropertyChanged();
                LoadBrokers();
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;

                OnPropertyChanged();
            }
        }

        public string Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;

                OnPropertyChanged();
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new CommandHandler(() => SearchUserBroker()));
            }
        }

        public ICommand ConnectMetatraderLegacyCommand
        {
            get
            {
                return _connectMetatraderLegacyCommand ?? (_connectMetatraderLegacyCommand = new CommandHandler(UIManager.ShowMetatraderLegacyLogin));
            }
        }            

        public Visibility SearchLoadingVisibility
        {
            get
            {
                return _searchLoadingVisibility;
            }
            set
            {
                _searchLoadingVisibility = value;
                OnPropertyChanged();
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;

                OnPropertyChanged();
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<BrokerServerWrap> ServerList { get; set; } = new System.Collections.ObjectModel.ObservableCollection<BrokerServerWrap>();

        public BrokerServerWrap ServerSelected
        {
            get
            {
                return _serverSelected;
            }
            set
            {
                _serverSelected = value;

                OnPropertyChanged();
                UserInfoVisibility = value == null ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public Brush StatusColor
        {
            get
            {
                return _statusColor;
            }
            set
            {
                _statusColor = value;

                OnPropertyChanged();
            }
        }

        public string StatusMessage
        {
            get
            {
                return _statusMessage;
            }
            set
            {
                _statusMessage = value;

                OnPropertyChanged();
            }
        }

        public Visibility StatusMessageVisibility
        {
            get
            {
                return _statusMessageVisibility;
            }
            set
            {
                _statusMessageVisibility = value;

                OnPropertyChanged();
            }
        }

        public Visibility LegacyButtonVisibility
        {
            get
            {
                return _legacyButtonVisibility;
            }
            set
            {
                _legacyButtonVisibility = value;

                OnPropertyChanged();
            }
        }

        public Visibility ConnectionLoadVisibility
        {
            get
            {
                return _connectionLoadVisibility;
            }
            set
            {
                _connectionLoadVisibility = value;

                OnPropertyChanged();
            }
        }

        public Visibility UserInfoVisibility
        {
            get
            {
                return _userInfoVisibility;
            }
            set
            {
                _userInfoVisibility = value;

                OnPropertyChanged();
            }
        }

        #endregion Propiedades

        #region Metodos

        public MetatraderWizardViewModel()
        {
            MetatraderSelected = string.Empty;
            SearchEnabled = true;
            BrokerChoiceVisibility = Visibility.Hidden;
            BrokerSearchVisibility = Visibility.Hidden;
            CompanyListVisibility = Visibility.Hidden;
            SearchLoadingVisibility = Visibility.Hidden;
            UserInfoVisibility = Visibility.Hidden;
            StatusMessageVisibility = Visibility.Hidden;
            LegacyButtonVisibility = Visibility.Hidden;
            ConnectionLoadVisibility = Visibility.Hidden;
            Port = "DEFAULT_PORT";
            ConnectEnabled = true;

            _fromMT4 = true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void LoadBrokers()
        {
            if (!_fromMT4)
                return;

            SettingsManager.Options.MetaTraderChoice = MetatraderSelected == Bot.Resources.UIResources.lblMT4Platform ? Metatrader.MT4 : Metatrader.MT5;

            MetatraderBroker.Clear();

            MetatraderApi.MetaTraderManager.Initialize(SettingsManager.Options.MetaTraderChoice == Metatrader.MT4, false);

            if (MetatraderSelected == string.Empty)
            {
                return;
            }

            List<(string, string)> brokerList = new List<(string, string)>();
            brokerList.AddRange(MetatraderSelected == Bot.Resources.UIResources.lblMT4Platform ? Const.BrokerListMT4.Values : Const.BrokerListMT5.Values);

            foreach ((string, string) broker in brokerList)
            {
                MetatraderBroker.Add(broker.Item1);
            }

            _brokerNameSelected = MetatraderBroker.FirstOrDefault(a => a.Contains(Bot.Resources.UIResources.lblOther));

            BrokerChoiceVisibility = Visibility.Visible;
        }

        private void SearchUserBroker(string brokerKey = null)
        {
            StatusMessageVisibility = Visibility.Hidden;
            SearchLoadingVisibility = Visibility.Visible;

            string brokerName = BrokerNameSelected ?? Const.BROKER_NAME_OTHER;

            Task.Run(() =>
            {
                BrokerCompanyWrap[] companies = MetatraderApi.MetaTraderManager.GetBrokerCompany(brokerKey ?? brokerName);

                if (brokerKey == Const.BROKER_NAME_OTHER)
                {
                    List<BrokerCompanyWrap> tempList = new List<BrokerCompanyWrap>();
                    tempList.AddRange(companies);

#if MT4
                    BrokerCompanyWrap[] companiesMT5 = MetatraderApi.MetaTraderManager.GetBrokerCompany(Const.BROKER_NAME_OTHER);
#else
                    BrokerCompanyWrap[] companiesMT5 = MetatraderApi.MetaTraderManager.GetBrokerCompany(Const.BROKER_EXNESS);
#endif

                    tempList.AddRange(companiesMT5);
                    companies = tempList.ToArray();

                    companiesMT5.FirstOrDefault().CompanyName = Bot.Resources.UIResources.lblThisServerWasntListed;
                }

                ThreadManager.InvokeOnMainThread(() =>
                {
                    if (companies != null)
                    {
                        CompanyList.Clear();

                        for (int i = 0; i < companies.Length; i++)
                        {
                            BrokerCompanyWrap company = companies[i];

                            CompanyList.Add(company);
                        }

                        CompanySelected = CompanyList.FirstOrDefault();

                        CompanyListVisibility = Visibility.Visible;
                    }
                    else
                    {
                        StatusMessage = Bot.Resources.UIResources.lblNotFound;
                        StatusColor = Brushes.Red;
                        StatusMessageVisibility = Visibility.Visible;
                        LegacyButtonVisibility = Visibility.Visible;
                    }

                    SearchLoadingVisibility = Visibility.Hidden;
                    TaskIsRunning?.Invoke(false);
                    SearchEnabled = true;
                });
            });
        }

        private void ConnectToMetatrader()
        {
            bool loginParsed = long.TryParse(Login, out long login);
            
            if (!loginParsed)
            {
                StatusMessage = "Invalid Login";
                ConnectEnabled = true;
                return;
            }

            string[] hosts = ServerSelected.Host;
            string password = Password;

            Task.Run(() =>
            {
                (HostModel host, string message) = MetatraderApi.MetaTraderManager.TryConnectMetatraderWithHosts(hosts, login, password, _serverSelected.Server.Contains(Const.BROKER_EXNESS));

                ThreadManager.InvokeOnMainThread(() =>
                {
                    if (MetatraderApi.MetaTraderManager.IsConnected)
                    {
                        StatusMessage = Bot.Resources.UIResources.lblConnected;
                        StatusColor = Brushes.LimeGreen;
                        StatusMessageVisibility = Visibility.Visible;

                        Task.Run(() =>
                        {
                            SettingsManager.Options.MetatraderHosts = hosts;
                            SettingsManager.Options.MetatraderUser = login;
                            SettingsManager.Options.MetatraderServer = host.Host;
                            SettingsManager.Options.MetatraderPort = host.Port;
                            SettingsManager.Options.IsMetatraderLegacy = false;

                            CredentialManager.TryStorePassword(Const.METATRADER_PASS, password);

                            WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);

                            SettingsManager.SaveSettings();

                            ThreadManager.InvokeOnMainThread(OnClose);
                        });
                    }
                    else
                    {
                        StatusMessage = message;
                        StatusColor = Brushes.Red;
                        StatusMessageVisibility = Visibility.Visible;
                    }

                    ConnectEnabled = true;
                    SearchEnabled = true;
                    ConnectionLoadVisibility = Visibility.Hidden;
                    TaskIsRunning?.Invoke(false);
                });
            });
        }
        #endregion Metodos
    }
}
