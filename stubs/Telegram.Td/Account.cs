// Stands in for TDLib's .NET binding (Telegram.Td): a stand-in that holds one Telegram account in memory.
// The account: how it signs in (Code, Password) and what it holds (chats with their messages, and files).
// Sessions (Client) read and change it under a lock on it; AddChat and ReceiveMessage let the outside
// world (tests, other stand-ins) add to it, as other Telegram users would. BotFather answers in its own chat.
using System;
using System.Collections.Generic;
using System.Linq;
using Telegram.Td.Api;

namespace Telegram.Td
{
    public sealed class Account
    {
        /// <summary>The login code that Telegram sends to this account.</summary>
        public string Code { get; set; } = "12345";

        /// <summary>The two-step password; null or empty when the account has none.</summary>
        public string Password { get; set; }

        /// <summary>This account's own user id, the sender of the messages it sends.</summary>
        public long UserId { get; set; } = 100;

        internal bool IsAuthorized { get; set; }

        /// <summary>A chat of the account, as TDLib shows it, with what the account knows about it.</summary>
        public sealed class StoredChat
        {
            public Chat Chat { get; internal set; }
            public string Username { get; set; }
            public string InviteLink { get; set; }
            public ChatMemberStatus Status { get; set; } = new ChatMemberStatusMember();
            public int MemberCount { get; set; } = 2;
            /// <summary>Oldest first.</summary>
            public List<Message> Messages { get; } = new List<Message>();
        }

        private readonly Dictionary<long, StoredChat> chats = new Dictionary<long, StoredChat>();
        private readonly Dictionary<int, File> files = new Dictionary<int, File>();
        private long lastOrder;
        private long lastMessage;
        // Groups it makes get ids from -4000000001 on, as TDLib's, so none is the program's -1 or 0.
        private long lastBasicGroupId = 4000000000;
        private readonly BotFather botFather = new BotFather();

        /// <summary>
        /// Adds a chat that the account belongs to. Its id follows from its type, as in TDLib: a private
        /// chat has the user's id, a basic group -id, a supergroup or channel -1000000000000 - id.
        /// </summary>
        public StoredChat AddChat(string title, ChatType type, string username = null)
        {
            lock (this)
            {
                var stored = Store(title, type);
                stored.Username = username;
                Push(stored, new List<BaseObject>());
                return stored;
            }
        }

        /// <summary>
        /// A message arrives in a chat from someone else: senderId is a user's id, or the chat's own id
        /// for a channel post. It is stored and pushed as UpdateNewMessage.
        /// </summary>
        public Message ReceiveMessage(long chatId, long senderId, string text)
        {
            lock (this)
            {
                var stored = chats[chatId];
                var updates = new List<BaseObject>();
                var message = NewMessage(stored, senderId, text, 0, updates);
                updates.Insert(0, new UpdateNewMessage { Message = message });
                Push(stored, updates);
                return message;
            }
        }

        internal static Error Fail(int code, string message) => new Error { Code = code, Message = message };

        internal IEnumerable<Chat> ChatsByOrder() => chats.Values.Select(c => c.Chat).OrderByDescending(c => c.Positions[0].Order);

