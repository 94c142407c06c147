/*
 * View model for a window where the user picks one of their Telegram chats, browses its message
 * history and resends a chosen message through TelegramClientManager.RecoverMessage. The
 * constructor loads the user's chats on a background task and adds each one to the bound
 * collection on the UI dispatcher. Selecting a chat starts a history load, and selecting a message
 * enables Send. RefreshVisibility and CanChangedChannel serve as a busy indicator while a load
 * runs. Setters raise PropertyChanged so bindings refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using RestClientIxtario;
using IChat = TelegramWrapper.Model.IChat;
using IMessage = TelegramWrapper.Model.IMessage;

namespace WellaVo.ViewModel;

public class RecoverTradeViewModel : INotifyPropertyChanged
{
	private bool canChangedChannel;

	private ObservableCollection<IMessage> channelMessageList = new ObservableCollection<IMessage>();

	private ICommand refreshCommand;

	private Visibility refreshVisibility;

	private TelegramChatViewModel selectedChat;

	private IMessage selectedMessage;

	private ICommand sendCommand;

	private bool sendEnabled;

	private string statusMessage;

	private ObservableCollection<TelegramChatViewModel> telegramChatViewModelsList = new ObservableCollection<TelegramChatViewModel>();

	public bool CanChangedChannel
	{
		get
		{
			return canChangedChannel;
		}
		set
		{
			canChangedChannel = value;
			OnPropertyChanged("CanChangedChannel");
		}
	}

	public ObservableCollection<IMessage> ChannelMessageList
	{
		get
		{
			return channelMessageList;
		}
		set
		{
			channelMessageList = value;
		}
	}

	public ICommand RefreshCommand => refreshCommand ?? (refreshCommand = new CommandHandler(RefreshCommandAction));

	public Visibility RefreshVisibility
	{
		get
		{
			return refreshVisibility;
		}
		set
		{
			refreshVisibility = value;
			OnPropertyChanged("RefreshVisibility");
		}
	}

	public TelegramChatViewModel SelectedChat
	{
		get
		{
			return selectedChat;
		}
		set
		{
			selectedChat = value;
			// Assigning a chat starts loading its messages. A null chat leaves the current list as
			// it is, because LoadChatMessages returns early.
			LoadChatMessages(value?.telegramChat);
			OnPropertyChanged("SelectedChat");
		}
	}

	public IMessage? SelectedMessage
	{
		get
		{
			return selectedMessage;
		}
		set
		{
			selectedMessage = value;
			// Send stays enabled only while a message is selected, so clearing the selection also
			// disables it.
			SendEnabled = value != null;
			OnPropertyChanged("SelectedMessage");
		}
	}

	public ICommand SendCommand => sendCommand ?? (sendCommand = new CommandHandler(Send));

	public bool SendEnabled
	{
		get
		{
			return sendEnabled;
		}
		set
		{
			sendEnabled = value;
			OnPropertyChanged("SendEnabled");
		}
	}

	public string StatusMessage
	{
		get
		{
			return statusMessage;
		}
		set
		{
			statusMessage = value;
			OnPropertyChanged("StatusMessage");
		}
	}

	public ObservableCollection<TelegramChatViewModel> TelegramChatViewModelsList
	{
		get
		{
			return telegramChatViewModelsList;
		}
		set
		{
			telegramChatViewModelsList = value;
		}
	}

	public event PropertyChangedEventHandler? PropertyChanged;

	public RecoverTradeViewModel()
	{
		RefreshVisibility = Visibility.Collapsed;
		// When the Telegram client is not connected, the chat list stays empty and no chat is ever
		// selected.
		if (TelegramClientManager.IsConnected)
		{
			TelegramChatViewModelsList.Clear();
			Task.Run(async delegate
			{
				List<IChat?>? userChatsList = await TelegramClientManager.GetUserChatsList();
				if (userChatsList != null && userChatsList.Count > 0)
				{
					bool firstAdded = false;
					foreach (IChat chat in userChatsList)
					{
						// Skips the chat whose id matches the configured bot's chat.
						if (chat.ChatId == SettingsManager.Options.Bot?.BotChat?.ChatId)
						{
							continue;
						}
						string photoFile = null;
						if (chat.Photo != null && !string.IsNullOrEmpty(chat.Photo.LocalPath))
						{
							photoFile = chat.Photo.LocalPath;
						}
						// The bound collection is changed only on the dispatcher thread. Awaiting
						// each BeginInvoke adds the chats in list order.
						await Application.Current.Dispatcher.BeginInvoke((Action)delegate
						{
							TelegramChatViewModelsList.Add(new TelegramChatViewModel(new TelegramChat(chat.ChatId, chat.Title, photoFile, ChannelTradeRisk.Normal, 0, 0, null, customReplyMessage: false, null, NotFoundAction.None), null, null, atBottom: true));
							// Only the first chat added is auto-selected, which in turn loads that
							// chat's history.
							if (!firstAdded)
							{
								SelectedChat = TelegramChatViewModelsList.FirstOrDefault();
								firstAdded = true;
							}
						});
					}
				}
			});
		}
	}

	private void LoadChatMessages(TelegramChat? channel)
	{
		if (channel == null)
		{
			return;
		}
		// Shows the refresh indicator and locks channel switching, then clears the old messages
		// and selection, which disables Send, before fetching.
		RefreshVisibility = Visibility.Visible;
		CanChangedChannel = false;
		ChannelMessageList.Clear();
		SelectedMessage = null;
		Task.Run(async delegate
		{
			// History is requested twice with a 500 ms pause between the calls. Only the second
			// result is displayed.
			await TelegramClientManager.GetChatHistory(channel.ChatID);
			await Task.Delay(TimeSpan.FromMilliseconds(500.0));
			List<IMessage?> chatHistory = await TelegramClientManager.GetChatHistory(channel.ChatID);
			await Application.Current.Dispatcher.BeginInvoke((Action)delegate
			{
				foreach (IMessage message in chatHistory)
				{
					ChannelMessageList.Add(message);
				}
				// Pre-selects the first message, which enables Send when the history is not empty,
				// then clears the busy state.
				SelectedMessage = ChannelMessageList.FirstOrDefault();
				RefreshVisibility = Visibility.Collapsed;
				CanChangedChannel = true;
			});
		});
	}

	private void ReloadChatMessages(TelegramChat? channel)
	{
		LoadChatMessages(channel);
	}

	private void RefreshCommandAction()
	{
		// Refresh reloads the current chat's history; with no chat selected it does nothing.
		ReloadChatMessages(SelectedChat?.telegramChat);
	}

	private void Send()
	{
		// The message is captured before the selection is cleared. Clearing it disables Send while
		// the recover request runs.
		IMessage message = SelectedMessage;
		SelectedMessage = null;
		StatusMessage = Bot.Resources.UIResources.lblLoading;
		Task.Run(delegate
		{
			// RecoverMessage is called off the UI thread, and the status text is updated back on
			// the main thread afterwards.
			TelegramClientManager.RecoverMessage(message);
			ThreadManager.InvokeOnMainThread(delegate
			{
				StatusMessage = Bot.Resources.UIResources.lblMessageSentToIxtario;
			});
		});
	}

	/// <summary>
	/// CallerMemberName fills in the caller's name when no argument is given.
	/// </summary>
	protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
