/*
 * Represents one conversation message as its text plus a flag marking whether the bot sent it;
 * both properties stay writable after construction.
 */
namespace WellaVo.Model
{
	public class ConversationItem
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool botMessage;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private string message;

		public bool BotMessage
		{
			get
			{
				return botMessage;
			}
			set
			{
				botMessage = value;
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		/// <summary>
		/// Stores a null or empty message as given, with no checks.
		/// </summary>
		public ConversationItem(string message, bool botMessage)
		{
			Message = message;
			BotMessage = botMessage;
		}
	}
}
