/*
 * Wraps a TDLib client in request methods that return tasks, and in static events that report
 * updates. Each request creates a TaskCompletionSource and sends it to TDLib with a small nested
 * handler. The handler completes the source with the typed reply, or with null (false for
 * deletion) after logging an Error, and the caller awaits that task. Login requests instead pass
 * this class as their handler and share the static tcsAuth. Authorization-state updates or an
 * Error complete it, all routed through OnResult into one ordered queue. That same queue keeps
 * ChatListLoaded, the main chat list, current under chatListLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telegram.Td;
using Telegram.Td.Api;

using TelegramWrapper.Model;

namespace TelegramWrapper
{
    /// <summary>
    /// Passed to Client.Create as the handler for updates and for the login requests, so every
    /// object TDLib delivers without a dedicated handler ends up in OnResult.
    /// </summary>
    public class IClientApi : ClientResultHandler
    {
        /// <summary>
        /// Static, so every instance locks on the same object even though each instance has its own
        /// ChatListLoaded.
        /// </summary>
        private static readonly object chatListLock = new object();
        /// <summary>
        /// Static and replaced by each constructor call, so with several instances every method
        /// talks to the client created last.
        /// </summary>
        private static Client client;
        /// <summary>
        /// LoadChats stops asking for more pages once ChatListLoaded holds at least this many
        /// entries, even if TDLib has more chats.
        /// </summary>
        private const int CHAT_LIMIT = 200;
        /// <summary>
        /// Set inside the receive thread itself, so Client.Run is started by the first constructor
        /// and later constructors reuse that running loop.
        /// </summary>
        private static bool started;
        /// <summary>
        /// Receives the message text of every Error that a handler or the update queue sees, except
        /// the 404 that ends chat loading.
        /// </summary>
        public static event Action<string> Logger;
        /// <summary>
        /// Raised for every edited-message update, built from the update alone before the full
        /// message is fetched.
        /// </summary>
        public static event Action<IMessage> OnNewbotFatherMessageReceived;
        public static event Action<IMessage> OnNewMessageReceived;
        public static event Action<IMessage> OnForwarderNewMessageSent;
        public static event Action<IMessage> OnForwarderMessageDeleted;
        /// <summary>
        /// Raised with each UpdateHavePendingNotifications value, right after
        /// HavePendingNotifications is set to the same value.
        /// </summary>
        public static event Action<bool> UpdateHavePendingNotifications;

        /// <summary>
        /// Holds the flag from the most recent UpdateHavePendingNotifications.
        /// </summary>
        public static bool HavePendingNotifications { get; private set; }
        /// <summary>
        /// Entries are added and replaced by the update queue and counted by LoadChats; all of
        /// these accesses take chatListLock.
        /// </summary>
        public List<IDialogs> ChatListLoaded = new List<IDialogs>();
        /// <summary>
        /// Set when TDLib answers LoadChats with a 404, after which LoadChats sends no more
        /// requests.
        /// </summary>
        public bool haveFullMainChatList;
        /// <summary>
        /// Set true on AuthorizationStateReady and false on the waiting-for-phone, logging-out,
        /// closing and closed states and after LogoutAsync.
        /// </summary>
        public static bool IsConnected { get; private set; }

        /// <summary>
        /// Built by the constructor and sent only when TDLib reports
        /// AuthorizationStateWaitTdlibParameters.
        /// </summary>
        private static TdlibParameters parameters;

        /// <summary>
        /// Each login method replaces this source before sending, and the next authorization state
        /// or Error completes it. Only the most recent caller gets that answer, and a caller whose
        /// source was replaced keeps waiting.
        /// </summary>
        private static TaskCompletionSource<(AuthorizationStateBotty,string)> tcsAuth;

        /// <summary>
        /// Nothing is sent to TDLib here beyond the log level. Login starts when TDLib, after
        /// Client.Run has begun, reports that it wants parameters.
        /// </summary>
        public IClientApi(int apiId, string apiHash, string path, string logPath = "")
        {
            parameters = new TdlibParameters
            {
                DatabaseDirectory = path,
                UseMessageDatabase = true,
                UseSecretChats = false,
                
                ApiId = apiId,
                ApiHash = apiHash,
                SystemLanguageCode = "en",
                DeviceModel = "Desktop",
                SystemVersion = "Unknown",
                ApplicationVersion = "4.0.0",
                EnableStorageOptimizer = true
            };

            // Passing this makes OnResult the update handler, which is what drives the login state
            // machine below.
            client = Client.Create(this);
            // Level 0 keeps TDLib's own log silent; errors still reach Logger through the
            // handlers.
            client.Send(new SetLogVerbosityLevel(0), null);

            // Client.Run is a single receive loop for all clients, so it is started only once.
            if (!started)
            {
                new Thread(() =>
                {
                    // A background thread does not keep the process alive when the application
                    // exits.
                    Thread.CurrentThread.IsBackground = true;
                    started = true;
                    Client.Run();
                }).Start();
            }
        }
        #region NEW API

        #region API CALL

        /// <summary>
        /// Creates a basic group whose only invited user is botID. An Error gives a null Chat,
        /// which is passed on to IChat.FromChat.
        /// </summary>
        public async Task<IChat> CreateBotGroup(long botID, string title)
        {
            var tcsChat = new TaskCompletionSource<Chat>();
            // CreateGroup completes the source with the new Chat, or with null after logging an
            // Error.
            client.Send(new CreateNewBasicGroupChat { Title = title, UserIds = new long[] { botID } }, new CreateGroup(tcsChat));
            return IChat.FromChat(await tcsChat.Task);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Completes when TDLib reports the next authorization state, normally WaitCode, or with
        /// AuthorizationStateBotty.Error and its message when TDLib rejects the number.
        /// </summary>
        public async Task<(AuthorizationStateBotty auth, string error)> FirstStepPhoneNumber(string phoneNumber)
        {
            tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();
            // The Ok reply to this request is ignored by OnAuthorizationStateUpdated, so the task
            // waits for the state update that follows.
            client.Send(new SetAuthenticationPhoneNumber { PhoneNumber = phoneNumber }, this);
            return await tcsAuth.Task;
        }

        /// <summary>
        /// A failed lookup completes with null, which is handed on to IChat.FromChat.
        /// </summary>
        public async Task<IChat> GetChatAsync(long chatId)
        {
            var tcsChat = new TaskCompletionSource<Chat>();
            client.Send(new GetChat { ChatId = chatId }, new GetChatHandler(tcsChat));
            return IChat.FromChat(await tcsChat.Task);
        }

        /// <summary>
        /// The false flag is the same one used for every message that is not reported as edited.
        /// </summary>
        public async Task<IMessage> FindMessageByID(long chatID, long messageID)
        {
            var tcsMessage = new TaskCompletionSource<Message>();
            client.Send(new GetMessage(chatID, messageID), new GetMessageHandler(tcsMessage));
            return IMessage.FromMessage(await tcsMessage.Task,false);
        }

        /// <summary>
        /// Fetches up to limit messages. If the newest has an author signature and fewer than 20
        /// came back, it waits 100 ms and asks again, up to 10 requests in all.
        /// </summary>
        public async Task<List<IMessage>> GetChatHistory(long chatID, int limit = 100, int increment = 1)
        {
            var tcsMess = new TaskCompletionSource<Messages>();
            client.Send(new GetChatHistory { ChatId = chatID, Limit = limit, OnlyLocal = false }, new GetMessagesHandler(tcsMess));
            var history = await tcsMess.Task;
            // A null reply means TDLib answered with an Error.
            if (history == null || history.TotalCount == 0)
                return new List<IMessage>();

            // Example: a first reply holding 5 signed messages at increment 1 triggers a retry at
            // increment 2, and so on. The call at increment 10 returns whatever arrived, so the
            // method makes at most 10 requests.
            if (!string.IsNullOrEmpty(history.MessagesValue.First()?.AuthorSignature)
                && history.MessagesValue.Length < 20 && increment != 10)
            {         
                // Gives TDLib time to fetch more messages from the server before the same request
                // is repeated.
                await Task.Delay(100);
                return await GetChatHistory(chatID, limit, increment + 1);
            }

            var messages = new List<IMessage>();
            foreach (var chatHist in history.MessagesValue)
            {
                messages.Add( IMessage.FromMessage(chatHist,false));
            }

            return messages;
        }
        /// <summary>
        /// Same as GetChatHistory, but any reply with fewer than 10 messages is retried, after 50
        /// ms, up to 10 requests. Author signatures are not checked.
        /// </summary>
        public async Task<List<IMessage>> GetChatHistoryForwarder(long chatID, int limit = 100, int increment = 1)
        {
            var tcsMess = new TaskCompletionSource<Messages>();
            client.Send(new GetChatHistory { ChatId = chatID, Limit = limit, OnlyLocal = false }, new GetMessagesHandler(tcsMess));
            var history = await tcsMess.Task;
            if (history == null || history.TotalCount == 0)
                return new List<IMessage>();

            // Example: replies of 3, 3 and 12 messages end on the third call. Ten short replies in
            // a row end at increment 10 with the last reply's messages.
            if (history.MessagesValue.Length < 10
                && increment != 10)
            {         
                await Task.Delay(50);
                return await GetChatHistoryForwarder(chatID, limit, increment + 1);
            }

            var messages = new List<IMessage>();
            foreach (var chatHist in history.MessagesValue)
            {
                messages.Add( IMessage.FromMessage(chatHist,false));
            }

            return messages;
        }

        /// <summary>
        /// Returns the local path of the downloaded file, or null if TDLib answered with an Error.
        /// </summary>
        public async Task<string> GetChatImagePath(int fileID)
        {
            var tcsFile = new TaskCompletionSource<File>();
            // Synchronous makes TDLib reply only once the download has finished, so the path read
            // below already points at the complete file; 32 is the top of TDLib's priority range.
            client.Send(new DownloadFile { FileId = fileID, Synchronous = true, Priority = 32 }, new GetFileHandler(tcsFile));
            await tcsFile.Task;

            // The task has completed by now, so Result does not block. The null checks return null
            // for a failed download.
            return tcsFile.Task.Result?.Local?.Path;
        }

        /// <summary>
        /// The invite link text is passed to IChatLink.FromChatInviteLink along with TDLib's
        /// answer, which is null if the link was rejected.
        /// </summary>
        public async Task<IChatLink> GetChatLinkInfo(string invitationChat)
        {
            var tcsChatInvite = new TaskCompletionSource<ChatInviteLinkInfo>();
            client.Send(new CheckChatInviteLink { InviteLink = invitationChat }, new GetChatInviteLinkInfoHandler(tcsChatInvite));
            return IChatLink.FromChatInviteLink(await tcsChatInvite.Task, invitationChat);
        }
        /// <summary>
        /// Looks the chat up by its public username. An unknown name gives an Error and thus a null
        /// Chat.
        /// </summary>
        public async Task<IChat> GetPublicChatByName(string name)
        {
            var tcsChat = new TaskCompletionSource<Chat>();
            client.Send(new SearchPublicChat { Username = name }, new GetChatHandler(tcsChat));
            return IChat.FromChat(await tcsChat.Task);
        }

        /// <summary>
        /// Asks TDLib for pages of 100 main-list chats until TDLib answers 404, an error occurs, or
        /// 200 entries are held. The chats themselves arrive as UpdateNewChat and position updates
        /// through OnResult, not in the reply.
        /// </summary>
        public Task LoadChats()
        {
            bool loadMore;
            lock (chatListLock)
            {
                // Example: with 150 entries and no 404 yet, another page is requested. At 200 or
                // more, or after a 404, the method returns at once.
                loadMore = !haveFullMainChatList && CHAT_LIMIT > ChatListLoaded.Count;
            }
            if (loadMore)
            {
                var tcsOk = new TaskCompletionSource<ChatsResultType>();
                client.Send(new LoadChats(new ChatListMain(), 100), new GetChatsHandler(tcsOk));
                // This blocks until the reply arrives. The lock is not held, so updates that add
                // entries can run on other threads meanwhile.
                var result = tcsOk.Task.Result;
                // IsError logs and stops without setting haveFullMainChatList, so a later call
                // tries again.
                switch (result.Result)
                {
                    case ChatsResultType.ChatResult.IsError:
                        Logger?.Invoke(result.Error);
                        break;
                    // TDLib answers LoadChats with 404 when every chat of the list has been
                    // loaded.
                    case ChatsResultType.ChatResult.Is404:
                        haveFullMainChatList = true;
                        break;
                    case ChatsResultType.ChatResult.Ok:
                        // This recurses for the next page. Each Ok adds one level, and with a cap
                        // of 200 and pages of 100 the depth stays small unless the list stops
                        // growing.
                        return LoadChats();
                }
            }
            return Task.CompletedTask;
        }


        /// <summary>
        /// True only for a supergroup (which includes channels) with more than 4000 members.
        /// Example: 4000 gives false, 4001 gives true. Other chat types and any failed lookup give
        /// false.
        /// </summary>
        public async Task<bool> IsLargeChannel(long chatID)
        {
            var tcsMessage = new TaskCompletionSource<Chat>();
            client.Send(new GetChat { ChatId = chatID }, new GetChatHandler(tcsMessage));
            var chat = await tcsMessage.Task;
            if (chat == null)
                return false;

            // MemberCount is only in the full info, so a second request for SupergroupFullInfo
            // follows.
            if (chat.Type is ChatTypeSupergroup s)
            {
                var tcsSuperGroup = new TaskCompletionSource<SupergroupFullInfo>();
                client.Send(new GetSupergroupFullInfo(s.SupergroupId), new GetSuperGroupHandler(tcsSuperGroup));
                var supergroup = await tcsSuperGroup.Task;
                if (supergroup == null)
                    return false;
                return supergroup.MemberCount > 4000;
            }

            return false;
        }

        /// <summary>
        /// Reports whether the account still belongs to a basic group, based on its own status
        /// there. Supergroups, other chat types, failed lookups and exceptions give false.
        /// </summary>
        public async Task<bool> GroupExist(long chatID)
        {
            try
            {
                var tcsMessage = new TaskCompletionSource<Chat>();
                client.Send(new GetChat { ChatId = chatID }, new GetChatHandler(tcsMessage));
                var chat = await tcsMessage.Task;
                if (chat == null)
                    return false;

                // The basic group object carries the account's own membership status, which
                // decides the answer.
                if (chat.Type is ChatTypeBasicGroup s)
                {
                    var tcsBasicGroup = new TaskCompletionSource<BasicGroup>();
                    client.Send(new GetBasicGroup { BasicGroupId = s.BasicGroupId }, new GetBasicGroupHandler(tcsBasicGroup));
                    var basicGroup = await tcsBasicGroup.Task;
                    if (basicGroup == null)
                        return false;
                    // Creator and Restricted carry an IsMember flag, so they count only while it
                    // is set; Left, Banned and any other status fall through to false.
                    switch (basicGroup.Status)
                    {
                        case ChatMemberStatusAdministrator _:
                            return true;
                        case ChatMemberStatusCreator c:
                            return c.IsMember;
                        case ChatMemberStatusMember _:
                            return true;
                        case ChatMemberStatusRestricted r:
                            return r.IsMember;
                    }
                    return false;
                }

                return false;
            }
            catch
            {
                // Any exception thrown while sending or awaiting is reported as "not a member"
                // instead of being raised.
                return false;
            }
        }

        /// <summary>
        /// For a basic group or a supergroup, the Administrator and Creator statuses count, and
        /// every other chat type gives false.
        /// </summary>
        public async Task<bool> IsGroupAdmin(long chatID)
        {
            try
            {
                var tcsMessage = new TaskCompletionSource<Chat>();
                client.Send(new GetChat { ChatId = chatID }, new GetChatHandler(tcsMessage));
                var chat = await tcsMessage.Task;
                if (chat == null)
                    return false;

                if (chat.Type is ChatTypeBasicGroup s)
                {
                    var tcsBasicGroup = new TaskCompletionSource<BasicGroup>();
                    client.Send(new GetBasicGroup { BasicGroupId = s.BasicGroupId }, new GetBasicGroupHandler(tcsBasicGroup));
                    var basicGroup = await tcsBasicGroup.Task;
                    if (basicGroup == null)
                        return false;

                    if (basicGroup.Status is ChatMemberStatusAdministrator || basicGroup.Status is ChatMemberStatusCreator)
                        return true;

                    return false;
                }

                // For supergroups the Supergroup object, not the full info, carries the account's
                // own status, hence GetSupergroup with its own handler.
                if (chat.Type is ChatTypeSupergroup s1)
                {
                    var tcsSuperGroup = new TaskCompletionSource<Supergroup>();
                    client.Send(new GetSupergroup { SupergroupId = s1.SupergroupId }, new GetSuperGroupMemberHandler(tcsSuperGroup));
                    var supergroup = await tcsSuperGroup.Task;
                    if (supergroup == null)
                        return false;

                    switch (supergroup.Status)
                    {
                        case ChatMemberStatusAdministrator _:
                        case ChatMemberStatusCreator _:
                            return true;
                    }
                    return false;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The flag is cleared once TDLib replies, whether with Ok or with an Error.
        /// </summary>
        public async Task LogoutAsync()
        {
            var tcsOk = new TaskCompletionSource<Ok>();
            client.Send(new LogOut(), new GetOkHandler(tcsOk));
            await tcsOk.Task;
            // The authorization updates that follow a logout also clear this flag in
            // OnAuthorizationStateUpdated.
            IsConnected = false;
        }

        /// <summary>
        /// Tail of the chain of queued update handlers; OnResult appends to it.
        /// </summary>
        private Task updateQueue = Task.CompletedTask;

        public void OnResult(BaseObject @object)
        {
            // Results are queued to the thread pool one after another, so handlers may block on
            // Task.Result, as the edited-message branch does, without stalling the receive loop,
            // and updates are processed in the order they arrive.
            updateQueue = updateQueue.ContinueWith(_ => OnAuthorizationStateUpdated(@object), TaskScheduler.Default);
        }
        /// <summary>
        /// Completes on the next authorization state, Ready or WaitPassword when the code is
        /// accepted, or with Error and its message when it is not.
        /// </summary>
        public async Task<(AuthorizationStateBotty auth,string error)> SecondStepCode(string code)
        {
            tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();
            // As with the phone number, the Ok reply is ignored and the state update completes the
            // task.
            client.Send(new CheckAuthenticationCode { Code = code}, this);
            return await tcsAuth.Task;
        }

        /// <summary>
        /// Sends plain text with web previews on and the draft cleared. The task ends when TDLib
        /// answers and the reply is discarded.
        /// </summary>
        public async Task SendBotFatherMessage(long chatID, string message)
        {
            // ClearDraft removes any draft the chat holds once the message is sent.
            var sndMessages = new InputMessageText { Text = new FormattedText { Text = message }, DisableWebPagePreview = false, ClearDraft = true };
            var tcsMessage = new TaskCompletionSource<Message>();
            client.Send(new SendMessage { ChatId = chatID, InputMessageContent = sndMessages, ReplyToMessageId = 0 }, new GetMessageHandler(tcsMessage));
            await tcsMessage.Task;
        }
        /// <summary>
        /// The returned message is the one TDLib reports right after accepting the send. Its final
        /// form arrives later as UpdateMessageSendSucceeded or UpdateMessageSendFailed.
        /// </summary>
        public async Task<IMessage> SendMessage(long chatID, string message, long replyToMessageId = 0)
        {
            var sndMessages = new InputMessageText { Text = new FormattedText { Text = message } };
            var tcsMessage = new TaskCompletionSource<Message>();
            // A replyToMessageId of 0 sends the message without a reply.
            client.Send(new SendMessage { ChatId = chatID, InputMessageContent = sndMessages, ReplyToMessageId = replyToMessageId }, new GetMessageHandler(tcsMessage));
            return IMessage.FromMessage(await tcsMessage.Task,false);
        }
        /// <summary>
        /// Same request and result as SendMessage; the message is read from Result after the await,
        /// which has already completed.
        /// </summary>
        public async Task<IMessage> SendAndGetMessage(long chatID, string message, long replyToMessageId = 0)
        {
            var sndMessages = new InputMessageText { Text = new FormattedText { Text = message } };
            var tcsMessage = new TaskCompletionSource<Message>();
            client.Send(new SendMessage { ChatId = chatID, InputMessageContent = sndMessages, ReplyToMessageId = replyToMessageId }, new GetMessageHandler(tcsMessage));
            await tcsMessage.Task;
            return IMessage.FromMessage(tcsMessage.Task.Result,false);
        }
        /// <summary>
        /// Replaces the text of an existing message. An Error gives a null Message, which is passed
        /// on to IMessage.FromMessage.
        /// </summary>
        public async Task<IMessage> EditMessage(long chatID, string message, long messageID)
        {
            var sndMessages = new InputMessageText { Text = new FormattedText { Text = message } };
            var tcsMessage = new TaskCompletionSource<Message>();
            client.Send(new EditMessageText { ChatId = chatID, InputMessageContent = sndMessages, MessageId = messageID }, new GetMessageHandler(tcsMessage));
            await tcsMessage.Task;
            return IMessage.FromMessage(tcsMessage.Task.Result,false);
        }

        /// <summary>
        /// Returns true when TDLib answers Ok and false when it answers with an Error.
        /// </summary>
        public async Task<bool> DeleteMessage(long chatID, long[] messages)
        {
            var tcsOK = new TaskCompletionSource<bool>();
            // The third argument is TDLib's revoke flag, set so the messages are deleted for every
            // member, not only for this account.
            client.Send(new DeleteMessages(chatID, messages, true), new DeleteMessagesHandler(tcsOK));
            await tcsOK.Task;
            return tcsOK.Task.Result;
        }

        #endregion

        #region AUTHENTIFICATION

        /// <summary>
        /// Completes on the next authorization state, normally Ready, or with Error and its message
        /// when the password is wrong.
        /// </summary>
        public async Task<(AuthorizationStateBotty auth, string error)> SendTelegramPassword(string psw)
        {
            tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();
            client.Send(new CheckAuthenticationPassword { Password = psw }, this);
            return await tcsAuth.Task;
        }

        #endregion

        #region READ CHECK

        /// <summary>
        /// Blocks the calling thread until TDLib replies. Returns true on Ok and false when the
        /// handler set null after an Error.
        /// </summary>
        public bool OpenChat(long chatID)
        {
            var tcOk = new TaskCompletionSource<Ok>();
            try
            {
                client.Send(new OpenChat { ChatId = chatID }, new GetOkHandler(tcOk));
            }
            catch
            {
                // ignored
            }
            // Result waits for the handler, which runs on the receive thread, so this must not be
            // called from that thread.
            return tcOk.Task.Result != null;
        }

        /// <summary>
        /// The counterpart of OpenChat, with the same blocking wait and the same true or false
        /// result.
        /// </summary>
        public bool CloseChat(long chatID)
        {
            var tcOk = new TaskCompletionSource<Ok>();
            try
            {
                client.Send(new CloseChat { ChatId = chatID }, new GetOkHandler(tcOk));

            }
            catch
            {
                // ignored
            }
            return tcOk.Task.Result != null;
        }
        #endregion

        #region SetChatPhoto

        /// <summary>
        /// Uploads the image first, then sets the uploaded file as the chat photo. A zero chat, an
        /// empty path or a failed upload ends quietly without changing the photo.
        /// </summary>
        public async Task SetChatPhoto(long chatID, string iconPath)
        {
            if (chatID == 0 || string.IsNullOrEmpty(iconPath))
                return;

            var tcs = new TaskCompletionSource<File>();
            // Priority 30 sits near the top of TDLib's 1 to 32 range. The reply is the File entry,
            // which gives the local path used in the second request.
            client.Send(new UploadFile
            {
                File = new InputFileLocal
                {
                    Path = iconPath
                },
                FileType = new FileTypePhoto(),
                Priority = 30
            }, new GetFileHandler(tcs));

            var file = await tcs.Task;
            if (file == null)
                return;

            var tcSet = new TaskCompletionSource<Ok>();
            // The task completes with Ok, or with null after an Error is logged; either way
            // nothing is returned to the caller.
            client.Send(new SetChatPhoto
            {
                ChatId = chatID,
                Photo = new InputChatPhotoStatic { Photo = new InputFileLocal { Path = file.Local.Path } }
            }, new GetOkHandler(tcSet));

            await tcSet.Task;
        }

        #endregion

        #region WAIT CONNECTION

        /// <summary>
        /// Sends nothing. It only installs a new tcsAuth and waits for the next authorization state
        /// or Error, such as Ready once the stored session is accepted at start-up.
        /// </summary>
        public async Task WaitConnectionAsync()
        {
            tcsAuth = new TaskCompletionSource<(AuthorizationStateBotty, string)>();
            await tcsAuth.Task;
        }

        #endregion

        #endregion


        #region AUTH

        /// <summary>
        /// Runs on the thread pool through the update queue, one object at a time. It answers
        /// TDLib's authorization requests, completes tcsAuth for states that need the caller, and
        /// turns message and chat-list updates into events and ChatListLoaded changes.
        /// </summary>
        private void OnAuthorizationStateUpdated(BaseObject update)
        {
            switch (update)
            {
                case UpdateAuthorizationState updateAuthorizationState:
                    switch (updateAuthorizationState.AuthorizationState)
                    {
                        // Sent with a null handler, since the next state update shows whether the
                        // parameters were accepted.
                        case AuthorizationStateWaitTdlibParameters _:
                            client.Send(new SetTdlibParameters { Parameters = parameters }, null);
                            break;
                        // This handler's reply is an Ok or Error; only an Error has an effect
                        // here, completing tcsAuth.
                        case AuthorizationStateWaitEncryptionKey _:
                            client.Send(new CheckDatabaseEncryptionKey(), this);
                            break;
                        case AuthorizationStateWaitPhoneNumber _:
                            tcsAuth?.TrySetResult((AuthorizationStateBotty.PhoneNumber, string.Empty));
                            IsConnected = false;
                            break;
                        case AuthorizationStateWaitCode _:
                            tcsAuth?.TrySetResult((AuthorizationStateBotty.Code, string.Empty));
                            break;
                        // A new account is registered with fixed first and last names, and no
                        // caller is involved.
                        case AuthorizationStateWaitRegistration _:
                            client.Send(new RegisterUser { FirstName = "FirstName", LastName = "LastName" }, this);
                            break;
                        case AuthorizationStateWaitPassword _:
                            tcsAuth?.TrySetResult((AuthorizationStateBotty.Password, string.Empty));
                            break;
                        // The completion source is set after IsConnected, so a caller resumed by
                        // it already sees the flag as true.
                        case AuthorizationStateReady _:
                            IsConnected = true;
                            tcsAuth?.TrySetResult((AuthorizationStateBotty.Connected, string.Empty));
                            client.Send(
                                new SetOption
                                {
                                    Name = "online",
                                    Value = new OptionValueBoolean(true)
                                }, null);
                            // Started on the thread pool because LoadChats blocks on each reply,
                            // and blocking here would stall the update queue that fills
                            // ChatListLoaded.
                            Task.Run(LoadChats);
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
                            break;
                    }
                    break;
                // Stores the value first, so a subscriber reading HavePendingNotifications in the
                // event sees the new value.
                case UpdateHavePendingNotifications updateHaveUnread:
                    HavePendingNotifications = updateHaveUnread.HaveUnreceivedNotifications;
                    UpdateHavePendingNotifications?.Invoke(updateHaveUnread.HaveUnreceivedNotifications);
                    break;
                case UpdateNewMessage updateMessage:
                    // A message still being sent is skipped here; it is reported once
                    // UpdateMessageSendSucceeded or UpdateMessageSendFailed arrives.
                    if (updateMessage.Message.SendingState is MessageSendingStatePending)
                        break;
                    OnNewMessageReceived?.Invoke(IMessage.FromMessage(updateMessage.Message,false));
                    break;
                // The same sent message is raised twice. OnNewMessageReceived gets it like any
                // incoming message, and OnForwarderNewMessageSent also gets the temporary id it
                // had while pending.
                case UpdateMessageSendSucceeded updateMessageSendSucceeded:
                    OnNewMessageReceived?.Invoke(IMessage.FromMessage(updateMessageSendSucceeded.Message,false));
                    OnForwarderNewMessageSent?.Invoke(IMessage.FromMessage(updateMessageSendSucceeded.Message, false,updateMessageSendSucceeded.OldMessageId));
                    break;
                case UpdateMessageEdited updateMessageEdited:
                {
                    // Raised from the update alone, before the full message is fetched.
                    OnNewbotFatherMessageReceived?.Invoke(IMessage.FromUpdateMessage(updateMessageEdited));
                    var tcsMessage = new TaskCompletionSource<Message>();
                    client.Send(new GetMessage(updateMessageEdited.ChatId, updateMessageEdited.MessageId), new GetMessageHandler(tcsMessage));
                    // Blocks this queued task until GetMessage answers. The receive thread keeps
                    // running, so the answer can arrive, and the true flag marks the message as
                    // edited.
                    OnNewMessageReceived?.Invoke(IMessage.FromMessage(tcsMessage.Task.Result, true));
                }
                    break;
                case UpdateDeleteMessages updateDeleteMessages:
                    // Non-permanent deletions only drop messages from TDLib's cache, so only
                    // permanent ones reach subscribers.
                    if (!updateDeleteMessages.IsPermanent)
                        break;
                    foreach (var mess in updateDeleteMessages.MessageIds)
                    {
                        OnForwarderMessageDeleted?.Invoke(IMessage.FromDeleteMessage(updateDeleteMessages.ChatId, mess));
                    }

                    break;

                case UpdateMessageSendFailed updateMessageSendFailed:
                    // Text messages carry the error message in place of their own text, so
                    // subscribers of OnNewMessageReceived see why the send failed. Other content
                    // types pass through unchanged.
                    if (updateMessageSendFailed.Message.Content is MessageText t)
                    {
                        t.Text.Text = updateMessageSendFailed.ErrorMessage;
                    }
                    OnNewMessageReceived?.Invoke(IMessage.FromMessage(updateMessageSendFailed.Message,false));
                    break;
                case UpdateChatPosition updateChatPosition:
                    // Only positions in the main chat list are tracked, matching what LoadChats
                    // requests.
                    if (!(updateChatPosition.Position.List is ChatListMain))
                        break;

                    lock (chatListLock)
                    {
                        // The chat's old entry is replaced, so a chat whose position changes keeps
                        // a single entry from this path.
                        var find = ChatListLoaded.FirstOrDefault(x => x.ChatsID == updateChatPosition.ChatId);
                        if (find != null)
                            ChatListLoaded.Remove(find);

                        ChatListLoaded.Add(new IDialogs(updateChatPosition.ChatId,updateChatPosition.Position));
                    }
                    break;
                case UpdateNewChat updateNewChat:
                    {
                        // A new chat that is not in the main list is not added.
                        var cp = updateNewChat.Chat.Positions.FirstOrDefault(x => x.List is ChatListMain);
                        if (cp == null)
                            break;
                        lock (chatListLock)
                        {
                            // Added without a lookup. A later position or last-message update for
                            // this chat removes the first entry with its id before adding a fresh
                            // one.
                            ChatListLoaded.Add(new IDialogs(updateNewChat.Chat.Id,cp));
                        }
                    }
                    break;
                case UpdateChatLastMessage updateChatLastMessage:
                {
                    // Takes the chat's main-list position from the update; when there is none, the
                    // list is left unchanged.
                    if (!(updateChatLastMessage.Positions.FirstOrDefault(x => x.List is ChatListMain) is {  } cp))
                        break;
                    
                    lock (chatListLock)
                    {
                        var find = ChatListLoaded.FirstOrDefault(x => x.ChatsID == updateChatLastMessage.ChatId);
                        if (find != null)
                            ChatListLoaded.Remove(find);

                        ChatListLoaded.Add(new IDialogs(updateChatLastMessage.ChatId,cp));  
                    }
                }
                    break;
                // Completes a pending login step with the error text, and logs every Error that
                // arrives here.
                case Error error:
                    tcsAuth?.TrySetResult((AuthorizationStateBotty.Error, error.Message));
                    Logger?.Invoke(error.Message);
                    break;
            }
        }

        #endregion
        /// <summary>
        /// Completes the source with the BasicGroup, or with null after logging an Error. Any other
        /// object leaves it pending, and TrySetResult ignores a second answer.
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
                    case BasicGroup g:
                        tcsBasicGroup.TrySetResult(g);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsBasicGroup.TrySetResult(null);
                        break;
                }
            }
        }
        /// <summary>
        /// Resolves the full info that carries MemberCount, or null after logging an Error.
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
                    case SupergroupFullInfo g:
                        tcsSuperGroupFull.TrySetResult(g);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsSuperGroupFull?.TrySetResult(null);
                        break;
                }
            }
        }
        /// <summary>
        /// Resolves the Supergroup object that carries the account's own status, or null after
        /// logging an Error.
        /// </summary>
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
                    case Supergroup g:
                        tcsSuperGroup.TrySetResult(g);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsSuperGroup?.TrySetResult(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps TDLib's Ok to true and an Error to false, so the awaiting caller always gets a
        /// bool.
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
        /// Shared by every chat lookup, whether by id or by public name; null stands for an Error.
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
                    case Chat c:
                        tcsChat.TrySetResult(c);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsChat.TrySetResult(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves the Chat created by CreateNewBasicGroupChat, or null after logging an Error.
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
                    case Chat c:
                        tcsChat.TrySetResult(c);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsChat.TrySetResult(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves what TDLib knows about an invite link, or null after logging an Error.
        /// </summary>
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
                    case ChatInviteLinkInfo c:
                        tcsChatInviteLinkInfo.TrySetResult(c);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsChatInviteLinkInfo.TrySetResult(null);
                        break;
                }
            }
        }
        /// <summary>
        /// Reply type of GetChatsHandler; Error is set only when Result is IsError.
        /// </summary>
        internal class ChatsResultType
        {
            public ChatResult Result { get; set; }
            public string Error { get; set; }

            internal enum ChatResult
            {
                IsError,
                Is404,
                Ok
            }
        }
        /// <summary>
        /// Turns TDLib's reply to LoadChats into one of three outcomes that LoadChats switches on.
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
                        tcsChat.TrySetResult(new ChatsResultType { Result = ChatsResultType.ChatResult.Ok });
                        break;
                    case Error error:
                        // Error code 404 means the list is fully loaded. It is reported as Is404
                        // without being logged, since it is the normal end of loading.
                        if (error.Code == 404)
                        {
                            tcsChat.TrySetResult(new ChatsResultType { Result = ChatsResultType.ChatResult.Is404 });
                            return;
                        }
                        Logger?.Invoke(error.Message);
                        tcsChat.TrySetResult(new ChatsResultType { Result = ChatsResultType.ChatResult.IsError, Error = error.Message });
                        break;
                }
            }
        }

        /// <summary>
        /// Used both for downloads and for uploads, since both reply with a File; null stands for
        /// an Error.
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
                    case File f:
                        tcsFile.TrySetResult(f);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsFile.TrySetResult(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Used for sending, editing and fetching messages. null stands for an Error, and callers
        /// pass it on to IMessage.FromMessage unchanged.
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
                    case Message m:
                        tcsMessage.TrySetResult(m);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsMessage.TrySetResult(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves a history page, or null after logging an Error, which the history methods turn
        /// into an empty list.
        /// </summary>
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
                    case Messages m:
                        tcsMessage.TrySetResult(m);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsMessage.TrySetResult(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Used for requests whose only answer is Ok; null stands for an Error, which OpenChat and
        /// CloseChat turn into false.
        /// </summary>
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
                    case Ok c:
                        tcsOk.TrySetResult(c);
                        break;
                    case Error error:
                        Logger?.Invoke(error.Message);
                        tcsOk.TrySetResult(null);
                        break;
                }
            }
        }

    }
}
