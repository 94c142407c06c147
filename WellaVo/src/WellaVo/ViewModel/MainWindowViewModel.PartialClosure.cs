/*
 * Closes all or part of one of a ForexItem's three take-profit orders, and loads the user's
 * Telegram chats into the view. PartialyCloseOrder finds which of the item's order slots matches
 * the given order number and builds a closure message. It can send that message to Telegram in the
 * background. It then works out the lots to close and lowers the item's remaining lots, calls
 * SetPartialClosureTP, and stores any new order number it returns in that slot. LoadLatestMessages
 * fetches the chat list and skips the bot's own chat. It passes each other chat, with an optional
 * small photo URL, to SendFirstMessageNewChat on the UI thread.
 */
#region

using Bot.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using TelegramWrapper.Model;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;

#endregion

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The closureMessage argument is replaced whenever orderNumber matches a slot, so the
        /// caller's text is used only when no slot matches.
        /// </summary>
        public async Task PartialyCloseOrder(long orderNumber, ForexItem forexItem, bool fullClosure, string closureMessage, bool notifyTelegram)
        {
            double lotsTP1;
            double stepsTP1;
            long newOrderTP1;

            double lotsTP2;
            double stepsTP2;
            long newOrderTP2;

            double lotsTP3;
            double stepsTP3;
            long newOrderTP3;

            if (orderNumber == forexItem.OrderNumberTP1)
            {
                // With a zero percentage and no full closure, the method returns before any
                // message is sent or any lots are changed.
                if (SettingsManager.Options.PartialClosureTP1 == 0 && fullClosure == false)
                    return;
                closureMessage = Bot.Resources.UIResources.lblPartialClosureOf + (fullClosure == true ? 100 : SettingsManager.Options.PartialClosureTP1) + "% " + Bot.Resources.UIResources.lblfor + " TP1";
            }

            if (orderNumber == forexItem.OrderNumberTP2)
            {
                if (SettingsManager.Options.PartialClosureTP2 == 0 && fullClosure == false)
                    return;
                closureMessage = Bot.Resources.UIResources.lblPartialClosureOf + (fullClosure == true ? 100 : SettingsManager.Options.PartialClosureTP2) + "% " + Bot.Resources.UIResources.lblfor + " TP2";
            }

            if (orderNumber == forexItem.OrderNumberTP3)
            {
                if (SettingsManager.Options.PartialClosureTP3 == 0 && fullClosure == false)
                    return;
                // The third slot is labelled SL in the message, not TP3.
                closureMessage = Bot.Resources.UIResources.lblPartialClosureOf + (fullClosure == true ? 100 : SettingsManager.Options.PartialClosureTP3) + "% " + Bot.Resources.UIResources.lblfor + " SL";
            }

            // The send is started but not awaited, so the closure goes ahead without waiting for
            // it, and errors from the send are not seen here.
            if (notifyTelegram == true)
                Task.Run(() => Sendmessagetousers($"{forexItem.Description()}|{closureMessage}", BotChatId));

            if (orderNumber == forexItem.OrderNumberTP1)
            {
                // The lots to close are the slot's lots times the configured percentage, or all of
                // them on a full closure. They are rounded to 3 decimals when
                // IsSyntheticAndTreeDigit is true and to 2 otherwise, then snapped to a whole
                // number of LotStep. For example, 3 lots at 50% gives 1.5; with a LotStep of 1
                // that is 1.5 steps, and Math.Round's round-half-to-even gives 2 steps, so 2 lots.
                lotsTP1 = Math.Round((double)forexItem.LotsTP1 * (fullClosure == true ? 1.0 : SettingsManager.Options.PartialClosureTP1 / 100.0), MoneyManager.IsSyntheticAndTreeDigit(forexItem) == true ? 3 : 2);
                stepsTP1 = lotsTP1 / forexItem.LotStep;
                if (stepsTP1 != (int)stepsTP1)
                    lotsTP1 = Math.Round(stepsTP1) * forexItem.LotStep;

                // The remaining lots are reduced before the order call, and they stay reduced
                // whatever the call returns.
                forexItem.LotsTP1 = forexItem.LotsTP1 - (decimal)lotsTP1;
                newOrderTP1 = await SetPartialClosureTP(orderNumber, lotsTP1);

                // Only a positive result replaces the slot's order number; otherwise the slot
                // keeps the old one.
                if (newOrderTP1 > 0)
                {
                    forexItem.OrderNumberTP1 = newOrderTP1;
                }
            }

            if (orderNumber == forexItem.OrderNumberTP2)
            {
                lotsTP2 = Math.Round((double)forexItem.LotsTP2 * (fullClosure == true ? 1.0 : SettingsManager.Options.PartialClosureTP2 / 100.0), MoneyManager.IsSyntheticAndTreeDigit(forexItem) == true ? 3 : 2);
                stepsTP2 = lotsTP2 / forexItem.LotStep;
                if (stepsTP2 != (int)stepsTP2)
                    lotsTP2 = Math.Round(stepsTP2) * forexItem.LotStep;

                forexItem.LotsTP2 = forexItem.LotsTP2 - (decimal)lotsTP2;
                newOrderTP2 = await SetPartialClosureTP(orderNumber, lotsTP2);

                if (newOrderTP2 > 0)
                {
                    forexItem.OrderNumberTP2 = newOrderTP2;
                }
            }


            if (orderNumber == forexItem.OrderNumberTP3)
            {
                lotsTP3 = Math.Round((double)forexItem.LotsTP3 * (fullClosure == true ? 1.0 : SettingsManager.Options.PartialClosureTP3 / 100.0), MoneyManager.IsSyntheticAndTreeDigit(forexItem) == true ? 3 : 2);
                stepsTP3 = lotsTP3 / forexItem.LotStep;
                if (stepsTP3 != (int)stepsTP3)
                    lotsTP3 = Math.Round(stepsTP3) * forexItem.LotStep;

                forexItem.LotsTP3 = forexItem.LotsTP3 - (decimal)lotsTP3;
                newOrderTP3 = await SetPartialClosureTP(orderNumber, lotsTP3);

                if (newOrderTP3 > 0)
                {
                    forexItem.OrderNumberTP3 = newOrderTP3;
                }
            }
        }

        private async Task LoadLatestMessages()
        {
            List<IChat> list = await TelegramClientManager.GetUserChatsList(false);
            // A null or empty chat list leaves the view unchanged.
            if (list != null && list.Count != 0)
            {
                // The explicit enumerator, disposed in the finally block, works the same as a
                // foreach loop over the list.
                var enumerator = list.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var item = enumerator.Current;
                        // When no bot chat is configured, the null-conditional gives null, the
                        // comparison is false, and no chat is skipped.
                        if (item.ChatId == SettingsManager.Options.Bot?.BotChat?.ChatId)
                            continue;
                        string photoURL = null;

                        // An ID of zero is treated as having no photo, so the chat gets no picture.
                        if (item.Photo != null && item.Photo.ID != 0)
                        {
                            photoURL = await TelegramClientManager.GetSmallImageAsync(item.Photo!.ID);
                        }

                        // The chat is added on the UI thread, because the list is bound to the view.
                        // Chats are processed one at a time in list order.
                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            SendFirstMessageNewChat(photoURL, item);
                        }));
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
        }
    }
}
