/*
 * Backs a window where the user picks which Telegram chats to forward and sets per-chat risk,
 * take-profit and stop-loss values, then writes them into the application settings. The
 * constructor starts a background load that fills ChatsList from TelegramClientManager. Every
 * change to the list or to the progress properties is sent through the UI dispatcher. A
 * CollectionViewSource over ChatsList filters the displayed chats by ChatSearchText.
 * LoadMoreCommand and SearchMoreCommand append more chats. SaveCommand checks the ticked chats,
 * builds TelegramChat records and stores them under SettingsManager.chatForwardsLock before
 * raising OnCloseWindows.
 */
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
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;
using TelegramWrapper.Model;

namespace WellaVo.ViewModel
{
	public class TelegramChatsForwardSettingsViewModel : INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Raised at the end of HandleSaveCommand, right after the settings write is queued on a
		/// background task, so listeners cannot assume the settings are already on disk.
		/// </summary>
		public event Action OnCloseWindows;

		/// <summary>
		/// Set to true in the constructor; while true, saving also switches
		/// SettingsManager.Options.AdvancedMode on.
		/// </summary>
		private readonly bool UpdateAdvancedMode;
		private bool _showOnlyChannels;
		/// <summary>
		/// Supplies the view behind ChatListSourceCollection; FilterCollection decides which items
		/// that view shows.
		/// </summary>
		private readonly CollectionViewSource _ChatListCollectionViewSource;
		private string _chatSearchText;
		public ObservableCollection<TelegramChatViewModel> ChatsList { get; set; }
		private IDialogCoordinator instance;
		private bool _isIndeterminate;
		private bool _isLoaded;
		private double _percentage;
		private Visibility _progressBarVisibility;

		public event PropertyChangedEventHandler PropertyChanged;
		private ICommand _saveCommand;
		private ICommand _searchMoreCommand;
		private ICommand _loadMoreCommand;
		/// <summary>
		/// Passed as the second argument to GetUserChatsList, next to 100; LoadMoreCommand
		/// increments it and a change of ShowOnlyChannels resets it to 0.
		/// </summary>
		private int _offsetChats;

		public TelegramChatsForwardSettingsViewModel(IDialogCoordinator instance)
		{
			this.ChatsList = new ObservableCollection<TelegramChatViewModel>();
			this.Percentage = 0;

			this.ProgressBarVisibility = Visibility.Visible;
			this.IsIndeterminate = true;

			this._ChatListCollectionViewSource = new CollectionViewSource();
			this._ChatListCollectionViewSource.Filter += FilterCollection;
			_ChatListCollectionViewSource.Source = this.ChatsList;
			this.instance = instance;
			this.UpdateAdvancedMode = true;

			// IsLoaded is still false here, so this setter does not start a load of its own; the
			// Task.Run below performs the first load.
			ShowOnlyChannels = SettingsManager.Options.ShowOnlyChannels;
			// Runs off the UI thread; the loaders marshal their collection and progress updates
			// back through the dispatcher.
			Task.Run(() => ActiveLoadChats());
		}

		/// <summary>
		/// Property 4 <see cref="ICollectionView"/>
		/// </summary>
		/// <value>
		/// The chat list source collection.
		/// </value>
		public ICollectionView ChatListSourceCollection
		{
			get { return _ChatListCollectionViewSource.View; }
		}

		/// <summary>
		/// Property 5 <see cref="String"/>
		/// </summary>
		/// <value>
		/// The chat search text.
		/// </value>
		public string ChatSearchText
		{
			get { return this._chatSearchText; }
			set
			{
				this._chatSearchText = value;
				// The field is assigned before Refresh because FilterCollection reads
				// ChatSearchText for every item while the view is rebuilt.
				this._ChatListCollectionViewSource.View.Refresh();
				OnPropertyChanged("ChatSearchText");
			}
		}

		/// <summary>
		/// Property 3 <see cref="Boolean"/>
		/// </summary>
		/// <value>
		/// True if this WellaVo.ViewModel.TelegramChatsForwardSettingsViewModel show only channels, false if not.
		/// </value>
		public bool ShowOnlyChannels
		{
			get { return _showOnlyChannels; }
			set
			{
				this._showOnlyChannels = value;
				// Switching the channel filter restarts paging from offset 0; the reload runs only
				// if a previous load has finished, and LoadTelegramChats clears the list first.
				this._offsetChats = 0;
				if (IsLoaded)
				{
					Task.Run(async () => await LoadTelegramChats());
				}
				OnPropertyChanged("ShowOnlyChannels");
			}
		}

