using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Persistence;
using WellaVo.Persistence.Entities;
using WellaVo.Properties;
using WellaVo.Settings;
using WellaVo.TagManager;
using WellaVo.Telegram;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.ViewModel.Views;
using MtApi5;
using MtApiV5;
using ResponseModelsV2;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {

        #region Commands

        public ICommand ClearHistoricalCommand => clearHistoricalCommand ??= new CommandHandler(() =>
        {

            // Only orders not yet flagged BotChange are candidates, so a second clear never counts
            // or deletes the same order twice.
            var closedOrders =
                MetaTraderManager.ClosedOrdersList.Where(f => f.BotChange == false).ToList();

            // The date filter only applies when filtering is on; o.date is parsed per item, so an
            // unparsable date throws and aborts the whole clear before anything is deleted.
            if (MetaTraderManager.Options.IsFiltering) closedOrders = closedOrders.Where(o => DateTime.Parse(o.date) >= MetaTraderManager.Options.FilterDateFrom && DateTime.Parse(o.date) <= MetaTraderManager.Options.FilterDateTo).ToList();

            // Blocks on the confirmation result; the clear proceeds only on a true answer, and
            // nothing has been changed before this point.
            if (!UIManager.AskForUserAsync<GenericCenteredInfoViewModel>("Confirm Clear History",
                $"{closedOrders.Count} trades will be closed \n\n Are you sure?").Result) return;

            int count = 0;

            closedOrders.ForEach(o =>
            {

                // Flagged before deletion so the candidate filter above excludes this order even
                // if the delete has not finished.
                o.BotChange = true;

                // The delete is not awaited, so the UI list and the count change regardless of
                // whether the store delete succeeds.
                MongoManager.DeleteAsync<Order>(o);

                // When no view model wraps this order, FirstOrDefault yields null and Remove
                // simply returns false.
                HistoricList.Remove(HistoricList.FirstOrDefault(hist => hist.Order == o));

                count++;

                HistoricalSourceCollection.Refresh();

            });

            MetaTraderManager.ClosedOrdersList.ForEach(co =>
            {
                // Tickets are compared as strings, so co.ticket is converted with ToString to
                // match the stored form of the cleared orders.
                if(closedOrders.Select(o => o.ticket).ToList().Contains(co.ticket.ToString()))                
                    co.InAMonitor = false;                
            });

            // Saved after the InAMonitor flags change so the cleared state persists with the
            // configuration.
            MetaTraderManager.SaveConfiguration();

            UIManager.ShowTemporalPopup(new GenericCenteredInfoViewModel($"{count} trades were removed from history",
                Properties.Resources.information), TimeSpan.FromSeconds(4));
        });

        public ICommand CloseAllCommand => nn ??= new CommandHandler(() =>
        {
            // Without a terminal connection the command does nothing and shows no message.
            if (!MetaTraderManager.IsConnected) return;
            // The confirmation and the close run off the calling thread because both block on
            // their results.
            Task.Run(() =>
            {
                if (!UIManager.AskForUserAsync<GenericCenteredInfoViewModel>("Close all trades",
                    string.Format(UIResources.msgCloseTrades, "ALL")).Result) return;

                var result = MetaTraderManager.CloseOpenedTrades(true);

                UIManager.ShowPopup(new GenericCentered2ButtonInfoViewModel("Close all trades",
                result.Count > 0 ? string.Format(UIResources.msgCloseTradeSuccess, "ALL") : "No positions opened where found",
                UIResources.btnClose, UIResources.btnTryAgain, null, null,
                result.Count <= 0));
            });
        });

        public ICommand ExportToCSVCommand => exportToCSVCommand ??= new CommandHandler(ExportToCSV);

        #endregion


        #region One-click mode

        /// <summary>
        /// Runs callback only when one-click mode is on, the agreement is accepted and the terminal
        /// is connected.
        /// </summary>
        private static void OneClickingTask(Action callback)
        {

            // The first call after acceptance only records consent and returns, so the user must
            // trigger the action again to run it.
            if (!SettingsManager.Options.OneClickingMode || !SettingsManager.Options.EULAOneClickingMode.Accepted)
            {
                if (!UIManager.ShowOneClickingModeEULA()) return;

                SettingsManager.Options.EULAOneClickingMode.Accepted = true;
                SettingsManager.Options.EULAOneClickingMode.Asked = true;
                SettingsManager.Options.OneClickingMode = true;

                // Saving runs in the background; the in-memory options already hold the new values
                // for the next call.
                Task.Run(SettingsManager.SaveSettings);
                return;
            }

            if (!MetatraderApi.MetaTraderManager.IsConnected) return;

            // The callback runs on a worker thread, so it must marshal any UI updates itself.
            Task.Run(callback);
        }

        #endregion


        #region MT Connection and status

        public string ConnectionBotStatus
        {
            get => mw;
            set
            {
                mw = value;
                // Green only for an exact match with the connected label; any other text,
                // including null, shows red.
                ConnectionBotStatusColor = value == UIResources.lblConnected
                    ? Brushes.LightGreen
                    : Brushes.Red;
                OnPropertyChanged(nameof(ConnectionBotStatus));
            }
        }

        public Brush ConnectionBotStatusColor
        {
            get => mx;
            set
            {
                mx = value;
                OnPropertyChanged(nameof(ConnectionBotStatusColor));
            }
        }

        public string ConnectionStatus
        {
            get => my;
            set
            {
                my = value;
                ConnectionStatusColor = value == UIResources.lblConnected
                    ? Brushes.LightGreen
                    : Brushes.Red;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        public Brush ConnectionStatusColor
        {
            get => mz;
            set
            {
                mz = value;
                OnPropertyChanged(nameof(ConnectionStatusColor));
            }
        }

        // Telegram
        public string ConnectionTelegramStatus
        {
            get => na;
            set
            {
                na = value;
                ConnectionTelegramStatusColor = value == UIResources.lblConnected
                    ? Brushes.LightGreen
                    : Brushes.Red;
                OnPropertyChanged(nameof(ConnectionTelegramStatus));
            }
        }

        public Brush ConnectionTelegramStatusColor
        {
            get => nb;
            set
            {
                nb = value;
                OnPropertyChanged(nameof(ConnectionTelegramStatusColor));
            }
        }

        public ICommand ContactSupportCommand => nc ??= new CommandHandler(() =>
        {

            var result =  UIManager.OpenContactSupport();
            // Item1 reports success; on failure Item2 carries the reason shown before the support
            // address.
            if(!result.Item1)
            UIManager.ShowPopup(new GenericCenteredInfoViewModel(
                "Contact support error", result.Item2 + 
                $"\nContact support at {GenericEULAViewModel.supportEmail}."));

        });


        #endregion

        #region Conversation List

        public ObservableCollection<ConversationViewModel> ConversationList
        {
            get => nq;
            set => nq = value;
        }

        #endregion



        #region Historical List

        public ICollectionView HistoricalSourceCollection => nd.View;

        public ICollectionView RunningSourceCollection => ne.View;

        public ObservableCollection<ForexItemViewModel> HistoricList
        {
            get => nr;
            set => nr = value;
        }

        public ObservableCollection<int> DelayList
        {
            get => ns;
            set => ns = value;
        }

        public ObservableCollection<MetatraderOrderViewModel> RunningList
        {
            get => nt;
            set => nt = value;
        }

        public string HistorySearchText
        {
            get => nf;
            set
            {

                nf = value;

                // Both the history and running views are refreshed so the search text filters each
                // list at once.
                nd.View.Refresh();

                RunningSourceCollection.Refresh();

                OnPropertyChanged(nameof(HistoricList));
            }
        }

        public bool IsConversationChanged
        {
            get => ng;
            set
            {
                ng = value;

                OnPropertyChanged(nameof(IsConversationChanged));
            }
        }
     
        public Brush LicenseStateColor
        {
            get => nh;
            set
            {
                nh = value;
                OnPropertyChanged(nameof(LicenseStateColor));
            }
        }


        private void RefreshBrokerAlias()
        {

            var symbols = MetaTraderManager.UpdateAliasSymbols(false);

            foreach (var symbol in symbols) 
            {

                // Each add is waited on so items reach the collection on the main thread in the
                // order the symbols were returned.
                ThreadManager.InvokeOnMainThreadAsync(() => ConversationList.Add(new ConversationViewModel(symbol))).Wait();
            }

            // Refreshed once after all adds rather than per symbol.
            ThreadManager.InvokeOnMainThreadAsync(() => HistoricalSourceCollection.Refresh()).Wait();
        }
        #endregion
    }
}
