/*
 * Exposes Telegram chat operations as static methods: reading history and recent messages,
 * catching up on missed messages, resolving chats and peers by name or invite link, opening
 * channels, initialising pts state, sending a bot test message and fetching a message by ID.
 * Nearly every method awaits the matching call on the shared TelegramLinkClient.Instance and
 * returns its result unchanged. LoadPts instead copies channel update state from
 * SettingsManager.Options into ChannelUpdate under a lock on cbp.
 */
using WellaVo.Compatibility;
using WellaVo.Managers.Telegrams;
using WellaVo.Model;
using WellaVo.OandaConnect;
using WellaVo.Settings;
using WellaVo.Telegram;
using WellaVo.Workers;
using Telegram.Bot.Types.ReplyMarkups;
using TL;
using TelegramWrapper;
using TelegramWrapper.Model;

namespace WellaVo.Managers;

public static partial class TelegramClientManager
{
    public static async Task<List<IMessage>> GetChatHistory(long chatId)
    {
        // ConfigureAwait(false) lets the continuation run without returning to the caller's
        // synchronization context; the other wrappers below do the same.
        return await TelegramLinkClient.Instance.GetPrivateChannelHistoryAsync(chatId).ConfigureAwait(false);
    }

    public static async Task<IMessage[]> GetRecentMessages(long chatId, int limit)
    {
        return await TelegramLinkClient.Instance.GetRecentMessagesAsync(chatId, limit).ConfigureAwait(false);
    }

    public static async Task CatchUpTelegramMessages()
    {
        await TelegramLinkClient.Instance.CatchUpMessagesAsync().ConfigureAwait(false);
    }

    public static async Task<bool> ChatExist(long chatId)
    {
        return await TelegramLinkClient.Instance.ChatExistAsync(chatId).ConfigureAwait(false);
    }

    public static async Task<long> GetPublicChatIDByName(string channelUsername)
    {
        return await TelegramLinkClient.Instance.GetPublicChatIDByNameAsync(channelUsername).ConfigureAwait(false);
    }

    public static async Task<InputPeer> GetPeerByName(string channelUsername)
    {
        return await TelegramLinkClient.Instance.GetPeerByNameAsync(channelUsername).ConfigureAwait(false);
    }

    private static bool IsFileEmpty(string path)
    {
        // FileInfo.Length throws FileNotFoundException for a missing path, so this reports only on
        // files that exist.
        var fileInfo = new FileInfo(path);
        return fileInfo.Length == 0;
    }

    public static async Task<IChatLink> GetChatLinkInfo(string chatInviteLink)
    {
        return await TelegramLinkClient.Instance.GetChatLinkInfoAsync(chatInviteLink).ConfigureAwait(false);
    }

    public static async Task<string> GetSmallImageAsync(Photo photo)
    {
        return await TelegramLinkClient.Instance.GetSmallImage(photo).ConfigureAwait(false);
    }

    public static void LoadPts()
    {
        // Taking the lock on cbp keeps this append from interleaving with other code that locks
        // the same object.
        lock (cbp)
        {
            // AddRange appends to whatever ChannelUpdate already holds; nothing is cleared first.
            ChannelUpdate.AddRange(SettingsManager.Options.ChannelUpdate);
        }
    }

    public static async Task OpenChannel(long chatID)
    {
        await TelegramLinkClient.Instance.OpenChannelAsync(chatID).ConfigureAwait(false);
    }

    public static async Task InitPts(long[] chatToFollow, bool skipSave = false)
    {
        // skipSave passes through unchanged and is false when the caller omits it.
        await TelegramLinkClient.Instance.InitPtsAsync(chatToFollow, skipSave).ConfigureAwait(false);
    }

    public static async Task<bool> TrySendTestMessageToBot()
    {
        return await TelegramLinkClient.Instance.TrySendTestMessageToBotAsync().ConfigureAwait(false);
    }

    public static async Task<IMessage> FindMessageByID(long chatID, long messageID)
    {
        return await TelegramLinkClient.Instance.FindMessageByIDAsync(chatID, messageID).ConfigureAwait(false);
    }
}
