/*
 * Part of the main window view model that sends a prepared message and keeps trading input in step
 * with the terminal. SendMessage can send the text to the bot chat and then to every checked
 * Telegram chat, adds one outcome line per target to a result text, and then publishes that text
 * and clears the busy flag on the main thread. The remaining helpers map broker aliases to
 * symbols, fill the price fields from a live quote, match orders by ticket and store account
 * figures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using MetatraderApi;
using RestClientIxtario;
using ThreadManager = WellaVo.Managers.ThreadManager;
using RestClientBotty;

namespace WellaVo.ViewModel
{
    #region Class : MainWindowViewModel

    /// <summary>
    /// Class to handle the view model for the main window
    /// </summary>
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region Protected methods

        /// <summary>
        /// Send a single message
        /// </summary>
        /// <param name="sendResult">Result text the outcome is appended to</param>
        protected void SendMessage(string sendResult)
        {
            // Blocks on .Result until the bot chat send finishes; a non-null reply counts as
            // success, and one result line is added either way.
            if (SendToMyMetatrader)
            {
                bool sent = TelegramClientManager.SendMessageAsync(MessageTosend, SettingsManager.Options.Bot.BotChat.ChatId).Result != null;
                sendResult = string.Concat(sendResult, sent ? Bot.Resources.UIResources.lblMessageSentToIxtario : UIResources.lblError, "\n");
            }

            // Each chat is sent to separately, so a failure in one chat is caught and reported
            // without stopping the loop over the others.
            if (SendToTelegramChannel)
                foreach (TelegramChatViewModel telegramChatViewModel in TelegramChatViewModelsList)
                {
                    // Only chats whose IsChecked equals true are sent to; false and null are both
                    // skipped.
                    bool condition = false;
                    if (telegramChatViewModel.IsChecked == true)
                    {
                        condition = true;
                    }

                    if (condition)
                    {
                        try
                        {
                            TelegramClientManager.SendMessageThrowable(MessageTosend, telegramChatViewModel.ChatID);
                            sendResult += telegramChatViewModel.Name + " - " + Bot.Resources.UIResources.lblSent + "\n";
                        }
                        catch (Exception ex)
                        {
                            // Shows the inner exception message when there is one, otherwise only
                            // the error label.
                            if (ex.InnerException != null)
                                sendResult += telegramChatViewModel.Name + " - " + Bot.Resources.UIResources.lblError + ": " + ex.InnerException.Message + "\n";
                            else
                                sendResult += telegramChatViewModel.Name + $" - {Bot.Resources.UIResources.lblError}" + "\n";
                            Logger.Log(ex);
                        }
                    }
                }

            // The result text and busy flag are set through the main thread after every target has
            // been tried.
            ThreadManager.InvokeOnMainThread(() =>
            {
                SendResult = sendResult;
                SendingTradeBusy = false;
            });
        }

        /// <summary>
        /// Register a broker alias and its symbol
        /// </summary>
        /// <param name="brokerAlias">Broker alias item</param>
        private void AddBrokerAlias(BrokerAliasItem brokerAlias)
        {
            try
            {
                // Dictionary.Add throws on a duplicate pair, so the caught exception skips the
                // ListSymbols line and a pair is listed only once.
                mappingOrderDict.Add(brokerAlias.Pair, brokerAlias.Alias);
                this.ListSymbols.Add(brokerAlias.Pair);
            }
            catch { }
        }

        /// <summary>
        /// Get data
        /// </summary>
        /// <param name="symbol">Symbol</param>
        private void GetDataFromQuotes(string symbol)
        {
            // Reads the buy or sell side quote according to IsBuyAction and formats it with the
            // invariant culture, so the decimal separator is a dot on any locale.
            string quote = MetatraderApi.MetaTraderManager.GetSymbolValue(symbol, WellaVo.Managers.MetaTraderManager.ActionTypeToACTION_TYPE(IsBuyAction ? ActionType.Buy : ActionType.Sell), false, true).ToString(CultureInfo.InvariantCulture);

            // Every price field starts from the same current quote, which the user then edits.
            ThreadManager.InvokeOnMainThread(() =>
            {
                SymbolValue = quote;
                TP1 = quote;
                TP3 = quote;
                TP2 = quote;
                AtPrice = quote;
                StopLoss = quote;
            });
        }

        /// <summary>
        /// Check whether the order of a view model is among the opened orders
        /// </summary>
        /// <param name="orderViewModel">Order view model</param>
        /// <param name="openedOrders">Opened orders</param>
        /// <returns>True if the order is still opened</returns>
        private static bool IsOrderOpen(MetatraderOrderViewModel orderViewModel, List<IMetatraderOrder> openedOrders)
        {
            // Orders match by Ticket only; an empty openedOrders list gives false.
            return openedOrders.Any(order => orderViewModel.GetOrder().Ticket == order.Ticket);
        }

        /// <summary>
        /// Update the account values
        /// </summary>
        /// <param name="balance">Balance</param>
        /// <param name="equity">Equity</param>
        private void UpdateAccountValues(double balance, double equity)
        {
            // Both values are stored as given, with no checks.
            Equity = equity;
            Balance = balance;
        }
        #endregion
    }

    #endregion
}
