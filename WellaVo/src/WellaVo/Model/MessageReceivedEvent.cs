/*
 * Carries one received MessageBase, fixed at construction, for event handlers.
 */
using TL;

namespace WellaVo.Model
{
    public class MessageReceivedEvent
    {
        public readonly MessageBase Message;

        public MessageReceivedEvent(MessageBase message)
        {
            Message = message;
        }
    }
}
