/*
 * Handles one incoming Telegram message in stages: filtering the text, bot commands, MetaTrader
 * and server checks, reply-driven changes to running trades, confirmation of parked orders, then
 * parsing and sending a new trade. TL_OnNewMessageReceived walks these stages in a fixed order and
 * returns at the first one that applies. Most user notices are wrapped in unstarted Tasks
 * collected in a list, so the caller decides when they run and they keep their order; a few echo
 * lines print at once. Trades in SettingsManager.Historical are read and changed under
 * HistoricalLock and saved after each change.
 */
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using MetatraderApi;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TelegramWrapper.Model;
using LicenseManager = WellaVo.Managers.LicenseManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Queues the notice for a reply whose trade is not running: already closed when it is in
        /// the history, otherwise not found.
        /// </summary>
        private void AddTradeNotFoundMessage(ref List<Task> tasks, bool alreadyInHistory)
        {
            // True, from the reply lookup's out value, picks the finished-trade text; false picks
            // the not-found text. The list is only appended to.
            var notice = alreadyInHistory ? Bot.Resources.UIResources.lblSmartModifyTradeAlreadyFinished : Bot.Resources.UIResources.lblTradeNotFound;
            // Wrapped in an unstarted Task like the other notices, so it runs in queue order once
            // the caller starts the list.
            tasks.Add(new Task(() => PrintMessage(notice)));
        }

        /// <summary>
        /// Shows a line of the flow in the conversation; a notice (the default) also goes to the
        /// bot chat, when one is set.
        /// </summary>
        private void PrintMessage(string message, bool sendToChannel = true)
        {
            // A notice goes to the bot chat only when BotChatId is not -1, and it is then not
            // added to the local history. With sendToChannel false, or BotChatId -1, the line is
            // added to the history with the flag passed along. The send is not awaited, so this
            // method returns at once.
            if (sendToChannel && BotChatId != -1)
                _ = Sendmessagetousers(message, BotChatId);
            else
                AddToHistoricList(message, sendToChannel);
        }

        /// <summary>
        /// Returns null only when no bot is configured and LicenseManager.IsDalnoVel is false;
        /// every other path returns the task list, possibly empty. Checks run in this order: test
        /// message, word filters, skip filters, commands, MetaTrader link, analytics, server
        /// health, smart close-all, reply modifiers, confirmations, bare price lines, trade limit,
        /// parsing, duplicate guard, trend filter, auto-submit and target, then sending.
        /// </summary>
        private async Task<List<Task>> TL_OnNewMessageReceived(IMessage tl, TelegramChat chat, bool fromBot, string firebaseId)
        {
            List<Task> tasks = new List<Task>();

            // Missing bot settings end processing, except under LicenseManager.IsDalnoVel, where
            // empty bot settings are created so later reads of Bot.BotChat do not hit null.
            if (SettingsManager.Options.Bot == null || SettingsManager.Options.Bot.BotChat == null)
            {
                if (LicenseManager.IsDalnoVel)
                {
                    SettingsManager.Options.Bot = new TelegramBot();
                    SettingsManager.Options.Bot.BotChat = new IChat();
                }
                else
                {
                    Logger.Log("Le bot Telegram n'est pas configuré.");

                    // Callers must handle this null; no other exit returns it.
                    return null;
                }
            }

            // Messages relayed by the bot itself get no arrival notice; messages from a chat queue
            // one naming the chat.
            if (!fromBot)
            {
                tasks.Add(new Task(() => PrintMessage($"Nouveau message reçu de {chat.Name}.")));
            }

            try
            {
                var data = tl.Message;
                // A chat's message gets the header line that the parser drops and stored trades carry;
                // the keyword checks below read the message's own text (data), the parser both.
                var header = fromBot ? string.Empty : ChannelHeader(chat);
                // data was read before this line, so the filters below change only data and never
                // reach tl.Message. The parser later receives both texts.
                tl.Message = header + tl.Message;

                // Test messages are echoed only to the local history and stop here, before any
                // filter or command can act on them.
                if (data.StartsWith(TelegramClientManager.TEST_MESSAGE))
                {
                    PrintMessage(data, false);

                    return tasks;
                }

                // Each WordFilter value is lowercased and used as a regular expression, and every
                // case-insensitive match is removed from data. For example, the value vip turns
                // "VIP Buy EURUSD" into " Buy EURUSD". Regex metacharacters in a value act as
                // pattern syntax.
                if (SettingsManager.Options.CustomModificatorTypeDictionary.ContainsKey(SmartBottyModificationType.WordFilter))
                {
                    var values = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.WordFilter];

                    for (int i = 0; i < values.Length; i++)
                    {
                        var value = values[i];

                        data = Regex.Replace(data, value.ToLower(), string.Empty, RegexOptions.IgnoreCase);
                    }
                }

                // Skip filters run after the word filters, so a word a WordFilter already removed
                // can no longer trigger a skip. Matching is a case-insensitive substring test,
                // empty entries are ignored, and the first hit ends processing with a local
                // notice.
                if (SettingsManager.Options.CustomModificatorTypeDictionary.ContainsKey(SmartBottyModificationType.SkipTrade))
                {
                    var values = SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.SkipTrade];

                    for (int i = 0; i < values.Length; i++)
                    {
                        var value = values[i];

                        if (!string.IsNullOrEmpty(value))
                        {
                            if (data.ToLower().Contains(value.ToLower()))
                            {
                                PrintMessage($"[{DateTime.Now:HH:mm:ss}] Votre message \"{data}\" ne peut pas être traité en utilisant votre filtre «{value}».", false);

                                return tasks;
                            }
                        }
                    }
                }

                // Ticket detection reads the filtered text. Its out values drive edit handling,
                // reply detection through isStartingTicket, and the ticket id given to the parser.
                ParserManager.IsTicketSystem(data, out bool isStartingTicket, out long ticketID, out bool isModifyingTP_Or_SL_With_TicketSystem, chat.Name);

                string topicName = tl.Id.ToString(CultureInfo.InvariantCulture) + Const.BOT_FIREBASE_SEPERATOR + (fromBot ? SettingsManager.Options.Bot.BotChat.ChatId : chat.ChatID).ToString(CultureInfo.InvariantCulture);
                // The reply key is the reply id, the separator, then the chat id; bot-relayed
                // messages use the bot chat's id. A reply id of 0 makes the key start with "0",
                // which the reply test below treats as no reply.
                string topicReplyName = tl.ReplyToMsgID.ToString(CultureInfo.InvariantCulture) + Const.BOT_FIREBASE_SEPERATOR + (fromBot ? SettingsManager.Options.Bot.BotChat.ChatId : chat.ChatID).ToString(CultureInfo.InvariantCulture);

                string authorSignature = tl.AuthorSignature.ToString(CultureInfo.InvariantCulture);

                // Telegram edits and ticket-system TP/SL changes both count as edits. They bypass
                // the command switch and the reply modifiers, and reach ExecuteTradeAsync with
                // this flag set.
                bool isTicketEdited = tl.IsEdit || isModifyingTP_Or_SL_With_TicketSystem;

                // Echoes the filtered text locally with a timestamp straight away, not through the
                // task list, so it appears before any queued notice.
                PrintMessage($"[{DateTime.Now:HH:mm:ss}] {data}", false);

                if (!isTicketEdited)
                {
                    // switch (true) with when guards tests the cases top to bottom and takes the
                    // first that holds, so if one command constant is a prefix of another, the
                    // earlier case wins. Most tests are StartsWith on the lowercased text. The two
                    // clear commands use Contains and so match anywhere in the message.
                    switch (true)
                    {
                        // Sets AD876saF__sa and persists it; the queued notice only says the
                        // change is awaited.
                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_DEVELOPPER_ON):

                            SettingsManager.Options.AD876saF__sa = true;

                            tasks.Add(new Task(() => PrintMessage($"En attente de la confirmation du mode développeur...")));

                            SettingsManager.SaveSettings();

                            return tasks;

                        // Toggles the MetaTrader logging flag without calling SaveSettings, unlike
                        // the other toggles.
                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_LOG):

                            WellaVo.Managers.MetaTraderManager.Log = !WellaVo.Managers.MetaTraderManager.Log;

                            tasks.Add(new Task(() => PrintMessage($"Journalisation Metatrader {(WellaVo.Managers.MetaTraderManager.Log ? "activée" : "désactivée")}.")));

                            return tasks;

                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_DEVELOPPER_OFF):

                            SettingsManager.Options.AD876saF__sa = false;

                            tasks.Add(new Task(() => PrintMessage($"En attente de la desactivation du mode développeur...")));

                            SettingsManager.SaveSettings();

                            return tasks;

                        // Flips LegacyEnabled each time, so sending the command twice restores the
                        // previous value.
                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_LEGACY):

                            SettingsManager.Options.LegacyEnabled = !SettingsManager.Options.LegacyEnabled;

                            tasks.Add(new Task(() => PrintMessage($"En attente de la redirection d'envoie vers Metatrader 4/5...")));

                            SettingsManager.SaveSettings();

                            return tasks;

                        // The help and test commands hand the whole message to
                        // MetatraderProcessing and PredictionTerm as queued tasks, so that work
                        // runs only when the caller starts the list.
                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_HELP):

                            tasks.Add(new Task(() => MetatraderProcessing(tl)));

                            return tasks;

                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_TEST):

                            tasks.Add(new Task(() => PredictionTerm(tl)));

                            return tasks;

                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_CLOSE_ALL):

                            {
                                // Closing by command needs one-click mode on and its EULA both
                                // asked and accepted. If any of the three is missing, the command
                                // is refused.
                                if (!SettingsManager.Options.OneClickingMode || !SettingsManager.Options.EULAOneClickingMode.Accepted || !SettingsManager.Options.EULAOneClickingMode.Asked)
                                {
                                    tasks.Add(new Task(() => PrintMessage("Le mode un clic doit être activé et accepté pour fermer les trades.")));

                                    return tasks;
                                }

                                // Defaults to All. The sub-commands are tested in this order and
                                // the first prefix match picks the close type, so a message that
                                // matches only the base command closes everything.
                                TypeClose closeType = TypeClose.All;

                                if (data.ToLower().StartsWith(Const.BOT_COMMAND_CLOSE_ALL_ALL))
                                {
                                    closeType = TypeClose.All;
                                }
                                else if (data.ToLower().StartsWith(Const.BOT_COMMAND_CLOSE_ALL_NEGATIVE))
                                {
                                    closeType = TypeClose.AllLoss;
                                }
                                else if (data.ToLower().StartsWith(Const.BOT_COMMAND_CLOSE_ALL_POSITIVE))
                                {
                                    closeType = TypeClose.AllProfit;
                                }
                                else if (data.ToLower().StartsWith(Const.BOT_COMMAND_CLOSE_ALL_OPEN))
                                {
                                    closeType = TypeClose.Open;
                                }
                                else if (data.ToLower().StartsWith(Const.BOT_COMMAND_CLOSE_ALL_PENDING))
                                {
                                    closeType = TypeClose.Pending;
                                }

                                // CloseOrders is called here directly, not inside a queued task;
                                // only the notice is deferred.
                                CloseOrders(closeType);

                                tasks.Add(new Task(() => PrintMessage($"En attente de la redirection de fermeture des trade ({closeType})...")));

                                SettingsManager.SaveSettings();

                                return tasks;
                            }

                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_ON):

                            // Auto-submit can be turned on only after the EULA was asked and
                            // accepted; turning it off has no such check.
                            if (!SettingsManager.Options.EULA.Accepted || !SettingsManager.Options.EULA.Asked)
                            {
                                tasks.Add(new Task(() => PrintMessage("Vous devez accepter les conditions d'utilisation pour activer le bot.")));

                                return tasks;
                            }

                            SettingsManager.Options.Autosubmit = true;

                            tasks.Add(new Task(() => PrintMessage($"En attente de la redirection d'activation du bot...")));

                            SettingsManager.SaveSettings();

                            return tasks;

                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_OFF):

                            SettingsManager.Options.Autosubmit = false;

                            tasks.Add(new Task(() => PrintMessage($"En attente de la redirection de désactivation du bot...")));

                            SettingsManager.SaveSettings();

                            return tasks;

                        case true when data.ToLower().StartsWith(Const.BOT_COMMAND_GET_PENDING_ORDERS):

                            {
                                // With nothing parked, one notice is queued and the method stops.
                                if (SettingsManager.Historical.PendingTradeList.Count == 0)
                                {
                                    tasks.Add(new Task(() => PrintMessage("Aucun ordre en attente.")));

                                    return tasks;
                                }

                                foreach (var pendingTrade in SettingsManager.Historical.PendingTradeList)
                                {
                                    // The confirm command is BOT_COMMAND_CONFIRM followed by the
                                    // pending ID with every separator removed; the confirmation
                                    // handler below rebuilds the same string, so both must change
                                    // together. For example, an ID made of A, the separator, then
                                    // B gives the constant followed by AB.
                                    string confirmCommand = Const.BOT_COMMAND_CONFIRM + pendingTrade.ID.ToString().Replace(Const.BOT_FIREBASE_SEPERATOR, string.Empty);

                                    string pendingText = pendingTrade?.ToString() + " " + confirmCommand;

                                    tasks.Add(new Task(() => PrintMessage(pendingText)));
                                }

                                return tasks;
                            }

                        case true when data.ToLower().Contains(Const.BOT_COMMAND_CLEAR_PENDING_ORDERS):

                            {
                                // Drops every parked order; the historical store is not saved
                                // here.
                                SettingsManager.Historical.PendingTradeList.Clear();

                                tasks.Add(new Task(() => PrintMessage($"En attente de la suppression des ordres en attente...")));

                                return tasks;
                            }

                        case true when data.ToLower().Contains(Const.BOT_COMMAND_CLEAR_CONVERSATION):

                            {
                                // The stored conversation is cleared at once, and the two notices
                                // are queued after the clear.
                                SettingsManager.Historical.ConversationHistorical.Clear();
                                ThreadManager_InvokeOnMainThreadAction();

                                tasks.Add(new Task(() => PrintMessage($"En attente de la suppression de la conversation...")));

                                tasks.Add(new Task(() => PrintMessage("Historique des conversations vidé.")));

                                return tasks;
                            }

                        default:

                            break;
                    }
                }

                // The MetaTrader link must be up before any trade work. For a legacy terminal that
                // had been connected before, one reconnect is attempted; otherwise, or if that
                // fails, the message is dropped with a not-found notice.
                if (!MetatraderApi.MetaTraderManager.IsConnected)
                {
                    if (SettingsManager.Options.IsMetatraderLegacy)
                    {
                        if (MetatraderApi.MetaTraderManager.WasConnected)
                        {
                            string symbol = default;

                            // The lock keeps two messages from starting reconnects at once, or
                            // from replacing _reconnectPause while another thread waits on it.
                            lock (MetatraderApi.MetaTraderManager.LockMt4LocalConnecting)
                            {
                                _reconnectPause = new(false);

                                // No account details are passed, only the configured port.
                                MetatraderApi.MetaTraderManager.BeginConnect(string.Empty, 0L, string.Empty, out symbol, SettingsManager.Options.MetatraderPort, null);

                                // Blocks this thread for at most 7 seconds. Whether the handle was
                                // signalled or the wait timed out, IsConnected is checked again
                                // below.
                                _reconnectPause.WaitOne(TimeSpan.FromSeconds(7));
                            }
                        }
                    }

                    if (!MetatraderApi.MetaTraderManager.IsConnected)
                    {
                        tasks.Add(new Task(() => PrintMessage($"{Bot.Resources.UIResources.lblMTNotFounded}")));

                        return tasks;
                    }
                }

                (bool isAnalytValid, string message) = AnalyticsManager.IsValid();

                // AnalyticsManager.IsValid supplies both the verdict and the text shown when it
                // fails.
                if (!isAnalytValid)
                {
                    tasks.Add(new Task(() => PrintMessage(message)));

                    return tasks;
                }

                // The first await in the method; every check above runs synchronously on the
                // calling thread.
                var serverHealth = await RequestServerManager.GetHealth();

                // The message is dropped only when the request did not succeed and Data is also
                // false; a successful call passes whatever Data holds.
                if (serverHealth.Result != RestClientBotty.Result.Success && !serverHealth.Data)
                {
                    tasks.Add(new Task(() => PrintMessage("Le serveur est indisponible, le message ne peut pas être traité.")));

                    return tasks;
                }

                // This runs before reply handling. With UseSmartCloseAll on, a close-all message,
                // or one containing lblPartial, closes every open leg of every running trade from
                // this chat, whether it was replied to or not, and then returns.
                if (SettingsManager.Options.UseSmartCloseAll &&
                     (ParserManager.IsCloseAll(data) || data.ToLower().Contains(Bot.Resources.UIResources.lblPartial)))
                {
                    List<ForexItem> runningTradeList;

                    // A snapshot is taken under HistoricalLock and the closes are awaited outside
                    // it, since await cannot appear inside a lock block.
                    lock (HistoricalLock)
                    {
                        runningTradeList = SettingsManager.Historical.RunningsTradeList
                            .Where(a => a.ChannelID == chat.ChatID).ToList();
                    }

                    foreach (var forexItem in runningTradeList)
                    {
                        if (forexItem != null)
                        {
                            // A leg is closed only if it exists and is neither finished nor
                            // cancelled. Legs are closed one after another, TP1 to TP3.
                            if (forexItem.HasTP1 && !forexItem.TP1Finish && !forexItem.TP1Canceled)
                            {
                                await CloseTradeAsync(forexItem.OrderNumberTP1);
                            }

                            if (forexItem.HasTP2 && !forexItem.TP2Finish && !forexItem.TP2Canceled)
                            {
                                await CloseTradeAsync(forexItem.OrderNumberTP2);
                            }

                            if (forexItem.HasTP3 && !forexItem.TP3Finish && !forexItem.TP3Canceled)
                            {
                                await CloseTradeAsync(forexItem.OrderNumberTP3);
                            }
                        }
                    }

                    tasks.Add(new Task(() => PrintMessage($"{Bot.Resources.UIResources.lblReceiveMessageCloseTrade}")));

                    return tasks;
                }

                // && binds tighter than ||, so a ticket start counts as a reply on its own.
                // Otherwise the reply key must be non-empty and must not start with "0"; for
                // example, reply id 0 with isStartingTicket false is not a reply.
                bool isReply = !string.IsNullOrEmpty(topicReplyName) && !topicReplyName.StartsWith("0") || isStartingTicket;

                // Edited messages never enter this branch even when they reply, so an edit cannot
                // trigger breakeven, SL, TP or close actions.
                if (isReply && !isTicketEdited)
                {
                    // runningTradeList may be null or empty. replyMessage is later used to choose
                    // between the finished and not-found notices.
                    ForexItem[] runningTradeList = FindTradeFromChannel(chat, tl.ReplyToMsgID, topicReplyName, fromBot, isStartingTicket, tl.ReplyToMsgID, out var replyMessage);

                    // One message can carry several modifiers. Each one found and enabled acts in
                    // turn: breakeven, SL, TP, partial close, then full close.
                    ParserManager.FindTradeModificators(data, out bool isBreakeven, out bool isClose, out bool isPartialClose, out string slKeyword, out string tpKeyword, out bool closeTP1, out bool closeTP2, out bool closeTP3);

                    // Set by any modifier branch that produced a reply, even a refusal. Only then
                    // does the method stop after these branches; otherwise the message falls
                    // through to confirmation and parsing.
                    bool handled = false;

                    if (isBreakeven)
                    {
                        // Breakeven needs at least one of UseSmartSecurise and UseSmartBreakeven.
                        if (!SettingsManager.Options.UseSmartSecurise && !SettingsManager.Options.UseSmartBreakeven)
                        {
                            tasks.Add(new Task(() => PrintMessage("Les options Smart BE et Smart SL sont désactivées, le breakeven n'est pas appliqué.")));

                            handled = true;
                        }
                        else
                        {
                            bool found = false;

                            // The whole pass, including the three synchronous Securise calls, runs
                            // under HistoricalLock so no other thread sees a half-updated trade.
                            lock (HistoricalLock)
                            {
                                if (runningTradeList == null || runningTradeList.Length == 0)
                                {
                                    // Returns at once, so any SL, TP or close keyword in the same
                                    // message is not handled.
                                    AddTradeNotFoundMessage(ref tasks, replyMessage);

                                    return tasks;
                                }

                                foreach (var forexItem in runningTradeList)
                                {
                                    // A trade already at breakeven is skipped only while
                                    // UseSmartBreakeven is on; with only UseSmartSecurise it is
                                    // secured again.
                                    if (forexItem.SmartBreakevenHit && SettingsManager.Options.UseSmartBreakeven)
                                    {
                                        tasks.Add(new Task(() => PrintMessage(string.Format(Bot.Resources.UIResources.lblIsAlreadyBE, $"{tl.Message}"))));

                                        continue;
                                    }

                                    found = true;

                                    // Each leg is secured with 0 and decimal.Zero. A failure that
                                    // carries a message queues that message and clears found; a
                                    // failure without one leaves found as it was.
                                    var isModified = SecuriseTP1(forexItem, 0, decimal.Zero);

                                    if (!isModified.Success)
                                    {
                                        if (!string.IsNullOrEmpty(isModified.ErrorMessage))
                                        {
                                            found = false;

                                            tasks.Add(new Task(() => PrintMessage(isModified.ErrorMessage)));
                                        }
                                    }

                                    var isTP2Modified = SecuriseTP2(forexItem, 0, decimal.Zero);

                                    if (!isTP2Modified.Success)
                                    {
                                        if (!string.IsNullOrEmpty(isTP2Modified.ErrorMessage))
                                        {
                                            found = false;

                                            tasks.Add(new Task(() => PrintMessage(isTP2Modified.ErrorMessage)));
                                        }
                                    }

                                    var isTP3Modified = SecuriseTP3(forexItem, 0, decimal.Zero);

                                    if (!isTP3Modified.Success)
                                    {
                                        if (!string.IsNullOrEmpty(isTP3Modified.ErrorMessage))
                                        {
                                            found = false;

                                            tasks.Add(new Task(() => PrintMessage(isTP3Modified.ErrorMessage)));
                                        }
                                    }

                                    // The three flags are set for every trade that was not
                                    // skipped, and the store is saved after each such trade.
                                    forexItem.UniqueTp1WasBE = true;
                                    forexItem.UniqueTp1WasBETP3 = true;
                                    forexItem.SLModified = true;

                                    SettingsManager.SaveHistorical();
                                }
                            }

                            // found is set true again for each non-skipped trade, so the success
                            // notice follows the last trade processed. If every trade was skipped,
                            // no success notice is queued.
                            if (found)
                            {
                                tasks.Add(new Task(() => PrintMessage($"{Bot.Resources.UIResources.lblTp1Test}")));
                            }

                            handled = true;
                        }
                    }

                    if (!string.IsNullOrEmpty(slKeyword))
                    {
                        // A refusal still counts as handled, so a forbidden SL change does not
                        // fall through to opening a trade.
                        if (!SettingsManager.Options.AllowModifySL)
                        {
                            tasks.Add(new Task(() => PrintMessage(Bot.Resources.UIResources.lblForbidenModifySL)));

                            handled = true;
                        }
                        else
                        {
                            // Takes the first line containing the keyword, ignoring case, and
                            // keeps what follows the keyword. For example, the keyword sl in "New
                            // SL 1.0850" leaves "1.0850".
                            string slLine = data.Split('\n').FirstOrDefault(line => line.ToLower().Contains(slKeyword.ToLower()));

                            if (slLine != null)
                            {
                                int index = slLine.ToLower().IndexOf(slKeyword.ToLower());

                                if (index != -1)
                                {
                                    slLine = slLine.Substring(index + slKeyword.Length).Trim();
                                }
                            }

                            // The cleanup patterns and the point-marker removal strip the text
                            // around the number before it is read.
                            slLine = Regex.Replace(slLine, Const._regexPriceCleanup, "");
                            slLine = Regex.Replace(slLine, Const._regexPriceCleanupSecond, "");
                            slLine = Regex.Replace(slLine.ToLower(), Const._regexPriceCleanupThird, "");
                            slLine = slLine.Replace(Const._replacePoint, string.Empty);

                            decimal stopLoss = default;
                            bool slModified = !string.IsNullOrEmpty(slLine);

                            if (slModified)
                            {
                                stopLoss = DecimalHelper.ExtractDecimalFromString(slLine.Replace(slKeyword, string.Empty));

                                // Results of 0, 1, 2 and 3 are treated as no price, so "SL 2"
                                // moves nothing and the notice reports failure.
                                if (stopLoss == decimal.Zero || stopLoss == decimal.One || stopLoss == new decimal(2) || stopLoss == new decimal(3))
                                {
                                    slModified = false;
                                }
                                else
                                {
                                    // Order lookups and edits block with .Result because await is
                                    // not allowed inside the lock.
                                    lock (HistoricalLock)
                                    {
                                        if (runningTradeList != null && runningTradeList.Length != 0 && slModified)
                                        {
                                            foreach (var forexItem in runningTradeList)
                                            {
                                                // Leg 1 is edited whenever it is open; legs 2 and 3
                                                // are also skipped while still pending.
                                                if (forexItem.HasTP1 && !forexItem.TP1Finish)
                                                {
                                                    IMetatraderOrder fxOrder = GetOrderByTicketAsync(forexItem.OrderNumberTP1).Result;

                                                    slModified = fxOrder != null;

                                                    if (slModified)
                                                    {
                                                        // The order's own open price, take profit and
                                                        // expiration are passed back, so only the stop loss
                                                        // changes.
                                                        var isEdited = SetNewStopLossPrice(forexItem.OrderNumberTP1, (double)stopLoss, fxOrder.OpenPrice, fxOrder.TakeProfit, fxOrder.Expiration, forexItem, true, false).Result;

                                                        slModified = isEdited.Success;

                                                        if (!slModified && !string.IsNullOrEmpty(isEdited.ErrorMessage))
                                                        {
                                                            tasks.Add(new Task(() => PrintMessage(isEdited.ErrorMessage)));
                                                        }
                                                    }
                                                }

                                                if (forexItem.HasTP2 && !forexItem.TP2Finish && !forexItem.IsPendingTP2)
                                                {
                                                    IMetatraderOrder fxOrder = GetOrderByTicketAsync(forexItem.OrderNumberTP2).Result;

                                                    slModified = fxOrder != null;

                                                    if (slModified)
                                                    {
                                                        var isEdited = SetNewStopLossPrice(forexItem.OrderNumberTP2, (double)stopLoss, fxOrder.OpenPrice, fxOrder.TakeProfit, fxOrder.Expiration, forexItem, true, false).Result;

                                                        slModified = isEdited.Success;

                                                        if (!slModified && !string.IsNullOrEmpty(isEdited.ErrorMessage))
                                                        {
                                                            tasks.Add(new Task(() => PrintMessage(isEdited.ErrorMessage)));
                                                        }
                                                    }
                                                }

                                                if (forexItem.HasTP3 && !forexItem.TP3Finish && !forexItem.IsPendingTP3)
                                                {
                                                    IMetatraderOrder fxOrder = GetOrderByTicketAsync(forexItem.OrderNumberTP3).Result;

                                                    slModified = fxOrder != null;

                                                    if (slModified)
                                                    {
                                                        var isEdited = SetNewStopLossPrice(forexItem.OrderNumberTP3, (double)stopLoss, fxOrder.OpenPrice, fxOrder.TakeProfit, fxOrder.Expiration, forexItem, true, false).Result;

                                                        slModified = isEdited.Success;

                                                        if (!slModified && !string.IsNullOrEmpty(isEdited.ErrorMessage))
                                                        {
                                                            tasks.Add(new Task(() => PrintMessage(isEdited.ErrorMessage)));
                                                        }
                                                    }
                                                }

                                                // slModified holds the result of the last leg
                                                // checked for this trade. Only when it is true is
                                                // the stored trade given the new stop loss and its
                                                // pip distance from MoneyManager.GetPips, then
                                                // saved.
                                                if (slModified)
                                                {
                                                    forexItem.SLModified = true;
                                                    forexItem.StopLoss = stopLoss;
                                                    forexItem.SlPips = MoneyManager.GetPips(forexItem.Symbol, forexItem.SymbolValue, stopLoss, forexItem.ActionType);

                                                    SettingsManager.SaveHistorical();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            slModified = false;
                                        }
                                    }
                                }
                            }

                            // The notice uses the final value of slModified, so it reflects the
                            // last leg processed.
                            tasks.Add(new Task(() => PrintMessage(slModified ? $"Le stop loss a été déplacé à {stopLoss}." : "Le stop loss n'a pas pu être modifié.")));

                            handled = true;
                        }
                    }

                    if (!string.IsNullOrEmpty(tpKeyword))
                    {
                        if (!SettingsManager.Options.AllowModifyTP)
                        {
                            tasks.Add(new Task(() => PrintMessage(Bot.Resources.UIResources.lblForbidenModifyTP)));

                            handled = true;
                        }
                        else
                        {
                            // Unlike the SL path, the line is lowercased and stripped of the point
                            // marker before the keyword is cut, and only the first cleanup pattern
                            // is applied.
                            string tpLine = data.Split('\n').FirstOrDefault(line => line.ToLower().Contains(tpKeyword.ToLower()))?.Replace(Const._replacePoint, string.Empty).ToLower();

                            if (tpLine != null)
                            {
                                int index = tpLine.ToLower().IndexOf(tpKeyword.ToLower());

                                if (index != -1)
                                {
                                    tpLine = tpLine.Substring(index + tpKeyword.Length).Trim();
                                }
                            }

                            tpLine = Regex.Replace(tpLine, Const._regexPriceCleanup, "");

                            decimal takeProfit = default;
                            bool tpModified = !string.IsNullOrEmpty(tpLine);

                            if (tpModified)
                            {
                                takeProfit = DecimalHelper.ExtractDecimalFromString(tpLine.Replace(tpKeyword, string.Empty).Replace(Const._replacePoint, string.Empty));

                                // Same guard as for the stop loss: a result from 0 to 3 means no
                                // price.
                                if (takeProfit == decimal.Zero || takeProfit == decimal.One || takeProfit == new decimal(2) || takeProfit == new decimal(3))
                                {
                                    tpModified = false;
                                }
                                else
                                {
                                    lock (HistoricalLock)
                                    {
                                        if (runningTradeList != null && runningTradeList.Length != 0 && tpModified)
                                        {
                                            foreach (var forexItem in runningTradeList)
                                            {
                                                // Only the TP1 leg is moved. The stop loss stored on
                                                // the trade, not the order's current one, is sent as
                                                // the stop value.
                                                if (forexItem.HasTP1 && !forexItem.TP1Finish)
                                                {
                                                    IMetatraderOrder fxOrder = GetOrderByTicketAsync(forexItem.OrderNumberTP1).Result;

                                                    tpModified = fxOrder != null;

                                                    if (tpModified)
                                                    {
                                                        var isEdited = SetNewStopLossPrice(forexItem.OrderNumberTP1, (double)forexItem.StopLoss, fxOrder.OpenPrice, (double)takeProfit, fxOrder.Expiration, forexItem, true, false).Result;

                                                        tpModified = isEdited.Success;

                                                        if (!tpModified && !string.IsNullOrEmpty(isEdited.ErrorMessage))
                                                        {
                                                            tasks.Add(new Task(() => PrintMessage(isEdited.ErrorMessage)));
                                                        }
                                                    }
                                                }

                                                if (tpModified)
                                                {
                                                    // The stored TP1 and its modified flag are updated
                                                    // only after a successful edit, then the store is
                                                    // saved.
                                                    forexItem.TP1Modified = true;
                                                    forexItem.TP1 = takeProfit;

                                                    SettingsManager.SaveHistorical();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            tpModified = false;
                                        }
                                    }
                                }
                            }

                            tasks.Add(new Task(() => PrintMessage(tpModified ? $"Le take profit a été déplacé à {takeProfit}." : "Le take profit n'a pas pu être modifié.")));

                            handled = true;
                        }
                    }

                    if (isPartialClose)
                    {
                        // A partial close needs UseSmartCloseHalf.
                        if (!SettingsManager.Options.UseSmartCloseHalf)
                        {
                            tasks.Add(new Task(() => PrintMessage("La fermeture partielle intelligente est désactivée.")));

                            handled = true;
                        }
                        else
                        {
                            lock (HistoricalLock)
                            {
                                if (runningTradeList == null || runningTradeList.Length == 0)
                                {
                                    AddTradeNotFoundMessage(ref tasks, replyMessage);

                                    return tasks;
                                }

                                foreach (var forexItem in runningTradeList)
                                {
                                    string resultTP1 = string.Empty;

                                    if (forexItem.HasTP1 && !forexItem.TP1Finish && !forexItem.TP1Canceled)
                                    {
                                        // Each open leg's lots are reduced by AssignDecreasedLots,
                                        // waited on synchronously inside the lock; the trade is
                                        // saved after its three legs.
                                        AssignDecreasedLots(true, false, forexItem, forexItem.OrderNumberTP1, resultTP1).Wait();

                                        if (!string.IsNullOrEmpty(resultTP1))
                                        {
                                            tasks.Add(new Task(() => PrintMessage(resultTP1)));
                                        }
                                    }

                                    string resultTP2 = string.Empty;

                                    if (forexItem.HasTP2 && !forexItem.TP2Finish && !forexItem.TP2Canceled)
                                    {
                                        AssignDecreasedLots(true, false, forexItem, forexItem.OrderNumberTP2, resultTP2).Wait();

                                        if (!string.IsNullOrEmpty(resultTP2))
                                        {
                                            tasks.Add(new Task(() => PrintMessage(resultTP2)));
                                        }
                                    }

                                    string resultTP3 = string.Empty;

                                    if (forexItem.HasTP3 && !forexItem.TP3Finish && !forexItem.TP3Canceled)
                                    {
                                        AssignDecreasedLots(true, false, forexItem, forexItem.OrderNumberTP3, resultTP3).Wait();

                                        if (!string.IsNullOrEmpty(resultTP3))
                                        {
                                            tasks.Add(new Task(() => PrintMessage(resultTP3)));
                                        }
                                    }

                                    SettingsManager.SaveHistorical();
                                }
                            }

                            tasks.Add(new Task(() => PrintMessage("Fermeture partielle terminée.")));

                            handled = true;
                        }
                    }

                    // A full close runs only when the message asks for neither a partial close nor
                    // breakeven, so those keywords take precedence over a close keyword.
                    if (isClose && !isPartialClose && !isBreakeven)
                    {
                        if (!SettingsManager.Options.UserSmartClose)
                        {
                            tasks.Add(new Task(() => PrintMessage("La fermeture intelligente est désactivée.")));

                            handled = true;
                        }
                        else
                        {
                            lock (HistoricalLock)
                            {
                                if (runningTradeList == null || runningTradeList.Length == 0)
                                {
                                    AddTradeNotFoundMessage(ref tasks, replyMessage);

                                    return tasks;
                                }

                                foreach (var forexItem in runningTradeList)
                                {
                                    if (forexItem != null)
                                    {
                                        // No TP named means every open leg is closed; naming some
                                        // limits the close to those. For example, closeTP2 alone
                                        // closes leg 2 and leaves TP1 and TP3 running.
                                        bool closeEverything = !closeTP1 && !closeTP2 && !closeTP3;

                                        if ((closeEverything || closeTP1) && forexItem.HasTP1 && !forexItem.TP1Finish && !forexItem.TP1Canceled)
                                        {
                                            CloseTradeAsync(forexItem.OrderNumberTP1).Wait();
                                        }

                                        if ((closeEverything || closeTP2) && forexItem.HasTP2 && !forexItem.TP2Finish && !forexItem.TP2Canceled)
                                        {
                                            CloseTradeAsync(forexItem.OrderNumberTP2).Wait();
                                        }

                                        if ((closeEverything || closeTP3) && forexItem.HasTP3 && !forexItem.TP3Finish && !forexItem.TP3Canceled)
                                        {
                                            CloseTradeAsync(forexItem.OrderNumberTP3).Wait();
                                        }
                                    }
                                }
                            }

                            tasks.Add(new Task(() => PrintMessage("Fermeture des trades terminée.")));

                            handled = true;
                        }
                    }

                    if (handled)
                    {
                        return tasks;
                    }
                }

                // Confirms a parked order. The presence test here ignores case, but the first
                // space-separated word must equal the listed confirm command exactly.
                if (data.ToLower().Contains(Const.BOT_COMMAND_CONFIRM))
                {
                    ForexItem pendingTrade = null;

                    string[] words = data.Split(' ');

                    foreach (var pending in SettingsManager.Historical.PendingTradeList)
                    {
                        // Rebuilds the confirm string used in the pending listing; the first
                        // matching order wins.
                        if ((Const.BOT_COMMAND_CONFIRM + pending.ID.ToString().Replace(Const.BOT_FIREBASE_SEPERATOR, string.Empty)).Equals(words.FirstOrDefault()))
                        {
                            pendingTrade = pending;

                            break;
                        }
                    }

                    tasks.Add(new Task(() => PrintMessage(pendingTrade == null ? "Aucun ordre en attente ne correspond à cette confirmation." : $"Confirmation de l'ordre en attente {pendingTrade}...")));

                    if (pendingTrade == null)
                    {
                        return tasks;
                    }

                    (long pendingOrder, string pendingMessage) = await SendTrade(pendingTrade, false);

                    // An order number above 0 counts as sent, and only then is the trade stored.
                    bool pendingSent = pendingOrder > 0;

                    if (pendingSent)
                    {
                        AddItemToStorage(pendingTrade);
                    }

                    // Each extra copy is a clone sent with the second argument true; the loop
                    // stops at the first clone whose order number is negative.
                    if (SettingsManager.Options.DuplicateTrade && pendingSent)
                    {
                        tasks.Add(new Task(() => PrintMessage(string.Format(Bot.Resources.UIResources.lblEntrySendSimultaneously, SettingsManager.Options.DuplicateTradeValue))));

                        for (int i = 0; i < SettingsManager.Options.DuplicateTradeValue; i++)
                        {
                            var copyTrade = ForexItem.Clone(pendingTrade);

                            (long orderClone, string _) = await SendTrade(copyTrade, true);

                            if (orderClone < 0)
                            {
                                break;
                            }

                            AddItemToStorage(copyTrade);

                            copyTrade = null;
                        }
                    }

                    tasks.Add(new Task(() => PrintMessage(pendingMessage)));

                    // The order leaves the parked list after the send attempt whatever its
                    // outcome, and the store is saved.
                    SettingsManager.Historical.PendingTradeList.Remove(pendingTrade);

                    SettingsManager.SaveHistorical();

                    return tasks;
                }

                // A one-line message matching Const._regexStopLossTakeProfitPrices, with points
                // removed, is reported as not found among booked trades and is not parsed as a new
                // trade.
                if (data.Split('\n').Length == 1)
                {
                    var regex = new Regex(Const._regexStopLossTakeProfitPrices, RegexOptions.IgnoreCase);

                    if (regex.Match(data.Replace(Const._replacePoint, string.Empty)).Success)
                    {
                        tasks.Add(new Task(() => PrintMessage(string.Format(Bot.Resources.UIResources.lblMessageNotFoundedInTradeBooking, $"{tl.Message}"))));

                        return tasks;
                    }
                }

                // For example, with MaxTradeCount 5 and 5 orders counted, the trade is refused.
                // The count is read through WellaVo.Managers.MetaTraderManager.Execute.
                if (SettingsManager.Options.UseMaxTradeCount)
                {
                    var count = await WellaVo.Managers.MetaTraderManager.Execute<int>(MetatraderApi.MetaTraderManager.GetOrderCount, true);

                    if (count.Result >= SettingsManager.Options.MaxTradeCount)
                    {
                        tasks.Add(new Task(() => PrintMessage(string.Format(Bot.Resources.UIResources.lblSendMessageTradeNumberMessage, $"{tl.Message}"))));

                        return tasks;
                    }
                }

                tasks.Add(new Task(() => PrintMessage($"{string.Format(Bot.Resources.UIResources.lblReceiveMessage, $"{tl.Message}")}")));

                // The parser gets the header-prefixed original text, the lowercased header plus
                // filtered text, the edit flag, the ticket id as invariant text and the task list
                // itself.
                var forexItemResult = await ExecuteTradeAsync(tl.Message, (header + data).ToLower(), isTicketEdited, tl.Id, chat, isStartingTicket, ticketID.ToString(CultureInfo.InvariantCulture), tasks, authorSignature, fromBot);

                // Queued after the parse returns, so anything added to tasks during parsing comes
                // before it.
                tasks.Add(new Task(() => PrintMessage(Bot.Resources.UIResources.lblStartProcess)));

                // A failed parse is reported through SendForexItemResult and ends processing.
                if (!forexItemResult.Success)
                {
                    tasks.Add(new Task(() => SendForexItemResult(forexItemResult)));

                    return tasks;
                }

                // The header-prefixed text and the Firebase id are stored on the parsed trade
                // before any further check.
                forexItemResult.Item.OriginalMessage = tl.Message;
                forexItemResult.Item.FirebaseID = firebaseId;

                // A duplicate is parked in PendingTradeList, to be sent later with the confirm
                // command, only while DuplicateProtection is on; otherwise it is sent like any
                // other trade.
                if (IsDuplicateMessage(forexItemResult.Item))
                {
                    if (SettingsManager.Options.DuplicateProtection)
                    {
                        tasks.Add(new Task(() => PrintMessage($"{Bot.Resources.UIResources.lblMessageFoundForTrade} {tl.Message}{Bot.Resources.UIResources.lblMessageFoundForTradeNotice}")));

                        SettingsManager.Historical.PendingTradeList.Add(forexItemResult.Item);

                        SettingsManager.SaveHistorical();

                        return tasks;
                    }
                }

                // The trend filter runs when enabled and the trade is not an order action, is a
                // smart pending order, or TrendFilterPendingOrders is on. Its reason is always
                // shown, and any outcome other than Allowed drops the trade without parking it.
                if (SettingsManager.Options.UseTrendFilter && (SettingsManager.Options.TrendFilterPendingOrders || !WellaVo.Managers.MetaTraderManager.IsOderAction(forexItemResult.Item.ActionType) || forexItemResult.Item.IsSmartPendingOrderTrade))
                {
                    var (outcome, reason) = await TrendFilterManager.CheckAsync(forexItemResult.Item);

                    tasks.Add(new Task(() => PrintMessage(reason)));

                    if (outcome != TrendFilterOutcome.Allowed)
                    {
                        Logger.Log(reason);

                        return tasks;
                    }
                }

                // CanTradeWithTarget reports whether the money target still allows trading and
                // whether the loss alert applies.
                var (CanTrade, AlertClosingTrades, line) = MoneyManager.CanTradeWithTarget();

                if (!SettingsManager.Options.Autosubmit || !CanTrade)
                {
                    // CanTrade true here means only auto-submit is off. Otherwise
                    // AlertClosingTrades picks the loss-target text over the gain-target text,
                    // both filled with the current target percentage and the localized target
                    // period.
                    string lblMessageError = CanTrade ? Bot.Resources.UIResources.lblAutoSubmitFalse : AlertClosingTrades ? string.Format(Bot.Resources.UIResources.lblTargetInLossTouch, MoneyManager.GetCurrentTargetPercentage(), EnumLocalizeHelper.GetTargetDateTypeLocalize(SettingsManager.Options.TargetDateType)) : string.Format(Bot.Resources.UIResources.lblTargetInGainTouch, MoneyManager.GetCurrentTargetPercentage(), EnumLocalizeHelper.GetTargetDateTypeLocalize(SettingsManager.Options.TargetDateType));

                    tasks.Add(new Task(() => PrintMessage(lblMessageError)));

                    // Blocked trades are parked rather than dropped, so the confirm command can
                    // still send them.
                    SettingsManager.Historical.PendingTradeList.Add(forexItemResult.Item);

                    SettingsManager.SaveHistorical();

                    return tasks;
                }

                tasks.Add(new Task(() => PrintMessage(Bot.Resources.UIResources.lblStartTestTrade)));

                (long order, string tradeMessage) = await SendTrade(forexItemResult.Item, false);

                // Same rule as for confirmations: only a positive order number counts as sent and
                // gets stored.
                bool sent = order > 0;

                if (sent)
                {
                    AddItemToStorage(forexItemResult.Item);
                }

                // Same duplicate loop as for confirmations, with clones of the parsed trade.
                if (SettingsManager.Options.DuplicateTrade && sent)
                {
                    tasks.Add(new Task(() => PrintMessage(string.Format(Bot.Resources.UIResources.lblEntrySendSimultaneously, SettingsManager.Options.DuplicateTradeValue))));

                    for (int i = 0; i < SettingsManager.Options.DuplicateTradeValue; i++)
                    {
                        var copyTrade = ForexItem.Clone(forexItemResult.Item);

                        (long orderClone, string _) = await SendTrade(copyTrade, true);

                        if (orderClone < 0)
                        {
                            break;
                        }

                        AddItemToStorage(copyTrade);

                        copyTrade = null;
                    }
                }

                // A failed send turns the send message into an error result; a successful one
                // reports the parsed trade.
                tasks.Add(new Task(() => SendForexItemResult(sent ? forexItemResult : ForexItemResult.FromError(tradeMessage))));
            }
            catch (Exception ex)
            {
                // Any exception ends processing. The tasks queued so far are returned together
                // with an error notice carrying the exception text.
                Logger.Log(ex);

                tasks.Add(new Task(() => PrintMessage($"{Bot.Resources.UIResources.lblErrorMessageBotNotify} {ex.Message}")));
            }

            return tasks;
        }
    }
}
