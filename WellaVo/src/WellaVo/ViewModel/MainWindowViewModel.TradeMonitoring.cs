/*
 * Runs the periodic monitoring pass over running MetaTrader trades and exposes the bindable
 * properties of the trade-entry form. MonitorTrade holds _LocalOrderLock for the whole pass. If
 * the terminal is disconnected it may try to reconnect and then returns. Otherwise it copies the
 * running trades under HistoricalLock, refreshes each TP leg, may close legs when the economic
 * calendar asks for a stop, and moves fully finished trades to the history before saving it.
 * ModifyTradeWithDynamicBreakeven retries rejected stop-loss changes recursively with a growing
 * distance from the open price, and most form setters raise PropertyChanged and then recompute the
 * order preview.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using Google.Cloud.Firestore;
using MetatraderApi;
using OpenAPI.Net.Auth;
using QRCoder;
using RestClientBotty;
using Telegram.Bot.Types;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using Control = System.Windows.Controls.Control;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using Result = WellaVo.Model.Result;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using WellaVo.Model.Enums;
using WellaVo.Utils;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Retries a failed stop-loss change by pulling the stop further from the open price on
        /// each retry. The recursion stops once sequence reaches
        /// Const.DynamicBreakevenRetryCount, or when dynamic breakeven is off.
        /// </summary>
        private Result ModifyTradeWithDynamicBreakeven(long orderNumber, double sl, double tp1, double tp2, DateTime htf, ForexItem forexItem, bool breakevenTp1, bool breakevenTp2, int sequence = 0)
        {
            // Blocks on the asynchronous stop-loss change, and its Success decides whether a retry
            // happens.
            var result = SetNewStopLossPrice(orderNumber, sl, tp1, tp2, htf, forexItem, breakevenTp1, breakevenTp2).Result;
            // sequence is checked before it is incremented, so with a retry count of 3 the calls
            // run with sequence 0, 1, 2 and 3, and the call at 3 returns its result whatever it
            // is.
            if (!result.Success && sequence < Const.DynamicBreakevenRetryCount)
            {
                // With dynamic breakeven switched off, the failed result is returned unchanged.
                if (SettingsManager.Options.DynamicBreakeven)
                {
                    sequence++;
                    // The base separation depends on the symbol: BTCUSD and XAUUSD have their own
                    // constants, and every other symbol uses the forex constant.
                    var minimumSeparationInPips = forexItem.Symbol == "BTCUSD" ? Const.DynamicBreakevenSeparationInPipsBTCUSD : forexItem.Symbol == "XAUUSD" ? Const.DynamicBreakevenSeparationInPipsXAUUSD : Const.DynamicBreakevenSeparationInPipsForex;
                    // The distance grows linearly with the retry number, so with a base of 5 pips
                    // retries 1, 2 and 3 use 5, 10 and 15 pips.
                    minimumSeparationInPips *= sequence;
                    // The order is read again to get its open price, and if it is null or flagged
                    // as an MT API error there is no retry and the failed result is returned.
                    var orderStatus = GetOrderByTicketAsync(orderNumber).Result;
                    if (orderStatus != null && !orderStatus.ErrorFromMtApi)
                    {
                        // The new stop is derived from the order's open price, not from the sl
                        // that was rejected, so each retry lands a fixed multiple of the base
                        // distance from the open.
                        var newSl = MoneyManager.GetNewSlWithPipsUnder((decimal)orderStatus.OpenPrice, forexItem.Symbol, minimumSeparationInPips, forexItem.ActionType);
                        // If the nested call succeeds, each level on the way back adds its own
                        // note. For example, if retry 1 fails and retry 2 succeeds, the message
                        // gets the 10-pip note first and then the 5-pip note.
                        result = ModifyTradeWithDynamicBreakeven(orderNumber, (double)newSl, tp1, tp2, htf, forexItem, breakevenTp1, breakevenTp2, sequence);
                        if (result.Success)
                        {
                            // On success ErrorMessage carries an informational note, not an error;
                            // the note is assigned when the message is empty and appended
                            // otherwise.
                            if (string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                result.ErrorMessage = $"\nNext dynamic new SL will be forced to {minimumSeparationInPips} pips below minimum";
                            }
                            else
                            {
                                result.ErrorMessage += $"\nNext dynamic new SL will be forced to {minimumSeparationInPips} pips below minimum";
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Moves a trade whose legs are all finished from the running trades to the history.
        /// </summary>
        private void removeAndReorganizeFinishedTrade(ForexItem item)
        {
            // The Remove and Add happen together under HistoricalLock, so code that copies these
            // lists under the same lock never sees the change half done.
            lock (HistoricalLock)
            {
                SettingsManager.Historical.RunningsTradeList.Remove(item);
                SettingsManager.Historical.HistoricalForexTradeTransaction.Add(item);
            }
            // Called after HistoricalLock has been released.
            AddForexItem(item);
        }

        /// <summary>
        /// Performs one monitoring pass, and any exception is logged and swallowed so that a
        /// failing pass does not reach the caller.
        /// </summary>
        private void MonitorTrade()
        {
            string closeResult = default;
            try
            {
                // _LocalOrderLock keeps a pass from overlapping other work that takes the same
                // lock, including network calls and waits.
                lock (_LocalOrderLock)
                {
                    if (!MetaTraderManager.IsConnected)
                    {
                        // A reconnect is attempted only in non-legacy mode and only after an
                        // earlier successful connection.
                        if (!SettingsManager.Options.IsMetatraderLegacy && MetaTraderManager.WasConnected)
                        {
                            lock (MetaTraderManager.LockMt4LocalConnecting)
                            {
                                // IsConnected is checked again inside the connecting lock so that
                                // another thread's reconnect is not repeated. The attempt runs
                                // only while _reconnectAttempts is at most 5, giving six attempts
                                // until a connected pass resets it, and never after a
                                // user-initiated disconnect.
                                if (!MetaTraderManager.IsConnected && _reconnectAttempts <= 5 && !MetaTraderManager.DisconnectedbyUser)
                                {
                                    _reconnectAttempts++;
                                    MetaTraderManager.BeginConnect(string.Empty, 0, string.Empty, out closeResult, SettingsManager.Options.MetatraderPort);
                                    // A fresh unsignaled event is created, so the wait lasts the
                                    // full ConnectionPauseInSeconds unless something sets
                                    // _reconnectPause, and both locks stay held during the pause.
                                    _reconnectPause = new ManualResetEvent(false);
                                    _ = _reconnectPause.WaitOne(Const.ConnectionPauseInSeconds * 1000);
                                }
                            }
                        }
                        // A disconnected pass never monitors trades, whether or not a reconnect
                        // was attempted.
                        return;
                    }
                    // Reaching this point means the connection is up, so the retry budget is
                    // restored.
                    _reconnectAttempts = 0;

                    ForexItem[] runningsTradeListArray;
                    lock (HistoricalLock)
                    {
                        // The array copy lets the pass make broker calls without holding
                        // HistoricalLock, and lets finished trades be removed from the real list
                        // afterwards.
                        runningsTradeListArray = SettingsManager.Historical.RunningsTradeList.ToArray();
                    }
                    var finishedTradesToRemove = new List<ForexItem>();
                    foreach (var runningsTrade in runningsTradeListArray)
                    {
                        // Each helper returns the current order status of its leg, or null; these
                        // statuses feed the profit checks below.
                        var orderStatusTp1 = UpdateTradeAfterTP1(runningsTrade);
                        var orderStatusTp2 = ManageTP2Order(runningsTrade);
                        var orderStatusTp3 = ProcessTP3Order(runningsTrade);

                        if (EconomicCalendarScheduleManager.ShouldStopTrade(runningsTrade, out var targetEvents))
                        {
                            var eventDetails = string.Empty;
                            if (targetEvents != null)
                            {
                                // Lists each event's date and DateTime.Now minus the event date.
                                // This is negative for future events and empty when the date is
                                // null, and the current UTC time is appended at the end.
                                eventDetails = "\n" + Bot.Resources.UIResources.lblBefore + "\n" + targetEvents.Aggregate(string.Empty,
                                                       (current, item)
                                                           => current +
                                                              $"\n{Bot.Resources.UIResources.lblDate}: {item.Date?.ToString("yyyy-MM-dd HH:mm")}\n{Bot.Resources.UIResources.lblBefore}: {(DateTime.Now - item.Date).ToString()}");
                                eventDetails = eventDetails + "\n" + Bot.Resources.UIResources.lblCurrentUTC + DateTime.UtcNow.TimeOfDay.ToString(@"hh\:mm");
                            }

                            bool orderTp1StatusStopped;
                            bool orderTp2StatusStopped;
                            bool orderTp3StatusStopped;
                            // A leg counts as stopped when it does not exist, is already finished,
                            // or its live profit has the chosen sign. For example, with TP1
                            // finished, TP2 at -5 and no TP3, StopNegativeProfit closes TP2, but
                            // TP2 at +3 closes nothing. An open leg whose status is null never
                            // counts as stopped.
                            if (SettingsManager.Options.StopTradeAction == StopTradeAction.StopNegativeProfit)
                            {
                                orderTp1StatusStopped = !runningsTrade.HasTP1 || runningsTrade.TP1Finish || (orderStatusTp1 is not null && orderStatusTp1.Profit < 0);
                                orderTp2StatusStopped = !runningsTrade.HasTP2 || runningsTrade.TP2Finish || (orderStatusTp2 is not null && orderStatusTp2.Profit < 0);
                                orderTp3StatusStopped = !runningsTrade.HasTP3 || runningsTrade.TP3Finish || (orderStatusTp3 is not null && orderStatusTp3.Profit < 0);
                            }
                            else if (SettingsManager.Options.StopTradeAction == StopTradeAction.StopPositiveProfit)
                            {
                                orderTp1StatusStopped = !runningsTrade.HasTP1 || runningsTrade.TP1Finish || (orderStatusTp1 is not null && orderStatusTp1.Profit > 0);
                                orderTp2StatusStopped = !runningsTrade.HasTP2 || runningsTrade.TP2Finish || (orderStatusTp2 is not null && orderStatusTp2.Profit > 0);
                                orderTp3StatusStopped = !runningsTrade.HasTP3 || runningsTrade.TP3Finish || (orderStatusTp3 is not null && orderStatusTp3.Profit > 0);
                            }
                            else
                            {
                                // Any other StopTradeAction closes every open leg unconditionally
                                // once the calendar asks for a stop.
                                orderTp1StatusStopped = true;
                                orderTp2StatusStopped = true;
                                orderTp3StatusStopped = true;
                            }

                            // The legs are closed only when all three checks agree; closes run one
                            // after another, and each waits for completion.
                            if (orderTp1StatusStopped && orderTp2StatusStopped && orderTp3StatusStopped)
                            {
                                LogTrade(runningsTrade.Description(), runningsTrade.ActionType, runningsTrade.Symbol, $"{Bot.Resources.UIResources.gbEconomicCalendarStopped}{eventDetails}", Bot.Resources.UIResources.gbEconomicCalendar);
                                if (runningsTrade.HasTP1 && !runningsTrade.TP1Finish)
                                {
                                    CloseTradeAsync(runningsTrade.OrderNumberTP1).Wait();
                                }
                                if (runningsTrade.HasTP2 && !runningsTrade.TP2Finish)
                                {
                                    CloseTradeAsync(runningsTrade.OrderNumberTP2).Wait();
                                }
                                if (runningsTrade.HasTP3 && !runningsTrade.TP3Finish)
                                {
                                    CloseTradeAsync(runningsTrade.OrderNumberTP3).Wait();
                                }
                            }
                        }

                        // remove finished TPs trades
                        if (runningsTrade.HasTP1 && !runningsTrade.TP1Finish)
                        {
                            continue;
                        }
                        if (runningsTrade.HasTP2 && !runningsTrade.TP2Finish)
                        {
                            continue;
                        }
                        if (runningsTrade.HasTP3 && !runningsTrade.TP3Finish)
                        {
                            continue;
                        }
                        // Reached only when every leg the trade has is finished, including a trade
                        // that has no legs at all.
                        finishedTradesToRemove.Add(runningsTrade);
                    }

                    // Removal is deferred until after the loop so the collected trades are moved
                    // together.
                    foreach (var finishedTradeItem in finishedTradesToRemove)
                    {
                        removeAndReorganizeFinishedTrade(finishedTradeItem);
                    }
                    // The history is saved on every connected pass, even when nothing was moved.
                    SettingsManager.SaveHistorical();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged here so the caller's scheduling is not interrupted by the exception.
                Logger.Log(ex);
            }
        }

        public ObservableCollection<string> ActionTypeList
        {
            get => _actionTypeList;
            set => _actionTypeList = value;
        }

        public string ActionTypeSelected
        {
            get => _actionTypeSelected;
            set
            {
                _actionTypeSelected = value;
                OnPropertyChanged(nameof(ActionTypeSelected));
                // Any change to the action type recomputes the order preview after notifying the
                // view.
                UpdateOrderDynamic();
            }
        }

        private bool IsBuyAction
        {
            get
            {
                var actionType = ActionTypeSelected;
                // A null selection is treated as a buy; otherwise any value containing "buy" in
                // any letter case counts as a buy.
                return actionType == null ? true : actionType.ToLower().Contains("buy");
            }
        }

        public string AtPrice
        {
            get => _atPrice; set
            {
                _atPrice = value;
                OnPropertyChanged(nameof(AtPrice));
                UpdateOrderDynamic();
            }
        }

        public ObservableCollection<string> ListSymbols
        {
            get
            {
                return _allCurrencyList;
            }
            set
            {
                _allCurrencyList = value;
            }
        }

        public string MessageTosend
        {
            get { return _lastMessage; }
            set
            {
                _lastMessage = value;
                OnPropertyChanged(nameof(MessageTosend));
            }
        }

        public bool SendingTradeBusy
        {
            get { return sendingTradeBusy; }
            set
            {
                sendingTradeBusy = value;
                OnPropertyChanged(nameof(SendingTradeBusy));
            }
        }

        public string SendResult
        {
            get { return _sendResult; }
            set
            {
                _sendResult = value;
                OnPropertyChanged(nameof(SendResult));
            }
        }

        public bool SendToTelegramChannel
        {
            get
            {
                return _sendToTelegramChannel;
            }
            set
            {
                _sendToTelegramChannel = value;
                if (value)
                {
                    // The chat list is cleared and reloaded in the background only when the option
                    // is switched on while Telegram is connected; switching it off leaves the list
                    // as it is.
                    if (TelegramClientManager.IsConnected)
                    {
                        // clear list and let coroutine refill
                        TelegramChatViewModelsList.Clear();
                        _ = Task.Run(LoadLatestMessages);
                    }
                }
                OnPropertyChanged(nameof(SendToTelegramChannel));
            }
        }

        public ICommand SendTradeCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return sendTradeCommand ??= new CommandHandler(() => SendTrade());
            }
        }

        public string StopLoss
        {
            get { return _stopLoss; }
            set
            {
                _stopLoss = value;
                OnPropertyChanged(nameof(StopLoss));
                UpdateOrderDynamic();
            }
        }

        public string SymbolSelected
        {
            get { return _selectedCurrency; }
            set
            {
                _selectedCurrency = value;
                OnPropertyChanged(nameof(SymbolSelected));
                // Changing the symbol refreshes its price through GetSymbolValueToPrice instead of
                // recomputing the order preview.
                GetSymbolValueToPrice();
            }
        }

        public string SymbolValue
        {
            get { return _symbolValue; }
            set
            {
                _symbolValue = value;
                OnPropertyChanged(nameof(SymbolValue));
            }
        }

        public ObservableCollection<TelegramChatViewModel> TelegramChatViewModelsList
        {
            get => _telegramChatList;
            set => _telegramChatList = value;
        }

        public string TP1
        {
            get
            {
                return _tp1;
            }
            set
            {
                _tp1 = value;
                // Unlike the other setters, this one recomputes the order preview before raising
                // PropertyChanged.
                UpdateOrderDynamic();
                OnPropertyChanged(nameof(TP1));
            }
        }
    }
}
