/*
 * Pairs a chat id with the sort order taken from a TDLib chat position.
 */
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IDialogs
    {
        public long ChatsID { get; }

        public long Position { get; }

        public IDialogs(long chatsID, ChatPosition position)
        {
            ChatsID = chatsID;
            // Only Order is kept from the position, and position must be non-null.
            Position = position.Order;
        }
    }
}
