/*
 * Exercises the Telegram jobs the windows use on an in-memory TDLib account and a local Bot API
 * server: sign-in with code and password, the chat list, watched chats, message filtering,
 * sending, history recovery, bot creation and bot notices. Every test calls SignIn, which signs
 * the account in only once, so the tests can run in any order. Within bounds a wait to five
 * seconds, Until polls a read until it is done, and Hear subscribes to OnClientReceivedMessage,
 * runs an action and returns the first message of one chat. Tests that change shared flags,
 * Options or account state put them back in finally.
 */
using Telegram.Td;
using Telegram.Td.Api;
using TelegramWrapper;
using TelegramWrapper.Model;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using RestClientBotty;
using Xunit;

namespace WellaVo.Tests
{
    /// <summary>
    /// The Telegram jobs the windows call, through TelegramClientManager, BotFatherManager and TelegramBotManager, on the
    /// TDLib stand-in (one account in memory, Client.Account) and the Bot API stand-in.
    /// </summary>
    [Collection("Program")]
    public class TelegramTests
    {
        /// <summary>
        /// Started on first use and shared by all tests of the class.
        /// </summary>
        static readonly Lazy<string> BotApi = new(() => TelegramBotApi.Program.Start("http://127.0.0.1:0").Urls.First());

        /// <summary>Signs the account in, as the login window does, unless it is already.</summary>
        static async Task SignIn()
        {
            // Keeps the Options another test left and creates one only if none exists; the Bot API
            // URL is set again either way.
            SettingsManager.Options ??= new Options();
            SettingsManager.Options.TelegramBotApiUrl = BotApi.Value;
            // The account is shared, so once it is signed in the login steps are skipped.
            if (TelegramClientManager.IsConnected) return;
            await TelegramClientManager.PreConnectionTelegram();
            await TelegramClientManager.ConnectTelegramFirstStep("+15550100");
            // The account's own code takes the second step straight to Connected, as long as no
            // password is set on the account.
            Assert.Equal(AuthorizationStateBotty.Connected, (await TelegramClientManager.ConnectTelegramSecondStep(Client.Account.Code)).Item1);
            // The post-login step, run again after connecting, as Start in SignalFlowTests does.
            await TelegramClientManager.PreConnectionTelegram();
        }

        static async Task<T> Within<T>(Task<T> task)
        {
            // If the 5 s delay finishes first, WhenAny returns it and Assert.Same fails, so a hung
            // task fails the test instead of blocking it.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5_000)));
            return await task;
        }

        static async Task<T> Until<T>(Func<Task<T>> read, Func<T, bool> done)
        {
            var value = await read();
            // Up to 100 more reads 20 ms apart, about 2 s; the last value is returned even if done
            // never held, and the caller's asserts decide.
            for (int i = 0; i < 100 && !done(value); i++)
            {
                await Task.Delay(20);
                value = await read();
            }
            return value;
        }

        /// <summary>Runs the action with a handler on OnClientReceivedMessage and returns the first message of the chat it hears.</summary>
        static async Task<(IMessage Message, bool Recovered)> Hear(long chatId, Action action)
        {
            var heard = new TaskCompletionSource<(IMessage, bool)>();
            // TrySetResult keeps only the first message of the chat; later ones are ignored
            // instead of throwing.
            Action<IMessage, bool> handler = (m, recovered) => { if (m.ChatID == chatId) heard.TrySetResult((m, recovered)); };
            TelegramClientManager.OnClientReceivedMessage += handler;
            try
            {
                action();
                // Capped at 5 s by Within; the handler is removed in finally even when that
                // assertion fails.
                return await Within(heard.Task);
            }
            finally
            {
                TelegramClientManager.OnClientReceivedMessage -= handler;
            }
        }

