/*
 * Wraps the shared WTelegram client in BotManager to list the chats the account belongs to, send
 * messages, and screen incoming messages. Sending by id first looks the peer up in the client's
 * peer cache and, on a miss, fetches the dialog list; ResolveChatAsync sets cbs after such a
 * fetch, and ResolveInputPeerDetailsAsync only refetches while cbs is set, recording ids it still
 * cannot find in cbt so they are not fetched again until ResetChatLookupCache clears both.
 * Incoming messages that pass the age and loading checks are handed to bvx with false, while
 * RecoverMessage hands a message to bvx with true.
 */
using WellaVo.Bot.Resources;
using WellaVo.Model;
using WellaVo.ViewModel;
using WellaVo.WPF;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TelegramWrapper.Model;
using TL;
using Logger = RestClientBotty.Logger;
namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    #region Get
    private static async Task<(ChatBase[] chats, User[] users)> GetChatsAndUsersAsync(int batchSize = 100, int page = 0)
    {
        try
        {
            // Fetches one page of dialogs, up to batchSize entries, starting from the most recent.
            var dialogs = await BotManager.Client.Messages_GetDialogs(offset_date: default, offset_id: default, offset_peer: default, limit: batchSize);
            if (dialogs is Messages_Dialogs result)
                return (result.chats.Values.ToArray(), result.users.Values.ToArray());
            // A result that is not a Messages_Dialogs yields two empty arrays rather than null.
            return (Array.Empty<ChatBase>(), Array.Empty<User>());

        }
        catch (Exception)
        {
            throw;
        }

    }
    private static async Task<Messages_Dialogs> GetDialogsAsync(int? offsetDate = default, int batchSize = 100, int page = 0)
    {
        return await BotManager.Client.Messages_GetDialogs(
                        offset_date: offsetDate.HasValue ? DateTimeOffset.FromUnixTimeSeconds(offsetDate.Value).UtcDateTime : default,
                        offset_id: default, offset_peer: default, limit: batchSize) as Messages_Dialogs;
    }
    /// <summary>
    /// Receives the chats or groups this user is member of
    /// </summary>
    /// <returns></returns>
    public static async Task<List<IChat>> GetUserChatsList(int batchSize = 100, int page = 0)
    {
        // Resetting these lets each listing report its errors again instead of staying silent
        // after an earlier run.
        printedTelegramChatErrors = false;
        resolvedChatFailures.Clear();
        var chatsFromBot = new List<IChat>();

        // When there is no client or no connection, an empty list is returned.
        if (BotManager.Client is not null && IsConnected)
        {
            try
            {

                (ChatBase[] chats, User[] users) = await GetChatsAndUsersAsync();

                foreach (var chatInfo in chats)
                {
                    var chat = new RestClientBotty.Chat();

                    try
                    {
                        if (chatInfo is TL.ChatForbidden chatForbidden)
                        {
                            // Forbidden chats are skipped without logging, unlike unknown types
                            // below.
                            continue;
                        }
                        else if (chatInfo is Channel channel && (channel.IsChannel || channel.IsGroup))
                        {
                            // Channel object
                            chat = Mapper.MapChannelToChat(channel);
                        }
                        else if (chatInfo is TL.Chat regularChat && regularChat.IsActive)
                        {
                            // Regular Chat object
                            chat = Mapper.MapRegularChatToChat(regularChat);
                        }
                        else
                        {
                            // Channels that are neither a channel nor a group, inactive basic
                            // chats and other types all end up here.
                            LogUnknownChatType(chatInfo);
                            continue;
                        }

                        chatsFromBot.Add(chat);
                    }
                    catch (Exception ex)
                    {
                        // A failure while mapping one chat is logged and skipped so the remaining
                        // chats are still listed.
                        LogChatResolutionFailure(chatInfo, ex.Message);
                        continue;
                    }

                }
            }
            catch (Exception ex)
            {
                // If the fetch itself fails, the error is logged and whatever was collected so
                // far, possibly nothing, is returned.
                LogTelegramError(ex);
            }

        }
        return chatsFromBot;
    }
    public static void SendCustomMessage(string message) => cbo?.Invoke(message);
    public static async Task SendMessagePeer(string message, InputPeer botConversationID)
    {
        await BotManager.Client.SendMessageAsync(botConversationID, message);
    }
    public static async Task UnblockUser(InputPeer toUnblock)
    {
        // Places the peer in folder 0 through a folder edit.
        await BotManager.Client.Messages_EditPeerFolders([new InputFolderPeer { folder_id = 0, peer = toUnblock }]);
    }
    public static async Task SendMessage(string message, long botConversationID)
    {
        await BotManager.Client.SendMessageAsync(new InputPeerChat(botConversationID), message);
    }
    public static async Task<IMessage?> SendMessageAsync(string message, long botConversationID, long replyToMsgID = default)
    {
        if (BotManager.Client is not null && IsConnected)
        {

            // Uses the peer cache first and falls back to a dialog fetch, so an id missing from
            // both returns null instead of sending.
            var chat = await ResolveChatAsync(botConversationID).ConfigureAwait(false);
            if (chat is null)
            {
                Logger.Log($"Unable to resolve Telegram peer {botConversationID} before sending.");
                return null;
            }

            var message1 = await BotManager.Client.SendMessageAsync(
            ChatBaseExtensions.ToInputPeerChat(chat),
            text: message, reply_to_msg_id: (int)replyToMsgID);
            var sentMessage = Mapper.MapToIMessage(message1);

            return sentMessage;
        }
        return default;
    }


    /// <summary>
    /// Exceptions from the send reach the caller; when not connected, the default null is returned.
    /// </summary>
    public static async Task<IMessage> SendMessageThrowable(string message, long botConversationID)
    {
        if (BotManager.Client is not null && IsConnected)
        {
            try
            {

                var message1 = await BotManager.Client.SendMessageAsync(new InputPeerChat(botConversationID), message);
                var sentMessage = Mapper.MapToIMessage(message1);

                return sentMessage;
            }
            catch (Exception)
            {

                throw;
            }
        }
        return default;
    }
    public static void RecoverMessage(IMessage message)
    {
        bvx?.Invoke(message, true);
    }
    public static void ResetChatLookupCache()
    {
        // Clearing cbs and cbt means ResolveInputPeerDetailsAsync will not refetch until
        // ResolveChatAsync has fetched again.
        cbs = false;
        cbt.Clear();
    }
    private static async Task<ChatBase?> ResolveChatAsync(long botConversationID)
    {
        var client = BotManager.Client;
        var chat = client.GetPeerCache(new InputPeerChat(botConversationID));
        if (chat is not null)
        {
            return chat;
        }

        var (chats, _) = await GetChatsAndUsersAsync();
        // Marks that a full fetch has happened, which enables the fallback lookup in
        // ResolveInputPeerDetailsAsync.
        cbs = true;

        return chats?.FirstOrDefault(c => c.ID == botConversationID);
    }

    private static async Task<ChatBase?> ResolveInputPeerDetailsAsync(long chatId)
    {
        var client = BotManager.Client;
        if (client is null || !IsConnected)
        {
            return null;
        }

        var chat = client.GetPeerCache(new InputPeerChat(chatId));
        if (chat is not null)
        {
            return chat;
        }

        // Refetches only after ResolveChatAsync has fetched and only for ids not already recorded
        // as missing.
        if (cbs && !cbt.Contains(chatId))
        {
            var (chats, _) = await GetChatsAndUsersAsync();
            var cachedChat = chats?.FirstOrDefault(c => c.ID == chatId);
            if (cachedChat is not null)
            {
                return cachedChat;
            }

            // Recording the miss stops later calls for the same id from fetching the dialog list
            // again.
            cbt.Add(chatId);
        }

        return null;
    }

    #endregion

    static void WriteText(string text) => Logger.Log(text);
    #region Receive message
    public static void UpdatesServiceOnManualReceiveUpdates(IMessage message)
    {
        // Null messages and messages arriving while LicenseManager.IsDalnoVel is set are ignored
        // before any other check.
        if (message is null || LicenseManager.IsDalnoVel) return;

        if (tcsMessage is not null)
        {
            // While a test is pending, a message containing TEST_MESSAGE completes it and is
            // consumed here.
            if (message.Message is not null && message.Message.Contains(TEST_MESSAGE))
            {
                tcsMessage?.TrySetResult(true);
                return;
            }
        }

        if (FirstLoadingFinished is false)
        {
            // Before first loading finishes, messages are dropped only while TelegramBotManager
            // reports a connection.
            if (TelegramBotManager.IsConnected)
            {
                Logger.Log($"Received before finishing first loading: FirstLoadingFinished: {FirstLoadingFinished}, Telegram connected {IsConnected}");
                return;
            }
        }

        var now = DateTime.UtcNow;
        // Edits are aged by their edit date, other messages by their send date.
        var timestamp = message.IsEdit ? message.EditDate : message.Date;

        var delay = now - timestamp;
        Logger.Log("Message delay in minutes: " + delay.TotalMinutes.ToString());
        // For example, a message sent 61 minutes ago is dropped, while one sent 59 minutes ago
        // goes on to the next check.
        if (delay.TotalMinutes > 60) return;
        // An edit to a reply is dropped, as is an edit to a message first sent over 20 minutes
        // ago; an edit made now to a message sent 25 minutes ago is therefore ignored.
        if (message.IsEdit && (message.IsReply || (now - message.Date).TotalMinutes > 20)) return;
        bvx?.Invoke(message, false);
    }
    #endregion
}
