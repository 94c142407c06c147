/*
 * Resolves Telegram chats by id or invite link and sends text messages to them through the
 * WTelegram client. getTelegramChatFromClient tries a channel lookup first and then a basic-group
 * lookup, and both SendCustomMessage overloads pick their target chat through it. GetTelegramChats
 * turns the chats found for a link into wrapper IChat objects and keeps their profile photos as
 * jpg files in the settings' Telegram folder. Each client request is bounded by RequestTimeout.
 */
using WellaVo.Model;
using WellaVo.Resources;
using WellaVo.Settings;
using WellaVo.ViewModel;
using WellaVo.WPF;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using TL;
using WTelegram;
using TelegramWrapper;


namespace WellaVo.Managers
{
    public static partial class TelegramClientManager
    {
        public async static Task<ChatBase?> getTelegramChatFromClient(long chatId)
        {
            try
            {
                // The InputChannel is built from a Channel that has only its id set. Any exception
                // or timeout here drops through to the basic-group lookup below.
                var telegramChat = (await TelegramClientApi.Channels_GetChannels(new InputChannelBase[] { (InputChannel)new Channel() { id = chatId } }).WaitAsync(RequestTimeout)).chats.FirstOrDefault().Value;

                if (telegramChat is Channel || telegramChat is Chat)
                {
                    return telegramChat;
                }
            }
            catch { }

            // This second attempt treats the same id as a basic group chat and takes the first
            // chat in the full-chat reply.
            try
            {
                var telegramChat = (await TelegramClientApi.GetFullChat(new InputPeerChat() { chat_id = chatId }).WaitAsync(RequestTimeout))?.chats.FirstOrDefault().Value;

                if (telegramChat is Channel || telegramChat is Chat)
                {
                    return telegramChat;
                }
            }
            catch { }

            // Null is returned when both lookups throw or return something other than a Channel or
            // a Chat.
            return null;
        }

        public async static Task<TelegramWrapper.Model.IChat[]?> GetTelegramChats(string chatLink)
        {
            try
            {
                var chats = await getTelegramChatsFromLink(chatLink);

                // A null result from the link lookup is passed on as null, while other errors
                // below produce an empty array.
                if (chats is null)
                {
                    return null;
                }

                List<TelegramWrapper.Model.IChat> telegramChats = [];


                for (var i = 0; i < chats.Count(); i++)
                {
                    var chat = chats[i];

                    var telegramChat = new TelegramWrapper.Model.IChat()
                    {
                        ChatId = chat.ID,
                        IsChannel = chat.IsChannel,
                        Title = chat.Title
                    };

                    if (chat.Photo is not null)
                    {
                        // The photo file is named by photo_id in invariant culture, so id 123
                        // gives 123.jpg in the Telegram folder.
                        var photoPath = Path.Combine(SettingsManager.TelegramFolderPath, chat.Photo.photo_id.ToString(CultureInfo.InvariantCulture) + ".jpg");

                        telegramChat.Photo = new TelegramWrapper.Model.IPhoto()
                        {
                            ID = chat.Photo.photo_id,
                            LocalPath = photoPath
                        };

                        // The photo is downloaded only when the file is missing or
                        // isPhotoNotLoaded returns true. The stream is disposed in finally even if
                        // the download throws.
                        if (!File.Exists(photoPath) || isPhotoNotLoaded(photoPath))
                        {
                            var photoContent = new FileStream(photoPath, FileMode.OpenOrCreate, FileAccess.Write);

                            try
                            {
                                await TelegramClientApi.DownloadProfilePhotoAsync(chat, photoContent);
                            }
                            finally
                            {
                                photoContent?.Dispose();
                            }
                        }
                    }

                    telegramChats.Add(telegramChat);
                }

                return telegramChats.ToArray();
            }
            catch (Exception ex)
            {
                var rpcEx = ex.InnerException as RpcException;

                // RPC error code 102 is rethrown whether it comes directly or wrapped as the inner
                // exception. Any other failure returns an empty array.
                if (rpcEx is not null && rpcEx.Code == 102 || (ex is RpcException && (ex as RpcException).Code == 102))
                {
                    throw;
                }

                return [];
            }
        }

        public static async Task SendCustomMessage(string tl, long chatId)
        {
            var telegramClient = TelegramClientApi;

            // The resolved chat is passed to the send call as is, even when the lookup returned
            // null.
            var targetChat = await getTelegramChatFromClient(chatId);

            await telegramClient.SendMessageAsync(targetChat, tl).WaitAsync(RequestTimeout);
        }

        /// <summary>
        /// When the client is not connected, the text goes to the single-argument SendCustomMessage
        /// overload and null is returned.
        /// </summary>
        public async static Task<TelegramWrapper.Model.IMessage> SendCustomMessage(string tl, long chatId , long messageId)
        {
            if (!TelegramClientManager.IsConnected)
            {
                SendCustomMessage(tl);
                return null;
            }


            var telegramClient = TelegramClientApi;

            var targetChat = await getTelegramChatFromClient(chatId);

            // messageId is cast to int because reply_to_msg_id takes an int, so the message is
            // sent as a reply to that id.
            var sendMessageTask= await telegramClient.SendMessageAsync(targetChat, tl, reply_to_msg_id: (int)messageId).WaitAsync(RequestTimeout);

             

            telegramClient = null;

            // The sent message is wrapped through IMessage.FromMessage with false and 0.
            return TelegramWrapper.Model.IMessage.FromMessage(sendMessageTask, false, 0);
        }

    }
}
