/*
 * Supplies the main window's bound state and runs the background polling that keeps the MetaTrader
 * order list and account figures current. Setting a connection status string also sets the
 * matching colour, and changing the search text refreshes both trade views. startMetatraderTask
 * runs UpdateRunningListLoop on a cold Task. Each pass compares the terminal's open orders with
 * RunningList by Ticket, then posts additions, removals, per-order updates and Balance/Equity
 * changes to the main thread through ThreadManager.InvokeOnMainThread.
 */
#region Using

using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using MetatraderApi;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;

#endregion Using

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region Properties

        #region Color and status of telegram and metatrader conenctions

        /// <summary>
        /// Unlike the two colours below, no status string in this file sets this brush, so it
        /// changes only when assigned directly.
        /// </summary>
        public Brush ConnectionBotStatusColor
        {
            get => _connectionBotStatusColor;
            set
            {
                _connectionBotStatusColor = value;

                OnPropertyChanged(nameof(ConnectionBotStatusColor));
            }
        }

        /// <summary>
        /// The colour is set before the status change is raised. UIResources.lblConnected gives
        /// LightGreen and lblConnecting gives Orange; any other text, including null, gives Red.
        /// </summary>
        public string ConnectionStatus
        {
            get => _connectionStatus;
            set
            {
                _connectionStatus = value;
                ConnectionStatusColor = value == UIResources.lblConnected
                    ? Brushes.LightGreen
                    : value == UIResources.lblConnecting
                        ? Brushes.Orange
                        : Brushes.Red;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        public Brush ConnectionStatusColor
        {
            get => _connectionStatusColor;
            set
            {
                _connectionStatusColor = value;

                OnPropertyChanged(nameof(ConnectionStatusColor));
            }
        }

        /// <summary>
        /// Uses the same text-to-colour mapping as ConnectionStatus, applied to the Telegram
        /// status.
        /// </summary>
        public string ConnectionTelegramStatus
        {
            get => _connectionTelegramStatus;
            set
            {
                _connectionTelegramStatus = value;

                ConnectionTelegramStatusColor = value == UIResources.lblConnected
                    ? Brushes.LightGreen
                    : value == UIResources.lblConnecting
                        ? Brushes.Orange
                        : Brushes.Red;

                OnPropertyChanged(nameof(ConnectionTelegramStatus));
            }
        }

        public Brush ConnectionTelegramStatusColor
        {
            get => _connectionTelegramStatusColor;
            set
            {
                _connectionTelegramStatusColor = value;

                OnPropertyChanged(nameof(ConnectionTelegramStatusColor));
            }
        }

        #endregion Color and status of telegram and metatrader conenctions

        /// <summary>
        /// Each command is created on first read and cached in its backing field, so every binding
        /// gets the same instance.
        /// </summary>
        public ICommand ContactSupportCommand =>
            _contactSupportCommand ??= new CommandHandler(() => SendMessageCommand());

        /// <summary>
        /// The setter raises no PropertyChanged, so a binding sees a replaced collection only when
        /// it reads the property again. Adds and removes still notify through the
        /// ObservableCollection.
        /// </summary>
        public ObservableCollection<ConversationViewModel> ConversationList
        {
            get => _conversationList;
            set => _conversationList = value;
        }

        public ICommand ExportToCSVCommand =>
            exportToCSVCommand ??= new CommandHandler(() => ExportHistoricToCSV());

        /// <summary>
        /// These expose the View of each CollectionViewSource, and HistorySearchText calls Refresh
        /// on both views.
        /// </summary>
        public ICollectionView HistoricalSourceCollection => historicalTradeViewSource.View;
        public ICollectionView RunningSourceCollection => runningTradeViewSource.View;

        public ObservableCollection<ForexItemViewModel> HistoricList
        {
            get => _historicList;
            set => _historicList = value;
        }

        public ObservableCollection<int> DelayList
        {
            get => _timeFrameList;
            set => _timeFrameList = value;
        }

        public ObservableCollection<MetatraderOrderViewModel> RunningList
        {
            get => _runningList;
            set => _runningList = value;
        }

        /// <summary>
        /// No change is raised for this property itself. Instead it raises "totalPagesText" by its
        /// literal name.
        /// </summary>
        public string HistorySearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;

                {
                    // The text is stored before the refreshes, so anything the views evaluate
                    // during Refresh sees the new value.
                    runningTradeViewSource.View.Refresh();
                    OnPropertyChanged("totalPagesText");
                    historicalTradeViewSource.View.Refresh();
                }
            }
        }

        #region Properties for CSV

        public bool IsConversationChanged
        {
            get => _isConversationChanged;
            set
            {
                _isConversationChanged = value;
                OnPropertyChanged(nameof(IsConversationChanged));
            }
        }

        #endregion Properties for CSV

        #region License

        public Brush LicenseStateColor
        {
            get => _licenseBrush;
            set
            {
                _licenseBrush = value;
                OnPropertyChanged(nameof(LicenseStateColor));
            }
        }

        public string LicenseStatus
        {
            get => _licenseText;
            set
            {
                _licenseText = value;
                OnPropertyChanged(nameof(LicenseStatus));
            }
        }

        #endregion License

        #region Refresh

        /// <summary>
        /// UpdateRunningListLoop reads this value at the start of every pass, so a new delay
        /// applies from the next pass. A value of 0 only yields the thread between polls.
        /// </summary>
        public int SelectedMs
        {
            get => _selectedMs;
            set
            {
                _selectedMs = value;
                OnPropertyChanged(nameof(SelectedMs));
            }
        }

        /// <summary>
        /// The polling loop assigns Balance and Equity on the main thread.
        /// </summary>
        public double Balance
        {
            get => _balance;
            set
            {
                _balance = value;
                OnPropertyChanged(nameof(Balance));
            }
        }

        public double Equity
        {
            get => _equity;
            set
            {
                _equity = value;
                OnPropertyChanged(nameof(Equity));
            }
        }

        #endregion Refresh

        public ICommand SettingsCommand => _openSettingsCommand ??= new CommandHandler(() => OpenSettingsCommand());

        /// <summary>
        /// The command parameter is the URL handed to Navigate, and the async lambda awaits the
        /// launch.
        /// </summary>
        public ICommand NavigateCommand => _navigateCommand ??= new RelayCommand<string>(async r => await Navigate(r));

        public bool ShowStatus
        {
            get => _showStatus;
            set
            {
                _showStatus = value;
                OnPropertyChanged(nameof(ShowStatus));
            }
        }

        public ICommand ShowStatusCommand => _showStatusCommand ??= new CommandHandler(() => ShowHideConsoleCommand());

        public Visibility TelegramConnectingVisibility
        {
            get { return _telegramConnectingVisibility; }
            set
            {
                _telegramConnectingVisibility = value;
                OnPropertyChanged(nameof(TelegramConnectingVisibility));
            }
        }

        public string TextChat
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                OnPropertyChanged(nameof(TextChat));
            }
        }

        public string Version => $"BoTTY Version: {typeof(App).Assembly.GetName().Version.ToString(3)}";

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A Task built with new Task does not run until Start is called. A new one is built only
        /// when none exists or the last one was canceled or faulted, and Start is skipped while the
        /// task is running.
        /// </summary>
        private void startTask()
        {
            if (taskUpdateAccount == null || taskUpdateAccount.Status == TaskStatus.Canceled || taskUpdateAccount.Status == TaskStatus.Faulted)
            {
                taskUpdateAccount = new Task(() => UpdateAccountInfo());
            }

            if (taskUpdateAccount.Status != TaskStatus.Running)
            {
                taskUpdateAccount.Start();
            }
        }

        /// <summary>
        /// A completed loop in any final state is replaced. Start runs only on a Created task, so
        /// calling this while the loop is scheduled or running does nothing.
        /// </summary>
        private void startMetatraderTask()
        {
            if (WellaVo.Managers.MetaTraderManager.Log)
            {
                Logger.Log("startTask");
                Logger.Log("updateListTask: " + (taskUpdateRunningList == null ? "null" : "not null"));
                Logger.Log($"updateListTask status: {taskUpdateRunningList?.Status}");
            }

            // A loop that has ended (its tab was left) is replaced, since a task starts only once.
            if (taskUpdateRunningList == null || taskUpdateRunningList.IsCompleted)
            {
                taskUpdateRunningList = new Task(() => UpdateRunningListLoop());
            }

            if (taskUpdateRunningList.Status == TaskStatus.Created)
            {
                taskUpdateRunningList.Start();
            }
        }

        /// <summary>
        /// Runs until UpdateRunningList is false. The flag is checked only at the top of each pass,
        /// so clearing it lets the current pass finish, including its sleep.
        /// </summary>
        private void UpdateRunningListLoop()
        {
            while (UpdateRunningList)
            {
                Thread.Sleep(SelectedMs);

                // While disconnected, each retry waits SelectedMs plus 500 ms and leaves the list
                // untouched.
                if (!MetatraderApi.MetaTraderManager.IsConnected)
                {
                    Thread.Sleep(500);
                    continue;
                }

                // ToList fixes one snapshot, so the closed/new comparisons and the later updates
                // all work on the same set.
                var openedOrders = MetatraderApi.MetaTraderManager.GetAllOpenedOrders().ToList();

                // Orders shown in the list that are no longer open in the terminal
                var closedOrders = RunningList
                    .Select(vm => new
                    {
                        vm,
                        isOpened = openedOrders.Any(order => order.Ticket == vm.Ticket)
                    })
                    .Where(x => !x.isOpened)
                    .Select(x => x.vm)
                    .ToList();

                // Orders open in the terminal that are not in the list yet
                List<IMetatraderOrder> newlyOpenedOrders = openedOrders
                    .Select(order => new
                    {
                        order,
                        exists = RunningList.Any(vm => vm.Ticket == order.Ticket)
                    })
                    .Where(x => !x.exists)
                    .Select(x => x.order)
                    .ToList();

                // Worked case: the list holds tickets 1 and 2 and the terminal reports 2 and 3.
                // Ticket 1 is removed and ticket 3 is added; only ticket 2 reaches UpdateUI below.
                ThreadManager.InvokeOnMainThread(() =>
                {
                    foreach (var closedOrder in closedOrders)
                    {
                        RunningList.Remove(closedOrder);
                    }
                });

                foreach (var order in newlyOpenedOrders)
                {
                    // Null entries are skipped. Each new order is added to the list in its own
                    // main-thread call.
                    if (order != null)
                    {
                        ThreadManager.InvokeOnMainThread(() => RunningList.Add(new MetatraderOrderViewModel(order)));
                    }
                }

                // Removing the new orders leaves openedOrders holding only tickets that were
                // already listed. View models created this pass therefore get no UpdateUI call
                // until the next pass.
                foreach (var order in newlyOpenedOrders)
                {
                    openedOrders.Remove(order);
                }

                // Both figures are read on the polling thread. Only the property assignments are
                // posted, so PropertyChanged is raised on the main thread.
                var balance = MetatraderApi.MetaTraderManager.GetAccountBalance();
                var equity = MetatraderApi.MetaTraderManager.GetAccountEquity();

                ThreadManager.InvokeOnMainThread(() =>
                {
                    Balance = balance;
                    Equity = equity;
                });

                foreach (var order in openedOrders)
                {
                    // Each order gets its own event, and the loop blocks until the main thread has
                    // applied that update. This keeps per-order updates in sequence and stops the
                    // pass from running ahead of the UI.
                    var resetEvent = new ManualResetEvent(false);
                    // The match is looked up on the polling thread. The null-conditional call
                    // skips an order with no view model in the list.
                    var matchOrder = RunningList.FirstOrDefault(x => x.Ticket == order.Ticket);

                    ThreadManager.InvokeOnMainThread(() =>
                    {
                        matchOrder?.UpdateUI(order);
                        resetEvent.Set();
                    });

                    // Wait for the event to be signaled
                    resetEvent.WaitOne();
                }
            }
        }

        /// <summary>
        /// Opens the link in the default browser.
        /// </summary>
        private Task Navigate(string url)
        {
            // UseShellExecute lets the system open the URL with its default handler. Task.Run
            // keeps the launch off the caller's thread.
            return Task.Run(() => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }));
        }

        private void EditTradeHelpText()
        {
            // Sends the fixed "trade already finished" text to the chat id from settings. Wait()
            // blocks the caller until sending completes.
            Sendmessagetousers(UIResources.lblSmartModifyTradeAlreadyFinished, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }

        private void ModifiedHelpText()
        {
            // Sends the "trade not found" text the same way, blocking the caller until it is sent.
            Sendmessagetousers(UIResources.lblTradeNotFound, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }

        #endregion Methods
    }
}