        /// <summary>Serves the requests of a signed-in session.</summary>
        internal BaseObject Handle(Client session, Function function, List<BaseObject> updates)
        {
            switch (function)
            {
                case GetChat f:
                    return (BaseObject)Find(f.ChatId)?.Chat ?? ChatNotFound();
                case OpenChat f:
                    return Find(f.ChatId) == null ? ChatNotFound() : new Ok();
                case CloseChat f:
                    return Find(f.ChatId) == null ? ChatNotFound() : new Ok();
                case SearchPublicChat f:
                    var found = chats.Values.FirstOrDefault(c => string.Equals(c.Username, f.Username, StringComparison.OrdinalIgnoreCase))?.Chat;
                    // The chat with BotFather is made the first time the account looks it up.
                    if (found == null && string.Equals(f.Username, BotFather.Username, StringComparison.OrdinalIgnoreCase))
                    {
                        var father = Store(BotFather.Username, new ChatTypePrivate { UserId = BotFather.UserId });
                        father.Username = BotFather.Username;
                        session.Announce(father.Chat, updates);
                        found = father.Chat;
                    }
                    return (BaseObject)found ?? Fail(400, "USERNAME_NOT_OCCUPIED");
                case CheckChatInviteLink f:
                    var linked = chats.Values.FirstOrDefault(c => !string.IsNullOrEmpty(f.InviteLink) && c.InviteLink == f.InviteLink)?.Chat;
                    return linked == null ? Fail(400, "INVITE_HASH_INVALID") : new ChatInviteLinkInfo { ChatId = linked.Id, Title = linked.Title, Type = linked.Type, Photo = linked.Photo };
                case GetBasicGroup f:
                    var basic = chats.Values.FirstOrDefault(c => c.Chat.Type is ChatTypeBasicGroup t && t.BasicGroupId == f.BasicGroupId);
                    return basic == null ? Fail(400, "Basic group not found") : new BasicGroup { Status = basic.Status };
                case GetSupergroup f:
                    var super = FindSupergroup(f.SupergroupId);
                    return super == null ? Fail(400, "Supergroup not found") : new Supergroup { Status = super.Status };
                case GetSupergroupFullInfo f:
                    var superInfo = FindSupergroup(f.SupergroupId);
                    return superInfo == null ? Fail(400, "Supergroup not found") : new SupergroupFullInfo { MemberCount = superInfo.MemberCount };
                case CreateNewBasicGroupChat f:
                    if (string.IsNullOrWhiteSpace(f.Title))
                    {
                        return Fail(400, "Title must be non-empty");
                    }
                    // Only users the account knows, that is users it has a private chat with or bots it made, can be added.
                    if (f.UserIds.Any(id => !(Find(id)?.Chat.Type is ChatTypePrivate) && !botFather.Made(id)))
                    {
                        return Fail(400, "User not found");
                    }
                    var group = Store(f.Title, new ChatTypeBasicGroup { BasicGroupId = lastBasicGroupId + 1 });
                    group.Status = new ChatMemberStatusCreator { IsMember = true };
                    group.MemberCount = f.UserIds.Length + 1;
                    session.Announce(group.Chat, updates);
                    return group.Chat;
                case SetChatPhoto f:
                    var photoChat = Find(f.ChatId);
                    if (photoChat == null)
                    {
                        return ChatNotFound();
                    }
                    var photo = LocalFile((f.Photo as InputChatPhotoStatic)?.Photo);
                    if (photo is File file)
                    {
                        photoChat.Chat.Photo = new ChatPhotoInfo { Small = file };
                        return new Ok();
                    }
                    return photo;
                case PreliminaryUploadFile f:
                    return LocalFile(f.File);
                case DownloadFile f:
                    return (BaseObject)files.GetValueOrDefault(f.FileId) ?? Fail(400, "Invalid file identifier");
                case GetChatHistory f:
                    var history = Find(f.ChatId);
                    if (history == null)
                    {
                        return ChatNotFound();
                    }
                    if (f.Limit <= 0)
                    {
                        return Fail(400, "Parameter limit must be positive");
                    }
                    var newestFirst = Enumerable.Reverse(history.Messages).Take(f.Limit).ToArray();
                    return new Messages { TotalCount = newestFirst.Length, MessagesValue = newestFirst };
                case GetMessage f:
                    var holder = Find(f.ChatId);
                    return holder == null ? ChatNotFound() : (BaseObject)holder.Messages.FirstOrDefault(m => m.Id == f.MessageId) ?? Fail(404, "Message not found");
                case SendMessage f:
                    var target = Find(f.ChatId);
                    if (target == null)
                    {
                        return ChatNotFound();
                    }
                    var text = (f.InputMessageContent as InputMessageText)?.Text?.Text;
                    if (string.IsNullOrEmpty(text))
                    {
                        return Fail(400, "Message text is empty");
                    }
                    var sent = NewMessage(target, UserId, text, (f.ReplyTo as MessageReplyToMessage)?.MessageId ?? 0, updates);
                    // Sent messages get ids that are multiples of 2^20, as TDLib's server messages do; the
                    // pending copy carries the next id up until sending succeeds.
                    var pending = new Message { Id = sent.Id + 1, ChatId = sent.ChatId, SenderId = sent.SenderId, SendingState = new MessageSendingStatePending(), Date = sent.Date, ReplyTo = sent.ReplyTo, Content = sent.Content };
                    updates.Insert(0, new UpdateNewMessage { Message = pending });
                    updates.Add(new UpdateMessageSendSucceeded { Message = sent, OldMessageId = pending.Id });
                    if (target.Chat.Id == BotFather.UserId)
                    {
                        // BotFather answers at once, after the sent message.
                        int at = updates.Count;
                        var answer = NewMessage(target, BotFather.UserId, botFather.Answer(text, name => chats.Values.Any(c => string.Equals(c.Username, name, StringComparison.OrdinalIgnoreCase))), 0, updates);
                        updates.Insert(at, new UpdateNewMessage { Message = answer });
                    }
                    return pending;
                case EditMessageText f:
                    var edited = Find(f.ChatId);
                    if (edited == null)
                    {
                        return ChatNotFound();
                    }
                    var message = edited.Messages.FirstOrDefault(m => m.Id == f.MessageId);
                    if (message == null)
                    {
                        return Fail(400, "Message not found");
                    }
                    if (!(message.SenderId is MessageSenderUser sender && sender.UserId == UserId))
                    {
                        return Fail(400, "Message can't be edited");
                    }
                    var newText = (f.InputMessageContent as InputMessageText)?.Text?.Text;
                    if (string.IsNullOrEmpty(newText))
                    {
                        return Fail(400, "Message text is empty");
                    }
                    message.Content = new MessageText { Text = new FormattedText { Text = newText } };
                    message.EditDate = Now();
                    updates.Add(new UpdateMessageEdited { ChatId = message.ChatId, MessageId = message.Id, EditDate = message.EditDate, ReplyMarkup = message.ReplyMarkup });
                    return message;
                case DeleteMessages f:
                    var cleared = Find(f.ChatId);
                    if (cleared == null)
                    {
                        return ChatNotFound();
                    }
                    var removed = cleared.Messages.Where(m => f.MessageIds.Contains(m.Id)).Select(m => m.Id).ToArray();
                    cleared.Messages.RemoveAll(m => removed.Contains(m.Id));
                    if (removed.Length > 0)
                    {
                        updates.Add(new UpdateDeleteMessages { ChatId = f.ChatId, MessageIds = removed, IsPermanent = true });
                    }
                    return new Ok();
                default:
                    return Fail(400, function.GetType().Name + " is not served by this stand-in");
            }
        }

