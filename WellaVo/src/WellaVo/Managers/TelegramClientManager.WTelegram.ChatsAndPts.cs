/*
 * Builds a combined list of chats and users, each with a locally cached profile photo, and
 * rebuilds the per-channel update state. GetChatsByNameAsync turns the results of
 * GetAllChatsAndUsers into IChat entries and downloads a photo file only when none usable exists
 * on disk. LoadChannelUpdates clears the in-memory ChannelUpdate list and the settings copy, then
 * records the current pts of each requested channel in the settings list. It copies that list into
 * ChannelUpdate under ChannelUpdateLock and saves settings unless a restart is in progress.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using WellaVo.Settings;
using TL;
using TelegramWrapper;
using WTelegram;
using Client = WTelegram.Client;
using TelegramWrapper.Model;
using Document = TL.Document;

namespace WellaVo.Managers
{
    public static partial class TelegramClientManager
    {
        /// <summary>
        /// Adds chats from Item1 first and then users from Item2, so channels and groups come
        /// before individual users in the returned list.
        /// </summary>
        public static async Task<List<IChat>> GetChatsByNameAsync(int realAccountId, int apiId)
        {
            var chats = new List<IChat>();

            var allChats = await GetAllChatsAndUsers(realAccountId, apiId);
            foreach (var chat in allChats.Item1)
            {
                var c = new IChat
                {
                    ChatId = chat.ID,
                    IsChannel = chat.IsChannel,
                    Title = chat.Title
                };
                if (chat.Photo != null)
                {
                    // Names the file after the photo id with invariant formatting, so one photo
                    // always maps to one file; for example, id 12345 becomes "12345.png" in
                    // TelegramFolderPath.
                    var path = Path.Combine(SettingsManager.TelegramFolderPath, chat.Photo.photo_id.ToString(CultureInfo.InvariantCulture) + ".png");
                    c.Photo = new IPhoto
                    {
                        ID = chat.Photo.photo_id,
                        LocalPath = path
                    };
                    // LocalPath is set before this check, so an entry points to its path even if
                    // the download below fails.
                    if (!File.Exists(path) || IsPhotoFileInvalid(path))
                    {
                        // Any download error is caught and ignored, so a single bad photo never
                        // stops the rest of the list from being built.
                        try
                        {
                            using var fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
                            await TelegramClientApi.DownloadProfilePhotoAsync(chat, fileStream, false, false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                chats.Add(c);
            }

            foreach (var user in allChats.Item2)
            {
                // Users that are inactive or have an empty first name are skipped; for the rest,
                // the first name becomes Title.
                if (!user.IsActive || string.IsNullOrEmpty(user.first_name)) continue;
                var c = new IChat
                {
                    ChatId = user.ID,
                    IsChannel = false,
                    Title = user.first_name
                };
                if (user.photo != null)
                {
                    var path = Path.Combine(SettingsManager.TelegramFolderPath, user.photo.photo_id.ToString(CultureInfo.InvariantCulture) + ".png");
                    c.Photo = new IPhoto
                    {
                        ID = user.photo.photo_id,
                        LocalPath = path
                    };
                    if (!File.Exists(path) || IsPhotoFileInvalid(path))
                    {
                        try
                        {
                            using var fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
                            await TelegramClientApi.DownloadProfilePhotoAsync(user, fileStream, false, false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                chats.Add(c);
            }

            return chats;
        }

        /// <summary>
        /// When ids is null, both lists stay empty after the reset, and settings are still saved
        /// unless isRestarting is set.
        /// </summary>
        public static async Task LoadChannelUpdates(long[]? ids, bool isRestarting)
        {
            Logger.Log("LoadChannelUpdates");
            lock (ChannelUpdateLock)
            {
                ChannelUpdate.Clear();
                SettingsManager.Options.ChannelUpdate.Clear();
            }

            if (ids != null)
            {
                foreach (var id in ids)
                {
                    try
                    {
                        // Waits 40 ms before each lookup, which spaces out the requests when many
                        // ids are loaded.
                        await Task.Delay(40);
                        var chat = await GetTelegramChatById(id);
                        if (chat is { IsChannel: true })
                        {
                            // The full-chat request is bounded by DefaultTimeout; a timeout or any
                            // other error is logged by the catch below, and only that id is
                            // skipped.
                            var fullChatBase = await TelegramClientApi.GetFullChat(chat).WaitAsync(DefaultTimeout);
                            var fullChatInfo = fullChatBase.full_chat as ChannelFull;

                            SettingsManager.Options.ChannelUpdate.Add(new WellaVo.Telegram.ChannelUpdate
                            {
                                Chat = chat,
                                LocalPts = fullChatInfo.pts,
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Loading channel updates for " + e);
                    }
                }
            }

            lock (ChannelUpdateLock)
            {
                // Readers holding ChannelUpdateLock see an empty list while loading runs, then all
                // loaded channels added in one step.
                ChannelUpdate.AddRange(SettingsManager.Options.ChannelUpdate);
            }

            // During a restart the rebuilt list stays in memory only, and nothing is written to
            // settings.
            if (isRestarting) return;

            SettingsManager.SaveSettings();
        }
    }
}
