/*
 * A WPF view model for a wizard that links the app to a trading account in one of two ways. On the
 * MetaTrader path, the user picks MT4 or MT5, searches broker companies, chooses a server and
 * enters a login, and the host list is then tried. On the cTrader path, an OAuth page opens in the
 * browser, a local HTTP listener catches the returned code, a token is exchanged, and the user
 * picks one of the listed accounts. Visibility properties switch which panel is shown. Network
 * work runs on Task.Run, and UI changes are sent back through ThreadManager.InvokeOnMainThread. On
 * success, settings are saved and OnClose is raised so the host window can close.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Utils;
using MetatraderApi;
using MetatraderApi.Model;
using OpenAPI.Net.Auth;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using WellaVo.ViewModel.ItemViewModel;
using System.Net;
using System.Text;
using System.IO;
using System.Threading.Tasks;

namespace WellaVo.ViewModel.Views;

public class MetatraderWizardViewModel : INotifyPropertyChanged
{
	/// <summary>
	/// The page the local listener sends back to the browser once the OAuth redirect has been
	/// received.
	/// </summary>
	private static readonly string htmlResponse = "<html><body>Authorization completed. You can close this window.</body></html>";

	private readonly string clientId;

	private readonly string clientSecret;

	/// <summary>
	/// Set to true in the constructor; LoadBroker returns at once when it is false.
	/// </summary>
	private readonly bool isDemo;

	private readonly string redirectUri;

	private Visibility brokerChoiceVisibility;

	private string brokerNameSelected;

	private Visibility brokerSearchVisibility;

	private Visibility companyListVisibility;

	private BrokerCompanyWrap companySelected;

	private bool connectEnabled;

	private Visibility connectionLoadVisibility;

	private ICommand connectMetatrader;

	private ICommand connectMetatraderLegacy;

	private Visibility ctraderVisibility;

	private Visibility firstStepVisibility;

	private ICommand goBackCommand;

	private Visibility legacyButtonVisibility;

	private string login;

	private string metatraderSelected;

	private Visibility metatraderVisibility;

	private string password;

	private string port;

	private ICommand searchCommand;

	public bool searchEnabled;

	private Visibility searchLoadingVisibility;

	private string searchText;

	private BrokerServerWrap serverSelected;

	private ICommand showCtraderCommand;

	private ICommand showMetatraderCommand;

	private Brush statusColor;

	private string statusMessage;

	private Visibility statusMessageVisibility;

	private Visibility userInfoVisibility;

	private ObservableCollection<BrokerCompanyWrap> companyList;

	private ObservableCollection<CTraderAccountItemViewModel> cTraderAccounts;

	private ObservableCollection<string> metatraderBroker;

	private ObservableCollection<string> metatraderChoice;

	private ObservableCollection<BrokerServerWrap> serverList;

	private ICommand selectAccountCommand;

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

	public Visibility BrokerChoiceVisibility
	{
		get
		{
			return brokerChoiceVisibility;
		}
		set
		{
			brokerChoiceVisibility = value;
			OnPropertyChanged();
		}
	}

	public Visibility BrokerSearchVisibility
	{
		get
		{
			return brokerSearchVisibility;
		}
		set
		{
			brokerSearchVisibility = value;
			OnPropertyChanged();
		}
	}

	public Visibility CompanyListVisibility
	{
		get
		{
			return companyListVisibility;
		}
		set
		{
			companyListVisibility = value;
			OnPropertyChanged();
		}
	}

	public BrokerServerWrap ServerSelected
	{
		get
		{
			return serverSelected;
		}
		set
		{
			serverSelected = value;
			OnPropertyChanged();
			// Choosing a server shows the login panel, and a null server hides it again, so
			// ConnectToMetatrader is only reachable with a server chosen.
			UserInfoVisibility = ((value != null) ? Visibility.Visible : Visibility.Collapsed);
		}
	}

	public BrokerCompanyWrap CompanySelected {
		get {
			return companySelected;
		}
		set {
			companySelected = value;
			OnPropertyChanged("BrokerNameSelected");
			// Rebuilds ServerList from the chosen company's servers and preselects the first one.
			// For example, a company with three servers fills three rows, selects the first, and
			// through ServerSelected makes UserInfoVisibility Visible.
			ServerList.Clear();
			if (value != null) {
				BrokerServerWrap[] brokerServer = value.BrokerServer;
				foreach (BrokerServerWrap item in brokerServer) {
					ServerList.Add(item);
				}
				ServerSelected = ServerList.FirstOrDefault();
			} else {
				ServerSelected = null;
			}
		}
	}

	public bool ConnectEnabled {
		get {
			return connectEnabled;
		}
		set {
			connectEnabled = value;
			OnPropertyChanged();
		}
	}

	public Visibility ConnectionLoadVisibility {
		get {
			return connectionLoadVisibility;
		}
		set {
			connectionLoadVisibility = value;
			OnPropertyChanged();
		}
	}

	public ICommand ConnectMetatrader {
		get {
			ICommand obj = connectMetatrader;
			if (obj == null) {
				obj = (connectMetatrader = new CommandHandler(ConnectToMetatrader));
			}
			return obj;
		}
	}

	public ICommand AccountSelectedCommand {
		get {
			ICommand obj = selectAccountCommand;
			if (obj == null) {
				// Runs when a cTrader account row is chosen. On a worker thread it initializes the
				// API in the mode given by these flags and connects with the stored token. If that
				// fails, it shows the returned error in red. If it succeeds, it sets the chosen
				// account, persists it, resets ReconnectCount, marks setup done and closes the
				// wizard.
				obj = (selectAccountCommand = new RelayCommand<CTraderAccountItemViewModel>(delegate(CTraderAccountItemViewModel a) {
					Task.Run(delegate {
						MetatraderApi.MetaTraderManager.Initialize(false, false, true);
						string error = null;
						MetatraderApi.MetaTraderManager.BeginConnect(string.Empty, 0L, string.Empty, out error, 10000, Settings.SettingsManager.Options.CTradeToken);
						if (!MetatraderApi.MetaTraderManager.WasConnected)
						{
							ThreadManager.InvokeOnMainThread(delegate {
								StatusMessage = error;
								StatusColor = Brushes.Red;
								StatusMessageVisibility = Visibility.Visible;
							});
							return;
						}
						// A fresh account object carrying only the ID and live flag of the chosen
						// row is what gets stored in settings.
						CTraderAccount account = new CTraderAccount
						{
							AccountID = a.Account.AccountID,
							IsLive = a.Account.IsLive
						};
						MetatraderApi.MetaTraderManager.CTradeSetAccountID(account);
						// Settings are written only if the connection is still up after the
						// account ID is set; otherwise nothing is saved and no message is shown.
						if (MetatraderApi.MetaTraderManager.IsConnected)
						{
							Settings.SettingsManager.Options.ReconnectCount = 0;
							Settings.SettingsManager.Options.CTraderAccount = account;
							Settings.SettingsManager.Options.MetatraderSetup = true;
							WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);
							Settings.SettingsManager.SaveSettings();
							ThreadManager.InvokeOnMainThread(OnClose);
						}
					});
				}, null));
			}
			return obj;
		}
	}

	public ICommand ConnectMetatraderLegacyCommand {
		get {
			ICommand obj = connectMetatraderLegacy;
			if (obj == null) {
				obj = (connectMetatraderLegacy = new CommandHandler(UIManager.ShowMetatraderLegacyLogin));
			}
			return obj;
		}
	}

	public ObservableCollection<CTraderAccountItemViewModel> CTraderAccounts {
		get {
			return cTraderAccounts;
		}
		set {
			cTraderAccounts = value;
		}
	}

	public Visibility CtraderVisibility {
		get {
			return ctraderVisibility;
		}
		set {
			ctraderVisibility = value;
			OnPropertyChanged();
		}
	}

	public Visibility FirstStepVisibility {
		get {
			return firstStepVisibility;
		}
		set {
			firstStepVisibility = value;
			OnPropertyChanged();
		}
	}

	public ICommand GoBackCommand {
		get {
			ICommand obj = goBackCommand;
			if (obj == null) {
				obj = (goBackCommand = new CommandHandler(GoBackToFirstStep));
			}
			return obj;
		}
	}

	public Visibility LegacyButtonVisibility {
		get {
			return legacyButtonVisibility;
		}
		set {
			legacyButtonVisibility = value;
			OnPropertyChanged();
		}
	}

	public string Login {
		get {
			return login;
		}
		set {
			login = value;
			OnPropertyChanged();
		}
	}

	public ObservableCollection<string> MetatraderBroker {
		get {
			return metatraderBroker;
		}
		set {
			metatraderBroker = value;
		}
	}

	public ObservableCollection<string> MetatraderChoice {
		get {
			return metatraderChoice;
		}
		set {
			metatraderChoice = value;
		}
	}

	/// <summary>
	/// LoadBroker runs before the change is raised, so the stored platform choice and the broker
	/// list are already updated when bindings react.
	/// </summary>
	public string MetatraderSelected {
		get {
			return metatraderSelected;
		}
		set {
			metatraderSelected = value;
			LoadBroker();
			OnPropertyChanged();
		}
	}

	public Visibility MetatraderVisibility {
		get {
			return metatraderVisibility;
		}
		set {
			metatraderVisibility = value;
			OnPropertyChanged();
		}
	}

	public string Password {
		get {
			return password;
		}
		set {
			password = value;
			OnPropertyChanged();
		}
	}

	public string Port {
		get {
			return port;
		}
		set {
			port = value;
			OnPropertyChanged();
		}
	}

	public ICommand SearchCommand {
		get {
			ICommand obj = searchCommand;
			if (obj == null) {
				// Passes a null pattern so SearchBroker falls back to SearchText.
				obj = (searchCommand = new CommandHandler(delegate {
					SearchBroker(null);
				}));
			}
			return obj;
		}
	}

	public Visibility SearchLoadingVisibility {
		get {
			return searchLoadingVisibility;
		}
		set {
			searchLoadingVisibility = value;
			OnPropertyChanged();
		}
	}

	public string SearchText {
		get {
			return searchText;
		}
		set {
			searchText = value;
			OnPropertyChanged();
		}
	}

	public ObservableCollection<BrokerServerWrap> ServerList {
		get {
			return serverList;
		}
		set {
			serverList = value;
		}
	}

	public ICommand ShowCtraderCommand {
		get {
			ICommand obj = showCtraderCommand;
			if (obj == null) {
				obj = (showCtraderCommand = new CommandHandler(ShowCtrader));
			}
			return obj;
		}
	}

	public ICommand ShowMetatraderCommand {
		get {
			ICommand obj = showMetatraderCommand;
			if (obj == null) {
				obj = (showMetatraderCommand = new CommandHandler(ShowMetatrader));
			}
			return obj;
		}
	}

	public Brush StatusColor {
		get {
			return statusColor;
		}
		set {
			statusColor = value;
			OnPropertyChanged();
		}
	}

	public string StatusMessage {
		get {
			return statusMessage;
		}
		set {
			statusMessage = value;
			OnPropertyChanged();
		}
	}

	public Visibility StatusMessageVisibility {
		get {
			return statusMessageVisibility;
		}
		set {
			statusMessageVisibility = value;
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Only LoadBroker assigns this, and it raises no change of its own; CompanySelected raises the
	/// notification for it.
	/// </summary>
	public string BrokerNameSelected => brokerNameSelected;

	public Visibility UserInfoVisibility {
		get {
			return userInfoVisibility;
		}
		set {
			userInfoVisibility = value;
			OnPropertyChanged();
		}
	}

	public ObservableCollection<BrokerCompanyWrap> CompanyList
	{
		get {
			return companyList;
		}
		set {
			companyList = value;
		}
	}

	public event Action OnClose;

	public event PropertyChangedEventHandler PropertyChanged;

	public event Action<bool> TaskIsRunning;

	/// <summary>
	/// The collections are created before MetatraderSelected is set, because that setter calls
	/// LoadBroker, which clears MetatraderBroker.
	/// </summary>
	public MetatraderWizardViewModel() {
		clientId = "YOUR_CLIENT_ID";
		clientSecret = "YOUR_CLIENT_SECRET";
		redirectUri = "YOUR_REDIRECT_URI";
		companyList = new ObservableCollection<BrokerCompanyWrap>();
		cTraderAccounts = new ObservableCollection<CTraderAccountItemViewModel>();
		MetatraderBroker = new ObservableCollection<string>();
		// The empty first entry stands for "no platform chosen"; LoadBroker leaves the broker list
		// empty for it.
		MetatraderChoice = new ObservableCollection<string>(new string[3] { "", "MetaTrader 4", "MetaTrader 5" });
		serverList = new ObservableCollection<BrokerServerWrap>();
		// Setting this runs LoadBroker once at construction. Because "" is not "MetaTrader 4", the
		// stored choice becomes MT5 and the API is initialized before the method returns on the
		// empty selection.
		MetatraderSelected = "";
		SearchEnabled = true;
		BrokerChoiceVisibility = Visibility.Collapsed;
		BrokerSearchVisibility = Visibility.Collapsed;
		CompanyListVisibility = Visibility.Collapsed;
		SearchLoadingVisibility = Visibility.Collapsed;
		UserInfoVisibility = Visibility.Collapsed;
		StatusMessageVisibility = Visibility.Collapsed;
		LegacyButtonVisibility = Visibility.Collapsed;
		MetatraderVisibility = Visibility.Collapsed;
		FirstStepVisibility = Visibility.Visible;
		// Hidden rather than Collapsed, so the progress indicator keeps its layout space when it
		// is not shown.
		ConnectionLoadVisibility = Visibility.Hidden;
		// Port is only checked for being non-empty in ConnectToMetatrader; the port that gets
		// saved comes from the host returned by the connect attempt.
		Port = "443";
		ConnectEnabled = true;
		isDemo = true;
	}

	/// <summary>
	/// Fills CompanyList from a broker company lookup. The pattern, when given, takes precedence
	/// over SearchText, and the call does nothing when both are empty. Busy state (SearchEnabled,
	/// TaskIsRunning, the spinner) is set before the worker starts and cleared in the main-thread
	/// callback on both outcomes.
	/// </summary>
	private void SearchBroker(string pattern) {
		string text = SearchText;
		if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(pattern))
		{
			return;
		}
		SearchEnabled = false;
		this.TaskIsRunning?.Invoke(obj: true);
		SearchLoadingVisibility = Visibility.Visible;
		StatusMessageVisibility = Visibility.Collapsed;
		Task.Run(delegate {
			BrokerCompanyWrap[] brokerCompany = MetatraderApi.MetaTraderManager.GetBrokerCompany(pattern ?? text);
			// For "ALL", the results of a "DEFAULT" lookup are appended and the first of them is
			// renamed "Other", so the list ends with a catch-all entry.
			if (pattern == "ALL")
			{
				List<BrokerCompanyWrap> list = new List<BrokerCompanyWrap>();
				list.AddRange(brokerCompany);
				BrokerCompanyWrap[] otherCompany = MetatraderApi.MetaTraderManager.GetBrokerCompany("DEFAULT");
				otherCompany.FirstOrDefault().CompanyName = "Other";
				list.AddRange(otherCompany);
				brokerCompany = list.ToArray();
			}
			ThreadManager.InvokeOnMainThread(delegate {
				CompanyList.Clear();
				// A null lookup result counts as not found: the red message and the legacy login
				// button appear, and the old company list stays cleared.
				if (brokerCompany != null)
				{
					BrokerCompanyWrap[] array = brokerCompany;
					foreach (BrokerCompanyWrap brokerCompanyWrap in array)
					{
						CompanyList.Add(brokerCompanyWrap);
					}
					// Selecting the first company also fills ServerList and selects its first
					// server through the CompanySelected setter.
					CompanySelected = CompanyList.FirstOrDefault();
					CompanyListVisibility = Visibility.Visible;
				}
				else
				{
					StatusMessageVisibility = Visibility.Visible;
					StatusColor = Brushes.Red;
					LegacyButtonVisibility = Visibility.Visible;
					StatusMessage = Bot.Resources.UIResources.lblNotFound;
				}
				SearchLoadingVisibility = Visibility.Collapsed;
				this.TaskIsRunning?.Invoke(obj: false);
				SearchEnabled = true;
			});
		});
	}

	/// <summary>
	/// Validates the login fields, then tries each host of the chosen server on a worker thread.
	/// Login must parse as a long; if it does not, the method returns without any message.
	/// ServerSelected must be non-null here, which the login panel being visible only when a server
	/// is selected provides.
	/// </summary>
	public void ConnectToMetatrader() {
		if (string.IsNullOrEmpty(Login) || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(Port))
		{
			StatusMessage = Bot.Resources.UIResources.msgAllFieldMustBeFill;
			StatusColor = Brushes.Red;
			StatusMessageVisibility = Visibility.Visible;
		}
		else
		{
			if (!long.TryParse(Login, out var login))
			{
				return;
			}
			this.TaskIsRunning?.Invoke(obj: true);
			StatusMessageVisibility = Visibility.Collapsed;
			ConnectionLoadVisibility = Visibility.Visible;
			ConnectEnabled = false;
			SearchEnabled = false;
			// Password and host list are copied into locals before Task.Run, so the worker uses
			// the values from the moment of the click.
			string password = Password;
			string[] hosts = ServerSelected.Access;
			Task.Run(delegate
			{
				ValueTuple<HostModel, string> valueTuple = MetatraderApi.MetaTraderManager.TryConnectMetatraderWithHosts(hosts, login, password);
				HostModel item = valueTuple.Item1;
				string msgErr = valueTuple.Item2;
				ThreadManager.InvokeOnMainThread(delegate
				{
					// Success is read from the API's connected state; the host and error tuple
					// only supplies the saved host and port or the message to show.
					if (MetatraderApi.MetaTraderManager.IsConnected)
					{
						StatusMessage = Bot.Resources.UIResources.lblConnected;
						StatusColor = Brushes.LimeGreen;
						StatusMessageVisibility = Visibility.Visible;
						// Settings are persisted on another worker. The password goes to
						// CredentialManager instead of the settings object, and OnClose is
						// marshaled back to the UI thread after saving.
						Task.Run(delegate
						{
							Settings.SettingsManager.Options.ReconnectCount = 0;
							Settings.SettingsManager.Options.MetatraderHosts = hosts;
							Settings.SettingsManager.Options.MetatraderUser = login;
							Settings.SettingsManager.Options.MetatraderServer = item.Host;
							Settings.SettingsManager.Options.MetatraderPort = item.Port;
							Settings.SettingsManager.Options.IsMetatraderLegacy = false;
							CredentialManager.TryStorePassword(Const.METATRADER_PASS, password);
							WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);
							Settings.SettingsManager.SaveSettings();
							ThreadManager.InvokeOnMainThread(OnClose);
						});
					}
					else
					{
						StatusMessage = msgErr;
						StatusColor = Brushes.Red;
						StatusMessageVisibility = Visibility.Visible;
					}
					// The busy state is restored in both branches, so the buttons become usable
					// again after a failure.
					ConnectEnabled = true;
					SearchEnabled = true;
					ConnectionLoadVisibility = Visibility.Hidden;
					this.TaskIsRunning?.Invoke(obj: false);
				});
			});
		}
	}

	/// <summary>
	/// CallerMemberName fills in the calling property's name, so setters can call this without
	/// arguments.
	/// </summary>
	protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	private void GoBackToFirstStep() {
		MetatraderVisibility = Visibility.Collapsed;
		CtraderVisibility = Visibility.Collapsed;
		FirstStepVisibility = Visibility.Visible;
	}

	private void ShowMetatrader() {
		FirstStepVisibility = Visibility.Collapsed;
		MetatraderVisibility = Visibility.Visible;
	}

	/// <summary>
	/// Opens the cTrader authorization page in the default browser through shell execute. It then
	/// starts ConnectCTraderAsync on a worker thread, which waits for the browser to be redirected
	/// back to the local listener.
	/// </summary>
	private void ShowCtrader() {
		string authUri = new OpenAPI.Net.Auth.App(clientId, clientSecret, redirectUri).GetAuthUri(Scope.Accounts, "https://auth.example/apps/auth").ToString();
		Process.Start(new ProcessStartInfo
		{
			FileName = authUri,
			UseShellExecute = true
		});
		Task.Run(ConnectCTraderAsync);
	}

	/// <summary>
	/// Completes the cTrader sign-in. It takes the code from the local redirect, exchanges it for a
	/// token (blocking on Result), saves the token and ready flags, opens a client with that token
	/// and lists its accounts. Any empty code, failed token exchange or null account list ends the
	/// flow early; the last two return to the first step.
	/// </summary>
	private async Task ConnectCTraderAsync() {
		string authorizationCode = await StartLocalhostTask();
		if (string.IsNullOrEmpty(authorizationCode))
		{
			return;
		}
		Token token;
		try
		{
			token = TokenFactory.GetToken(authorizationCode, new OpenAPI.Net.Auth.App(clientId, clientSecret, redirectUri), "https://auth.example/apps/token").Result;
		}
		catch (Exception ex)
		{
			Logger.Log(ex);
			GoBackToFirstStep();
			return;
		}
		Settings.SettingsManager.Options.IsCTrade = true;
		Settings.SettingsManager.Options.IsCTraderReady = true;
		Settings.SettingsManager.Options.CTradeToken = token;
		Settings.SettingsManager.SaveSettings();
		string error = null;
		CTraderClient client = new CTraderClient((string)null);
		client.BeginConnect(string.Empty, 0L, string.Empty, out error, 10000, token);
		CTraderAccount[] accounts = client.GetAccountIDList().Result;
		if (accounts == null)
		{
			// These flags are cleared in memory only; SaveSettings is not called again in this
			// method.
			Settings.SettingsManager.Options.IsCTraderReady = false;
			Settings.SettingsManager.Options.CTradeToken = null;
			GoBackToFirstStep();
			return;
		}
		// Each account is copied into a new object that carries only ID, live flag and login ID
		// before it is wrapped for display.
		List<CTraderAccount> accountList = accounts.Select((CTraderAccount a) => new CTraderAccount
		{
			AccountID = a.AccountID,
			IsLive = a.IsLive,
			LoginID = a.LoginID
		}).ToList();
		await ThreadManager.InvokeOnMainThreadAsync(delegate
		{
			CTraderAccounts.Clear();
			foreach (CTraderAccount account in accountList)
			{
				CTraderAccounts.Add(new CTraderAccountItemViewModel(account));
			}
			FirstStepVisibility = Visibility.Collapsed;
			CtraderVisibility = Visibility.Visible;
		});
	}

	/// <summary>
	/// Serves exactly one request on redirectUri and returns its "code" query value, which is null
	/// when that parameter is missing. The trailing slash is added because HttpListener prefixes
	/// must end with "/". The listener is stopped after the confirmation page has been written, so
	/// a second redirect is not answered.
	/// </summary>
	private async Task<string> StartLocalhostTask() {
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(redirectUri + "/");
		listener.Start();
		HttpListenerContext context = await listener.GetContextAsync();
		HttpListenerRequest request = context.Request;
		string authorizationCode = request.QueryString["code"];
		Console.WriteLine("Authorization code received");
		HttpListenerResponse response = context.Response;
		byte[] buffer = Encoding.UTF8.GetBytes(htmlResponse);
		response.ContentLength64 = buffer.Length;
		Stream outputStream = response.OutputStream;
		await outputStream.WriteAsync(buffer, 0, buffer.Length);
		outputStream.Close();
		listener.Stop();
		return authorizationCode;
	}

	/// <summary>
	/// Records the platform choice, initializes the API for MT4 or MT5, and fills MetatraderBroker
	/// from the matching constant broker table. Any value other than "MetaTrader 4", including "",
	/// is stored as MT5.
	/// </summary>
	private void LoadBroker()
	{
		if (!isDemo)
		{
			return;
		}
		Settings.SettingsManager.Options.MetaTraderChoice = ((MetatraderSelected == "MetaTrader 4") ? Metatrader.MT4 : Metatrader.MT5);
		MetatraderApi.MetaTraderManager.Initialize(Settings.SettingsManager.Options.MetaTraderChoice == Metatrader.MT4, false, false);
		MetatraderBroker.Clear();
		if (MetatraderSelected == "")
		{
			return;
		}
		List<(string, string)> list = new List<(string, string)>();
		if (MetatraderSelected == "MetaTrader 4")
		{
			list.AddRange(Const.BrokerListMT4.Values);
		}
		else
		{
			list.AddRange(Const.BrokerListMT5.Values);
		}
		// Only the first element of each broker tuple is shown; the second one is discarded here.
		foreach (var (item, _) in list)
		{
			MetatraderBroker.Add(item);
		}
		// Preselects the first broker whose name contains the localized "other" label, or null if
		// there is none, and then reveals the broker choice and search panels.
		brokerNameSelected = MetatraderBroker.FirstOrDefault((string a) => a.Contains(Bot.Resources.UIResources.lblOther));
		BrokerChoiceVisibility = Visibility.Visible;
		BrokerSearchVisibility = Visibility.Visible;
	}
}
