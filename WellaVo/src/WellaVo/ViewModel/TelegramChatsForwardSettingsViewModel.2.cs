/*
 * Loads the user's Telegram chats into a filterable list and saves the checked ones, with their
 * risk and author settings, as the forward list in SettingsManager.Options. The constructor starts
 * LoadTelegramChats on a worker thread. That method marshals every change to ChatsList and the
 * progress properties onto the WPF dispatcher, because the list is bound through a
 * CollectionViewSource. Save, run through SaveCommand, validates each checked chat's risk input
 * and then writes the settings on a background task. It raises OnCloseWindows only when every chat
 * passes. After the first load finishes, toggling ShowOnlyChannels runs the whole load again.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using MahApps.Metro.Controls.Dialogs;
using RestClientIxtario;
using NotFoundAction = RestClientBotty.NotFoundAction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel
{
    public class TelegramChatsForwardSettingsViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Set to true in the constructor and never changed afterwards, so the EULA gate in
        /// AdvancedMode always applies.
        /// </summary>
        readonly bool _androidMode;
        bool _advancedModeEnabled;
        /// <summary>
        /// Bound to ChatsList once in the constructor, so a later assignment to the ChatsList
        /// property is not seen by this view.
        /// </summary>
        readonly CollectionViewSource _chatsListViewSource;
        string _chatSearchText;
        IDialogCoordinator _dialogCoordinator;
        bool _isIndeterminate;
        private bool _isLoaded;
        double _percentage;
        Visibility _progressBarVisibility;
        ICommand _saveCommand;
        public event Action OnCloseWindows;
        private bool _showOnlyChannels;
        /// <summary>
        /// Turning the mode on while the EULA is not both accepted and asked shows the dialog
        /// instead of storing the value.
        /// </summary>
        public bool AdvancedMode
        {
            get => _advancedModeEnabled;
            set
            {
                // Both outcomes set the EULA flags before assigning AdvancedMode again. On accept,
                // Accepted and Asked are already true when the nested set runs, so it reaches the
                // else branch instead of reopening the dialog. On decline, the nested value is
                // false and also goes to the else branch.
                if (_androidMode && value && (!SettingsManager.Options.EULATpSlOpen.Accepted || SettingsManager.Options.EULATpSlOpen.Asked == false))
                {
                    bool accepted = UIManager.ShowTPSlOpenEULA();
                    if (accepted)
                    {
                        SettingsManager.Options.EULATpSlOpen.Accepted = true;
                        SettingsManager.Options.EULATpSlOpen.Asked = true;
                        AdvancedMode = true;
                        OnPropertyChanged(nameof(AdvancedModeVisibility));
                        SettingsManager.SaveSettings();
                    }
                    else
                    {
                        AdvancedMode = false;
                        SettingsManager.Options.EULATpSlOpen.Accepted = false;
                        SettingsManager.Options.EULATpSlOpen.Asked = true;
                        OnPropertyChanged(nameof(AdvancedModeVisibility));
                        SettingsManager.SaveSettings();
                    }
                }
                else
                {
                    // Only chats already in the list are updated here; chats added later by
                    // LoadTelegramChats receive _advancedModeEnabled through their constructor.
                    _advancedModeEnabled = value;
                    foreach (var chat in ChatsList)
                    {
                        chat.SetAdvancedModeVisibility(value);
                    }

                    // Only AdvancedModeVisibility is announced; no change notification is raised
                    // for AdvancedMode itself.
                    OnPropertyChanged(nameof(AdvancedModeVisibility));
                }
            }
        }

        public ICollectionView ChatListSourceCollection => _chatsListViewSource.View;

        public string ChatSearchText
        {
            get => _chatSearchText;
            set
            {
                _chatSearchText = value;
                OnPropertyChanged(nameof(ChatSearchText));
                // Refresh reruns ListViewFilter over every item; without it, the view keeps the
                // result of the previous search.
                _chatsListViewSource.View.Refresh();
            }
        }

        public ObservableCollection<TelegramChatViewModel> ChatsList { get; set; } = new ObservableCollection<TelegramChatViewModel>();

        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            set
            {
                _isIndeterminate = value;
                OnPropertyChanged(nameof(IsIndeterminate));
            }
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                _isLoaded = value;
                OnPropertyChanged(nameof(IsLoaded));
            }
        }

        public double Percentage
        {
            get => _percentage;
            set
            {
                _percentage = value;
                OnPropertyChanged(nameof(Percentage));
            }
        }

        /// <summary>
        /// Returns Collapsed whatever the value of AdvancedMode.
        /// </summary>
        public Visibility AdvancedModeVisibility => Visibility.Collapsed;

        public Visibility ProgressBarVisibility
        {
            get => _progressBarVisibility;
            set
            {
                _progressBarVisibility = value;
                OnPropertyChanged(nameof(ProgressBarVisibility));
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Created on first access and reused afterwards, so bindings always get the
                    // same command instance.
                    _saveCommand = new CommandHandler(Save);
                }

                return _saveCommand;
            }
        }

        public bool ShowOnlyChannels
        {
            get => _showOnlyChannels;
            set
            {
                _showOnlyChannels = value;
                // IsLoaded is still false while the constructor runs, so restoring the saved value
                // there does not start a second load. The load already running reads
                // ShowOnlyChannels when it filters the chats.
                if (_isLoaded)
                {
                    Task.Run(LoadTelegramChats);
                }

                OnPropertyChanged(nameof(ShowOnlyChannels));
            }
        }

        /// <summary>
        /// AdvancedMode is assigned after the view source exists, and it can open the EULA dialog
        /// during construction when the saved mode is on. The load task may already be running when
        /// ShowOnlyChannels is restored at the end.
        /// </summary>
        public TelegramChatsForwardSettingsViewModel(IDialogCoordinator instance)
        {
            this._androidMode = true;
            _dialogCoordinator = instance;
            _chatsListViewSource = new CollectionViewSource { Source = ChatsList };
            _chatsListViewSource.Filter += ListViewFilter;
            System.Threading.Tasks.Task.Run(LoadTelegramChats);
            AdvancedMode = SettingsManager.Options.AdvancedMode;
            Percentage = default;
            ProgressBarVisibility = Visibility.Visible;
            IsIndeterminate = true;
            ShowOnlyChannels = SettingsManager.Options.ShowOnlyChannels;
        }

        /// <summary>
        /// ChatsList is set to null only after a load has finished. During a load the collection
        /// object is kept, so the pending dispatcher callbacks still add their items into it.
        /// </summary>
        public void Dispose()
        {
            ChatsList.Clear();
            if (IsLoaded)
            {
                ChatsList = null;
            }
            PropertyChanged = null;
            _dialogCoordinator = null;
            OnCloseWindows = null;
        }

        public async Task LoadTelegramChats()
        {
            // Clearing runs on the dispatcher, as every later change to ChatsList does, because
            // the bound view may only be changed from the UI thread.
            await Application.Current.Dispatcher.InvokeAsync(() => ChatsList.Clear());
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                Percentage = 0;
                IsLoaded = false;
                ProgressBarVisibility = Visibility.Visible;
            });
            // Filtering runs before Take, so with ShowOnlyChannels on, the list can hold up to 100
            // channels rather than the channels among the first 100 chats. IsIndeterminate stays
            // true until this list arrives.
            var telegramChats = (await TelegramClientManager.GetUserChatsList()).Where(c => !ShowOnlyChannels || c.IsChannel).Take(100).ToList();
            await Application.Current.Dispatcher.InvokeAsync(() => IsIndeterminate = false);
            // Take(100) caps Count at 100. Any count below 100 gives addToAdd equal to Count, and
            // exactly 100 gives 0.
            int addToAdd = telegramChats.Count % 100;
            foreach (IChat chat in telegramChats)
            {
                // The step is 100/(Count+addToAdd), rounded to four decimals. For 40 chats it is
                // 100/80 = 1.25, so the bar ends at 50. For 30 chats it is 100/60 = 1.6667, ending
                // near 50. For 100 chats it is 1, ending at 100.
                double percentageCounterAdd = (double)(Math.Round((double)(100) / (telegramChats.Count + addToAdd) * 10000) / 10000);
                // The notification bot's chat and any chat already listed are skipped, but they
                // still advance the progress so the bar keeps moving.
                if (chat.ChatId == SettingsManager.Options.Bot?.BotChat?.ChatId || ChatsList.Any(p => p.ChatID == chat.ChatId))
                {
                    await Application.Current.Dispatcher.InvokeAsync(() => Percentage += percentageCounterAdd);
                    continue;
                }

                // Never assigned, so every chat built below gets a null user name.
                string chatUserName = null;
                List<IMessage> chatLastMessages = new List<IMessage>();
                List<IMessage> chatLastMessagesWithAuthor = new List<IMessage>();
                List<IMessage>.Enumerator enumArray;
                IMessage chatLastMessage;
                // Histories are fetched one chat at a time, so the load time grows with the number
                // of chats.
                chatLastMessages = await TelegramClientManager.GetChatHistory(chat.ChatId);
                enumArray = chatLastMessages.GetEnumerator();
                try
                {
                    while (enumArray.MoveNext())
                    {
                        chatLastMessage = enumArray.Current;
                        // Keeps the first message of each distinct non-blank signature, compared
                        // case-sensitively with string.Equals. Reading stops once four distinct
                        // authors are found.
                        if (!string.IsNullOrWhiteSpace(chatLastMessage.AuthorSignature) && !chatLastMessagesWithAuthor.Any(p => p.AuthorSignature.Equals(chatLastMessage.AuthorSignature)))
                            chatLastMessagesWithAuthor.Add(chatLastMessage);

                        if (chatLastMessagesWithAuthor.Count >= 4) break;
                    }
                }
                finally
                {
                    enumArray.Dispose();
                }

                if (chatLastMessagesWithAuthor.Count > 0)
                {
                    List<AuthorTelegramItem> usersSignatures = new List<AuthorTelegramItem>();
                    foreach (var message in chatLastMessagesWithAuthor)
                    {
                        AuthorTelegramItem signature = new AuthorTelegramItem(message.AuthorSignature, false);
                        usersSignatures.Add(signature);
                    }
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // A chat of the saved forward list takes back its settings; any other starts
                        // unchecked, with Percentage risk set to 0 and the None not-found action.
                        ChatsList.Add(new TelegramChatViewModel(new Model.TelegramChat(chat.ChatId, chat.Title, chatUserName, ChannelTradeRisk.Percentage, 0, 0, usersSignatures, false, null, NotFoundAction.None), this, _dialogCoordinator, false, _advancedModeEnabled));
                        Percentage += (double)percentageCounterAdd;
                    });
                    continue;
                }
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    ChatsList.Add(new TelegramChatViewModel(new Model.TelegramChat(chat.ChatId, chat.Title, chatUserName, ChannelTradeRisk.Percentage, 0, 0, null, false, null, NotFoundAction.None), this, _dialogCoordinator, false, _advancedModeEnabled));
                    Percentage += (double)percentageCounterAdd;
                });
            }
            // Setting IsLoaded to true here enables the reload that a later ShowOnlyChannels
            // change triggers.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                ProgressBarVisibility = Visibility.Collapsed;
                IsLoaded = true;
            });
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Matching upper-cases both sides, so the search "ab" accepts a chat named "Lab". Only
        /// null or empty text accepts everything; a single space still filters by names that
        /// contain a space.
        /// </summary>
        private void ListViewFilter(object sender, FilterEventArgs eventArgs)
        {
            if (!string.IsNullOrEmpty(ChatSearchText))
            {
                if (eventArgs.Item is TelegramChatViewModel chat)
                    eventArgs.Accepted = chat.Name.ToUpper().Contains(ChatSearchText.ToUpper());
            }
            else
            {
                eventArgs.Accepted = true;
            }
        }
        /// <summary>
        /// Checks the flags in priority order: EachTP, then Lots, then Percentage. A chat with none
        /// of them set also gets Percentage.
        /// </summary>
        private ChannelTradeRisk GetRisk(TelegramChatViewModel chat)
        {
            ChannelTradeRisk risk;
            if (chat.UseRiskOnEachTP)
                risk = ChannelTradeRisk.EachTP;
            else if(chat.UseRiskLot)
                risk = ChannelTradeRisk.Lots;
            else if(chat.UseRiskPercentage)
                risk = ChannelTradeRisk.Percentage;
            else
                risk = ChannelTradeRisk.Percentage;

            return risk;
        }

        /// <summary>
        /// Only checked chats are saved. The first chat that fails validation shows an error, not
        /// awaited, and returns before anything is written, so the window stays open.
        /// </summary>
        void Save()
        {
            double channelRiskNumber = 0, channelLotNumber = 0;
            bool useRiskLot;
            List<TelegramChat> forwardChatList = new List<TelegramChat>();
            foreach (TelegramChatViewModel chat in ChatsList)
            {
                if (!chat.IsChecked)
                    continue;

                List<AuthorTelegramItem> authorsEnabled = new List<AuthorTelegramItem>();
                // Every author is kept in the saved list; an unchecked author is stored with
                // IsEnabled false rather than being dropped.
                foreach (AuthorItemViewModel author in chat.AuthorList)
                {
                    authorsEnabled.Add(author.AuthorTelegramItem);
                    author.AuthorTelegramItem.IsEnabled = author.IsChecked;
                }
                // Risk values are validated and saved only when the global risk type is
                // EachChannel. Under any other global type, each chat is saved with Percentage risk
                // and zero amounts.
                if(SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel)
                {
                    // Both amounts are reset for each chat, so a chat using EachTP, which parses
                    // neither, is saved with 0 and 0 rather than the previous chat's numbers.
                    useRiskLot = chat.UseRiskLot;
                    channelRiskNumber = 0;
                    channelLotNumber = 0;

                    if (useRiskLot)
                    {
                        // AllowDecimalPoint with the invariant culture accepts "0.5" but rejects
                        // "-1", "0,5" and " 1" as unparsable. Since negatives cannot parse, the
                        // Abs check only rejects zero.
                        if (double.TryParse(chat.RiskPercentageLots, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out channelLotNumber))
                        {
                            if (Math.Abs(channelLotNumber) <= 0)
                            {
                                _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                                return;
                            }
                        }
                        else
                        {
                            _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                            return;
                        }
                    }
                    else if (chat.UseRiskPercentage)
                    {
                        // Same parsing rules as the lot value, so "1.5" parses as 1.5, while a
                        // comma decimal or a sign fails and shows the same error.
                        if (double.TryParse(chat.RiskPercentage, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out channelRiskNumber))
                        {
                            if (channelRiskNumber == 0)
                            {
                                _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                                return;
                            }
                        }
                        else
                        {
                            _dialogCoordinator.ShowMessageAsync(this, UIResources.lblError, UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero);
                            return;
                        }
                    }
                    // The not-found action chosen per chat applies only in advanced mode.
                    // Otherwise None is stored.
                    forwardChatList.Add(new TelegramChat(chat.ChatID, chat.Name, null, GetRisk(chat), channelLotNumber, channelRiskNumber, authorsEnabled, chat.TakeTradeByTraderName, chat.TpRiskModel, AdvancedMode ? chat.SelectedNotFoundAction : NotFoundAction.None){Alias = chat.Alias});
                    continue;
                }
                forwardChatList.Add(new TelegramChat(chat.ChatID, chat.Name, null, ChannelTradeRisk.Percentage, 0, 0, authorsEnabled, chat.TakeTradeByTraderName, chat.TpRiskModel, AdvancedMode ? chat.SelectedNotFoundAction : NotFoundAction.None){Alias = chat.Alias});
            }
            // This is stored in memory right away; it reaches disk only through the SaveSettings
            // call in the task below.
            SettingsManager.Options.ShowOnlyChannels = ShowOnlyChannels;
            Task.Run(() =>
            {
                lock (SettingsManager.chatForwardsLock)
                {
                    // The lock is shared through SettingsManager.chatForwardsLock. GroupBy keeps
                    // the first entry for each ChatID, so a duplicated chat is saved once, with
                    // the settings of its earliest position in ChatsList.
                    SettingsManager.Options.ForwardChats = forwardChatList.GroupBy(p => p.ChatID).Select(p =>p.First()).ToArray();
                    SettingsManager.SaveSettings();
                }
            });
            SettingsManager.Options.AdvancedMode = AdvancedMode;
            // Raised without waiting for the background save to finish.
            OnCloseWindows?.Invoke();
        }

        #region Events

        /// <summary>
        /// Dispose clears all subscribers by setting this event to null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
