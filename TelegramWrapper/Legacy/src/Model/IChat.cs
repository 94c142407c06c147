/*
 * Converts a TDLib chat into a flat model holding its id, title, small photo and channel flag,
 * plus an Authors set that starts empty and is not filled by FromChat.
 */
using System;
using System.Collections.Generic;
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IChat
    {
        public long ChatId { get; set; }
        public IPhoto Photo { get; set; }
        public bool IsChannel { get; set; }
        public HashSet<string> Authors { get; set; } = new HashSet<string>();
        public static IChat FromChat(Chat chat)
        {
            IChat newChat = new IChat();

            // A null chat yields a model with ChatId 0, no title and a null Photo, instead of
            // throwing.
            if (chat == null)
                return newChat;

            newChat.ChatId = chat.Id;
            newChat.Title = chat.Title;
            // Only supergroups flagged as channels count as channels, and all other chats give false.
            newChat.IsChannel = chat.Type is ChatTypeSupergroup supergroup && supergroup.IsChannel;
            // A chat without a photo still gets an IPhoto, with ID 0 and no path, because FromFile
            // accepts null.
            newChat.Photo = IPhoto.FromFile(chat.Photo?.Small);

            return newChat;
        }
        public string Title { get; set; }
    }
}