		/// <summary>
		/// Property 9 <see cref="ICommand"/>
		/// </summary>
		/// <value>
		/// The save command.
		/// </value>
		public ICommand SaveCommand
		{
			// Created on first access and cached, so bindings always receive the same command
			// instance.
			get { return _saveCommand ?? (_saveCommand = new CommandHandler(HandleSaveCommand)); }
		}

		/// <summary>
		/// Property 10 <see cref="ICommand"/>
		/// </summary>
		/// <value>
		/// The search more command.
		/// </value>
		public ICommand SearchMoreCommand
		{
			get
			{
				return _searchMoreCommand ??
					   (_searchMoreCommand = new CommandHandler(HandleSearchMoreCommand));
			}
		}

		public ICommand LoadMoreCommand
		{
			get { return _loadMoreCommand ?? (_loadMoreCommand = new CommandHandler(HandleLoadMoreCommand)); }
		}

		#region Events
		/// <summary>
		/// Makes up to two load attempts 250 ms apart. LoadTelegramChats returns false when it gets
		/// no chats or throws. If both attempts fail, the progress bar is hidden and IsLoaded is
		/// set, which lets a later ShowOnlyChannels change trigger a reload.
		/// </summary>
		private async Task ActiveLoadChats()
		{
			if (await LoadTelegramChats())
				return;

			await Task.Delay(250);

			if (await LoadTelegramChats())
				return;

			await App.Current.Dispatcher.BeginInvoke(new Action(ReactivateProgressBarVisibility));
		}
		#endregion

		#region Handles Events

