/*
 * Records which message was seen in which chat, and when, as an immutable value.
 */
using System;

namespace WellaVo.Model
{
    public class TelegramHistoricID
    {
        public readonly long ChatID;
        public readonly DateTime Datetime;
        public readonly long MessageID;

        /// <summary>
        /// The parameter order is message, chat, time, which differs from the field order.
        /// </summary>
        public TelegramHistoricID(long messageID, long chatID, DateTime datetime)
        {
            MessageID = messageID;
            ChatID = chatID;
            Datetime = datetime;
        }
    }
}
