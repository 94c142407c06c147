/*
 * WPF view model that lists the user's Telegram chats, loads the history of the chosen chat and
 * sends a chosen message for recovery. The constructor starts loading chats in the background when
 * the client is connected. Adding the first chat selects it, and that selection runs
 * _selectedChatChanged to load its messages. Work runs on the thread pool, while changes to the
 * collections and selection go through the UI dispatcher. CanChangedChannel and RefreshVisibility
 * signal loading, and selecting a message sets SendEnabled.
 */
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
using Bot.Resources;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using RestClientBotty;

namespace WellaVo.ViewModel;

public class RecoverTradeViewModel : INotifyPropertyChanged
{
    #region Private Members
private ObservableCollection<TelegramWrapper.Model.IMessage>
    _channelMessageList = new();
private ObservableCollection<TelegramChatViewModel>
    _telegramChatViewModelsList = new();
private bool _canChangedChannel = false;
private ICommand? _refreshCommand = null;
private Visibility _refreshVisibility;
private TelegramChatViewModel? _selectedChat = null;
private TelegramWrapper.Model.IMessage? _selectedMessage = null;
private ICommand? _sendCommand = null;
private bool _sendEnabled = false;
private string? _statusMessage = null;
    #endregion    
    #region Public Members
public RecoverTradeViewModel()
{
    RefreshVisibility = Visibility.Collapsed;

    // When the client is not connected, both lists stay empty and nothing loads until the view
    // model is recreated.
    if (!TelegramClientManager.IsConnected)
        return;

    TelegramChatViewModelsList.Clear();
    // Runs off the UI thread, so PopulateChannelsAsync must add chats through the dispatcher.
    Task.Run(PopulateChannelsAsync);
}

public event PropertyChangedEventHandler? PropertyChanged;

public bool CanChangedChannel
{
    get => _canChangedChannel;
    set
    {
        _canChangedChannel = value;
        OnPropertyChanged();
    }
}

/// <summary>
/// The setter raises no change notification, so bound controls keep showing the old collection
/// instance.
/// </summary>
public ObservableCollection<TelegramWrapper.Model.IMessage> ChannelMessageList
{
    get => _channelMessageList;
    set => _channelMessageList = value;
}

public ICommand? RefreshCommand
{
    get
    {
        _refreshCommand ??= new CommandHandler(_refresh);

        return _refreshCommand;
    }
}

public Visibility RefreshVisibility
{
    get => _refreshVisibility;
    set
    {
        _refreshVisibility = value;
        OnPropertyChanged();
    }
}

public TelegramChatViewModel? SelectedChat
{
    get => _selectedChat;
    set
    {
        _selectedChat = value;
        // Any assignment, including the same chat again, reloads the history, while null is
        // ignored and leaves the current messages.
        _selectedChatChanged(value?.telegramChat);
        OnPropertyChanged();
    }
}

public TelegramWrapper.Model.IMessage? SelectedMessage
{
    get => _selectedMessage;
    set
    {
        _selectedMessage = value;

        // Keeps SendEnabled in step with the selection, so clearing the message also turns sending
        // off.
        SendEnabled = value != null;
        OnPropertyChanged();
    }
}

public ICommand? SendCommand
{
    get
    {
        _sendCommand ??= new CommandHandler(_recoverMessageAsync);

        return _sendCommand;
    }
}

public bool SendEnabled
{
    get => _sendEnabled;
    set
    {
        _sendEnabled = value;
        OnPropertyChanged();
    }
}

public string? StatusMessage
{
    get => _statusMessage;
    set
    {
        _statusMessage = value;
        OnPropertyChanged();
    }
}

public ObservableCollection<TelegramChatViewModel> TelegramChatViewModelsList
{
    get => _telegramChatViewModelsList;
    set => _telegramChatViewModelsList = value;
}
    #endregion
    
    #region Protected Methods and Functions
protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
{
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
    #endregion
    
    #region Private Methods and Functions
private async Task PopulateChannelsAsync()
{
    var legacy = await TelegramClientManager.GetUserChatsList(false);

    if (legacy is { Count: > 0 })
    {
        var chatSelected = false;

        foreach (var item in legacy)
        {
            // Skips the bot's own chat as configured in the settings.
            if (item.ChatId == SettingsManager.Options.Bot?.BotChat?.ChatId)
                continue;

            string? channelPhoto = null;

            // A small image is requested only for a photo with a positive ID, otherwise
            // channelPhoto stays null.
            if (item.Photo is { ID: > 0 })
            {
                if (item.Photo != null)
                    channelPhoto = await TelegramClientManager.GetSmallImageAsync(item.Photo.ID);
            }

            // Awaiting the dispatcher call appends the chats one at a time, in the order they were
            // returned.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                TelegramChatViewModelsList.Add(new TelegramChatViewModel(
                    new TelegramChat(item.ChatId, item.Title, channelPhoto,
                        ChannelTradeRisk.NoSet, 0, 0, null, false,
                        null, default(NotFoundAction)), null, null,
                    true, false));

                // The flag is captured by each callback, so only the first chat added is
                // auto-selected, which starts its history load.
                if (!chatSelected)
                {
                    SelectedChat = TelegramChatViewModelsList.FirstOrDefault();
                    chatSelected = true;
                }
            });
        }
    }
}
    #endregion
    
    #region Event Handlers
private void _refresh()
{
    // Refresh reloads the history of the current chat, and does nothing when no chat is selected.
    var selectedChannel = SelectedChat;
    
    _selectedChatChanged(selectedChannel?.telegramChat);
}

private void _recoverMessageAsync()
{
    // The message is captured before SelectedMessage is cleared, because clearing it also sets
    // SendEnabled to false.
    var selectedMessage = SelectedMessage;
    SelectedMessage = null;
    StatusMessage = UIResources.lblLoading;
    
    Task.Run(() =>
    {
        TelegramClientManager.RecoverMessage(selectedMessage);

        // The status changes only after RecoverMessage returns, and it is set back on the main
        // thread.
        ThreadManager.InvokeOnMainThread(
            () => { StatusMessage = UIResources.lblMessageSentToBotty; });
    });
}

private void _selectedChatChanged(TelegramChat? e)
{
    if (e == null) return;

    RefreshVisibility = Visibility.Visible;
    // Disabled until the dispatcher callback below has filled the list.
    CanChangedChannel = false;
    ChannelMessageList.Clear();
    SelectedMessage = null;

    Task.Run(async () =>
    {
        // The history is requested twice with a 15 ms pause between calls, and only the second
        // result is shown.
        await TelegramClientManager.GetChatHistory(e.ChatID);
        await Task.Delay(15);
        var messages = await TelegramClientManager.GetChatHistory(e.ChatID);

        await Application.Current.Dispatcher.BeginInvoke(() =>
        {
            foreach (var item in messages)
                ChannelMessageList.Add(item);

            // Selects the first message, if there is one, which sets SendEnabled.
            SelectedMessage = ChannelMessageList.FirstOrDefault();
            
            RefreshVisibility = Visibility.Collapsed;
            CanChangedChannel = true;
        });
    });
}
    #endregion
}
