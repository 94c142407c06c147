/*
 * Wraps one TDLib client behind awaitable methods and static events. Most request methods create a
 * TaskCompletionSource, send a TDLib function together with a small nested handler, and wait for
 * it. The handler completes the task with the returned object, or with null (or false) after
 * passing an Error message to Logger. The class itself is the client's update handler and the
 * handler for the login requests. OnResult puts each object it receives on one chained task, which
 * runs OnAuthorizationStateUpdated. That method drives login by completing the shared tcsAuth,
 * tracks IsConnected, raises the message events and keeps ChatListLoaded current under
 * chatListLock. LoadChats reads that list while asking TDLib for more pages of the main chat list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telegram.Td;
using Telegram.Td.Api;
using TelegramWrapper.Model;

namespace TelegramWrapper;

/// <summary>
/// Client.Create receives an instance of this class, so every update lands in OnResult. Requests
/// sent with this as handler also answer there, instead of in a nested handler.
/// </summary>
public class IClientApi : ClientResultHandler
{
    /// <summary>
    /// Set to true when LoadChats gets a 404 answer. From then on LoadChats sends no more requests.
    /// </summary>
    public bool haveFullMainChatList = false;
    /// <summary>
    /// Filled and replaced by the update handling on the queue and counted by LoadChats. The code
    /// here touches it only while holding chatListLock.
    /// </summary>
    public List<IDialogs> ChatListLoaded = new List<IDialogs>();
    /// <summary>
    /// Static, so every instance locks the same object even though each has its own list.
    /// </summary>
    static readonly object chatListLock = new object();
    /// <summary>
    /// LoadChats asks for a new page only while the list count is below this value.
    /// </summary>
    const int CHAT_LIMIT = 500;
    private readonly string apiHash;
    private readonly int apiId;
    /// <summary>
    /// Static and reassigned by each constructor, so all instances send through the most recently
    /// created client.
    /// </summary>
    private static Client client;
    private string path;
    /// <summary>
    /// Set from inside the new thread just before Client.Run, and checked by the constructor before
    /// it starts another thread.
    /// </summary>
    private static bool started;
    /// <summary>
    /// Created by LogoutAsync before it sends LogOut, and set when the Closed state arrives.
    /// </summary>
    private ManualResetEvent disconnectionDone;

    /// <summary>
    /// The pending result of the current login step. Each login method replaces it before sending.
    /// The next reported authorization state completes it, or an Error does, with the error text as
    /// the string.
    /// </summary>
    private static TaskCompletionSource<(AuthorizationStateBotty, string)> tcsAuth;
    public static event Action<bool> UpdateHavePendingNotifications;
    /// <summary>
    /// Holds the value from the last UpdateHavePendingNotifications seen.
    /// </summary>
    public static bool HavePendingNotifications { get; private set; } = false;
    /// <summary>
    /// Set to true on the Ready state. Set to false on WaitPhoneNumber, LoggingOut, Closing,
    /// Closed, and after LogoutAsync gets Ok.
    /// </summary>
    public static bool IsConnected { get; private set; } = false;
    /// <summary>
    /// This logger receives the error messages returned by the server.
    /// </summary>
    public static event Action<string> Logger;
    /// <summary>
    /// Event raised when a new message is received in Telegram.
    /// Messages you send raise it only once sending has succeeded,
    /// e.g. through <see cref="IClientApi.SendMessage(long, string, long)"/>
    /// </summary>
    public static event Action<IMessage> OnNewMessageReceived;
    /// <summary>
    /// Event called when a message is deleted on the group/chat.
    /// </summary>
    public static event Action<IMessage> OnForwarderMessageDeleted;
    /// <summary>
    /// Event called when the forwarder sends a new message, you need to alert botty.
    /// </summary>
    public static event Action<IMessage> OnForwarderNewMessageSent;
    /// <summary>
    /// Event called when botfather sends a new message.
    /// </summary>
    public static event Action<IMessage> OnNewbotFatherMessageReceived;
    /// <summary>
    /// Creates the client, sets TDLib log verbosity to 0, and starts the receive loop when the
    /// static flag says it has not started yet.
    /// </summary>
    public IClientApi(int apiId, string apiHash, string path, string logPath = "")
    {
        this.path = path;
        this.apiId = apiId;
        this.apiHash = apiHash;
        // TDLib answers creation with AuthorizationStateWaitTdlibParameters, which is handled
        // using path, apiId and apiHash. That is why those fields are assigned above this line.
        client = Client.Create(this);
        // A null handler means the answer to this call is not delivered to any handler here.
        client.Send(new SetLogVerbosityLevel(0), null);
        if (!started)
        {
            // Client.Run blocks while it pumps answers and updates. It gets its own background
            // thread, so it does not keep the process alive.
            new System.Threading.Thread(() =>
            {
                System.Threading.Thread.CurrentThread.IsBackground = true;
                started = true;
                Client.Run();
            }
            ).Start();
        }
    }
    /// <summary>
    /// Blocks the caller on Task.Result until GetOkHandler answers. Returns true for Ok and false
    /// when the answer was an Error. The catch only covers an exception thrown by Send itself.
    /// </summary>
    public bool CloseChat(long chatID)
    {
        TaskCompletionSource<Ok> tcsOk = new TaskCompletionSource<Ok>();
        try
        {
            client.Send(new CloseChat()
            {
                ChatId = chatID,
            }, new GetOkHandler(tcsOk));
        }
        catch
        {
            //maybe its not open
        }

        return tcsOk.Task.Result != null;
    }

    /// <summary>
    /// Creates a basic group whose only invited user is botID. On Error the handler completes with
    /// null, and that null is what IChat.FromChat receives.
    /// </summary>
    public async Task<IChat> CreateBotGroup(long botID, string title)
    {
        TaskCompletionSource<Chat> tcsChat = new TaskCompletionSource<Chat>();
        client.Send(new CreateNewBasicGroupChat()
        {
            Title = title,
            UserIds = new long[] { botID }
        }, new CreateGroup(tcsChat));

        return IChat.FromChat(await tcsChat.Task);
        
    }
    /// <summary>
    /// The third DeleteMessages argument is revoke. Returns true when TDLib answers Ok and false
    /// when it answers Error.
    /// </summary>
    public async Task<bool> DeleteMessage(long chatID, long[] messages)
    {
        TaskCompletionSource<bool> tcsOK = new TaskCompletionSource<bool>();

        client.Send(new DeleteMessages(chatID, messages, true), new DeleteMessagesHandler(tcsOK));
        
        await tcsOK.Task;

        return tcsOK.Task.Result;
    }
    /// <summary>
    /// Replaces the message text with plain text, without formatting entities. On Error the handler
    /// supplies null to IMessage.FromMessage.
    /// </summary>
    public async Task<IMessage> EditMessage(long chatID, string message, long messageID)
    {
        InputMessageContent content = new InputMessageText
        {
            Text = new FormattedText()
            {
                Text = message
            },
        };

        TaskCompletionSource<Message> tcsMessage = new TaskCompletionSource<Message>();
        client.Send(new EditMessageText() { ChatId = chatID, InputMessageContent = content, MessageId = messageID }, new GetMessageHandler(tcsMessage));
        await tcsMessage.Task;
        return IMessage.FromMessage(tcsMessage.Task.Result,false,0);
    }
    /// <summary>
    /// Fetches one message by chat and message ID. On Error the handler supplies null to
    /// IMessage.FromMessage.
    /// </summary>
    public async Task<IMessage> FindMessageByID(long chatID, long messageID)
    {
        TaskCompletionSource<Message> tcsMessage = new TaskCompletionSource<Message>();
        client.Send(new GetMessage(chatID, messageID), new GetMessageHandler(tcsMessage));
        return IMessage.FromMessage(await tcsMessage.Task,false, 0);
    }


    /// <summary>
    /// The request uses this object as handler. An Error answer completes tcsAuth through
    /// OnAuthorizationStateUpdated. An Ok answer matches no case there, so the task waits for the
    /// next authorization state update.
    /// </summary>
    public async Task<(AuthorizationStateBotty, string)> FirstStepPhoneNumber(string phoneNumber)
    {
        // The new completion source has to exist before Send, so the resulting state cannot
        // complete the previous step's source.
        tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();

        client.Send(new SetAuthenticationPhoneNumber()
        {
            PhoneNumber = phoneNumber
        }, this);

        return await tcsAuth.Task;

    }

    /// <summary>
    /// Returns the chat for chatId. An Error answer gives IChat.FromChat a null chat.
    /// </summary>
    public async Task<IChat> GetChatAsync(long chatId)
    {
        TaskCompletionSource<Chat> tcsChat = new TaskCompletionSource<Chat>();
        client.Send(new GetChat() { ChatId = chatId }, new GetChatHandler(tcsChat));
        return IChat.FromChat(await tcsChat.Task);

    }

    /// <summary>
    /// Requests up to limit messages, newest first. If the first message has a non-empty
    /// AuthorSignature and fewer than 20 came back, it waits 100 ms and asks again with increment +
    /// 1. Starting from 1, that is at most 9 retries; the tenth call returns whatever it got. The
    /// stop test is an equality, so increment must start at 10 or below.
    /// </summary>
    public async Task<List<IMessage>> GetChatHistory(long chatID, int limit = 100, int increment = 1)
    {
        TaskCompletionSource<Messages> tcsMessageSource = new TaskCompletionSource<Messages>();

        client.Send(new GetChatHistory()
        {
            ChatId = chatID,
            Limit = limit,
            OnlyLocal = false,
        }, new GetMessagesHandler(tcsMessageSource));

        var messages = await tcsMessageSource.Task;
        // A null result means GetMessagesHandler received an Error. Both that case and an empty
        // history give an empty list.
        if (messages == null || messages.TotalCount == 0)
        {
            return new List<IMessage>();
        }

        if (!string.IsNullOrEmpty(messages.MessagesValue.First()?.AuthorSignature) &&
            messages.MessagesValue.Length < 20 && increment != 10)
        {
            await Task.Delay(100);
            return await GetChatHistory(chatID, limit, increment + 1);
        }

        List<IMessage> listMessages = new List<IMessage>();
        foreach (var m in messages.MessagesValue)
        {
            listMessages.Add(IMessage.FromMessage(m, false, 0));

        }
        return listMessages;
    }
    /// <summary>
    /// Same request as GetChatHistory, but it retries whenever fewer than 10 messages come back,
    /// with a 50 ms wait. The retry calls GetChatHistory, so from the second request on, the
    /// AuthorSignature and 20-message rule decides. Example: 5 messages with increment 1 leads to a
    /// 50 ms wait, then GetChatHistory with increment 2.
    /// </summary>
    public async Task<List<IMessage>> GetChatHistoryForwarder(long chatID, int limit = 100, int increment = 1)
    {
        TaskCompletionSource<Messages> tcsMessageSource = new TaskCompletionSource<Messages>();

        client.Send(new GetChatHistory()
        {
            ChatId = chatID,
            Limit = limit,
            OnlyLocal = false,
        }, new GetMessagesHandler(tcsMessageSource));

        var messages = await tcsMessageSource.Task;
        if (messages == null || messages.TotalCount == 0)
        {
            return new List<IMessage>();
        }

        if (messages.MessagesValue.Length < 10 && increment != 10)
        {
            await Task.Delay(50);
            return await GetChatHistory(chatID, limit, increment + 1);
        }
        
        List<IMessage> listMessages = new List<IMessage>();
        foreach (var m in messages.MessagesValue)
        {
            listMessages.Add(IMessage.FromMessage(m, false, 0));

        }
        return listMessages;
    }
    /// <summary>
    /// Synchronous = true makes TDLib answer only after the download has finished. Priority 32 is
    /// the highest priority TDLib accepts. The result is the local path of the file, or null when
    /// the handler got an Error.
    /// </summary>
    public async Task<string> GetChatImagePath(int fileID)
    {
        TaskCompletionSource<File> tcsFile = new TaskCompletionSource<File>();
        client.Send(new DownloadFile()
        {
            FileId = fileID,
            Synchronous = true,
            Priority=32
        }, new GetFileHandler(tcsFile));

        await tcsFile.Task;
        return tcsFile.Task.Result?.Local?.Path;
    }

    /// <summary>
    /// Checks an invite link without joining the chat. The link text is passed on with the result,
    /// which is null after an Error.
    /// </summary>
    public async Task<IChatLink> GetChatLinkInfo(string invitationChat)
    {
        TaskCompletionSource<ChatInviteLinkInfo> tcsChatInviteLinkInfo = new TaskCompletionSource<ChatInviteLinkInfo>();
        client.Send(new CheckChatInviteLink()
        {
            InviteLink = invitationChat,

        }, new GetChatInviteLinkInfoHandler(tcsChatInviteLinkInfo));
        var linkInfo = await tcsChatInviteLinkInfo.Task;
        return IChatLink.FromChatInviteLink(linkInfo, invitationChat);

    }

    /// <summary>
    /// Looks a public chat up by its username. An Error answer gives IChat.FromChat a null chat.
    /// </summary>
    public async Task<IChat> GetPublicChatByName(string name)
    {
        TaskCompletionSource<Chat> tcsChat = new TaskCompletionSource<Chat>();

        client.Send(new SearchPublicChat()
        {
            Username = name
        }, new GetChatHandler(tcsChat));

        return IChat.FromChat(await tcsChat.Task);
    }

    /// <summary>
    /// True only for a basic group in which the current user is an administrator or a member, or is
    /// the creator or restricted while still a member. Supergroups, private chats, Error answers
    /// and exceptions all give false.
    /// </summary>
    public async Task<bool> GroupExist(long chatID)
    {
        try
        {
            TaskCompletionSource<Chat> tcsChat = new TaskCompletionSource<Chat>();
            client.Send(new GetChat() { ChatId = chatID }, new GetChatHandler(tcsChat));
            var chat = await tcsChat.Task;
            if (chat == null)
            {
                return false;
            }

            if (chat.Type is ChatTypeBasicGroup basic)
            {
                TaskCompletionSource<BasicGroup> tcsGetBasicGroup = new TaskCompletionSource<BasicGroup>();
                client.Send(new GetBasicGroup() { BasicGroupId = basic.BasicGroupId }, new GetBasicGroupHandler(tcsGetBasicGroup));
                var group = await tcsGetBasicGroup.Task;
                if (group == null)
                {
                    return false;
                }
                // BasicGroup.Status is the current user's status in that group.
                switch (group.Status)
                {
                    case ChatMemberStatusAdministrator administrator:
                        return true;
                    case ChatMemberStatusCreator creator:
                        return creator.IsMember;
                    case ChatMemberStatusMember member:
                        return true;
                    case ChatMemberStatusRestricted restricted:
                        return restricted.IsMember;
                    default:
                        return false;
                }
            }
            else
            {
                return false;
            }
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Admin check for basic groups and supergroups. Both count the Administrator and Creator
    /// statuses.
    /// </summary>
    public async Task<bool> IsGroupAdmin(long chatID)
    {
        try
        {
            TaskCompletionSource<Chat> tcsChat = new TaskCompletionSource<Chat>();
            client.Send(new GetChat() { ChatId = chatID }, new GetChatHandler(tcsChat));
            var chat = await tcsChat.Task;
            if (chat == null)
            {
                return false;
            }

            // Every path in this branch returns, so the supergroup test below runs only for chats
            // that are not basic groups.
            if (chat.Type is ChatTypeBasicGroup basic)
            {
                TaskCompletionSource<BasicGroup> tcsGetBasicGroup = new TaskCompletionSource<BasicGroup>();
                client.Send(new GetBasicGroup() { BasicGroupId = basic.BasicGroupId }, new GetBasicGroupHandler(tcsGetBasicGroup));
                var group = await tcsGetBasicGroup.Task;
                if (group == null)
                {
                    return false;
                }

                switch (group.Status)
                {
                    case ChatMemberStatusAdministrator administrator:
                        return true;
                    case ChatMemberStatusCreator creator:
                        return true;
                    default:
                        return false;
                }
            }
            if (chat.Type is ChatTypeSupergroup superGroup)
            {
                TaskCompletionSource<Supergroup> tcsGetBasicGroup = new TaskCompletionSource<Supergroup>();
                // GetSupergroup is used here instead of the full info, because it carries the
                // current user's Status.
                client.Send(new GetSupergroup() { SupergroupId = superGroup.SupergroupId }, new GetSuperGroupMemberHandler(tcsGetBasicGroup));
                var group = await tcsGetBasicGroup.Task;
                if (group == null)
                {
                    return false;
                }

                switch (group.Status)
                {
                    case ChatMemberStatusAdministrator administrator:
                        return true;
                    case ChatMemberStatusCreator creator:
                        return true;
                    default:
                        return false;
                }
            }
            else
            {
                return false;
            }
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// True only for a supergroup, including channels, whose full info reports more than 4000
    /// members. For example, 4000 gives false and 4001 gives true. Every other chat type, and an
    /// Error answer, gives false.
    /// </summary>
    public async Task<bool> IsLargeChannel(long chatID)
    {
        TaskCompletionSource<Chat> tcsChat = new TaskCompletionSource<Chat>();
        client.Send(new GetChat() { ChatId = chatID }, new GetChatHandler(tcsChat));
        var chat = await tcsChat.Task;
        if (chat == null)
        {
            return false;
        }

        if (chat.Type is ChatTypeSupergroup superGroup)
        {
            TaskCompletionSource<SupergroupFullInfo> tcsGetSuperGroup = new TaskCompletionSource<SupergroupFullInfo>();
            // The member count is part of SupergroupFullInfo, so this needs a second request after
            // GetChat.
            client.Send(new GetSupergroupFullInfo(superGroup.SupergroupId), new GetSuperGroupHandler(tcsGetSuperGroup));
            var group = await tcsGetSuperGroup.Task;
            if (group == null)
            {
                return false;
            }

            return group.MemberCount > 4000;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs synchronously despite returning a Task. It blocks on each page of 100 and calls itself
    /// again after every Ok. It stops on a 404, which marks the list complete, and on an Error,
    /// which is logged but sets no flag. It also stops once the list count reaches CHAT_LIMIT. The
    /// count grows only as the queued chat updates are handled.
    /// </summary>
    public Task LoadChats()
    {
        var countChats = 0;
        lock (chatListLock)
        {
            countChats = ChatListLoaded.Count;
        }

        // The count can include the same chat more than once, because UpdateNewChat adds
        // without removing. So the 500 cap can be reached with fewer distinct chats.
        if (!haveFullMainChatList && CHAT_LIMIT > countChats)
        {
            TaskCompletionSource<ChatsResultType> tcsChat = new TaskCompletionSource<ChatsResultType>();
            client.Send(new LoadChats(new ChatListMain(), 100), new GetChatsHandler(tcsChat));

            // Task.Result blocks this thread until GetChatsHandler completes the source. The
            // queued chat updates keep running meanwhile.
            switch (tcsChat.Task.Result.Result)
            {
                case ChatsResultType.ChatResult.IsError:
                    Logger?.Invoke(tcsChat.Task.Result.Error);
                    break;
                case ChatsResultType.ChatResult.Is404:
                    haveFullMainChatList = true;
                    break;
                case ChatsResultType.ChatResult.Ok:
                    return LoadChats();
            }
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The event is created before LogOut is sent. A Closed state that arrives early still leaves
    /// it set, because a ManualResetEvent stays signalled, so WaitOne then returns at once.
    /// </summary>
    public async Task LogoutAsync()
    {
        
        disconnectionDone = new ManualResetEvent(false);
        TaskCompletionSource<Ok> tcsOk = new TaskCompletionSource<Ok>();
        client.Send(new LogOut(), new GetOkHandler(tcsOk));
        await tcsOk.Task;
        IsConnected = false;
        disconnectionDone.WaitOne(5000);// wait up to 5 seconds for the client to close
    }

    /// <summary>
    /// Result of one LoadChats page. Ok means more may remain, Is404 means the main list is fully
    /// loaded, and IsError comes with the server's message.
    /// </summary>
    internal class ChatsResultType
    {
        internal enum ChatResult
        {
            IsError, Is404, Ok
        }

        public ChatsResultType()
        {

        }

        public string Error { get; set; }
        public ChatResult Result { get; set; }
    }
    /// <summary>
    /// The tail of the chain that runs updates one after another. Each OnResult call appends to it.
    /// </summary>
    private Task updateQueue = Task.CompletedTask;

    /// <summary>
    /// Every TDLib update, and every answer sent with this object as handler, moves to the thread
    /// pool. This keeps the receive loop free; handlers there call Task.Result. They are queued one
    /// after another, so updates are handled in the order they arrive.
    /// </summary>
    public void OnResult(BaseObject @object)
    {
        // ContinueWith runs after the previous step whether it succeeded or threw, so one failing
        // update does not stop the ones behind it.
        updateQueue = updateQueue.ContinueWith(_ => OnAuthorizationStateUpdated(@object), TaskScheduler.Default);
    }

    /// <summary>
    /// Same blocking pattern as CloseChat. Returns true for Ok and false when the answer was an
    /// Error.
    /// </summary>
    public bool OpenChat(long chatID)
    {
        TaskCompletionSource<Ok> tcsOk = new TaskCompletionSource<Ok>();
        try
        {
            client.Send(new OpenChat() { ChatId = chatID }, new GetOkHandler(tcsOk));
        }
        catch
        {
            //maybe its not open
        }
        return tcsOk.Task.Result != null;
    }

    /// <summary>
    /// Sends the login code with this as handler. The task completes with the next authorization
    /// state, such as Password or Connected, or with Error and its message.
    /// </summary>
    public async Task<(AuthorizationStateBotty, string)> SecondStepCode(string code)
    {
        tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();

        client.Send(new CheckAuthenticationCode()
        {
            Code = code
        }, this);
        
        return await tcsAuth.Task;
    }
    /// <summary>
    /// Sends a plain-text message and returns the Message that TDLib answers with. It is still in
    /// the pending state; its final form arrives later through UpdateMessageSendSucceeded. An Error
    /// answer passes null to IMessage.FromMessage.
    /// </summary>
    public async Task<IMessage> SendAndGetMessage(long chatID, string message, long replyToMessageId = 0)
    {
        InputMessageContent content = new InputMessageText
        {
            Text = new FormattedText()
            {
                Text = message
            },

        };
        TaskCompletionSource<Message> tcsMessage = new TaskCompletionSource<Message>();
        client.Send(new SendMessage
        {
            ChatId = chatID,
            InputMessageContent = content,
            ReplyTo = new MessageReplyToMessage(chatID,replyToMessageId),
        }, new GetMessageHandler(tcsMessage));

        await tcsMessage.Task;
        return IMessage.FromMessage(tcsMessage.Task.Result,false,0);
    }

    /// <summary>
    /// Sends plain text with web page previews enabled and the chat's draft cleared. Nothing is
    /// returned, and an Error reaches only Logger.
    /// </summary>
    public async Task SendBotFatherMessage(long chatID, string message)
    {
        InputMessageContent content = new InputMessageText
        {
            Text = new FormattedText()
            {
                Text = message
            },
            DisableWebPagePreview = false,
            ClearDraft = true,
        };

        TaskCompletionSource<Message> tcsMessage = new TaskCompletionSource<Message>();
        client.Send(new SendMessage() { ChatId = chatID, InputMessageContent = content, ReplyTo = new MessageReplyToMessage(chatID, 0) }, new GetMessageHandler(tcsMessage));
        await tcsMessage.Task;
    }

    /// <summary>
    /// Sends a plain-text message like SendAndGetMessage and returns the message TDLib answers
    /// with.
    /// </summary>
    public async Task<IMessage> SendMessage(long chatID, string message, long replyToMessageId = 0)
    {
        InputMessageContent content = new InputMessageText
        {
            Text = new FormattedText()
            {
                Text = message
            },
        };

        TaskCompletionSource<Message> tcsMessage = new TaskCompletionSource<Message>();
        client.Send(new SendMessage() { ChatId = chatID, InputMessageContent = content, ReplyTo = new MessageReplyToMessage(chatID, replyToMessageId) }, new GetMessageHandler(tcsMessage));
        return IMessage.FromMessage(await tcsMessage.Task,false,0);
    }

    /// <summary>
    /// Sends the account password with this as handler. The task completes with the next state,
    /// such as Connected, or with Error and its message.
    /// </summary>
    public async Task<(AuthorizationStateBotty, string)> SendTelegramPassword(string psw)
    {
        tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();

        client.Send(new CheckAuthenticationPassword()
        {
            Password = psw
        }, this);

        return await tcsAuth.Task;
    }

    /// <summary>
    /// Does nothing when chatID is 0 or iconPath is empty. Otherwise it uploads the file as a photo
    /// at priority 30, then sets the chat photo from the local path that TDLib reports for the
    /// uploaded file. It stops quietly if the upload answers with an Error.
    /// </summary>
    public async Task SetChatPhoto(long chatID, string iconPath)
    {
        if (chatID != 0 && !string.IsNullOrEmpty(iconPath))
        {

            TaskCompletionSource<File> tcsFile = new TaskCompletionSource<File>();
            client.Send(new PreliminaryUploadFile() { File = new InputFileLocal() { Path = iconPath }, FileType = new FileTypePhoto(), Priority = 30 }, new GetFileHandler(tcsFile));
            var res = await tcsFile.Task;
            if (res == null) return;

            TaskCompletionSource<Ok> tcsOk = new TaskCompletionSource<Ok>();
            client.Send(new SetChatPhoto() { ChatId = chatID, Photo = new InputChatPhotoStatic() { Photo = new InputFileLocal() { Path = res.Local.Path } } }, new GetOkHandler(tcsOk));
            await tcsOk.Task;
        }
    }

    /// <summary>
    /// Replaces tcsAuth without sending anything, so it completes with the next state or Error that
    /// reaches tcsAuth. Before the first call tcsAuth is null, so states that arrive before this
    /// call are dropped and it waits for a later one.
    /// </summary>
    public async Task WaitConnectionAsync()
    {
        tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();
        await tcsAuth.Task;
    }

    /// <summary>
    /// Like the other nested handlers, it completes its source with the expected object, or logs an
    /// Error and completes with null. TrySetResult ignores any second answer. An answer of another
    /// type leaves the task waiting.
    /// </summary>
    internal class CreateGroup : ClientResultHandler
    {
        private readonly TaskCompletionSource<Chat> tcsChat;

        public CreateGroup(TaskCompletionSource<Chat> tcsChat)
        {
            this.tcsChat = tcsChat;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Chat obj:
                    tcsChat.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsChat.TrySetResult(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps Ok to true and Error to false, logging the error message.
    /// </summary>
    internal class DeleteMessagesHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<bool> tcsOK;

        public DeleteMessagesHandler(TaskCompletionSource<bool> tcsOK)
        {
            this.tcsOK = tcsOK;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Ok _:
                    tcsOK.TrySetResult(true);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsOK?.TrySetResult(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Completes with the BasicGroup, or with null after logging an Error.
    /// </summary>
    internal class GetBasicGroupHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<BasicGroup> tcsBasicGroup;

        public GetBasicGroupHandler(TaskCompletionSource<BasicGroup> tcsBasicGroup)
        {
            this.tcsBasicGroup = tcsBasicGroup;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case BasicGroup obj:
                    tcsBasicGroup.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsBasicGroup.TrySetResult(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Used by GetChat and SearchPublicChat. It completes with the Chat, or with null after logging
    /// an Error.
    /// </summary>
    internal class GetChatHandler : ClientResultHandler
    {

        private readonly TaskCompletionSource<Chat> tcsChat;

        public GetChatHandler(TaskCompletionSource<Chat> tcsChat)
        {
            this.tcsChat = tcsChat;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Chat obj:
                    tcsChat.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsChat.TrySetResult(null);
                    break;
            }
        }
    }

    internal class GetChatInviteLinkInfoHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<ChatInviteLinkInfo> tcsChatInviteLinkInfo;

        public GetChatInviteLinkInfoHandler(TaskCompletionSource<ChatInviteLinkInfo> tcsChatInviteLinkInfo)
        {
            this.tcsChatInviteLinkInfo = tcsChatInviteLinkInfo;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case ChatInviteLinkInfo obj:
                    tcsChatInviteLinkInfo.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsChatInviteLinkInfo.TrySetResult(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Turns the LoadChats answer into a ChatsResultType instead of completing with null, so
    /// LoadChats can tell the end of the list from a failure.
    /// </summary>
    internal class GetChatsHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<ChatsResultType> tcsChat;

        public GetChatsHandler(TaskCompletionSource<ChatsResultType> tcsChat)
        {
            this.tcsChat = tcsChat;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Ok _:
                    tcsChat.TrySetResult(new ChatsResultType()
                    {
                        Result = ChatsResultType.ChatResult.Ok
                    });
                    break;
                // This case has to stay above the general Error case, or a 404 would be logged and
                // reported as IsError. A 404 is not passed to Logger.
                case Error error when error.Code == 404:
                    tcsChat.TrySetResult(new ChatsResultType()
                    {
                        Result = ChatsResultType.ChatResult.Is404
                    });
                    break;
                case Error err:
                    Logger?.Invoke(err.Message);
                    tcsChat.TrySetResult(new ChatsResultType()
                    {
                        Result = ChatsResultType.ChatResult.IsError,
                        Error = err.Message
                    });
                    break;

            }
        }
    }

    /// <summary>
    /// Used by DownloadFile and PreliminaryUploadFile. It completes with the File, or with null
    /// after logging an Error.
    /// </summary>
    internal class GetFileHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<File> tcsFile;

        public GetFileHandler(TaskCompletionSource<File> tcsFile)
        {
            this.tcsFile = tcsFile;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case File obj:
                    tcsFile.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsFile.TrySetResult(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Shared by every call that answers with a single Message: sends, edits and GetMessage.
    /// </summary>
    internal class GetMessageHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<Message> tcsMessage;

        public GetMessageHandler(TaskCompletionSource<Message> tcsMessage)
        {
            this.tcsMessage = tcsMessage;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Message obj:
                    tcsMessage.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsMessage.TrySetResult(null);
                    break;
            }
        }
    }

    internal class GetMessagesHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<Messages> tcsMessage;

        public GetMessagesHandler(TaskCompletionSource<Messages> tcsMessage)
        {
            this.tcsMessage = tcsMessage;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Messages obj:
                    tcsMessage.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsMessage.TrySetResult(null);
                    break;
            }
        }
    }

    internal class GetOkHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<Ok> tcsOk;

        public GetOkHandler(TaskCompletionSource<Ok> tcsOk)
        {
            this.tcsOk = tcsOk;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Ok obj:
                    tcsOk.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsOk.TrySetResult(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Completes with SupergroupFullInfo for IsLargeChannel. GetSuperGroupMemberHandler below
    /// completes with the plain Supergroup instead.
    /// </summary>
    internal class GetSuperGroupHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<SupergroupFullInfo> tcsSuperGroupFull;

        public GetSuperGroupHandler(TaskCompletionSource<SupergroupFullInfo> tcsSuperGroup)
        {
            tcsSuperGroupFull = tcsSuperGroup;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case SupergroupFullInfo obj:
                    tcsSuperGroupFull.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsSuperGroupFull?.TrySetResult(null);
                    break;
            }
        }
    }

    internal class GetSuperGroupMemberHandler : ClientResultHandler
    {
        private readonly TaskCompletionSource<Supergroup> tcsSuperGroup;

        public GetSuperGroupMemberHandler(TaskCompletionSource<Supergroup> tcsSuperGroup)
        {
            this.tcsSuperGroup = tcsSuperGroup;
        }

        public void OnResult(BaseObject @object)
        {
            switch (@object)
            {
                case Supergroup obj:
                    tcsSuperGroup.TrySetResult(obj);
                    break;
                case Error error:
                    Logger?.Invoke(error.Message);
                    tcsSuperGroup?.TrySetResult(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs on the thread pool, one object at a time, through updateQueue. It gets every update and
    /// every answer to a request sent with this as handler.
    /// </summary>
    private void OnAuthorizationStateUpdated(BaseObject update)
    {
        switch (update)
        {
            case UpdateAuthorizationState obj:
                switch (obj.AuthorizationState)
                {
                    case AuthorizationStateWaitTdlibParameters _:
                        // Stores TDLib's database in path, with the message database enabled. The
                        // application version is taken from the executing assembly. The null
                        // handler means this request's answer is never seen.
                        client.Send(new SetTdlibParameters()
                        {
                            DatabaseDirectory = path,
                            UseMessageDatabase = true,
                            UseSecretChats = false,
                            ApiId = apiId,
                            ApiHash = apiHash,
                            SystemLanguageCode = "en",
                            DeviceModel = "WellaVo",
                            SystemVersion = "Windows",
                            ApplicationVersion =  Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                            EnableStorageOptimizer = true,
                        }, null);
                        break;
                    // As for Ready below, IsConnected is set before the waiter is released.
                    case AuthorizationStateWaitPhoneNumber _:
                        IsConnected = false;
                        // No session is authorized, so the caller's current step completes with
                        // PhoneNumber.
                        tcsAuth?.TrySetResult((AuthorizationStateBotty.PhoneNumber, string.Empty));
                        break;
                    case AuthorizationStateWaitCode _:
                        tcsAuth?.TrySetResult((AuthorizationStateBotty.Code, string.Empty));
                        break;
                    case AuthorizationStateWaitRegistration _:
                        // A phone number without an account is registered with fixed first and
                        // last names. The answer comes back here, so an Error reaches tcsAuth.
                        client.Send(new RegisterUser()
                        {
                            LastName = "LastName",
                            FirstName = "FirstName"
                        }, this);
                        break;
                    case AuthorizationStateWaitPassword _:
                        tcsAuth?.TrySetResult((AuthorizationStateBotty.Password, string.Empty));
                        break;
                    case AuthorizationStateReady _:
                        IsConnected = true;
                        // The login waiter is released first, then the account is marked online,
                        // then chat loading starts.
                        tcsAuth?.TrySetResult((AuthorizationStateBotty.Connected, string.Empty));                      
                        client.Send(new SetOption()
                        {
                            Name = "online",
                            Value = new OptionValueBoolean(true)
                        }, null);
                        // Task.Run keeps LoadChats off this queue. Run inline, its blocking waits
                        // would hold back the UpdateNewChat and UpdateChatPosition updates that
                        // raise the count it checks.
                        _ = Task.Run(LoadChats);
                        break;
                    case AuthorizationStateLoggingOut _:
                        IsConnected = false;
                        break;
                    case AuthorizationStateClosing _:
                        IsConnected = false;
                        break;
                    case AuthorizationStateClosed _:
                        IsConnected = false;
                        tcsAuth?.TrySetResult((AuthorizationStateBotty.Closed, string.Empty));
                        // Releases the wait in LogoutAsync.
                        disconnectionDone?.Set();                      
                        break;
                }

                break;
            case UpdateHavePendingNotifications haveNoti:
                HavePendingNotifications = haveNoti.HaveUnreceivedNotifications;
                UpdateHavePendingNotifications?.Invoke(haveNoti.HaveUnreceivedNotifications);
                break;
            case UpdateNewMessage newMessageUpdate:
                // Messages still being sent are skipped here. They are reported later through
                // UpdateMessageSendSucceeded or UpdateMessageSendFailed.
                if(newMessageUpdate.Message.SendingState is MessageSendingStatePending)
                {
                    break;
                }
                OnNewMessageReceived?.Invoke(IMessage.FromMessage(newMessageUpdate.Message, false, 0));
                break;
            case UpdateMessageSendSucceeded succUpdate:
                OnNewMessageReceived?.Invoke(IMessage.FromMessage(succUpdate.Message, false, 0));
                // One success update raises both events. Only the forwarder event receives
                // OldMessageId, the temporary ID the message had while pending.
                OnForwarderNewMessageSent?.Invoke(IMessage.FromMessage(succUpdate.Message, false, succUpdate.OldMessageId));
                break;

            case UpdateMessageEdited newMessage:
                #region BotFather
                OnNewbotFatherMessageReceived?.Invoke(IMessage.FromUpdateMessage(newMessage));
                #endregion
                // The edit update has no message content, so the message is fetched again.
                // Task.Result blocks this queued step, and every update behind it, until that
                // answer arrives.
                TaskCompletionSource<Message> tcsMessage = new TaskCompletionSource<Message>();
                client.Send(new GetMessage(newMessage.ChatId, newMessage.MessageId), new GetMessageHandler(tcsMessage));
                OnNewMessageReceived?.Invoke(IMessage.FromMessage(tcsMessage.Task.Result, true, 0));
                break;
            case UpdateDeleteMessages deleteMessage:
                // Deletions that are not permanent are ignored. Each permanently deleted ID raises
                // its own event.
                if (!deleteMessage.IsPermanent)
                {
                    break;
                }
                foreach( var id in deleteMessage.MessageIds)
                {
                    OnForwarderMessageDeleted?.Invoke(IMessage.FromDeleteMessage(deleteMessage.ChatId, id));
                }
                break;
            case UpdateMessageSendFailed sendFailUpdate:
                if(sendFailUpdate.Message.Content is MessageText messageText)
                {
                    // For a text message, the event carries the send error message as its text.
                    // Other content types keep their content.
                    messageText.Text.Text = sendFailUpdate.Error?.Message;
                }
                OnNewMessageReceived?.Invoke(IMessage.FromMessage(sendFailUpdate.Message, false, 0));
                break;
            // Replaces the chat's entry, so a position change does not add the chat again to
            // ChatListLoaded.
            case UpdateChatPosition newPosUpdate:

                // Only positions in the main list are kept; positions in other chat lists are
                // ignored.
                if (newPosUpdate.Position.List is ChatListMain)
                {
                    lock (chatListLock)
                    {
                        ChatListLoaded.RemoveAll(x => x.ChatsID == newPosUpdate.ChatId);

                        ChatListLoaded.Add(
                            new IDialogs(
                                newPosUpdate.ChatId,
                                newPosUpdate.Position));
                    }
                }
                break;
            case UpdateNewChat newChat:

                // A new chat is added only if one of its positions is in the main list. Its first
                // such position is used.
                var pos = newChat.Chat.Positions.FirstOrDefault(x => x.List is ChatListMain);
                if (pos != null)
                {
                    lock (chatListLock)
                    {
                        ChatListLoaded.Add(
                            new IDialogs(
                                newChat.Chat.Id,
                                pos));

                    }
                }
                break;
            case UpdateChatLastMessage lastMessageUpdate:
                // Only a main-list position is used. The update removes one existing entry for the
                // chat and adds a new one with that position.
                var posChat = lastMessageUpdate.Positions.FirstOrDefault(x => x.List is ChatListMain);
                if (posChat != null)
                {
                    lock (chatListLock)
                    {
                        var temp = ChatListLoaded.FirstOrDefault(x => x.ChatsID == lastMessageUpdate.ChatId);
                        if (temp != null)
                        {
                            ChatListLoaded.Remove(temp);
                        }

                        ChatListLoaded.Add(
                            new IDialogs(
                                lastMessageUpdate.ChatId,
                                posChat));

                    }
                }
                break;
            // An Error here answers a request sent with this as handler, such as a login step or
            // RegisterUser. It completes the waiting step with Error and the message, and is also
            // logged.
            case Error error:
                tcsAuth?.TrySetResult((AuthorizationStateBotty.Error, error.Message));
                Logger?.Invoke(error.Message);
                break;
        }
    }
}
