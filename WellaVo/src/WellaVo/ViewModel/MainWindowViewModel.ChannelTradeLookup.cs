/*
 * Matches incoming Telegram channel or bot messages to running trades kept in the persisted
 * historical settings, and maintains the conversation and transaction history. Lookups read
 * SettingsManager.Historical under HistoricalLock. Writes append to or clear those lists and then
 * call SaveHistorical to persist them. FindTradeFromChannel first tries an exact composed-key
 * match, and only if that fails fetches the referenced Telegram message and compares its text.
 */
using MetatraderApi;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WellaVo.Command;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Utils;
using RestClientBotty;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.ViewModel.Views;
using Application = System.Windows.Application;
using MetaTraderManager = MetatraderApi.MetaTraderManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// True when a running trade has a symbol containing the signal's symbol, the same action
        /// type, a shared message id and a creation time close enough to the signal's.
        /// </summary>
        private static bool IsSignalInTime(ForexItem signal)
        {
            lock (HistoricalLock)
            {
                foreach (var runningTrade in SettingsManager.Historical.RunningsTradeList)
                    if (runningTrade.Symbol.Contains(signal.Symbol) &&
                        runningTrade.ActionType == signal.ActionType)
                    {
                        // A running trade's MessageID may hold several space-separated ids;
                        // finding any one of them inside the signal's MessageID is enough.
                        var id = runningTrade.MessageID.Split(Convert.ToChar(" "));

                        foreach (var item in id)
                            if (signal.MessageID.Contains(item))
                            {
                                var time = signal.CreationDate - runningTrade.CreationDate;

                                // Example: a trade created at 12:00 and a signal at 12:07 give 7
                                // minutes and return true, while a signal at 12:15 gives 15 and
                                // the scan continues. A signal older than the trade gives a
                                // negative span, which also passes.
                                if (time.TotalMinutes <= 10) return true;
                            }
                    }

                return false;
            }
        }

        /// <summary>The header line a chat's message gets as it enters the flow, which stored trades carry.</summary>
        private static string ChannelHeader(TelegramChat chat) => Const.CHANNEL + " " + chat.Name + " : \n";

        private static ForexItem[] FindTradeFromChannel(TelegramChat channel, long lastMessageIdTelegram, string text,
            bool fromBot,
            bool calculateSimilarity, long messageId, out bool itSVolatile)
        {
            itSVolatile = false;

            lock (HistoricalLock)
            {
                // Only an exact similarity score of 1 within this channel counts. This path
                // returns null when nothing matches, whereas the path below returns an empty
                // array.
                if (calculateSimilarity)
                {
                    Managers.Logger.Log(@"Sistema puro de similaridade esta falho ou insuficiente, talvez seja necessario, 
                    ler todas as mensagens que enviava na sala do bot precisamente, logo procura em todo o chat 
                    de BotChat envolvendo o texto enviado*.");

                    var similarList = SettingsManager.Historical.RunningsTradeList
                        .Where(x => x.ChannelID == channel.ChatID &&
                                    StringHelper.CalculateSimilarity(x.OriginalMessage, text) == 1).ToList();

                    if (similarList.Count == 0)
                        return null;

                    return similarList.ToArray();
                }

                // Here text is compared against the key MessageID, then the separator, then
                // ChannelID.
                var list = SettingsManager.Historical.RunningsTradeList
                    .Where(x => x.MessageID + Const.BOT_FIREBASE_SEPERATOR + x.ChannelID == text && x.ChannelID == channel.ChatID).ToList();


                if (list.Count == 0)
                {
                    // The message is looked up in the bot chat when fromBot is set and in the
                    // channel otherwise, and the call blocks on the asynchronous result.
                    var message = TelegramClientManager
                        .FindMessageByID(fromBot ? SettingsManager.Options.Bot.BotChat.ChatId : channel.ChatID,
                            lastMessageIdTelegram)
                        .Result;

                    if (message == null)
                        return null;


                    // Stored channel trades keep their OriginalMessage with the channel header in
                    // front. Raw channel text therefore gets the same prefix so that it can score
                    // exactly 1, while bot messages are compared as fetched.
                    if (fromBot == false)
                        message.Message = ChannelHeader(channel) + message.Message;

                    var channelTrades = SettingsManager.Historical.RunningsTradeList
                        .Where(x => x.ChannelID == channel.ChatID)
                        .ToArray();

                    foreach (var m in channelTrades)
                    {
                        var sim = StringHelper.CalculateSimilarity(m.OriginalMessage, message.Message);

                        if (sim == 1) list.Add(m);
                    }
                }

                // When nothing matched, the trade is flagged volatile if the transaction history
                // already holds an entry with this message id.
                if (list.Count == 0)
                    itSVolatile = SettingsManager.Historical.HistoricalForexTradeTransaction.Count(x =>
                                      x.MessageID == messageId.ToString()) >
                                  0;

                return list.ToArray();
            }
        }

        private void AddToHistoricList(string messageReceived, bool messageĺSentToChannel = true)
        {
            var conversation = new ConversationItem(messageReceived, messageĺSentToChannel);

            // The displayed collection is changed on the main thread, while the persisted copy is
            // added and saved under the lock.
            ThreadManager.InvokeOnMainThread(() => ConversationList.Add(new ConversationViewModel(conversation)));

            lock (HistoricalLock)
            {
                SettingsManager.Historical.ConversationHistorical.Add(conversation);

                SettingsManager.SaveHistorical();
            }
        }

        private void HistoricListRemover()
        {
            // Clears the displayed list and the persisted transactions and then saves; the
            // conversation history is left untouched.
            HistoricList.Clear();

            SettingsManager.Historical.HistoricalForexTradeTransaction.Clear();

            SettingsManager.SaveHistorical();
        }
    }
}
