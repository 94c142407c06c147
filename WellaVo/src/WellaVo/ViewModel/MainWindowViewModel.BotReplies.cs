/*
 * Relays trading and bot events to the window's bound lists and to the bot chat. Changes to
 * RunningList, HistoricList and ConversationList are queued onto the main thread through
 * ThreadManager. Order actions (fetch, close, partial close, modify) go straight to
 * MetatraderApi.MetaTraderManager. The reply methods send label or formatted text to the
 * configured bot chat through Sendmessagetousers. Most block with Wait until the send finishes.
 * Those that take a message reply to its Id, or use 0 when it is null.
 */
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using MetatraderApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestClientBotty;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using TelegramWrapper.Model;
using Result = WellaVo.Model.Result;
namespace WellaVo.ViewModel
{
public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Matches incoming order data to a row in RunningList by Ticket. If no row matches, a new
        /// MetatraderOrderViewModel is queued for adding. Otherwise the first matching row is
        /// refreshed with the new data. Both paths return without waiting for the main thread.
        /// </summary>
        void UpdateOrder(IMetatraderOrder order)
        {
            // Where is lazy, so Count() and FirstOrDefault each walk RunningList again on the
            // calling thread. If two rows share a ticket, only the first one is updated.
            var matchingViewModels = RunningList.Where(a => a.GetOrder().Ticket == order.Ticket);
            if (matchingViewModels.Count() <= 0)
            {
                ThreadManager.InvokeOnMainThreadAsync(() => RunningList.Add(new ItemViewModel.MetatraderOrderViewModel(order)));
            }
            else
            {
                var orderViewModel = matchingViewModels.FirstOrDefault();
                ManualResetEvent updateDone = new(false);
                ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    // FirstOrDefault can yield null if the list changed between the count and this
                    // lookup, so the update is skipped in that case.
                    if (orderViewModel != null)
                        orderViewModel.UpdateUI(order);

                    updateDone.Set();
                });
            }
        }

        /// <summary>
        /// Passes the ticket and amount through unchanged and returns the manager's long result as
        /// is, with no checks here.
        /// </summary>
        long PartialOrderClose(long ticket, double amount)
        {
            return MetatraderApi.MetaTraderManager.OrderClosePartial(ticket, amount);
        }

        void AddForexItem(ForexItem item, bool askOverride = false)
        {
            // Queued without waiting, so the new row may not be in HistoricList yet when this
            // method returns.
            ThreadManager.InvokeOnMainThreadAsync(() => HistoricList.Add(new ForexItemViewModel(item)));
        }

        void AddConversation(ConversationItem conversationItem)
        {
            ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                // store only the last 150 conversationItems
                if (ConversationList.Count >= 150)
                {
                    // Removal comes before the add so the count never goes past 150. For example,
                    // at 150 items the oldest item at index 0 is dropped and the new one appended,
                    // leaving 150.
                    ConversationList.RemoveAt(0);
                }

                ConversationList.Add(new ConversationViewModel(conversationItem));
                // Set inside the main-thread action after the add, so anything reading the flag
                // sees the list already updated.
                IsConversationChanged = true;
            });
        }

        IMetatraderOrder GetRunningOrder(long ticket)
        {
            return MetatraderApi.MetaTraderManager.GetRunningOrder(ticket);
        }

        bool CloseOrder(long ticket)
        {
            return MetatraderApi.MetaTraderManager.OrderClose(ticket);
        }

        void NotifyPartialCloseOrderRequest(ForexItem forexItem, string returnOrderTicket)
        {
            // Logs the item's description, action, symbol and the ticket returned by the close,
            // tagged with the partial-closure label.
            LogTrade(forexItem.Description(), forexItem.ActionType, forexItem.Symbol, returnOrderTicket, UIResources.lblPartialClosure);
        }

        bool ModifyOrder(long ticket, double stopLoss, double takeProfit, double closePrice, DateTime originalCloseTime)
        {
            // Callers pass stop loss, take profit, then close price. They are reordered here into
            // OrderModify's order: close price, stop loss, take profit, then the original close
            // time.
            return MetatraderApi.MetaTraderManager.OrderModify(ticket, closePrice, stopLoss, takeProfit, originalCloseTime);
        }

        void OnLicenseActivated(bool IsActivation)
        {
            // Both the status text and its brush follow the same flag: light green with the
            // registered label, red with the unregistered one.
            LicenseStatus = IsActivation ? UIResources.lblRegistered : UIResources.lblUnregistered;
            LicenseStateColor = IsActivation ? System.Windows.Media.Brushes.LightGreen : System.Windows.Media.Brushes.Red;
        }

        #region methods

        private async Task ControlSignalAsync(string rq)
        {
            // Posts the raw request text as a new message (reply id 0). The acknowledgment that
            // follows replies to that posted message, or to 0 if the send returned null.
            IMessage msg = await TelegramClientManager.SendMessageAsync(rq, SettingsManager.Options.Bot.BotChat.ChatId, 0);
            await Sendmessagetousers("Control signal received", SettingsManager.Options.Bot.BotChat.ChatId, msg?.Id ?? 0);
        }

        private async Task ControlSignalAlertAsync(string rq)
        {
            // Same two-step flow as ControlSignalAsync, only with warning text in the
            // acknowledgment.
            IMessage msg = await TelegramClientManager.SendMessageAsync(rq, SettingsManager.Options.Bot.BotChat.ChatId, 0);
            await Sendmessagetousers("Control signal warning!", SettingsManager.Options.Bot.BotChat.ChatId, msg?.Id ?? 0);
        }

        private void BotInfo(IMessage response)
        {
            // Wait blocks the caller until the send completes. A failure in the send surfaces here
            // as an AggregateException.
            Sendmessagetousers("Local IP", SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

		private void WelcomeMessage()
        {
            Sendmessagetousers(UIResources.lblWelcomeMessage, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void NotMetaTraderConn(IMessage response)
        {
            Sendmessagetousers(UIResources.lblMetaTraderIsNotconnectedPleaseConnectTheBottyToMT4, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        private void ServerFails(IMessage response)
        {
            Sendmessagetousers(UIResources.lblServerUnderMaintenance, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        private void SmartSecureDisabled()
        {
            Sendmessagetousers(UIResources.lblSmartSecureIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void SmartBreakEvenFails(Result result, string? v)
        {
            // Success sends the trade-secured label. Any failure sends the breakeven error label
            // instead of the result's own message.
            if (result.Success)
            {
                Sendmessagetousers(UIResources.lblTradeSecurised,
                    SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
            }
            else
            {
                Sendmessagetousers(UIResources.lblSmartBreakevenError,
                    SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
            }
        }

        private void SendResultError(Result result)
        {
            // Forwards the result's ErrorMessage text unchanged.
            Sendmessagetousers(result.ErrorMessage, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void SmartSecureHalfClosureDisabled()
        {
            Sendmessagetousers(UIResources.lblSmartCloseHalfIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void SmartSecureHalfClosurePerformed()
        {
            Sendmessagetousers(UIResources.lblTradeHasBeenHalfClosed,
                SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void SmartClosureIsDisabled()
        {
            Sendmessagetousers(UIResources.lblSmartCloseIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void TradeClosed()
        {
            Sendmessagetousers(UIResources.lblTradeClosed,
                SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void SmartSLModifyIsDisabled()
        {
            Sendmessagetousers(UIResources.lblSmartModifySLIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void SmartTPModifyIsDisabled()
        {
            Sendmessagetousers(UIResources.lblSmartModifyTPIsDisabled, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void WarningDuplicate()
        {
            // Inserts the configured DuplicateTradeValue into the duplicate-trade label's format
            // placeholder. WarningSkip sends the same text.
            Sendmessagetousers(string.Format(UIResources.lblDuplicateTradeIsEnabled, SettingsManager.Options.DuplicateTradeValue),
                SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void SignalTypeAction()
        {
            Sendmessagetousers(UIResources.lblSkipThisMessageThisIsNotATrade,
                SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void MaxError()
        {
            Sendmessagetousers(UIResources.lblMaxTradeCountReached, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void NoProcessing()
        {
            Sendmessagetousers(UIResources.mnuProcessing, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void AsyncTrue()
        {
            Sendmessagetousers(UIResources.lblAutoSubmitTrueISendTheTradeToMT4, SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        private void WarningSkip()
        {
            // Produces exactly the same message as WarningDuplicate.
            Sendmessagetousers(string.Format(UIResources.lblDuplicateTradeIsEnabled, SettingsManager.Options.DuplicateTradeValue),
                SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }

        void ThreadManager_InvokeOnMainThreadAction()
        {
            // Unlike the other UI changes here, this one waits for the main thread, so
            // ConversationList is empty by the time the method returns.
            ThreadManager.InvokeOnMainThreadAsync(() => ConversationList.Clear()).Wait();
        }

        void MetatraderProcessing(IMessage response)
        {
            // Sends two replies to the same message, in order. The first is the legacy flag as
            // "Legacy True" or "Legacy False", then the help text.
            Sendmessagetousers("Legacy " + SettingsManager.Options.LegacyEnabled.ToString(),
                SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
            Sendmessagetousers(UIResources.lblHelpCommand, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        void PredictionTerm(IMessage response)
        {
            // The reply text comes entirely from AnalyticsManager.GenerateBotTest.
            string text = AnalyticsManager.GenerateBotTest();
            Sendmessagetousers(text,
                SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        void Procent(IMessage response)
        {
            Sendmessagetousers(
                UIResources.lblThisActionIsNotAvailablePleaseSignTermOneClickingMode,
                SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        void Timer(IMessage response)
        {
            Sendmessagetousers(UIResources.lblThisActionIsNotAvailablePleaseSignTerm,
                SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        void AutoTrading(IMessage response)
        {
            Sendmessagetousers(UIResources.lblAutomaticTradingEnabled, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        void NotAutoTrading(IMessage response)
        {
            Sendmessagetousers(UIResources.lblAutomaticTradingDisabled, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        void NoPendingOrders(IMessage response)
        {
            Sendmessagetousers(UIResources.lblNoPendingOrdersFound, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }

        void MT(bool v, IMessage response)
        {
            // Always replies with the success label.
            Sendmessagetousers(UIResources.lblSuccess, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }
        #region Helper Methods
        private void SendReply(string text, IMessage response)
        {
            // General form of the reply helpers: any text, sent as a reply to the given message,
            // or with id 0 when it is null.
            Sendmessagetousers(text, SettingsManager.Options.Bot.BotChat.ChatId, response?.Id ?? 0).Wait();
        }
        private void SendForexItemResult(ForexItemResult result)
        {
            // On success it sends the item's ToString, which is null when Item is null. On failure
            // it sends the result's Message.
            Sendmessagetousers(result.Success ? result.Item?.ToString() : result.Message,
                SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
        }
        private void TradeNotFound(ForexItem item, bool success, string? message)
        {
            // A null item sends only the not-found label. Otherwise two messages follow: the found
            // label, then the outcome.
            if (item == null)
            {
                Sendmessagetousers(UIResources.lblTradeNotFound,
                    SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
            }
            else
            {
                Sendmessagetousers(UIResources.lblTradeFound,
                    SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();

                // Failure sends the caller's message text, which may be null.
                Sendmessagetousers(success ? UIResources.lblSuccess : message,
                    SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
            }
        }
        private void SendTradeCommandFail(bool success, string? message)
        {
            // Same outcome rule as TradeNotFound's second message, without the found or not-found
            // step.
            Sendmessagetousers(success ? UIResources.lblSuccess : message,
                SettingsManager.Options.Bot.BotChat.ChatId, 0
            ).Wait();
        }
        void MoveLongTP(decimal distance, Result result)
        {
            if (result.Success)
            {
                // Appends the distance to the moved label. For example, a distance of 1.5 gives
                // the label followed by ": 1.5".
                Sendmessagetousers($"{UIResources.lblTPMoved}: {distance}",
                    SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
            }
            else
            {
                // A failure with zero distance is reported as an already finished trade. Any other
                // distance reports that the take profit or trade was not found.
                Sendmessagetousers(distance == 0 ? UIResources.lblSmartModifyTradeAlreadyFinished : UIResources.lblTPOrTradeNotFound,
                    SettingsManager.Options.Bot.BotChat.ChatId, 0).Wait();
            }
        }

        #endregion
        #endregion
    }
}