		private void HandleSearchMoreCommand()
		{
			// The query text is captured on the calling thread before the background task starts,
			// so typing afterwards does not change the running search.
			string text = ChatSearchText;
			Task.Run(async () =>
			{
				IChat[] chats = await TelegramClientManager.SearchChatsData(text);

				if (chats == null || chats.Count() == 0)
				{
					await App.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						ProgressBarVisibility = Visibility.Collapsed;
					}));
					return;
				}

				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					IsIndeterminate = false;
				}));
				// Each returned chat adds one Step to Percentage, whether it is added or skipped;
				// for example, 4 results add 25 each.
				double Step = 100.0 / chats.Count();

				foreach (var item in chats)
				{
					var bot = SettingsManager.Options.Bot;

					// A result is skipped if it is already listed, if it is the configured bot's
					// own chat, or if ShowOnlyChannels is on and it is not a channel.
					bool addChat = ChatsList.FirstOrDefault(x => x.ChatID == item.ChatId) == null
						&& item.ChatId != bot?.BotChat?.ChatId
						&& !(ShowOnlyChannels && !item.IsChannel)
						&& !ChatsList.Any(x => x.ChatID == item.ChatId);

					if (!addChat)
					{
						await App.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							Percentage = Percentage + Step;
						}));
						continue;
					}

					// The chat history is read only to collect author signatures; null messages
					// and messages without a signature add nothing.
					ICollection<TelegramWrapper.Model.IMessage> messages = await TelegramClientManager.GetChatHistory(item.ChatId);

					foreach (var message in messages)
					{
						if (message == null) continue;

						if (string.IsNullOrEmpty(message.AuthorSignature))
							continue;

						item.Authors.Add(message.AuthorSignature);
					}

					List<AuthorTelegramItem> authorTelegramItems = new List<AuthorTelegramItem>();

					foreach (var author in item.Authors)
					{
						// Every collected author starts out disabled; the user enables authors
						// before saving.
						authorTelegramItems.Add(new AuthorTelegramItem(author, false));
					}

					// Stays null when the chat has no photo or the photo has no local path.
					string InfoPath = null;

					if (item.Photo != null && !string.IsNullOrEmpty(item.Photo.LocalPath))
						InfoPath = item.Photo.LocalPath;

					await App.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						Percentage = Percentage + Step;
						ChatsList.Add(new TelegramChatViewModel(new TelegramChat(item.ChatId, item.Title, InfoPath, ChannelTradeRisk.FIXED, 0, 0, authorTelegramItems, false, null, default(RestClientBotty.NotFoundAction)), this, this.instance, false));
					}));
				}

				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.ProgressBarVisibility = Visibility.Collapsed;
					this.IsLoaded = true;
				}));
			});
		}

		/// <summary>
		/// Moves to the next offset and appends that page through LoadChats, which, unlike
		/// LoadTelegramChats, keeps the chats already listed.
		/// </summary>
		private void HandleLoadMoreCommand()
		{
			this._offsetChats++;
			Task.Run(LoadChats);
		}

		/// <summary>
		/// An empty search accepts every item. Otherwise the match is a case-insensitive substring
		/// test done by upper-casing both strings, so "gold" matches "Gold Signals".
		/// </summary>
		private void FilterCollection(object sender, FilterEventArgs e)
		{
			var search = ChatSearchText;

			if (string.IsNullOrEmpty(search))
			{
				e.Accepted = true;
				return;
			}

			TelegramChatViewModel item = e.Item as TelegramChatViewModel;
			e.Accepted = item.Name.ToUpper().Contains(search.ToUpper());
		}

		/// <summary>
		/// UseRiskOnEachTP takes precedence over UseRiskLot; a chat with neither flag, including
		/// percentage mode, maps to FIXED.
		/// </summary>
		private ChannelTradeRisk GetTradeRisk(TelegramChatViewModel chat)
		{
			if (chat.UseRiskOnEachTP)
				return ChannelTradeRisk.ONEACHENTRY;
			else if (chat.UseRiskLot)
				return ChannelTradeRisk.FIXEDLOT;
			else
				return ChannelTradeRisk.FIXED;
		}

		private void HandleSaveCommand()
		{
			List<TelegramChat> chats = new List<TelegramChat>();

			foreach (var chat in ChatsList)
			{
				// Only ticked chats are saved; unticked ones are dropped from ForwardChats.
				if (!chat.IsChecked)
					continue;

				List<AuthorTelegramItem> authorTelegramItems = new List<AuthorTelegramItem>();

				foreach (var item in chat.AuthorList)
				{
					// Writes each author's checkbox state back into the existing
					// AuthorTelegramItem before reusing that item in the saved list.
					item.AuthorTelegramItem.IsEnabled = item.IsChecked;
					authorTelegramItems.Add(item.AuthorTelegramItem);
				}

				// Pip fields must parse as whole numbers; blank or non-integer text such as "12.5"
				// is saved as 0.
				int TPSLPips = 0;
				if (int.TryParse(chat.SLPips, out int TPSLPipsint))
					TPSLPips = TPSLPipsint;

				int TP1PipsTrader = 0;
				if (int.TryParse(chat.TP1Pips, out int TP1PipsTraderint))
					TP1PipsTrader = TP1PipsTraderint;

				int TP2PipsTrader = 0;
				if (int.TryParse(chat.TP2Pips, out int TP2PipsTraderint))
					TP2PipsTrader = TP2PipsTraderint;

				int TP3PipsTrader = 0;
				if (int.TryParse(chat.TP3Pips, out int TP3PipsTraderint))
					TP3PipsTrader = TP3PipsTraderint;

				// Risk is checked only when the global TradeRisk is FIXED; in every other mode the
				// chat is stored with FIXED risk and zero risk values.
				if (SettingsManager.Options.TradeRisk == Model.Enums.ChannelTradeRisk.FIXED)
				{
					double risk = 0;
					double riskpercentage = 0;

					if (chat.UseRiskLot)
					{
						// Parsed with the invariant culture, so the value needs a decimal point,
						// as in "0.5".
						if (double.TryParse(chat.RiskPercentageLots, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out risk))
						{
							// Only an exact zero fails this test; negative values pass.
							if (Math.Abs(risk) <= 0)
							{
								// The first invalid chat shows the error and ends the save, so
								// nothing is written and the window stays open.
								instance.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
													 Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero,
													 MessageDialogStyle.Affirmative, null);
								return;
							}
						}
						else
						{
							instance.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
												 Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero,
												 MessageDialogStyle.Affirmative, null);
							return;
						}
					}
					else if (chat.UseRiskPercentage)
					{
						if (double.TryParse(chat.RiskPercentage, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out riskpercentage))
						{
							// As with lots, only an exact zero or unparsable text blocks the save.
							if (riskpercentage == 0)
							{
								instance.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
													 Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero,
													 MessageDialogStyle.Affirmative, null);
								return;
							}
						}
						else
						{
							instance.ShowMessageAsync(this, Bot.Resources.UIResources.lblError,
												 Bot.Resources.UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero,
												 MessageDialogStyle.Affirmative, null);
							return;
						}
					}

					// When neither lot nor percentage mode is chosen, both risk values stay 0 and
					// no check applies. DefaultSymbol is trimmed and upper-cased, so " eurusd "
					// becomes "EURUSD", and a blank value becomes null.
					chats.Add(new TelegramChat(chat.ChatID, chat.Name, null, GetTradeRisk(chat), risk,
						riskpercentage, authorTelegramItems, chat.TakeTradeByTraderName, chat.TpRiskModel, chat.SelectedNotFoundAction)
					{
						Alias = chat.Alias,
						TP1Pips = TP1PipsTrader,
						TP2Pips = TP2PipsTrader,
						TP3Pips = TP3PipsTrader,
						SLPips = TPSLPips,
						DefaultSymbol = string.IsNullOrWhiteSpace(chat.DefaultSymbol) ? null : chat.DefaultSymbol.Trim().ToUpperInvariant()
					});
				}
				else
				{
					chats.Add(new TelegramChat(chat.ChatID, chat.Name, null, ChannelTradeRisk.FIXED, 0, 0, authorTelegramItems, chat.TakeTradeByTraderName, chat.TpRiskModel, chat.SelectedNotFoundAction)
					{
						Alias = chat.Alias,
						TP1Pips = TP1PipsTrader,
						TP2Pips = TP2PipsTrader,
						TP3Pips = TP3PipsTrader,
						SLPips = TPSLPips,
						DefaultSymbol = string.IsNullOrWhiteSpace(chat.DefaultSymbol) ? null : chat.DefaultSymbol.Trim().ToUpperInvariant()
					});
				}
			}

			// This flag is set immediately on the calling thread; the chat list itself is written
			// later by the background task.
			SettingsManager.Options.ShowOnlyChannels = ShowOnlyChannels;
			if (this.UpdateAdvancedMode)
				SettingsManager.Options.AdvancedMode = true;

			Task.Run(() =>
			{
				lock (SettingsManager.chatForwardsLock)
				{
					// Keeps only the first entry for each ChatID. The lock then covers replacing
					// the list, resetting the lookup cache, the blocking InitPts call over the
					// saved ids and the save to disk, all as one step.
					SettingsManager.Options.ForwardChats = chats.GroupBy(k => k.ChatID).Select(k => k.First()).ToArray();
					TelegramClientManager.ResetChatLookupCache();
					TelegramClientManager.InitPts(SettingsManager.Options.ForwardChats?.Select(k => k.ChatID).ToArray(), false).Wait();
					SettingsManager.SaveSettings();
				}
			});

			// Closes the window without waiting for the background save to finish.
			OnCloseWindows?.Invoke();
		}

		/// <summary>
		/// Used by ActiveLoadChats after both load attempts have failed.
		/// </summary>
		private void ReactivateProgressBarVisibility()
		{
			this.ProgressBarVisibility = Visibility.Collapsed;
			this.IsLoaded = true;
		}

		/// <summary>
		/// Clears the list and loads the chats at the current _offsetChats. It returns true
		/// whenever any chats come back, even if all of them are filtered out. Exceptions are
		/// logged and reported as false.
		/// </summary>
		public async Task<bool> LoadTelegramChats()
		{
			try
			{
				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					ChatsList.Clear();
				}));

				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					Percentage = 0;
					IsLoaded = false;
					ProgressBarVisibility = Visibility.Visible;
				}));

				List<IChat> chats = await TelegramClientManager.GetUserChatsList(100, this._offsetChats);
				if (chats == null || chats.Count == 0)
				{
					await App.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						ProgressBarVisibility = Visibility.Collapsed;
					}));
					return false;
				}

				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					IsIndeterminate = false;
				}));
				// For example, a full page of 100 chats moves the progress bar 1.0 per chat.
				double Step = 100.0 / chats.Count;

				foreach (var chat in chats)
				{
					var bot = SettingsManager.Options.Bot;

					// Uses the same skip rules as the search, but fetches no history, so these
					// chats start with an empty author list.
					if (chat.ChatId == bot?.BotChat?.ChatId
						|| (ShowOnlyChannels && !chat.IsChannel)
						|| ChatsList.Any((TelegramChatViewModel cvm) => cvm.ChatID == chat.ChatId))
					{
						await App.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							Percentage = Percentage + Step;
						}));
						continue;
					}

					List<AuthorTelegramItem> authorTelegramItems = new List<AuthorTelegramItem>();

					string InfoPath = null;

					if (chat.Photo != null && !string.IsNullOrEmpty(chat.Photo.LocalPath))
						InfoPath = chat.Photo.LocalPath;

					await App.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						Percentage = Percentage + Step;
						ChatsList.Add(new TelegramChatViewModel(new TelegramChat(chat.ChatId,
							chat.Title, InfoPath, ChannelTradeRisk.FIXED, 0, 0, authorTelegramItems,
							false, null, default(RestClientBotty.NotFoundAction)), this, this.instance, false));
					}));
				}

				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					ProgressBarVisibility = Visibility.Collapsed;
					IsLoaded = true;
				}));
				return true;
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return false;
			}
		}

		/// <summary>
		/// Loads the chats list.
		/// </summary>
		/// <returns>System.Threading.Tasks.Task.</returns>
		private async Task LoadChats()
		{
			// Appends a page without clearing the list and leaves IsLoaded unchanged; there is no
			// try/catch, so an exception ends the task.
			await App.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				Percentage = 0;
				ProgressBarVisibility = Visibility.Visible;
				IsIndeterminate = true;
			}));

			List<IChat> chats = await TelegramClientManager.GetUserChatsList(100, this._offsetChats);
			if (chats == null || chats.Count == 0)
			{
				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					ProgressBarVisibility = Visibility.Collapsed;
				}));
				return;
			}

			await App.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				IsIndeterminate = false;
			}));
			double Step = 100.0 / chats.Count;

			foreach (var chat in chats)
			{
				var bot = SettingsManager.Options.Bot;

				if (chat.ChatId == bot?.BotChat?.ChatId
					|| (ShowOnlyChannels && !chat.IsChannel)
					|| ChatsList.Any((TelegramChatViewModel cvm) => cvm.ChatID == chat.ChatId))
				{
					await App.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						Percentage = Percentage + Step;
					}));
					continue;
				}

				List<AuthorTelegramItem> authorTelegramItems = new List<AuthorTelegramItem>();

				string InfoPath = null;

				if (chat.Photo != null && !string.IsNullOrEmpty(chat.Photo.LocalPath))
					InfoPath = chat.Photo.LocalPath;

				await App.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					Percentage = Percentage + Step;
					ChatsList.Add(new TelegramChatViewModel(new TelegramChat(chat.ChatId,
						chat.Title, InfoPath, ChannelTradeRisk.FIXED, 0, 0, authorTelegramItems,
						false, null, default(RestClientBotty.NotFoundAction)), this, this.instance, false));
				}));
			}

			await App.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				ProgressBarVisibility = Visibility.Collapsed;
			}));
		}
		#endregion

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// Copying the handler to a local first means that a subscriber removed between the
			// check and the call cannot leave a null to invoke.
			PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if (propertyChanged == null) return;
			propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Gets a value indicating whether this
		/// WellaVo.ViewModel.TelegramChatsForwardSettingsViewModel is
		/// indeterminate.
		/// </summary>
		/// <value>
		/// True if this WellaVo.ViewModel.TelegramChatsForwardSettingsViewModel is
		/// indeterminate, false if not.
		/// </value>
		public bool IsIndeterminate
		{
			get { return _isIndeterminate; }
			set
			{
				this._isIndeterminate = value;
				OnPropertyChanged("IsIndeterminate");
			}
		}

		/// <summary>
		/// Gets a value indicating whether this WellaVo.ViewModel.TelegramChatsForwardSettingsViewModel is loaded.
		/// </summary>
		/// <value>
		/// True if this WellaVo.ViewModel.TelegramChatsForwardSettingsViewModel is loaded, false if not.
		/// </value>
		public bool IsLoaded
		{
			// Set only at the end of a completed load; ShowOnlyChannels reloads only while this is
			// true.
			get { return _isLoaded; }
			set
			{
				this._isLoaded = value;
				OnPropertyChanged("IsLoaded");
			}
		}

		/// <summary>
		/// Gets or sets the percentage.
		/// </summary>
		/// <value>
		/// The percentage.
		/// </value>
		public double Percentage
		{
			// The loaders reset it to 0 and raise it by 100 / count per chat, so it ends near 100.
			get { return _percentage; }
			set
			{
				this._percentage = value;
				OnPropertyChanged("Percentage");
			}
		}

		/// <summary>
		/// Gets or sets the visibility of the progress bar.
		/// </summary>
		/// <value>
		/// The progress bar visibility.
		/// </value>
		public Visibility ProgressBarVisibility
		{
			get { return _progressBarVisibility; }
			set
			{
				this._progressBarVisibility = value;
				OnPropertyChanged("ProgressBarVisibility");
			}
		}

		public void Dispose()
		{
		}
	}
}
