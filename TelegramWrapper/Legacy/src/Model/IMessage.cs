/*
 * Maps TDLib messages, edit updates and deletions into one flat message model. FromMessage reads
 * the sender, the text or photo, the reply target and the callback buttons. FromUpdateMessage
 * fills only the id, chat, edit date and buttons, and FromDeleteMessage holds just the chat and
 * the deleted id. Callback buttons from every keyboard row are flattened into one array, and each
 * is tagged with the id of its message.
 */
using System.Collections.Generic;
using System.Linq;
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IMessage
    {
        public string AuthorSignature { get; set; }
        public long ChatID { get; set; }
        public int Date { get; set; }
        public int EditDate { get; set; }
        public long FromID { get; set; }

        /// <summary>
        /// PhotoID -1 means no photo. FromMessage sets -1 for every non-photo message and for
        /// photos without sizes.
        /// </summary>
        public bool HasPicture => PhotoID != -1;

        public long Id { get; set; }
        public bool IsEdit { get; set; }
        /// <summary>
        /// A ReplyToMsgID of zero or below counts as not a reply.
        /// </summary>
        public bool IsReply => ReplyToMsgID > 0;
        public string Message { get; set; }
        public long OldId { get; set; }
        public int PhotoID { get; set; }

        public ReplyButtonTypeCallback[] ReplyMarkup { get; set; }
        public long ReplyToMsgID { get; set; }

        /// <summary>
        /// Only Id and ChatID carry data. Message, the dates, FromID and ReplyMarkup stay at their
        /// defaults.
        /// </summary>
        public static IMessage FromDeleteMessage(long chatID, long deletedMessage)
        {
            return new IMessage
            {
                IsEdit = false,
                OldId = 0,
                ReplyToMsgID = 0,
                Id = deletedMessage,
                ChatID = chatID,
            };
        }

        public static IMessage FromMessage(Message message, bool isEdit = false, long oldID = 0)
        {
            // Null input returns null, not an empty model, so callers must check the result.
            if (message == null)
                return null;

            // Senders that are neither a chat nor a user leave FromID at 0.
            long fromId = 0;
            if (message.SenderId is MessageSenderChat)
                fromId = (message.SenderId as MessageSenderChat).ChatId;
            else if (message.SenderId is MessageSenderUser)
                fromId = (message.SenderId as MessageSenderUser).UserId;

            IMessage msg = new IMessage
            {
                IsEdit = isEdit,
                OldId = oldID,
                PhotoID = -1,
            };

            // EditDate is copied only for edits and otherwise stays 0.
            if (isEdit)
                msg.EditDate = message.EditDate;

            // Content other than text or photo leaves Message null and PhotoID -1, so HasPicture
            // reads false.
            if (message.Content is MessageText messageText)
            {
                msg.Message = messageText.Text.Text;
                msg.PhotoID = -1;
            }
            else if (message.Content is MessagePhoto messagePhoto)
            {
                msg.Message = messagePhoto.Caption?.Text;
                // Takes the last entry of Sizes. A null Photo or null Sizes falls back to -1, but
                // an empty Sizes makes Last() throw.
                msg.PhotoID = messagePhoto.Photo?.Sizes?.Last()?.Photo?.Id ?? -1;
            }

            msg.Id = message.Id;
            msg.ReplyToMsgID = message.ReplyToMessageId;
            msg.Date = message.Date;
            msg.AuthorSignature = message.AuthorSignature;
            msg.FromID = fromId;
            msg.ChatID = message.ChatId;

            // Without an inline keyboard, ReplyMarkup stays null. With one it becomes an array,
            // which is empty when no button is a callback button.
            if (message.ReplyMarkup is ReplyMarkupInlineKeyboard replyMarkupMessages)
            {
                List<ReplyButtonTypeCallback> replyMarkups = new List<ReplyButtonTypeCallback>();

                foreach (InlineKeyboardButton[] buttonRow in replyMarkupMessages.Rows)
                    foreach (InlineKeyboardButton button in buttonRow)
                        if (button.Type is InlineKeyboardButtonTypeCallback keyboardButtonTypeCallback)
                            replyMarkups.Add(new ReplyButtonTypeCallback()
                            {
                                Data = keyboardButtonTypeCallback.Data,
                                ReplyMarkup = button.Text,
                                MessageID = message.Id
                            });
                msg.ReplyMarkup = replyMarkups.ToArray();
            }

            return msg;
        }

        /// <summary>
        /// The edit date is stored in Date, not EditDate. IsEdit stays false and PhotoID stays 0.
        /// </summary>
        public static IMessage FromUpdateMessage(UpdateMessageEdited updateMessageEdited)
        {
            var msg = new IMessage()
            {
                Id = updateMessageEdited.MessageId,
                Date = updateMessageEdited.EditDate,
                ChatID = updateMessageEdited.ChatId
            };

            // Uses the same row-by-row flattening as FromMessage, tagging each button with the
            // edited message's id.
            if (updateMessageEdited.ReplyMarkup is ReplyMarkupInlineKeyboard replyMarkupMessages)
            {
                List<ReplyButtonTypeCallback> replyMarkups = new List<ReplyButtonTypeCallback>();

                foreach (InlineKeyboardButton[] buttonRow in replyMarkupMessages.Rows)
                    foreach (InlineKeyboardButton button in buttonRow)
                        if (button.Type is InlineKeyboardButtonTypeCallback keyboardButtonTypeCallback)
                            replyMarkups.Add(new ReplyButtonTypeCallback()
                            {
                                Data = keyboardButtonTypeCallback.Data,
                                ReplyMarkup = button.Text,
                                MessageID = updateMessageEdited.MessageId
                            });
                msg.ReplyMarkup = replyMarkups.ToArray();
            }

            return msg;
        }

        public override string ToString()
        {
            // Returns null for messages that have no text and no caption.
            return Message;
        }

        /// <summary>
        /// One callback button: its payload bytes in Data, its label in ReplyMarkup, and the id of
        /// the message it belongs to.
        /// </summary>
        public class ReplyButtonTypeCallback
        {
            public byte[] Data { get; set; }
            public long MessageID { get; set; }
            public string ReplyMarkup { get; set; }
        }
    }
}
