/*
 * Fetches the account's dialog list one page at a time and catches up on channel messages that
 * were missed between updates, both through the shared TelegramClientApi client and cancelled by
 * UpdatesCancellationToken. GetAllDialogsAsync asks the server for successive batches, keeps only
 * the dialogs inside the requested window and merges each batch's users and chats into the first
 * response, which it returns. CheckForGapAsync compares a channel's locally tracked pts with the
 * server's, fetches the difference when the server is ahead, and passes each missed message to the
 * manual update handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellaVo.Telegram;
using Newtonsoft.Json;
using TelegramWrapper.Model;
using TL;
using WTelegram;
using Task = System.Threading.Tasks.Task;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    /// <summary>
    /// Returns a Messages_Dialogs holding only the dialogs from index page*limit up to
    /// page*limit+limit across the whole list; a response that is not a slice already holds every
    /// dialog and comes back unchanged.
    /// </summary>
    private static async Task<Messages_Dialogs> GetAllDialogsAsync(int page, int limit, int? folderId)
    {
        Messages_DialogsBase result = await TelegramClientApi.Messages_GetDialogs(default, 0, null, limit, 0, folderId).WaitAsync(UpdatesCancellationToken);

        if (result is not Messages_DialogsSlice dialogsSlice)
        {
            if (result is Messages_Dialogs allDialogs)
                return allDialogs;

            // Any other response type cannot be paged, so the method throws with that type's name
            // appended.
            string message = BottyEn.FailedToGetDialogs;
            throw new WTException(message + result?.GetType().Name);
        }

        var dialogs = new List<DialogBase>();
        var messages = new List<MessageBase>();

        int count = 0;
        // Example: page 2 and limit 20 give the window [40, 60); after a first batch of 20 and a
        // second of 100, indices 20 to 39 of the second batch are taken.
        int startOffset = page * limit;
        int endOffset = startOffset + limit;

        while (result.Dialogs.Length != 0)
        {
            // A batch that ends at or before the window's start is only counted.
            if (count + result.Dialogs.Length <= startOffset)
                count += result.Dialogs.Length;
            else
            {
                int startIndex = Math.Max(0, startOffset - count);
                int endIndex = Math.Min(result.Dialogs.Length, endOffset - count);

                for (int i = startIndex; i < endIndex; i++)
                    dialogs.Add(result.Dialogs[i]);

                // The batch's messages are all kept, not just those of the selected dialogs.
                messages.AddRange(result.Messages);

                count += result.Dialogs.Length;

                // Once the running count reaches the window's end, no further batch is requested.
                if (count >= endOffset)
                    break;
            }

            int lastDialogIndex = result.Dialogs.Length - 1;
            var lastDialog = result.Dialogs[lastDialogIndex];
            var peer = result.UserOrChat(lastDialog).ToInputPeer();
            int offsetId = lastDialog.TopMessage;
            DateTime lastMessageDate;

            // Walks backward from the last dialog until one has a message in this batch, because
            // that message's date is the paging offset; waits 200 ms on every pass.
            while (true)
            {
                await Task.Delay(200);

                var lastMessage = result.Messages.LastOrDefault(message => message.Peer.ID == lastDialog.Peer.ID);
                lastMessageDate = lastMessage?.Date ?? default;

                if (lastMessageDate != default || --lastDialogIndex < 0)
                    break;

                lastDialog = result.Dialogs[lastDialogIndex];
            }

            // No dated message in the batch leaves no offset, so paging stops with what was
            // collected.
            if (lastMessageDate == default)
                break;

            // Later batches ask for 100 dialogs, offset by date, by the last dialog's TopMessage
            // and by its peer.
            result = await TelegramClientApi.Messages_GetDialogs(lastMessageDate, offsetId, peer, 100, 0, folderId).WaitAsync(UpdatesCancellationToken);

            if (result is not Messages_Dialogs additionalDialogsSlice)
                break;

            // The returned object is the first slice, so peers from later batches must be merged
            // into its chats and users.
            foreach ((long key, var value) in additionalDialogsSlice.chats)
                dialogsSlice.chats[key] = value;

            foreach ((long key, var value) in additionalDialogsSlice.users)
                dialogsSlice.users[key] = value;
        }

        // The first slice's own dialogs and messages are replaced by the collected window.
        dialogsSlice.dialogs = dialogs.ToArray();
        dialogsSlice.messages = messages.ToArray();

        return dialogsSlice;
    }

    /// <summary>
    /// Only channels with an entry in ChannelUpdate are checked; 401 and 403 errors are logged and
    /// rethrown, while other errors are printed and swallowed.
    /// </summary>
    private static async Task CheckForGapAsync(long channelId)
    {
        try
        {
            if (!IsConnected)
                return;

            await Task.Delay(35);

            WellaVo.Telegram.ChannelUpdate? channelUpdate;
            // ChannelUpdate is shared state and is searched only under ChannelUpdateLock.
            lock (ChannelUpdateLock)
                channelUpdate = ChannelUpdate
                .FirstOrDefault(u => u.Chat?.ID == channelId);

            if (channelUpdate?.Chat is not { IsChannel: true })
                return;

            var fullChat = await TelegramClientApi
                .GetFullChat(channelUpdate.Chat)
                .WaitAsync(UpdatesCancellationToken);

            // Nothing is fetched unless the server's pts is ahead of the local one.
            if (fullChat.full_chat is not ChannelFull fullChannel ||
                channelUpdate.Chat is not Channel channel ||
                fullChannel.pts <= channelUpdate.LocalPts)
                return;

            Logger.Log(BottyEn.PollingChannelGap);

            // Asks for at most 15 updates starting at the local pts.
            var channelDifference = await TelegramClientApi
                .Updates_GetChannelDifference(channel, null,
                    channelUpdate.LocalPts, 15)
                .WaitAsync(UpdatesCancellationToken);

            // LocalPts moves to the pts the difference reached before dispatch, so a later check
            // does not request the same range again.
            channelUpdate.LocalPts = channelDifference switch
            {
                Updates_ChannelDifference difference => difference.pts,
                Updates_ChannelDifferenceEmpty emptyDifference => emptyDifference.pts,
                _ => fullChannel.pts
            };

            if (channelDifference != null)
                foreach (MessageBase messageBase in channelDifference.NewMessages)
                {
                    var message = IMessage.FromMessage(messageBase);

                    Logger.Log(BottyEn.MissedMessagesFromChannel + message.Message);
#pragma warning disable CA2012
                    UpdatesServiceOnManualReceiveUpdates(message);
#pragma warning restore CA2012
                }
        }
        catch (Exception ex)
        {
            // The inner exception is checked too, so a wrapped 401 is rethrown as well.
            if (ex is RpcException { Code: 401 } || ex.InnerException is RpcException { Code: 401 })
            {
                Logger.Log(BottyEn.StopToPollingForUpdatesUnauthorized);
                throw;
            }

            if (ex is RpcException { Code: 403 } || ex.InnerException is RpcException { Code: 403 })
            {
                Logger.Log(BottyEn.PrivateChat);
                throw;
            }

            Console.WriteLine(BottyEn.CheckingForGapDots + ex + ex.Message + ex.InnerException);
        }
    }
}
