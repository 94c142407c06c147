/*
 * Connects a WTelegram user client and routes incoming Telegram traffic into message handling.
 * LoginUser builds the client, subscribes OnUpdates and Client_OnOther, logs in within a 15-second
 * limit and then runs initUser. OnUpdates sends each update in a batch to edit or new-message
 * handling on messagesRetryQueueManager, first advancing the stored LocalPts of a matching
 * ChannelUpdate entry under channelUpdateLock for channel updates. catchUpRecentMessagesAsync
 * replays recent messages from the configured forward chats through messageCatchUp and clears
 * MessageCatchUpTask when it ends.
 */
using WellaVo.Configuration;
using WellaVo.Model;
using WellaVo.Services;
using WellaVo.Services.Telegram;
using WellaVo.Settings;
using RestClientBotty;
using TelegramWrapper;
using TelegramWrapper.Model;
using WTelegram;
using TL;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    /// <summary>
    /// Visits each distinct forward chat, fetches its 20 newest messages and passes on only those
    /// not older than the chat's follow date and at most 10 minutes old; for example, a message 12
    /// minutes old is skipped even if it is after the follow date. A failure in one chat is logged
    /// and the loop moves on to the next chat.
    /// </summary>
    private static async Task catchUpRecentMessagesAsync()
    {
        try
        {
            var chats = SettingsManager.Options.ForwardChats?.Select(c => c.ChatId).Distinct().ToArray();
            if (chats is null || chats.Length == 0)
                return;

            foreach (var chatId in chats)
            {
                try
                {
                    // When ChatId entries are duplicated, only the first entry's follow date is
                    // read and stamped.
                    var followed = SettingsManager.Options.ForwardChats?.FirstOrDefault(c => c.ChatId == chatId);
                    if (followed != null)
                    {
                        // Ensure follow-start boundary is persisted once.
                        if (followed.FollowedDateUtc == default)
                        {
                            // On a chat's first pass the boundary becomes the current time, so the
                            // date check below skips every message already fetched in that pass.
                            followed.FollowedDateUtc = DateTime.UtcNow;
                            SettingsManager.SaveSettings();
                        }
                    }

                    var recent = await GetRecentMessages(chatId, count: 20);
                    foreach (var msg in recent)
                    {
                        if (followed != null && msg.Date < followed.FollowedDateUtc) continue;

                        var age = DateTime.UtcNow - msg.Date;
                        if (age.TotalMinutes <= 10)
                            messageCatchUp?.Invoke(msg, false);
                    }

                    // Adds a 50 ms pause before the next chat's request.
                    await Task.Delay(50);
                }
                catch (Exception ex)
                {
                    Logger.Log($"MessageCatchUpTask failed for chat {chatId}: {ex.Message}");
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Log($"MessageCatchUpTask error: {ex.Message}");
        }
        finally
        {
            // Runs whether the pass succeeded or failed, so the task reference never stays set
            // after it ends.
            MessageCatchUpTask = null;
        }
    }

    private static async Task OnUpdates(UpdatesBase updates)
    {
        try
        {
            // This batch type is logged and dropped without touching any handler.
            if (updates is UpdatesTooLong)
            {
                Logger.Log("Error: RX connection outside of GPM servers.");
                return;
            }

            foreach (var update in updates.UpdateList)
            {
                if (update is UpdateEditChannelMessage editChannelMessage)
                {
                    // Adds pts_count to the matching channel's LocalPts to keep its local sequence
                    // position in step; channels missing from ChannelUpdate are ignored.
                    lock (channelUpdateLock)
                    {
                        WellaVo.Telegram.ChannelUpdate? channelState;
                        lock (channelUpdateLock)
                        {
                            channelState = ChannelUpdate.FirstOrDefault(x => x.ChannelId == editChannelMessage.message.Peer.ID);
                        }

                        if (channelState != null)
                        {
                            channelState.LocalPts += editChannelMessage.pts_count;
                        }
                    }

                    // Each handler is awaited before the next update, so updates in one batch are
                    // handled in order.
                    await Task.Run(async () =>
                    {
                        await messagesRetryQueueManager.HandleEditMessage(editChannelMessage);
                    });
                    continue;
                }

                if (update is UpdateEditMessage editMessage)
                {
                    await Task.Run(async () =>
                    {
                        await messagesRetryQueueManager.HandleEditMessage(editMessage);
                    });
                    continue;
                }

                if (update is UpdateNewChannelMessage newChannelMessage)
                {
                    lock (channelUpdateLock)
                    {
                        WellaVo.Telegram.ChannelUpdate? channelState;
                        lock (channelUpdateLock)
                        {
                            channelState = ChannelUpdate.FirstOrDefault(x => x.ChannelId == newChannelMessage.message.Peer.ID);
                        }

                        if (channelState != null)
                        {
                            channelState.LocalPts += newChannelMessage.pts_count;
                        }
                    }


                    await Task.Run(async () =>
                    {
                        await messagesRetryQueueManager.HandleNewMessage(newChannelMessage);
                    });

                    continue;
                }

                if (update is UpdateNewMessage newMessage)
                {
                    await Task.Run(async () =>
                    {
                        await messagesRetryQueueManager.HandleNewMessage(newMessage);
                    });

                    continue;
                }

            }
        }

        catch (Exception ex)
        {
            // Any exception ends processing of the rest of the batch and is only logged.
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// Returns true when GetChat finds the chat, and false when it returns null.
    /// </summary>
    private static async Task<bool> OpenDialog(long chatid)
    {
        var chat = await GetChat(chatid);

        if (chat is null)
            return false;

        return true;
    }
    private static async Task LoginUser()
    {
        // Passing a null session stream, the client reconnects automatically up to 39 times and
        // pings every 60 seconds.
        TelegramClientApi = new WTelegram.Client(Config,
            (Stream?)null)
        {
            MaxAutoReconnects = 39,
            PingInterval = 60
        };
        // Removing the handlers before adding them leaves each one subscribed exactly once.
        TelegramClientApi.OnUpdates -= OnUpdates;
        TelegramClientApi.OnOther -= Client_OnOther;
        TelegramClientApi.OnUpdates += OnUpdates;
        TelegramClientApi.OnOther += Client_OnOther;

        // WaitAsync throws after 15 seconds, so initUser is then skipped, while the login call
        // itself keeps running.
        var user = await TelegramClientApi.LoginUserIfNeeded().WaitAsync(TimeSpan.FromSeconds(15));
        initUser();
    }
}
