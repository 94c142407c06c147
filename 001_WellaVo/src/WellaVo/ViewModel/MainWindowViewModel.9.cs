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

#endregion Using

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region Properties

        #region Color and status of telegram and metatrader conenctions

        public Brush ConnectionBotStatusColor
        {
            get => oo;
            set
            {
                oo = value;

                OnPropertyChanged(nameof(ConnectionBotStatusColor));
            }
        }

        public string ConnectionStatus
        {
            get => op;
            set
            {
                op = value;
                // Connected maps to light green, connecting to orange, and any other text,
                // including null, to red. The colour is set before the status change is raised.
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
            get => oq;
            set
            {
                oq = value;

                OnPropertyChanged(nameof(ConnectionStatusColor));
            }
        }

        public string ConnectionTelegramStatus
        {
            get => @or;
            set
            {
                @or = value;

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
            get => os;
            set
            {
                os = value;

                OnPropertyChanged(nameof(ConnectionTelegramStatusColor));
            }
        }

        #endregion Color and status of telegram and metatrader conenctions

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand ContactSupportCommand =>
            ot ??= new CommandHandler(async () => await ContactSupportAsync());

        public ObservableCollection<ConversationViewModel> ConversationList
        {
            get => pj;
            set => pj = value;
        }

        public ICommand ExportToCSVCommand =>
            exportToCSVCommand ??= new CommandHandler(() => ExportToCSV());

        public ICollectionView HistoricalSourceCollection => ov.View;
        public ICollectionView RunningSourceCollection => ow.View;

        public ObservableCollection<ForexItemViewModel> HistoricList
        {
            get => pk;
            set => pk = value;
        }

        public ObservableCollection<int> DelayList
        {
            get => pl;
            set => pl = value;
        }

        public ObservableCollection<MetatraderOrderViewModel> RunningList
        {
            get => pm;
            set => pm = value;
        }

        /// <summary>
        /// Setting the text refreshes both collection views, so their filters are re-evaluated
        /// against the new value.
        /// </summary>
        public string HistorySearchText
        {
            get => ox;
            set
            {
                ox = value;

                {
                    ow.View.Refresh();
                    OnPropertyChanged("totalPagesText");
                    ov.View.Refresh();
                }
            }
        }

        #region Properties for CSV

        public bool IsConversationChanged
        {
            get => oy;
            set
            {
                oy = value;
                OnPropertyChanged(nameof(IsConversationChanged));
            }
        }

        #endregion Properties for CSV

        #region License

        public Brush LicenseStateColor
        {
            get => oz;
            set
            {
                oz = value;
                OnPropertyChanged(nameof(LicenseStateColor));
            }
        }

        public string LicenseStatus
        {
            get => pa;
            set
            {
                pa = value;
                OnPropertyChanged(nameof(LicenseStatus));
            }
        }

        #endregion License

        #region Refresh

        public int SelectedMs
        {
            get => pn;
            set
            {
                pn = value;
                OnPropertyChanged(nameof(SelectedMs));
            }
        }

        public double Balance
        {
            get => po;
            set
            {
                po = value;
                OnPropertyChanged(nameof(Balance));
            }
        }

        public double Equity
        {
            get => pp;
            set
            {
                pp = value;
                OnPropertyChanged(nameof(Equity));
            }
        }

        #endregion Refresh

        public ICommand SettingsCommand => pb ??= new CommandHandler(async () => await Settings());

        public ICommand NavigateCommand => ou ??= new RelayCommand<string>(async r => await Navigate(r));

        public bool ShowStatus
        {
            get => pc;
            set
            {
                pc = value;
                OnPropertyChanged(nameof(ShowStatus));
            }
        }

        public ICommand ShowStatusCommand => pd ??= new CommandHandler(() => ShowHideStatus());

        public Visibility TelegramConnectingVisibility
        {
            get { return ph; }
            set
            {
                ph = value;
                OnPropertyChanged(nameof(TelegramConnectingVisibility));
            }
        }

        public string TextChat
        {
            get { return pi; }
            set
            {
                pi = value;
                OnPropertyChanged(nameof(TextChat));
            }
        }

        public string Version => $"BoTTY Version: {typeof(App).Assembly.GetName().Version.ToString(3)}";

        public string Title
        {
            get => pq;
            set
            {
                pq = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        #endregion Properties

        #region Methods

        private void startTask()
        {
            // A new task is created only when none exists or the previous one was cancelled or
            // faulted. Start is called only when the task is not already running.
            if (nq == null || nq.Status == TaskStatus.Canceled || nq.Status == TaskStatus.Faulted)
            {
                nq = new Task(async () => await UpdateStaticItems());
            }

            if (nq.Status != TaskStatus.Running)
            {
                nq.Start();
            }
        }

        private void startMetatraderTask()
        {
            if (WellaVo.Managers.MetaTraderManager.Log)
            {
                Logger.Log("startTask");
                Logger.Log("updateListTask: " + (nr == null ? "null" : "not null"));
                Logger.Log($"updateListTask status: {nr?.Status}");
            }

            // Follows the same recreate-then-start rule as startTask, for the running-list loop.
            if (nr == null || nr.Status == TaskStatus.Canceled || nr.Status == TaskStatus.Faulted)
            {
                nr = new Task(() => UpdateRunningListLoop());
            }

            if (nr.Status != TaskStatus.Running)
            {
                nr.Start();
            }
        }

        /// <summary>
        /// Polling loop that keeps RunningList in step with the terminal while UpdateRunningList is
        /// true. Each cycle removes closed tickets, adds new ones, refreshes balance and equity,
        /// and then updates the remaining entries. While disconnected, it waits an extra 500 ms per
        /// cycle and skips all list work.
        /// </summary>
        private void UpdateRunningListLoop()
        {
            while (UpdateRunningList)
            {
                // SelectedMs goes straight to Thread.Sleep, so 0 only yields the time slice
                // between polls.
                Thread.Sleep(SelectedMs);

                if (!MetatraderApi.MetaTraderManager.IsConnected)
                {
                    Thread.Sleep(500);
                    continue;
                }

                var openedOrders = MetatraderApi.MetaTraderManager.GetAllOpenedOrders().ToList();

                // Orders shown in the list that are no longer open in the terminal
                var closedOrders = RunningList
                    .Select(vm => new
                    {
                        vm,
                        isOpened = openedOrders.Any(order => order.Ticket == vm.TicketIndex)
                    })
                    .Where(x => !x.isOpened)
                    .Select(x => x.vm)
                    .ToList();

                // Orders open in the terminal that are not in the list yet
                List<IMetatraderOrder> newlyOpenedOrders = openedOrders
                    .Select(order => new
                    {
                        order,
                        exists = RunningList.Any(vm => vm.TicketIndex == order.Ticket)
                    })
                    .Where(x => !x.exists)
                    .Select(x => x.order)
                    .ToList();

                // RunningList backs a bound collection view, so it is only changed through the
                // main thread.
                ThreadManager.InvokeOnMainThread(() =>
                {
                    foreach (var closedOrder in closedOrders)
                    {
                        RunningList.Remove(closedOrder);
                    }
                });

                foreach (var order in newlyOpenedOrders)
                {
                    if (order != null)
                    {
                        ThreadManager.InvokeOnMainThread(() => RunningList.Add(new MetatraderOrderViewModel(order)));
                    }
                }

                // Drop the orders that were just added, so the update pass below only touches
                // entries that already existed before this cycle. New entries were built from the
                // same snapshot and need no update.
                foreach (var order in newlyOpenedOrders)
                {
                    openedOrders.Remove(order);
                }

                // Both values are read on this background thread and assigned on the main thread,
                // so the change notifications fire there.
                var balance = MetatraderApi.MetaTraderManager.GetAccountBalance();
                var equity = MetatraderApi.MetaTraderManager.GetAccountEquity();

                ThreadManager.InvokeOnMainThread(() =>
                {
                    Balance = balance;
                    Equity = equity;
                });

                // Each update runs on the main thread, and the loop waits on the event until it is
                // done. So at most one update is pending at a time, and the next order is not
                // handled until the previous one is applied. The null-conditional call skips a
                // ticket that has no matching entry.
                foreach (var order in openedOrders)
                {
                    var resetEvent = new ManualResetEvent(false);
                    var matchOrder = RunningList.FirstOrDefault(x => x.TicketIndex == order.Ticket);

                    ThreadManager.InvokeOnMainThread(() =>
                    {
                        matchOrder?.Update(order);
                        resetEvent.Set();
                    });

                    // Wait for the event to be signaled
                    resetEvent.WaitOne();
                }
            }
        }

        private void EditTradeHelpText()
        {
            // Wait blocks the calling thread until the message is sent. A failure surfaces as an
            // AggregateException.
            SendHelpText(UIResources.lblSmartModifyTradeAlreadyFinished, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }

        private void ModifiedHelpText()
        {
            SendHelpText(UIResources.lblTradeNotFound, SettingsManager.Options.Bot.BotChat.ChatId).Wait();
        }

        #endregion Methods
    }
}
