/*
 * Runs the main window's Telegram and MetaTrader actions off the UI thread and writes their
 * results back into bindable properties. The async void methods wrap their work in Task.Run, so
 * callers return at the first await and cannot await them. Values come from TelegramClientManager,
 * MetatraderApi.MetaTraderManager or LicenseManager. ThreadManager.InvokeOnMainThread then assigns
 * SendResult, SymbolValue, the stop-loss and take-profit fields, Balance, Equity, the license
 * indicator and the RunningList rows. UpdateAccountInfo matches RunningList to the orders
 * MetaTrader reports by ticket, then adds, refreshes and removes rows.
 */
using WellaVo.Managers;
using WellaVo.ViewModel.ItemViewModel;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region Messages Events

        /// <summary>
        /// Sends message to all the chats in the selected telegram account
        /// </summary>
        public async void SendMessageToTelegramChannel()
        {
            // The loop runs on a thread-pool thread, so network sends do not block the window.
            // SendToTelegramChannel gates only the sends, not the SendResult notification at the
            // end.
            await Task.Run(async () =>
            {
                if (SendToTelegramChannel)
                {
                    foreach (TelegramChatViewModel chat in TelegramChatViewModelsList)
                    {
                        // Unchecked chats are skipped. Checked chats are sent to one at a time in
                        // list order, and each send is awaited before the next starts.
                        if (!chat.IsChecked)
                            continue;

                        // A failure is caught per chat, so one failed send does not stop the
                        // remaining checked chats.
                        try
                        {
                            var sentMessage = await TelegramClientManager.SendMessageAsync(MessageTosend, chat.ChatID);
                            // Each chat appends one CRLF-terminated line to _sendResult, for
                            // example "News -> Result: " plus the sent label and " <3".
                            _sendResult += chat.Name + " -> Result: " + Bot.Resources.UIResources.lblSent + " <3 \r\n";
                        }
                        catch (Exception ex)
                        {
                            // The inner exception's message is shown when there is one; otherwise
                            // the line carries only the error label. Logger receives the full
                            // exception in both cases.
                            if (ex.InnerException != null)
                            {
                                _sendResult += chat.Name + " -> Result: " + Bot.Resources.UIResources.lblError + " (" + ex.InnerException.Message + ") \r\n";
                            }
                            else
                            {
                                _sendResult += chat.Name + " -> Result: " + Bot.Resources.UIResources.lblError + " \r\n";
                            }
                            Logger.Log(ex);
                        }
                    }
                }

                // The result view is refreshed even when sending is turned off.
                ThreadManager.InvokeOnMainThread(() => OnPropertyChanged(nameof(SendResult)));
            });
        }
        #endregion

        #region AToP Actions
        #endregion

        #region Get SymbolSelected Value

        public async void GetSymbolValueToPrice(string type = "POINT")
        {
            await Task.Run(() =>
            {
                // The symbol lookup runs inside the main-thread delegate, so the background task
                // only dispatches. IsBuyAction picks Buy or Sell before ActionTypeToACTION_TYPE
                // converts it. InvariantCulture keeps the decimal separator as '.'.
                ThreadManager.InvokeOnMainThread(new Action(() => { SymbolValue = MetatraderApi.MetaTraderManager.GetSymbolValue(SymbolSelected, WellaVo.Managers.MetaTraderManager.ActionTypeToACTION_TYPE(IsBuyAction ? ActionType.Buy : ActionType.Sell), false, false).ToString(System.Globalization.CultureInfo.InvariantCulture); }));
            });
        }

        public async void SetSymbolTakeProfit(int type)
        {
            await Task.Run(() =>
            {
                // Here the lookup runs on the background thread, and only the assignments are
                // marshalled. The result is held in a local that the UI delegate captures.
                double symbolValue = MetatraderApi.MetaTraderManager.GetSymbolValue(SymbolSelected, WellaVo.Managers.MetaTraderManager.ActionTypeToACTION_TYPE(IsBuyAction ? ActionType.Buy : ActionType.Sell), false, true);
                ThreadManager.InvokeOnMainThread(new Action(() =>
                {
                    SymbolValue = symbolValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // type picks the extra target: 0 StopLoss, 1 TP1, 2 TP2, 3 TP3, 4 AtPrice. Any
                    // other number updates only SymbolValue. For example, type 2 with 1.2345 sets
                    // both SymbolValue and TP2 to "1.2345".
                    switch (type)
                    {
                        case 0:
                            StopLoss = symbolValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case 1:
                            TP1 = symbolValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case 2:
                            TP2 = symbolValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case 3:
                            TP3 = symbolValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case 4:
                            AtPrice = symbolValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            break;
                    }
                }));
            });
        }
        #endregion

        #region Close Orders

        /// <summary>
        /// Which open orders CloseOrders closes.
        /// </summary>
        public enum TypeClose
        {
            All,
            AllSell,
            AllBuy,
            AllProfit,
            AllLoss,
            /// <summary>
            /// Open and Pending split orders by their Action code, as the filters in CloseOrders
            /// show.
            /// </summary>
            Open,
            Pending
        }

        /// <summary>
        /// Close orders on metatrader
        /// </summary>
        /// <param name="type">0: All, 1: All Sell, 2: All Buy, 3: All profit, 4: All loss</param>
        public async void CloseOrders(TypeClose type)
        {
            // Orders are closed one ticket at a time on a background thread. Each case reads
            // GetAllOpenedOrders at the moment it runs, so the set matches what MetaTrader reports
            // then.
            await Task.Run(() =>
            {
                switch (type)
                {
                    case TypeClose.All:
                        foreach (MetatraderApi.IMetatraderOrder t in MetatraderApi.MetaTraderManager.GetAllOpenedOrders())
                        {
                            MetatraderApi.MetaTraderManager.OrderClose(t.Ticket);
                        }
                        break;
                    case TypeClose.AllSell:
                        // Action is compared as an int: 1 selects sell orders, and AllBuy below
                        // uses 0 for buy orders.
                        foreach (var t in MetatraderApi.MetaTraderManager.GetAllOpenedOrders().Where(x => (int)x.Action == 1))
                        {
                            MetatraderApi.MetaTraderManager.OrderClose(t.Ticket);
                        }
                        break;
                    case TypeClose.AllBuy:
                        foreach (var t in MetatraderApi.MetaTraderManager.GetAllOpenedOrders().Where(x => (int)x.Action == 0))
                        {
                            MetatraderApi.MetaTraderManager.OrderClose(t.Ticket);
                        }
                        break;
                    case TypeClose.AllProfit:
                        // A profit of exactly 0 counts here. Because AllLoss uses Profit < 0, each
                        // order falls into exactly one of AllProfit and AllLoss.
                        foreach (var t in MetatraderApi.MetaTraderManager.GetAllOpenedOrders().Where(x => x.Profit >= 0))
                        {
                            MetatraderApi.MetaTraderManager.OrderClose(t.Ticket);
                        }
                        break;
                    case TypeClose.Open:
                        // Market positions are buy (0) and sell (1); the higher kinds are pending orders.
                        foreach (var t in MetatraderApi.MetaTraderManager.GetAllOpenedOrders().Where(x => (int)x.Action <= 1))
                        {
                            MetatraderApi.MetaTraderManager.OrderClose(t.Ticket);
                        }
                        break;
                    case TypeClose.Pending:
                        foreach (var t in MetatraderApi.MetaTraderManager.GetAllOpenedOrders().Where(x => (int)x.Action > 1))
                        {
                            MetatraderApi.MetaTraderManager.OrderClose(t.Ticket);
                        }
                        break;
                    case TypeClose.AllLoss:
                        foreach (var t in MetatraderApi.MetaTraderManager.GetAllOpenedOrders().Where(x => x.Profit < 0))
                        {
                            MetatraderApi.MetaTraderManager.OrderClose(t.Ticket);
                        }
                        break;
                }
            });
        }
        #endregion

        #region Update Account Info

        /// <summary>
        /// Gets the account information
        /// </summary>
        public void UpdateAccountInfo()
        {
            // The orders are materialized once, so adding, updating and removing all work from the
            // same view of MetaTrader.
            var MetatraderOrderList = MetatraderApi.MetaTraderManager.GetAllOpenedOrders().ToList();
            List<ItemViewModel.MetatraderOrderViewModel> removedOrders = new List<ItemViewModel.MetatraderOrderViewModel>();

            // RunningList is copied on the main thread, and this method reads only the copy. Only
            // tickets without a row yet are added, so a refresh never creates a second row for the
            // same order.
            List<MetatraderOrderViewModel> runningSnapshot = null;
            ThreadManager.InvokeOnMainThread(() => runningSnapshot = RunningList.ToList());
            // For example, snapshot tickets {10, 11} and reported tickets {11, 12} give: 12 added,
            // 11 updated, 10 removed.
            var newRunningOrders = MetatraderOrderList.Where(a => !runningSnapshot.Any(x => x.GetOrder().Ticket == a.Ticket)).ToList();

            foreach (var order in newRunningOrders)
            {
                // Each new order is wrapped in its own MetatraderOrderViewModel and added in a
                // separate dispatch.
                ThreadManager.InvokeOnMainThread(() =>
                {
                    RunningList.Add(new MetatraderOrderViewModel(order));
                });
            }

            foreach (var order in MetatraderOrderList)
            {
                // The match comes from the snapshot, so orders added earlier in this call find no
                // row. For them, existingOrder is null and the ?. call skips the update.
                var existingOrder = runningSnapshot.FirstOrDefault(x => x.GetOrder().Ticket == order.Ticket);
                // The event makes the loop wait until the UI thread has applied each update before
                // it moves to the next order.
                var updated = new ManualResetEvent(false);
                ThreadManager.InvokeOnMainThread(() =>
                {
                    existingOrder?.UpdateUI(order);
                    updated.Set();
                });
                updated.WaitOne();
            }


            //Removes the orders not found in metatrader when refreshing
            foreach (var item in from MetatraderOrderViewModel a in runningSnapshot
                                 where !MetatraderOrderList.Any(x => a.GetOrder().Ticket == x.Ticket)
                                 select a)
            {
                // Stale rows are collected first and then removed in a single dispatch.
                removedOrders.Add(item);
            }
            ThreadManager.InvokeOnMainThread(() =>
            {
                foreach (var item in removedOrders)
                {
                    // Each row is looked up again by ticket in the live RunningList instead of
                    // removing the snapshot reference directly.
                    RunningList.Remove(RunningList.FirstOrDefault(a => a.GetOrder().Ticket == item.GetOrder().Ticket));
                }
            });

            // Balance and equity are read off the UI thread and assigned together in one dispatch.
            double balance = MetatraderApi.MetaTraderManager.GetAccountBalance();
            double equity = MetatraderApi.MetaTraderManager.GetAccountEquity();
            ThreadManager.InvokeOnMainThread(() =>
            {
                Balance = balance;
                Equity = equity;
            });
        }
        #endregion

        #region UX
        public bool CheckForLicense()
        {
            // The flag is read once. The return value, the status text and the color all use this
            // local, while the visibility line reads IsDalnoVel again inside the dispatch.
            bool isLicensed = WellaVo.Managers.LicenseManager.IsDalnoVel;
            ThreadManager.InvokeOnMainThread(new Action(() =>
            {
                IsNotDalnoVel = (WellaVo.Managers.LicenseManager.IsDalnoVel) ? Visibility.Collapsed : Visibility.Visible;
                LicenseStatus = (isLicensed) ? Bot.Resources.UIResources.lblRegistered : Bot.Resources.UIResources.lblUnregistered;
                // A registered license shows light green; an unregistered one shows red.
                LicenseStateColor = (isLicensed) ? Brushes.LightGreen : Brushes.Red;
            }));
            return isLicensed;
        }

        #endregion
    }
}
