/*
 * Pairs a chat id with the sort order taken from one of that chat's chat-list positions.
 */
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IDialogs
    {
        public IDialogs(long chatsID, ChatPosition position)
        {
            ChatsID = chatsID;
            Position = position.Order;
        }

        public long Position { get; }

        public long ChatsID { get; }
    }
}
