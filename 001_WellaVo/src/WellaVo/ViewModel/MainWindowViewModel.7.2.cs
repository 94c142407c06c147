using WellaVo.Command;
using WellaVo.Managers;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{
	/// <summary>
	/// The static constructor creates the shared lock objects once, before any instance can use
	/// them.
	/// </summary>
	static MainWindowViewModel()
	{
		Lock = new object();
		_lockReceiveMessage = new object();
		_lockReceiveMessagePerson = new object();
		_lockOpenShowChart = new object();
		mLogReceiveTemp = string.Empty;
	}

	public string LicenseStatus
	{
		get => _licenseStatus;
		set { _licenseStatus = value; OnPropertyChanged(nameof(LicenseStatus)); }
	}

	public int SelectedMs
	{
		get => _selectedMs;
		set { _selectedMs = value; OnPropertyChanged(nameof(SelectedMs)); }
	}

	public double Balance
	{
		get => _balance;
		set { _balance = value; OnPropertyChanged(nameof(Balance)); }
	}

	public double Equity
	{
		get => _equity;
		set { _equity = value; OnPropertyChanged(nameof(Equity)); }
	}

	/// <summary>
	/// The command is created on first access and then reused, so bindings always see the same
	/// instance.
	/// </summary>
	public ICommand SendTextToBotCommand => _sendTextToBot ??= new CommandHandler(() => SendMessageToBot());
	public ICommand SettingsCommand => _openSettings ??= new CommandHandler(() => ShowSettings());

	public bool ShowStatus
	{
		get => _showStatus;
		set { _showStatus = value; OnPropertyChanged(nameof(ShowStatus)); }
	}

	public ICommand ShowStatusCommand => _showStatusCommand ??= new CommandHandler(() => StatusShowHide());

	public System.Windows.Visibility TelegramConnectingVisibility
	{
		get => _telegramConnected;
		set { _telegramConnected = value; OnPropertyChanged(nameof(TelegramConnectingVisibility)); }
	}

	public string TextChat
	{
		get => _textChat;
		set { _textChat = value; OnPropertyChanged(nameof(TextChat)); }
	}

	/// <summary>
	/// ToString(3) shows major.minor.build and drops the revision part.
	/// </summary>
	public string Version => $"Version: {typeof(App).Assembly.GetName().Version.ToString(3)}";

	public string Title
	{
		get => _title;
		set { _title = value; OnPropertyChanged(nameof(Title)); }
	}

	/// <summary>
	/// Creates the Task to connect to the Telegram-Bot
	/// </summary>
	private void CreateTelegramTask()
	{
		// A task is restarted only after it faulted or ran to completion; a Canceled task is
		// neither, so it is kept and, no longer Created, is never started again.
		if (_telegramTask != null && (_telegramTask.Status == TaskStatus.Faulted || _telegramTask.Status == TaskStatus.RanToCompletion)) // check before if the task has ended, if so reinitiate a new task
		{
			_telegramTask = null;
		}

		if (_telegramTask == null)
		{
			_telegramTask = new Task(() => CreateTelegramConnection());
		}

		// Only a task in the Created state may be started; starting a running task throws, so a
		// call while a connection is still active does nothing.
		if (_telegramTask.Status == TaskStatus.Created)
		{
			_telegramTask.Start();
		}
	}

	/// <summary>
	/// Creates the Task to connect to the MetaTrader
	/// </summary>
	private void CreateMt4Task()
	{
		if (MetaTraderManager.Log)
		{
			Logger.Log("Trying to start MT Task");
			// Prints "yes" when no task exists yet, before the null or ended check below replaces
			// it.
			Logger.Log("_metaTraderTask is null?" + (_metaTraderTask?.ToString() == null ? "yes" : "no"));
			Logger.Log("Task Status:" + _metaTraderTask?.Status.ToString());
		}

		// create a new task when there is none yet or the previous one has ended
		if (_metaTraderTask == null || _metaTraderTask.Status == TaskStatus.Faulted || _metaTraderTask.Status == TaskStatus.RanToCompletion)
		{
			_metaTraderTask = new Task(() => CreateMT4Connection());
		}

		if (_metaTraderTask.Status == TaskStatus.Created)
		{
			_metaTraderTask.Start();
		}
	}
}
