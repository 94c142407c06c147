/*
 * Holds the choices for one manual trade: which Telegram chats to send to, whether to send to
 * Metatrader, and whether TP2 and TP3 are used. Every flag starts false and the chat list starts
 * empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace WellaVo.Model
{
    public class ManualTradeModel
	{
		/// <summary>
		/// Readonly, so the same list instance lasts for the model's lifetime. SendToChats copies
		/// in and out of it and never exposes it.
		/// </summary>
		private readonly List<TelegramChat> _sendToChats;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _sendToMetatrader;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _useTP2;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _useTP3;

		public TelegramChat[] SendToChats
		{
			// ToArray returns a copy, so changing the returned array leaves the model unchanged.
			get => _sendToChats.ToArray();
			set
			{
				// Null clears the list; any other array replaces what is already held.
				bool flag = value == null;
				if (flag)
				{
					_sendToChats.Clear();
				}
				else
				{
					_sendToChats.Clear();
					_sendToChats.AddRange(value);
				}
			}
		}

		[DefaultValue(false)]
		public bool SendToMetatrader
		{
			get => _sendToMetatrader;
			set => _sendToMetatrader = value;
		}

		[DefaultValue(false)]
		public bool UseTP2
		{
			get => _useTP2;
			set => _useTP2 = value;
		}

		[DefaultValue(false)]
		public bool UseTP3
		{
			get => _useTP3;
			set => _useTP3 = value;
		}

		public ManualTradeModel()
        {
			_sendToChats = new List<TelegramChat>();
			_sendToMetatrader = false;
			_useTP2 = false;
			_useTP3 = false;
        }
	}
}
