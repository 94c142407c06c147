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
	private static object Lock;
	private static object _lockReceiveMessage;
	private static object _lockReceiveMessagePerson;
	private static object _lockOpenShowChart;
	private static string mLogReceiveTemp;

	static MainWindowViewModel()
	{
		Lock = new object();
		_lockReceiveMessage = new object();
		_lockReceiveMessagePerson = new object();
		_lockOpenShowChart = new object();
		mLogReceiveTemp = string.Empty;
	}

	/// <summary>
	/// The command is created on first access and then reused, so bindings always see the same
	/// instance.
	/// </summary>
	public ICommand SendTextToBotCommand => _sendMessageCommand ??= new CommandHandler(() => ShowBotChatState());

	/// <summary>
	/// Creates the Task to connect to the Telegram-Bot
	/// </summary>
	private void CreateTelegramTask()
	{
		// A task is restarted only after it faulted or ran to completion; a Canceled task is
		// neither, so it is kept and, no longer Created, is never started again.
		if (ClientConnectTask != null && (ClientConnectTask.Status == TaskStatus.Faulted || ClientConnectTask.Status == TaskStatus.RanToCompletion)) // check before if the task has ended, if so reinitiate a new task
		{
			ClientConnectTask = null;
		}

		if (ClientConnectTask == null)
		{
			ClientConnectTask = new Task(() => InitBotty().Wait());
		}

		// Only a task in the Created state may be started; starting a running task throws, so a
		// call while a connection is still active does nothing.
		if (ClientConnectTask.Status == TaskStatus.Created)
		{
			ClientConnectTask.Start();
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
			Logger.Log("_metaTraderTask is null?" + (OpenTradesTask?.ToString() == null ? "yes" : "no"));
			Logger.Log("Task Status:" + OpenTradesTask?.Status.ToString());
		}

		// create a new task when there is none yet or the previous one has ended
		if (OpenTradesTask == null || OpenTradesTask.Status == TaskStatus.Faulted || OpenTradesTask.Status == TaskStatus.RanToCompletion)
		{
			OpenTradesTask = new Task(() => UpdateCurrentAccountNumberAndBalance());
		}

		if (OpenTradesTask.Status == TaskStatus.Created)
		{
			OpenTradesTask.Start();
		}
	}
}
