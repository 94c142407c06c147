/*
 * Maps a TDLib Chat to a small model holding id, title, channel flag and small photo. A null chat
 * yields an instance with default values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IChat
    {
        /// <summary>
        /// Starts as an empty set, and FromChat leaves it untouched.
        /// </summary>
        public HashSet<String> Authors { get; set; } = new HashSet<string>();

        public long ChatId { get; set; }

        public bool IsChannel { get; set; }

        public IPhoto Photo { get; set; }

        public string Title { get; set; }

        public static IChat FromChat(Chat chat)
        {
            IChat iChat = new IChat();

            // A null chat gives ChatId 0, null Title, IsChannel false, an empty Authors set and a
            // null Photo.
            if (chat == null)
            {
                return iChat;
            }

            iChat.ChatId = chat.Id;
            iChat.Title = chat.Title;
            // Only supergroups flagged as channels count as channels, so groups and private chats
            // give false.
            iChat.IsChannel = chat.Type is ChatTypeSupergroup supergroup && supergroup.IsChannel;
            // With no photo, FromFile receives null and returns an IPhoto with ID 0 and a null
            // path.
            iChat.Photo = IPhoto.FromFile(chat.Photo?.Small);

            return iChat;
        }
    }
}
