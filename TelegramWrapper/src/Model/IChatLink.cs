/*
 * Builds a chat model from invite-link preview info, copying the same fields as IChat.FromChat
 * plus the link string. The three rating properties are left at zero.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IChatLink : IChat
    {
        public float GlobalRating { get; set; }

        public string InvitationLink { get; set; }

        public int RatingCount { get; set; }

        public int UserRating { get; set; }

        /// <summary>
        /// Unlike IChat.FromChat there is no null check, so chat must be non-null.
        /// </summary>
        public static IChatLink FromChatInviteLink(ChatInviteLinkInfo chat, string invitationLink)
        {
            IChatLink iChat = new IChatLink();

            iChat.ChatId = chat.ChatId;
            iChat.Title = chat.Title;
            iChat.IsChannel = chat.Type is ChatTypeSupergroup supergroup && supergroup.IsChannel;
            iChat.Photo = IPhoto.FromFile(chat.Photo?.Small);
            // The link is stored exactly as passed, without parsing or checking.
            iChat.InvitationLink = invitationLink;

            return iChat;
        }
    }
}