        private StoredChat Find(long chatId) => chats.GetValueOrDefault(chatId);

        private StoredChat FindSupergroup(long id) => chats.Values.FirstOrDefault(c => c.Chat.Type is ChatTypeSupergroup t && t.SupergroupId == id);

        private static Error ChatNotFound() => Fail(400, "Chat not found");

        private static int Now() => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private StoredChat Store(string title, ChatType type)
        {
            long id = type switch
            {
                ChatTypePrivate p => p.UserId,
                ChatTypeBasicGroup b => -b.BasicGroupId,
                ChatTypeSupergroup s => -1000000000000 - s.SupergroupId,
                _ => throw new ArgumentException("Unknown chat type", nameof(type)),
            };
            if (type is ChatTypeBasicGroup basic)
            {
                lastBasicGroupId = Math.Max(lastBasicGroupId, basic.BasicGroupId);
            }
            var stored = new StoredChat { Chat = new Chat { Id = id, Title = title, Type = type, Positions = NextPosition() } };
            chats[id] = stored;
            return stored;
        }

        /// <summary>A chat with a new message moves to the top of the main list.</summary>
        private ChatPosition[] NextPosition() => new[] { new ChatPosition { List = new ChatListMain(), Order = ++lastOrder } };

        private Message NewMessage(StoredChat chat, long senderId, string text, long replyTo, List<BaseObject> updates)
        {
            var message = new Message
            {
                Id = ++lastMessage << 20,
                ChatId = chat.Chat.Id,
                SenderId = senderId == chat.Chat.Id ? new MessageSenderChat { ChatId = senderId } : new MessageSenderUser { UserId = senderId },
                Date = Now(),
                ReplyTo = replyTo != 0 && chat.Messages.Any(m => m.Id == replyTo) ? new MessageReplyToMessage(chat.Chat.Id, replyTo) : null,
                Content = new MessageText { Text = new FormattedText { Text = text } },
            };
            chat.Messages.Add(message);
            chat.Chat.Positions = NextPosition();
            updates.Add(new UpdateChatLastMessage { ChatId = chat.Chat.Id, Positions = chat.Chat.Positions });
            return message;
        }

        /// <summary>A local file the account can upload: the known File for its path, or a new one.</summary>
        private BaseObject LocalFile(InputFile input)
        {
            if (!(input is InputFileLocal local) || !System.IO.File.Exists(local.Path))
            {
                return Fail(400, "File not found");
            }
            var known = files.Values.FirstOrDefault(f => f.Local.Path == local.Path);
            if (known != null)
            {
                return known;
            }
            var file = new File { Id = files.Count + 1, Local = new LocalFile { Path = local.Path } };
            files[file.Id] = file;
            return file;
        }

        /// <summary>What happens from outside reaches the latest session once it has signed in.</summary>
        private void Push(StoredChat chat, List<BaseObject> updates)
        {
            var session = Client.Current;
            if (session?.State is AuthorizationStateReady)
            {
                session.Announce(chat.Chat, updates);
                session.Deliver(updates, null, null);
            }
        }
    }
}
