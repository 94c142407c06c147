/*
 * Builds a chat model from the preview of an invite link and keeps the link text the caller passes
 * in. The three rating fields are left at zero here.
 */
using System;
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IChatLink : IChat
    {
        public string InvitationLink { get; set; }
        public float GlobalRating { get; set; }
        public int UserRating { get; set; }
        public int RatingCount { get; set; }
        public static IChatLink FromChatInviteLink(ChatInviteLinkInfo chat, string invitationLink)
        {

            // Needs a non-null chat, because its properties are read without a null check.
            IChatLink newChat = new IChatLink
            {
                ChatId = chat.ChatId,
                Title = chat.Title,
                IsChannel = chat.Type is ChatTypeSupergroup supergroupType && supergroupType.IsChannel,
                Photo = IPhoto.FromFile(chat.Photo?.Small),
                InvitationLink = invitationLink
            };

            return newChat;
        }
    }
}
