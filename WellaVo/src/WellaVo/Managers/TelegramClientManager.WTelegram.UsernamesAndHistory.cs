using WellaVo.Resources;
using WellaVo.Settings;
using WellaVo.WPF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TelegramWrapper.Model;
using TL;
using WTelegram;

namespace WellaVo.Managers
{
    /// <summary>
    /// Static class for handling telegram
    /// </summary>
    public static partial class TelegramClientManager
    {
        /// <summary>
        /// Coverts username to telegram user id
        /// </summary>
        /// <param name="username">Username to convert</param>
        /// <returns>Telegram user id</returns>
        public static async Task<long> ConvertToUserId(string username)
        {
            try
            {
                var result = await TelegramClientApi.Contacts_ResolveUsername(username);

                // This is the id of whatever peer the name resolves to, which may be a channel or
                // chat rather than a user.
                return result.peer.ID;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                // Any failure yields 0, so callers must treat 0 as "not resolved" rather than as
                // an id.
                return 0;
            }
        }
        /// <summary>
        /// Converts username to telegram user input peer
        /// </summary>
        /// <param name="username">Username to convert</param>
        /// <returns>Telegram user input peer</returns>
        public static async Task<InputPeer?> UsernameToInputPeer(string username)
        {
            try
            {
                var result = await TelegramClientApi.Contacts_ResolveUsername(username);

                // Only the first User in the reply counts; a name that resolves to a channel gives
                // null.
                return result.users.Select(u => u.Value).OfType<User>().FirstOrDefault()?.ToInputPeer();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// Gets channel history
        /// </summary>
        /// <param name="channelId">Channel id</param>
        /// <param name="limit">Messages limit</param>
        /// <returns>Messages</returns>
        public static async Task<IMessage[]?> GetChannelHistory(long channelId, int limit)
        {
            try
            {
                var wClient = TelegramClientApi;

                var chatData = await GetChannelByChatId(channelId);
                // WaitAsync bounds the wait; a timeout throws, which the outer catch turns into
                // null.
                var messages = await wClient.Messages_GetHistory(chatData, default, default, default, limit, default, default, default).WaitAsync(_timeOut);

                wClient = null;

                List<TelegramWrapper.Model.IMessage> result = new();

                foreach (var message in messages.Messages)
                {
                    // A message that cannot be converted is logged and skipped, so the result may
                    // be shorter than the fetched list.
                    try
                    {
                        result.Add(TelegramWrapper.Model.IMessage.FromMessage(message));
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex);
                    }
                }

                // An empty array means the fetch worked, while null means it failed.
                return result.ToArray();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// Downloads a photo to the temp folder
        /// </summary>
        /// <param name="photo">Photo to download</param>
        /// <returns>Path of the downloaded file</returns>
        public static async Task<string> DownloadPhoto(TL.Photo photo)
        {
            // Saving the same photo again reuses its name and overwrites the earlier file.
            var outputPath = Path.Combine(SettingsManager.TempFolderPath, photo.id.ToString(CultureInfo.InvariantCulture) + ".jpg");

            using (var stream = new FileStream(outputPath, FileMode.Create, FileAccess.Write))
            {
                // Unlike the methods above, errors here are not caught and reach the caller.
                await TelegramClientApi.DownloadFileAsync(photo, stream);
            }

            return outputPath;
        }
    }
}
