/*
 * Drives a Telegram user client through a shared wrapper instance. It handles the three-step
 * sign-in, connecting and subscribing to wrapper events, sending messages, loading and searching
 * chats, and tracking which chats this class has opened. PreConnectionTelegram creates
 * TelegramClientApi, and most other methods use it, so it must run first. Incoming messages go
 * through ClientNewMessageReceived, which takes test replies, drops early, stale or filtered edits
 * and raises OnClientReceivedMessage for the rest. TrySendTestMessageToBot and that handler share
 * tcsMessage to detect a round trip, and ConnectionWork completes LoadingComplete once the wrapper
 * reports no pending notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellaVo.Model;
using WellaVo.Settings;
using TelegramWrapper;
using TelegramWrapper.Model;

namespace WellaVo.Managers
{
    public static partial class TelegramClientManager
    {
        /// <summary>
        /// Raised only by SendCustomMessage with the text and its sendToChannel flag.
        /// </summary>
        public static event Action<string, bool> OnBottyCustomMessage;

        /// <summary>
        /// This class always raises it with false as the flag.
        /// </summary>
        public static event Action<IMessage, bool> OnClientReceivedBotFatherMessage;
        /// <summary>
        /// The flag is false for live messages from ClientNewMessageReceived and true for messages
        /// passed to RecoverMessage.
        /// </summary>
        public static event Action<IMessage, bool> OnClientReceivedMessage;
        /// <summary>
        /// Carries the current connected state, or false when PreConnectionTelegram fails with an
        /// exception.
        /// </summary>
        public static event Action<bool> OnConnectionChanged;
        /// <summary>
        /// Null until PreConnectionTelegram creates it; DisconnectTelegramAccount replaces it with
        /// a new instance after logout.
        /// </summary>
        public static IClientApi TelegramClientApi;

        private const int TelegramApiId = 0;

        private const string TelegramApiHash = "YOUR_TELEGRAM_API_HASH";

        /// <summary>
        /// Non-null only while TrySendTestMessageToBot waits; ClientNewMessageReceived completes it
        /// when a message holding TEST_MESSAGE arrives.
        /// </summary>
        public static TaskCompletionSource<bool> tcsMessage;

        /// <summary>
        /// Set once TrySendTestMessageToBot finishes, whatever its outcome; before that,
        /// ClientNewMessageReceived drops messages while the bot manager reports connected.
        /// </summary>
        public static bool FirstLoadingFinished = false;

        public static bool IsConnected
        {
            get
            {
                try
                {
                    // Any exception from the wrapper's static flag is logged and read as
                    // disconnected, so this getter does not throw.
                    return IClientApi.IsConnected;
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Lets IsChatOpen answer without asking the wrapper; OpenChat adds IDs only on success,
        /// and CloseChat and CloseAllChats remove them.
        /// </summary>
        private static readonly List<long> _chatOpened = new List<long>();

        /// <summary>
        /// Matched with Contains, so an incoming message counts as a test reply if this whole text
        /// appears anywhere in it.
        /// </summary>
        public static readonly string TEST_MESSAGE =
            "Hi. This is an automated message from Botty. This message will soon be deleted and your chat disconnected. " +
            "This is an experimental feature and there is a chance things do not work out. " +
            "You should probably just invite the bot you setup to these groups as " +
            "Botty is still marked as 'theoretical' and not production ready.";
        
        // Flag that is set when the initial load of Application is completed
        public static TaskCompletionSource<bool> LoadingComplete = new TaskCompletionSource<bool>();

        /// <summary>
        /// First sign-in step. ConnectTelegramSecondStep and ConnectTelegramSendPassword follow it,
        /// and each returns the wrapper's state and string unchanged.
        /// </summary>
        public static async Task<(TelegramWrapper.Model.AuthorizationStateBotty, string)> ConnectTelegramFirstStep(string telephoneNumber)
        {
            return await TelegramClientApi.FirstStepPhoneNumber(telephoneNumber);
        }

        public static async Task<(TelegramWrapper.Model.AuthorizationStateBotty, string)> ConnectTelegramSecondStep(string code)
        {
            return await TelegramClientApi.SecondStepCode(code);
        }

        public static async Task<(TelegramWrapper.Model.AuthorizationStateBotty, string)> ConnectTelegramSendPassword(string psw)
        {
            return await TelegramClientApi.SendTelegramPassword(psw);
        }
        public static async Task DisconnectTelegramAccount()
        {
            // Only the new-message handler is detached before logout, so messages stop reaching
            // OnClientReceivedMessage; the other subscriptions stay on the static events.
            IClientApi.OnNewMessageReceived -= TelegramClientManager.ClientNewMessageReceived;
            await TelegramClientApi.LogoutAsync();
            // The fresh instance is not connected, so IsConnected reads the wrapper's flag for it
            // afterwards.
            TelegramClientApi = new IClientApi(TelegramApiId, TelegramApiHash, SettingsManager.TelegramFilePath, SettingsManager.LogFileTDLibPath);
        }

        public static async Task<List<IMessage>> GetChatHistory(long chatId)
        {
            return await TelegramClientApi.GetChatHistory(chatId);
        }

        public static async Task<IChatLink> GetChatLinkInfo(string invitationLink)
        {
            return await TelegramClientApi.GetChatLinkInfo(invitationLink);
        }

        public static async Task<bool> IsGroupAdmin(long chatId)
        {
            return await TelegramClientApi.IsGroupAdmin(chatId);
        }

        public static async Task<string> GetSmallImageAsync(int photoId)
        {
            return await TelegramClientApi.GetChatImagePath(photoId);
        }

        public static async Task<bool> TrySendTestMessageToBot()
        {
            try
            {
                await Task.Delay(2_000);

                // Created before sending so a reply that arrives quickly still finds it set.
                tcsMessage = new TaskCompletionSource<bool>();

                var msg = AnalyticsManager.GenerateBotTest();
                // Sends to chat ID 0 when no bot chat is configured.
                SendMessage(msg, WellaVo.Settings.SettingsManager.Options.Bot?.BotChat?.ChatId ?? 0);

                var messageTask = tcsMessage.Task;
                var timeout = Task.Delay(10_000);
                // A reply 3 s after sending wins the race and returns true; with no reply the 10 s
                // delay wins and returns false. Either way tcsMessage is cleared, so later
                // matching messages go through the normal path.
                if (await Task.WhenAny(messageTask, timeout) == messageTask)
                {
                    tcsMessage = null;
                    return true;
                }

                tcsMessage = null;
                return false;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return false;
            }
            finally
            {
                // Runs on success, timeout and exception, which ends the early-message drop in
                // ClientNewMessageReceived.
                FirstLoadingFinished = true;
            }
        }

        /// <summary>
        /// Searches for a message by it's ID
        /// </summary>
        /// <param name="chatID"></param>
        /// <param name="messageID"></param>
        /// <returns></returns>
        public static async Task<IMessage> FindMessageByID(long chatID, long messageID)
        {
            return await TelegramClientApi.FindMessageByID(chatID, messageID);
        }

        /// <summary>
        /// Loads the user's chats list ordered by position.
        /// </summary>
        /// <param name="fullLoading">Specifies a flag indicating whether to load all chat photos. False by default for load on-demand</param>
        /// <returns></returns>
        public static async Task<List<IChat>> GetUserChatsList(bool fullLoading = false)
        {
            // LoadChats fills ChatListLoaded; each entry is then fetched one at a time, highest
            // Position first, so positions 30, 20 and 10 come back in that order.
            await TelegramClientApi.LoadChats();

            var chatList = new List<IChat>();

            // Load the chats ordered by position
            foreach (var dialog in TelegramClientApi.ChatListLoaded.OrderByDescending(d => d.Position))
            {
                var chat = await TelegramClientApi.GetChatAsync(dialog.ChatsID);
                chatList.Add(chat);
            }

            // Only on full load requested
            if (fullLoading)
            {
                foreach (var item in chatList)
                {
                    // A photo ID of 0 counts as no photo; each download is awaited in turn, so
                    // full loading takes longer as chats grow.
                    if (item.Photo != null && item.Photo.ID != 0)
                    {
                        int? fotoId = item.Photo?.ID;
                        var file = await TelegramClientManager.GetSmallImageAsync(fotoId.Value);
                    }
                }
            }

            return chatList;
        }

        public static async Task PreConnectionTelegram()
        {
            try
            {
                // Check/Create the instance
                if (TelegramClientApi == null)
                {
                    // Reached only on the first call; later calls reuse the instance.
                    TelegramClientApi = new IClientApi(TelegramApiId, TelegramApiHash, SettingsManager.TelegramFilePath, SettingsManager.LogFileTDLibPath);

                    // Subscribe TDLib log events
                    IClientApi.Logger -= TelegramClientManager.LogEvent;
                    // Removing before adding keeps at most one subscription however often this
                    // runs.
                    IClientApi.Logger += TelegramClientManager.LogEvent;
                }

                // Check connectivity state
                if (IClientApi.IsConnected)
                {
                    // Subscribe events
                    IClientApi.OnNewMessageReceived -= TelegramClientManager.ClientNewMessageReceived;
                    // Each handler is removed and re-added so repeated calls never stack duplicate
                    // subscriptions.
                    IClientApi.OnNewMessageReceived += TelegramClientManager.ClientNewMessageReceived;

                    IClientApi.OnNewbotFatherMessageReceived -= TelegramClientManager.ClientNewMessageReceivedBotFather;
                    IClientApi.OnNewbotFatherMessageReceived += TelegramClientManager.ClientNewMessageReceivedBotFather;

                    IClientApi.UpdateHavePendingNotifications -= TelegramClientManager.ConnectionWork;
                    IClientApi.UpdateHavePendingNotifications += TelegramClientManager.ConnectionWork;

                    // Synchronize flag pending notifications
                    TelegramClientManager.ConnectionWork(IClientApi.HavePendingNotifications);

                    OnConnectionChanged?.Invoke(IClientApi.IsConnected);
                }
                else
                {
                    // Task to launch with timeout
                    Task connTask = TelegramClientApi.WaitConnectionAsync();

                    // Wait for the connection with a timeout
                    var completedTask = await Task.WhenAny(connTask, Task.Delay(2_500));

                    // Check state after timeout control
                    if (IClientApi.IsConnected)
                    {
                        // Add subscribe events
                        IClientApi.OnNewMessageReceived -= TelegramClientManager.ClientNewMessageReceived;
                        IClientApi.OnNewMessageReceived += TelegramClientManager.ClientNewMessageReceived;

                        IClientApi.OnNewbotFatherMessageReceived -= TelegramClientManager.ClientNewMessageReceivedBotFather;
                        IClientApi.OnNewbotFatherMessageReceived += TelegramClientManager.ClientNewMessageReceivedBotFather;

                        IClientApi.UpdateHavePendingNotifications -= TelegramClientManager.ConnectionWork;
                        IClientApi.UpdateHavePendingNotifications += TelegramClientManager.ConnectionWork;

                        TelegramClientManager.ConnectionWork(IClientApi.HavePendingNotifications);
                    }

                    // Notify the connection state
                    OnConnectionChanged?.Invoke(IClientApi.IsConnected);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                // Connection errors are logged and reported as disconnected, never rethrown.
                OnConnectionChanged?.Invoke(false);
            }
        }

        private static void LogEvent(string text)
        {
            Logger.Log(text);
        }

        private static void ConnectionWork(bool hasPendingNotifications)
        {
            // Completes LoadingComplete the first time pending notifications are reported clear;
            // after that the task stays completed, so later reports change nothing.
            if (!hasPendingNotifications && !LoadingComplete.Task.IsCompleted)
            {
                LoadingComplete.TrySetResult(true);
            }
        }

        /// <summary>A notice for the conversation; sendToChannel false keeps it out of the bot chat.</summary>
        public static void SendCustomMessage(string message, bool sendToChannel = true)
        {
            TelegramClientManager.OnBottyCustomMessage?.Invoke(message, sendToChannel);
        }

        public static void SendMessage(string message, long botConversationID)
        {
            // Returns without waiting for the send, so a failed send is not reported to the
            // caller.
            TelegramClientApi.SendMessage(botConversationID, message).ConfigureAwait(false);
        }

        // Sends a message and returns the sent message.
        public static async Task<IMessage> SendMessageAsync(string message, long botConversationID, long replyToMsgID = 0)
        {
            // replyToMsgID defaults to 0 and is passed to the wrapper as given.
            return await TelegramClientApi.SendMessage(botConversationID, message, replyToMsgID);
        }

        /// <summary>
        /// Sends a message to a chat of 1:1, Group or Supergroup.
        /// </summary>
        /// <param name="message">Message to send.</param>
        /// <param name="botConversationID">Chat ID to send to.</param>
        public static void SendMessageThrowable(string message, long botConversationID)
        {
            // Blocks until the send finishes; a failure is thrown to the caller wrapped in an
            // AggregateException.
            TelegramClientApi.SendMessage(botConversationID, message).Wait();
        }

        public static void ClientNewMessageReceived(TelegramWrapper.Model.IMessage message)
        {
            // Null messages and messages arriving while LicenseManager.IsDalnoVel is set are ignored
            // before any other check.
            if (message is null || LicenseManager.IsDalnoVel) return;

            // Test replies complete the waiting task and are not forwarded as normal messages.
            if (tcsMessage is not null && message.Message is not null && message.Message.Contains(TEST_MESSAGE))
            {
                tcsMessage.TrySetResult(true);
                return;
            }

            if (!FirstLoadingFinished && TelegramBotManager.IsConnected)
            {
                // The logged connection flag is this class's client state, while the check above
                // uses the bot manager.
                Logger.Log($"Received before finishing first loading: FirstLoadingFinished: {FirstLoadingFinished}, Telegram connected {IsConnected}");
                return;
            }

            // Dates are Unix seconds. Messages dated over 60 minutes before now are dropped; for an
            // edit the edit time counts. Edits also go if they are replies or the original is over
            // 20 minutes old.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // With now 10000, Date 8000 and EditDate 9500, the edit passes the hour check (500 s)
            // but fails the 20-minute check (2000 s). A non-edit dated 6000 is 4000 s old and is
            // dropped.
            long timestamp = message.IsEdit ? message.EditDate : message.Date;
            if (now - timestamp > 60 * 60) return;
            if (message.IsEdit && (message.IsReply || now - message.Date > 20 * 60)) return;
            TelegramClientManager.OnClientReceivedMessage?.Invoke(message, false);
        }

        public static async Task LogoutAsync()
        {
            await DisconnectTelegramAccount();
            OnConnectionChanged?.Invoke(IsConnected);
        }

        // Opens every chat picked for copying that is not open yet, so the client hears its new messages.
        public static void StartListenerChat()
        {
            // Does nothing while disconnected; chats that fail to open are not recorded, so the
            // next call retries them.
            if (!IsConnected) return;
            foreach (var chat in SettingsManager.Options.ForwardChats)
            {
                if (!IsChatOpen(chat.ChatID)) OpenChat(chat.ChatID);
            }
        }

        // Searches the user's chats whose title holds the text, case ignored; an empty text finds them all.
        public static async Task<IChat[]> SearchChatsData(string text)
        {
            var chats = await GetUserChatsList();
            // A null title counts as empty, so it matches only when the search text is empty.
            return chats.Where(c => string.IsNullOrEmpty(text) || (c.Title ?? "").Contains(text, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        private static void ClientNewMessageReceivedBotFather(TelegramWrapper.Model.IMessage msg)
        {
            TelegramClientManager.OnClientReceivedBotFatherMessage?.Invoke(msg, false);
        }

        public static void RecoverMessage(TelegramWrapper.Model.IMessage message)
        {
            TelegramClientManager.OnClientReceivedMessage?.Invoke(message, true);
        }

        // Close a telegram chat by its chat ID
        public static bool CloseChat(long chatID)
        {
            // The ID leaves the tracking list even when the wrapper reports failure; the wrapper's
            // result is returned.
            var r = TelegramClientApi.CloseChat(chatID);
            _chatOpened.Remove(chatID);
            return r;
        }

        // Open a telegram chat by its chat ID
        public static bool OpenChat(long chatID)
        {
            var r = TelegramClientApi.OpenChat(chatID);

            if (r)
            {
                _chatOpened.Add(chatID);
                return true;
            }

            return false;
        }

        public static bool IsChatOpen(long chatID)
        {
            return _chatOpened.Contains(chatID);
        }

        public static void CloseAllChats()
        {
            // CloseChat results are ignored and the list is cleared regardless, so IsChatOpen
            // reports every chat closed afterwards.
            foreach (long chat in _chatOpened)
            {
                TelegramClientApi.CloseChat(chat);
            }

            _chatOpened.Clear();
        }
    }
}
