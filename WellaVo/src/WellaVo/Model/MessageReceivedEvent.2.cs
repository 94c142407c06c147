/*
 * Wraps a received Telegram Message in an event object.
 */
using Telegram.Bot.Types;

namespace WellaVo.Model
{
    public class MessageReceivedEvent
	{
		public readonly Message Message;

		public MessageReceivedEvent(Message message)
		{
			Message = message;
		}
	}
}
