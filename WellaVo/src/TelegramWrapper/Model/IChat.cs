/*
 * Model classes that flatten Telegram chats and messages from the TL library into simple objects.
 * IMessage.FromMessage converts one TL message into an IMessage, copying sender, text, photo,
 * reply target, dates, peer and any callback buttons of a reply keyboard. FromDeleteMessage builds
 * a bare IMessage that carries only the chat and the deleted message id. IChatLink extends IChat
 * with rating and invitation link fields.
 */
using System;
using System.Collections.Generic;

namespace TelegramWrapper.Model
{
    public class IChat
    {
        public HashSet<string> Authors { get; set; } = new HashSet<string>();
        public long ChatId { get; set; }
        public bool IsChannel { get; set; }
        public IPhoto Photo { get; set; }
        public string Title { get; set; }
    }

    public class IChatLink : IChat
    {
        public float GlobalRating { get; set; }
        public string InvitationLink { get; set; }
        public int RatingCount { get; set; }
        public int UserRating { get; set; }
    }

    public class IMessage
    {
        public string AuthorSignature { get; set; }
        public long ChatID { get; set; }
        public DateTime Date { get; set; }
        public DateTime EditDate { get; set; }
        public long FromID { get; set; }
        /// <summary>
        /// Photo is set only when the message media is a photo, so any other media leaves this
        /// false.
        /// </summary>
        public bool HasPicture => Photo != null;
        public int ReplyToTopicID { get; set; }
        public long Id { get; set; }
        public bool IsEdit { get; set; }
        /// <summary>
        /// Scheduled replies outside forums store their target in ReplyToTopicID instead, so this
        /// stays false for them.
        /// </summary>
        public bool IsReply => ReplyToMsgID > 0;
        public string Message { get; set; }
        public long OldId { get; set; }
        public TL.Photo Photo { get; set; }
        public ReplyButtonTypeCallback[] ReplyMarkup { get; set; }
        public long ReplyToMsgID { get; set; }

        /// <summary>
        /// Only Id and ChatID carry data; Id holds the id of the deleted message and every other
        /// field keeps its default.
        /// </summary>
        public static IMessage FromDeleteMessage(long chatID, long deletedMessage)
        {
            return new IMessage { IsEdit = false, OldId = 0, ReplyToMsgID = 0, Id = deletedMessage, ChatID = chatID };
        }

        /// <summary>
        /// Returns null for a null input or for any MessageBase that is not a TL.Message; the edit
        /// fields are filled only when isEdit is true.
        /// </summary>
        public static IMessage FromMessage(TL.MessageBase mess, bool isEdit = false, long oldID = 0)
        {
            if (mess == null)
                return null;
            var message = mess as TL.Message;
            if (message == null)
                return null;
            var newMessage = new IMessage();
            if (isEdit)
            {
                newMessage.IsEdit = isEdit;
                newMessage.OldId = oldID;
                newMessage.EditDate = message.edit_date;
            }
            // A missing sender becomes 0.
            newMessage.FromID = message.from_id == null ? 0 : (long)message.from_id;
            var media = message.media as TL.MessageMediaPhoto;
            newMessage.Message = message.message;
            if (media != null)
            {
                var photo = media.photo as TL.Photo;
                if (photo != null)
                {
                    newMessage.Photo = photo;
                }
            }
            newMessage.Id = message.id;
            //Reply to topic.
            var replyto = message.ReplyTo as TL.MessageReplyHeader;
            if (replyto != null)
            {
                // A forum topic reply keeps both the replied message and the topic root.
                if (replyto.flags.HasFlag(TL.MessageReplyHeader.Flags.forum_topic))
                {
                    newMessage.ReplyToMsgID = replyto.reply_to_msg_id;
                    newMessage.ReplyToTopicID = replyto.reply_to_top_id;
                }
                else
                {
                    // When reply_to_scheduled is set, reply_to_msg_id goes into ReplyToTopicID and
                    // ReplyToMsgID stays 0.
                    if (replyto.flags.HasFlag(TL.MessageReplyHeader.Flags.reply_to_scheduled))
                        newMessage.ReplyToTopicID = replyto.reply_to_msg_id;
                    else
                        newMessage.ReplyToMsgID = replyto.reply_to_msg_id;
                }
            }
            newMessage.Date = message.date;
            // A missing signature becomes an empty string rather than null.
            newMessage.AuthorSignature = message.post_author ?? string.Empty;
            newMessage.ChatID = (long)message.peer_id;
            // Only ReplyKeyboardMarkup is read; any other markup leaves ReplyMarkup null.
            var keyboardMarkup = message.reply_markup as TL.ReplyKeyboardMarkup;
            if (keyboardMarkup != null)
            {
                var list = new List<ReplyButtonTypeCallback>();
                var rows = keyboardMarkup.rows;
                int j = 0;
                while (j < rows.Length)
                {
                    var buttons = rows[j].buttons;
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        var cbutton = buttons[i];
                        var button = cbutton as TL.KeyboardButtonCallback;
                        // Every button label is appended to the text, callback or not; for
                        // example, text "Hi" with buttons "A" and "B" becomes "Hi/A/B", and a null
                        // text gives "/A/B".
                        newMessage.Message = newMessage.Message + "/" + cbutton.Text;
                        // Only callback buttons are kept, each with its data, its label and the id
                        // of the message that carries it.
                        if (button != null)
                        {
                            list.Add(new ReplyButtonTypeCallback
                            {
                                Data = button.data,
                                ReplyMarkup = cbutton.Text,
                                MessageID = message.id
                            });
                        }
                    }
                    j++;
                }
                newMessage.ReplyMarkup = list.ToArray();
            }

            return newMessage;
        }

        public override string ToString()
        {
            // The text can include button labels appended by FromMessage.
            return Message;
        }

        public class ReplyButtonTypeCallback
        {
            public byte[] Data { get; set; }
            public long MessageID { get; set; }
            public string ReplyMarkup { get; set; }
        }
    }

    public class IPhoto
    {
        public long ID { get; set; }
        public string LocalPath { get; set; }
    }
}
