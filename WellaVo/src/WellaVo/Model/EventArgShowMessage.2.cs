/*
 * Carries a title and message text as event data; both are fixed at construction because their
 * setters are private.
 */
using System;
namespace WellaVo.Model
{
	public class EventArgShowMessage : EventArgs
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private string message;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private string title;

		public string Message
		{
			get
			{
				return message;
			}
			private set
			{
				message = value;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			private set
			{
				title = value;
			}
		}

		/// <summary>
		/// Takes the title first, then the message, and checks neither for null.
		/// </summary>
		public EventArgShowMessage(string title, string message)
		{
			Title = title;
			Message = message;
		}
	}
}