        [Fact]
        public async Task SignIn_PhoneCodePassword_AfterSignOut()
        {
            await SignIn();
            var states = new List<bool>();
            Action<bool> handler = states.Add;
            TelegramClientManager.OnConnectionChanged += handler;
            try
            {
                // Signed out, then a password is set on the account so that the next login needs
                // all three steps.
                await TelegramClientManager.LogoutAsync();
                Assert.False(TelegramClientManager.IsConnected);
                Client.Account.Password = "secret";

                await TelegramClientManager.PreConnectionTelegram();
                Assert.Equal(AuthorizationStateBotty.Code, (await TelegramClientManager.ConnectTelegramFirstStep("+15550100")).Item1);
                // With a password set, the code step now stops at Password.
                Assert.Equal(AuthorizationStateBotty.Password, (await TelegramClientManager.ConnectTelegramSecondStep("12345")).Item1);
                // A wrong password gives Error with the asserted text, and the next call with the
                // right one still succeeds.
                Assert.Equal((AuthorizationStateBotty.Error, "PASSWORD_HASH_INVALID"), await TelegramClientManager.ConnectTelegramSendPassword("wrong"));
                Assert.Equal(AuthorizationStateBotty.Connected, (await TelegramClientManager.ConnectTelegramSendPassword("secret")).Item1);
                await TelegramClientManager.PreConnectionTelegram();

                Assert.True(TelegramClientManager.IsConnected);
                // The handler sees false for the logout first and true for the new connection
                // last.
                Assert.False(states.First());
                Assert.True(states.Last());
            }
            finally
            {
                TelegramClientManager.OnConnectionChanged -= handler;
                // Cleared so that SignIn in later tests finishes without a password.
                Client.Account.Password = null;
            }
        }

        [Fact]
        public async Task ChatList_NewestActivityFirst()
        {
            await SignIn();
            var quiet = Client.Account.AddChat("Quiet", new ChatTypeSupergroup { SupergroupId = 11 }).Chat.Id;
            var busy = Client.Account.AddChat("Busy", new ChatTypeSupergroup { SupergroupId = 12, IsChannel = true }).Chat.Id;
            // Only Quiet gets a message, after Busy was added, so Quiet has the newest activity
            // and must come first.
            Client.Account.ReceiveMessage(quiet, quiet, "EURUSD sell");

            // The list may lag behind the new chats, so it is read until Busy appears and Quiet
            // leads.
            var ids = (await Until(() => TelegramClientManager.GetUserChatsList(), l => l.Any(c => c.ChatId == busy) && l[0].ChatId == quiet)).Select(c => c.ChatId).ToList();

            Assert.Equal(quiet, ids[0]);
            Assert.Contains(busy, ids);
            // IsChannel follows the supergroup's IsChannel flag.
            Assert.True((await TelegramClientManager.GetUserChatsList()).First(c => c.ChatId == busy).IsChannel);
            Assert.False((await TelegramClientManager.GetUserChatsList()).First(c => c.ChatId == quiet).IsChannel);
        }

        [Fact]
        public async Task WatchedChat_NewMessage_ReachesOnClientReceivedMessage()
        {
            await SignIn();
            var chat = Client.Account.AddChat("Signals", new ChatTypeSupergroup { SupergroupId = 21 }).Chat.Id;
            // The new chat becomes the only watched chat; StartListenerChat opens what
            // ForwardChats lists.
            SettingsManager.Options.ForwardChats = new[] { new TelegramChat(chat, "Signals", null, ChannelTradeRisk.NoSet, 0, 0, null, false, null, NotFoundAction.None) };
            try
            {
                TelegramClientManager.StartListenerChat();
                Assert.True(TelegramClientManager.IsChatOpen(chat));

                var (message, recovered) = await Hear(chat, () => Client.Account.ReceiveMessage(chat, chat, "XAUUSD buy now"));
                Assert.Equal("XAUUSD buy now", message.Message);
                // A live message is raised with recovered set to false.
                Assert.False(recovered);
            }
            finally
            {
                // Cleared and closed so that later tests start with no chat open.
                SettingsManager.Options.ForwardChats = null;
                TelegramClientManager.CloseAllChats();
            }
        }

