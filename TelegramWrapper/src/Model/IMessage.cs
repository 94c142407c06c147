/*
 * Converts TDLib messages, edit updates and deletions into one flat message model. FromMessage
 * reads the sender, the text or caption, a photo id, the reply target and the inline keyboard.
 * FromUpdateMessage fills only id, edit time, chat and callback buttons. FromDeleteMessage builds
 * a shell carrying just the chat and message ids. FromMessage uses PhotoID -1 to mean no picture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
	public class IMessage
	{
		/// <summary>
		/// One inline callback button: its payload bytes, its label (held in ReplyMarkup) and the
		/// id of the message carrying it.
		/// </summary>
		public class ReplyButtonTypeCallback
		{
			public byte[] Data { get; set; }
			public long MessageID { get; set; }
			public string ReplyMarkup { get; set; }
		}

		public string AuthorSignature { get; set; }

		public long ChatID { get; set; }

		public int Date { get; set; }

		public int EditDate { get; set; }

		public long FromID { get; set; }

		/// <summary>
		/// Relies on -1 as the no-picture marker that FromMessage assigns.
		/// </summary>
		public bool HasPicture => PhotoID != -1;

		public long Id { get; set; }

		public bool IsEdit { get; set; }

		/// <summary>
		/// The 0 default, kept when the message does not reply to a message, reads as false.
		/// </summary>
		public bool IsReply => ReplyToMsgID > 0;

		public string Message { get; set; }

		/// <summary>
		/// Set only from the oldID argument of FromMessage; nothing here derives it.
		/// </summary>
		public long OldId { get; set; }

		public int PhotoID { get; set; }

		public ReplyButtonTypeCallback[] ReplyMarkup { get; set; }

		public long ReplyToMsgID { get; set; }

		/// <summary>
		/// Only Id and ChatID carry meaning; Message stays null.
		/// </summary>
		public static IMessage FromDeleteMessage(long chatID, long deletedMessage) => new IMessage()
		{
			IsEdit = false,
			OldId = 0,
			ReplyToMsgID = 0,
			Id = deletedMessage,
			ChatID = chatID
		};

		public static IMessage FromMessage(Message message, bool isEdit = false, long oldID = 0)
		{
			// A null message returns null, so callers must check the result.
			if (message == null)
			{
				return null;
			}

			IMessage iMessage = new IMessage()
			{
				IsEdit = isEdit,
				OldId = oldID
			};

			// EditDate is copied only for edits and otherwise stays 0.
			if (isEdit)
			{
				iMessage.EditDate = message.EditDate;
			}

			// Chat and user senders both go into FromID, so the two cannot be told apart
			// afterwards; any other sender type leaves 0.
			if (message.SenderId is MessageSenderChat messageSenderChat)
			{
				iMessage.FromID = messageSenderChat.ChatId;
			}
			else if (message.SenderId is MessageSenderUser messageSenderUser)
			{
				iMessage.FromID = messageSenderUser.UserId;
			}

			switch (message.Content)
			{
				// Content kinds without usable text give an empty string and no picture, the same
				// result as the default branch.
				case MessageContent messageContent when
				  messageContent is MessageAnimatedEmoji or
				  MessageBasicGroupChatCreate or
				  MessageBotWriteAccessAllowed or
				  MessageCall or
				  MessageChatAddMembers or
				  MessageChatChangePhoto or
				  MessageChatChangeTitle or
				  MessageChatDeleteMember or
				  MessageChatDeletePhoto or
				  MessageChatJoinByLink or
				  MessageChatJoinByRequest or
				  MessageChatSetTheme or
				  MessageChatSetMessageAutoDeleteTime or
				  MessageChatShared or
				  MessageChatUpgradeFrom or
				  MessageChatUpgradeTo or
				  MessageContact or
				  MessageContactRegistered or
				  MessageCustomServiceAction or
				  MessageDice or
				  MessageExpiredPhoto or
				  MessageExpiredVideo or
				  MessageForumTopicCreated or
				  MessageForumTopicEdited or
				  MessageForumTopicIsClosedToggled or
				  MessageForumTopicIsHiddenToggled or
				  MessageGame or
				  MessageGameScore or
				  MessageGiftedPremium or
				  MessageInviteVideoChatParticipants or
				  MessageInvoice or
				  MessageLocation or
				  MessagePassportDataReceived or
				  MessagePassportDataSent or
				  MessagePaymentSuccessful or
				  MessagePaymentSuccessfulBot or
				  MessagePinMessage or
				  MessagePoll or
				  MessageProximityAlertTriggered or
				  MessageScreenshotTaken or
				  MessageSticker or
				  MessageSuggestProfilePhoto or
				  MessageSupergroupChatCreate or
				  MessageUnsupported or
				  MessageUserShared or
				  MessageVenue or
				  MessageVideoChatEnded or
				  MessageVideoChatScheduled or
				  MessageVideoChatStarted or
				  MessageVideoNote or
				  MessageWebAppDataReceived or
				  MessageWebAppDataSent or
				  MessageWebsiteConnected:
					iMessage.Message = String.Empty;
					iMessage.PhotoID = -1;
					break;

				case MessageAnimation messageAnimation:
					// Caption?.Text leaves Message null when there is no caption object.
					iMessage.Message = messageAnimation.Caption?.Text;
					iMessage.PhotoID = -1;
					break;

				case MessageAudio messageAudio:
					iMessage.Message = messageAudio.Caption?.Text;
					iMessage.PhotoID = -1;
					break;

				case MessageDocument messageDocument:
					iMessage.Message = messageDocument.Caption?.Text;
					iMessage.PhotoID = -1;
					break;

				case MessagePhoto messagePhoto:
					iMessage.Message = messagePhoto.Caption?.Text;
					// Uses the last entry of Sizes; if the photo, the size list, that entry or its
					// file is null, the id falls back to -1.
					iMessage.PhotoID = messagePhoto.Photo?.Sizes?.Last()?.Photo?.Id ?? -1;
					break;

				case MessageText messageText:
					// Text content has no caption, so the body of the formatted text is used.
					iMessage.Message = messageText.Text.Text;
					iMessage.PhotoID = -1;
					break;

				case MessageVideo messageVideo:
					iMessage.Message = messageVideo.Caption?.Text;
					iMessage.PhotoID = -1;
					break;

				case MessageVoiceNote messageVoiceNote:
					iMessage.Message = messageVoiceNote.Caption.Text;
					iMessage.PhotoID = -1;
					break;

				default:
					// Any content type not matched above gets the same empty result.
					iMessage.Message = String.Empty;
					iMessage.PhotoID = -1;
					break;
			}

			iMessage.Id = message.Id;

			// Only replies to a message set ReplyToMsgID; other reply kinds leave 0.
			if (message.ReplyTo is MessageReplyToMessage replyToMessage)
			{
				iMessage.ReplyToMsgID = replyToMessage.MessageId;
			}

			iMessage.Date = message.Date;
			iMessage.AuthorSignature = message.AuthorSignature;
			iMessage.ChatID = message.ChatId;

			// Only inline keyboards are read; other markup leaves ReplyMarkup null.
			if (message.ReplyMarkup is ReplyMarkupInlineKeyboard replyMarkup)
			{
				List<ReplyButtonTypeCallback> items = new List<ReplyButtonTypeCallback>();
				foreach (var row in replyMarkup.Rows)
				{
					foreach (var button in row)
					{
						// Every button label is appended on its own line, callback or not; text
						// "Pick" with buttons A and B becomes "Pick\n A\n B", and a null Message
						// becomes "\n A\n B".
						iMessage.Message += $"\n {button.Text}";

						// Only callback buttons become structured entries; other button types
						// contribute just their label to the text.
						if (button.Type is InlineKeyboardButtonTypeCallback inlineKeyboardButtonTypeCallback)
						{
							items.Add(new ReplyButtonTypeCallback()
							{
								Data = inlineKeyboardButtonTypeCallback.Data,
								ReplyMarkup = button.Text,
								MessageID = message.Id
							});
						}
					}

				}
				// A keyboard with no callback buttons gives an empty array, not null.
				iMessage.ReplyMarkup = items.ToArray();
			}

			return iMessage;
		}

		/// <summary>
		/// Message stays null, the edit time goes into Date, and button labels are not appended to
		/// any text.
		/// </summary>
		public static IMessage FromUpdateMessage(UpdateMessageEdited updateMessageEdited)
		{
			IMessage iMessage = new IMessage
			{
				Id = updateMessageEdited.MessageId,
				Date = updateMessageEdited.EditDate,
				ChatID = updateMessageEdited.ChatId
			};

			if (updateMessageEdited.ReplyMarkup is ReplyMarkupInlineKeyboard replyMarkup)
			{
				List<ReplyButtonTypeCallback> items = new List<ReplyButtonTypeCallback>();
				foreach (var row in replyMarkup.Rows)
				{
					foreach (var button in row)
					{
						if (button.Type is InlineKeyboardButtonTypeCallback inlineKeyboardButtonTypeCallback)
						{
							items.Add(new ReplyButtonTypeCallback()
							{
								Data = inlineKeyboardButtonTypeCallback.Data,
								ReplyMarkup = button.Text,
								MessageID = updateMessageEdited.MessageId
							});
						}
					}

				}
				iMessage.ReplyMarkup = items.ToArray();
			}

			return iMessage;
		}

		/// <summary>
		/// Returns the text, which may be null or empty.
		/// </summary>
		public override string ToString()
		{
			return Message;
		}
	}
}
