/*
 * Looks up running orders by ticket and partially closes a ForexItem's take-profit orders by a
 * configured percentage. GetOrderByTicketAsync asks the terminal through the MetaTrader manager
 * and clears the ticket from pendingOrders once an order comes back. AssignDecreasedLots matches
 * the ticket against the TP1, TP2 and TP3 order numbers, builds and optionally sends a notice,
 * then works out the lots to close, lowers the item's lot count and stores any new ticket returned
 * by ClosePartialOrder.
 */
using System.ComponentModel;
using System.Net.Http;
using System.Security.Policy;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WellaVo.Model;
using WellaVo.Settings;
using MetatraderApi;
using RestClientBotty;
using TextBlock = System.Windows.Controls.TextBlock;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Tickets still waiting for their order to show up in the terminal.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<long, DateTime> pendingOrders = new();

        /// <summary>
        /// A null result leaves the ticket in pendingOrders, so it stays pending until a lookup
        /// finds the order.
        /// </summary>
        private async Task<IMetatraderOrder?> GetOrderByTicketAsync(long ticket)
        {
            IMetatraderOrder? order = (await Managers.MetaTraderManager.Execute(() => MetatraderApi.MetaTraderManager.GetRunningOrder(ticket), true)).Result;
            
            if (order != null)
                pendingOrders.TryRemove(ticket, out _);

            return order;
        }
        /// <summary>
        /// The message argument is replaced when the ticket matches a TP order number. If it
        /// matches none, the passed text is sent unchanged and no lots are touched.
        /// </summary>
        private async Task AssignDecreasedLots(bool smartClose, bool silent, ForexItem forexItem, long ticket, string message)
        {
            // With smartClose, SmartCloseHalfPercentage replaces the per-TP percentage. A zero TP
            // percentage without smartClose returns here, before any message is sent or any lots
            // change.
            if (ticket == forexItem.OrderNumberTP1)
            {
                if (SettingsManager.Options.PartialClosureTP1 != 0 || smartClose)
                    message = $"{Bot.Resources.UIResources.lblPartialClosureOf}{(smartClose ? SettingsManager.Options.SmartCloseHalfPercentage : SettingsManager.Options.PartialClosureTP1)}% {Bot.Resources.UIResources.lblfor} M#{forexItem.OrderNumberTP1}";
                else
                    return;
            }
            if (ticket == forexItem.OrderNumberTP2)
            {
                if (SettingsManager.Options.PartialClosureTP2 != 0 || smartClose)
                    message = $"{Bot.Resources.UIResources.lblPartialClosureOf}{(smartClose ? SettingsManager.Options.SmartCloseHalfPercentage : SettingsManager.Options.PartialClosureTP2)}% {Bot.Resources.UIResources.lblfor} M#{forexItem.OrderNumberTP2}";
                else
                    return;
            }
            if (ticket == forexItem.OrderNumberTP3)
            {
                if (SettingsManager.Options.PartialClosureTP3 != 0 || smartClose)
                    message = $"{Bot.Resources.UIResources.lblPartialClosureOf}{(smartClose ? SettingsManager.Options.SmartCloseHalfPercentage : SettingsManager.Options.PartialClosureTP3)}% {Bot.Resources.UIResources.lblfor} M#{forexItem.OrderNumberTP3}";
                else
                    return;
            }

            // The send is started with Task.Run and not awaited, so the closing steps below go on
            // without waiting for it.
            if (!silent)
                Task.Run(() => Sendmessagetousers(message, BotChatId));

            if (ticket == forexItem.OrderNumberTP1)
            {
                // Three decimals apply when IsSyntheticAndTreeDigit holds, otherwise two. For
                // example, LotsTP1 2.00 at 17% gives 0.34.
                var lots = Math.Round((double)forexItem.LotsTP1 * (smartClose ? SettingsManager.Options.SmartCloseHalfPercentage : SettingsManager.Options.PartialClosureTP1) / 100, Managers.MoneyManager.IsSyntheticAndTreeDigit(forexItem) ? 3 : 2);

                var lotsSteps = lots / (double)forexItem.LotStep;

                // A whole number of steps keeps lots as computed. Otherwise lots snaps to the
                // nearest step: 0.34 with LotStep 0.1 gives about 3.4 steps, rounded to 3, so
                // about 0.3.
                if (lotsSteps != (int)lotsSteps)
                    lots = Math.Round(lotsSteps) * (double)forexItem.LotStep;

                // The stored count is lowered before the close request is made.
                forexItem.LotsTP1 -= (decimal)lots;

                var newTicket = await ClosePartialOrder(ticket, lots);

                // A positive ticket replaces the stored order number, so later reductions target
                // the remaining position. Otherwise the old number is kept.
                if (newTicket > 0)
                    forexItem.OrderNumberTP1 = newTicket;
            }
            // These checks are separate ifs rather than else-if. TP2 and TP3 use the same
            // percentage, rounding and step snapping as TP1.
            if (ticket == forexItem.OrderNumberTP2)
            {
                var lots = Math.Round((double)forexItem.LotsTP2 * (smartClose ? SettingsManager.Options.SmartCloseHalfPercentage : SettingsManager.Options.PartialClosureTP2) / 100, Managers.MoneyManager.IsSyntheticAndTreeDigit(forexItem) ? 3 : 2);

                var lotsSteps = lots / (double)forexItem.LotStep;

                if (lotsSteps != (int)lotsSteps)
                    lots = Math.Round(lotsSteps) * (double)forexItem.LotStep;

                forexItem.LotsTP2 -= (decimal)lots;

                var newTicket = await ClosePartialOrder(ticket, lots);

                if (newTicket > 0)
                    forexItem.OrderNumberTP2 = newTicket;
            }
            if (ticket == forexItem.OrderNumberTP3)
            {
                var lots = Math.Round((double)forexItem.LotsTP3 * (smartClose ? SettingsManager.Options.SmartCloseHalfPercentage : SettingsManager.Options.PartialClosureTP3) / 100, Managers.MoneyManager.IsSyntheticAndTreeDigit(forexItem) ? 3 : 2);

                var lotsSteps = lots / (double)forexItem.LotStep;

                if (lotsSteps != (int)lotsSteps)
                    lots = Math.Round(lotsSteps) * (double)forexItem.LotStep;

                forexItem.LotsTP3 -= (decimal)lots;

                var newTicket = await ClosePartialOrder(ticket, lots);

                if (newTicket > 0)
                    forexItem.OrderNumberTP3 = newTicket;
            }
        }
        
    }
}