        /// <summary>What ClientNewMessageReceived drops: a message over an hour old, an edited reply, and anything before the first load while the bot is connected.</summary>
        [Theory]
        [InlineData(61, false, false, false)]
        [InlineData(1, true, false, false)]
        [InlineData(1, false, true, false)]
        [InlineData(1, false, false, true)]
        public async Task NewMessage_DroppedUnlessRecentAndLoaded(int minutesOld, bool editedReply, bool beforeFirstLoad, bool passes)
        {
            await SignIn();
            // Unix seconds for a time minutesOld ago: 61 is past the hour limit, 1 is well inside
            // it.
            int date = (int)DateTimeOffset.UtcNow.AddMinutes(-minutesOld).ToUnixTimeSeconds();
            // An edited reply to message 5 only in the editedReply case; otherwise a plain new
            // message.
            var message = new IMessage { ChatID = -77, Message = "GBPUSD buy", Date = date, EditDate = date, IsEdit = editedReply, ReplyToMsgID = editedReply ? 5 : 0 };
            TelegramClientManager.FirstLoadingFinished = !beforeFirstLoad;
            // The bot counts as connected in every case, so beforeFirstLoad alone decides the load
            // rule.
            TelegramBotManager.IsConnected = true;
            int heard = 0;
            Action<IMessage, bool> handler = (m, _) => heard++;
            TelegramClientManager.OnClientReceivedMessage += handler;
            try
            {
                // Called directly, so no chat has to exist and only the drop rules decide.
                TelegramClientManager.ClientNewMessageReceived(message);
                Assert.Equal(passes ? 1 : 0, heard);
            }
            finally
            {
                TelegramClientManager.OnClientReceivedMessage -= handler;
                // Restored to a loaded app with no bot for the tests that follow.
                TelegramClientManager.FirstLoadingFinished = true;
                TelegramBotManager.IsConnected = false;
            }
        }

        [Fact]
        public async Task TestMessage_CompletesTheBotTest_AndGoesNoFurther()
        {
            await SignIn();
            // A pending completion source for the test message to complete.
            TelegramClientManager.tcsMessage = new TaskCompletionSource<bool>();
            try
            {
                int heard = 0;
                Action<IMessage, bool> handler = (m, _) => heard++;
                TelegramClientManager.OnClientReceivedMessage += handler;
                // A message that starts with TEST_MESSAGE and has a bot line after it.
                TelegramClientManager.ClientNewMessageReceived(new IMessage { Message = TelegramClientManager.TEST_MESSAGE + "\nBot: --", Date = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
                TelegramClientManager.OnClientReceivedMessage -= handler;

                // The test message completes the pending source and is not raised to the flow.
                Assert.True(TelegramClientManager.tcsMessage.Task.IsCompletedSuccessfully);
                Assert.Equal(0, heard);
            }
            finally
            {
                // Cleared so that no completed source is left for later tests.
                TelegramClientManager.tcsMessage = null;
            }
        }

        [Fact]
        public async Task SendMessage_ReachesTheChat()
        {
            await SignIn();
            var chat = Client.Account.AddChat("Friend", new ChatTypePrivate { UserId = 42 });

            var sent = await TelegramClientManager.SendMessageAsync("EURUSD closed", chat.Chat.Id);

            // Both the returned message and the chat's last stored message carry the text.
            Assert.Equal("EURUSD closed", sent.Message);
            Assert.Equal("EURUSD closed", ((MessageText)chat.Messages.Last().Content).Text.Text);
        }

        [Fact]
        public async Task RecoverMessage_FromHistory_IsRaisedAsRecovered()
        {
            await SignIn();
            var chat = Client.Account.AddChat("Past signals", new ChatTypeSupergroup { SupergroupId = 31 }).Chat.Id;
            Client.Account.ReceiveMessage(chat, chat, "USDJPY buy");
            Client.Account.ReceiveMessage(chat, chat, "USDJPY tp hit");

            var history = await TelegramClientManager.GetChatHistory(chat);
            // History comes newest first, so index 1 is the older signal.
            Assert.Equal(new[] { "USDJPY tp hit", "USDJPY buy" }, history.Select(m => m.Message));

            // RecoverMessage raises the history message again, flagged as recovered.
            var (message, recovered) = await Hear(chat, () => TelegramClientManager.RecoverMessage(history[1]));
            Assert.Equal("USDJPY buy", message.Message);
            Assert.True(recovered);
        }

        [Fact]
        public async Task BotCreation_ThroughBotFather_StoresTheBotWithItsGroup()
        {
            await SignIn();
            // No bot stored, so TryCreateBot has to create one.
            SettingsManager.Options.Bot = null;

            // Within caps the whole BotFather conversation at 5 s.
            var result = await Within(BotFatherManager.TryCreateBot());

            // If creation fails, the assertion shows the error message.
            Assert.True(result.Success, result.ErrorMessage);
            var bot = SettingsManager.Options.Bot;
            // A bot token: digits, a colon, then 35 letters, digits, underscores or dashes.
            Assert.Matches(@"^\d+:[\w-]{35}$", bot.APIKey);
            Assert.EndsWith("_bot", bot.BotSurname);
            // The bot's group is named after the bot and exists on the account.
            Assert.Equal(bot.BotName, bot.BotChat.Title);
            Assert.True(await TelegramClientManager.TelegramClientApi.GroupExist(bot.BotChat.ChatId));
        }

        [Fact]
        public async Task BotNotice_GoesThroughTheBotApi_OrTheAccountWithoutBot()
        {
            await SignIn();
            var group = Client.Account.AddChat("Notices", new ChatTypeBasicGroup { BasicGroupId = 41 });
            SettingsManager.Options.Bot = new TelegramBot { APIKey = "7000000041:" + new string('a', 35), BotChat = new IChat { ChatId = group.Chat.Id } };
            try
            {
                TelegramBotManager.ConnectTelegramBotClient();
                Assert.True(TelegramBotManager.IsConnected);
                // The bot id is the token's number before the colon.
                Assert.Equal(7000000041, TelegramBotManager.BotID);
                await TelegramBotManager.SendTextMessageAsync(group.Chat.Id, "Trade opened");
                Assert.Contains(TelegramBotApi.Program.Messages, m => m.BotId == 7000000041 && m.ChatId == group.Chat.Id && m.Text == "Trade opened");

                // A chat the Bot API doesn't know is told once, to the conversation alone: not sent again to the chat.
                var told = new List<(string Text, bool SendToChannel)>();
                Action<string, bool> handler = (text, sendToChannel) => told.Add((text, sendToChannel));
                TelegramClientManager.OnBottyCustomMessage += handler;
                // Chat 0 is unknown to the Bot API; the failure is relayed once through
                // OnBottyCustomMessage with SendToChannel false.
                await TelegramBotManager.SendTextMessageAsync(0, "lost");
                TelegramClientManager.OnBottyCustomMessage -= handler;
                var relayed = Assert.Single(told);
                Assert.Contains("chat not found", relayed.Text);
                Assert.False(relayed.SendToChannel);

                // Then without a bot: in NoBotMode the client still counts as connected, but it
                // sends through the account.
                TelegramBotManager.Dispose();
                SettingsManager.Options.NoBotMode = true;
                TelegramBotManager.ConnectTelegramBotClient();
                Assert.True(TelegramBotManager.IsConnected);
                await TelegramBotManager.SendTextMessageAsync(group.Chat.Id, "Trade closed");
                Assert.Equal("Trade closed", ((MessageText)group.Messages.Last().Content).Text.Text);
                // Nothing with that text went through the Bot API.
                Assert.DoesNotContain(TelegramBotApi.Program.Messages, m => m.Text == "Trade closed");
            }
            finally
            {
                // Restored and disposed so that later tests connect the bot afresh.
                SettingsManager.Options.NoBotMode = false;
                TelegramBotManager.Dispose();
            }
        }
    }
}
