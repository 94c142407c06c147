/*
 * Drives IClientApi through sign-in, chat listing, messages, history, bot groups and admin checks
 * against the Client.Account test double. Each test installs a fresh Account and then adds chats
 * and incoming messages straight to it. Start and SignIn build a client the way the program does
 * and walk the phone, code and optional password steps, each of which returns a state with an
 * error text. OnNewMessageReceived and IsConnected are static on IClientApi, so handlers are
 * removed in finally blocks. Results that arrive asynchronously are awaited with time limits, so a
 * missing event fails the test instead of hanging it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telegram.Td;
using Telegram.Td.Api;
using TelegramWrapper;
using TelegramWrapper.Model;
using Xunit;

// IClientApi keeps its client, its sign-in step and its events static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelegramWrapper.Tests
{
    public class ClientApiTests
    {
        /// <summary>
        /// User id of the bot's private chat. Without that chat, CreateBotGroup yields an empty
        /// group.
        /// </summary>
        const long BotId = 5000;

        /// <summary>A fresh account and a client started the way the program starts it.</summary>
        static async Task<IClientApi> Start(string password = null)
        {
            // With a null password the account has no password step, so SignIn connects on the
            // code alone.
            Client.Account = new Account { Password = password };
            var api = new IClientApi(0, "hash", System.IO.Path.GetTempPath());
            // Waits at most 2.5 seconds for the connection and doesn't fail if it never comes. The
            // sign-in steps that follow show whether it did.
            await Task.WhenAny(api.WaitConnectionAsync(), Task.Delay(2_500));
            return api;
        }

        static async Task<IClientApi> SignIn()
        {
            var api = await Start();
            await api.FirstStepPhoneNumber("+15550100");
            Assert.Equal(AuthorizationStateBotty.Connected, (await api.SecondStepCode("12345")).Item1);
            return api;
        }

        static async Task<T> Within<T>(Task<T> task)
        {
            // Fails after 5 seconds if the task hasn't finished, instead of blocking the test.
            // Awaiting again then only unwraps the result.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5_000)));
            return await task;
        }

        [Fact]
        public async Task SignIn_WithPhoneCodeAndPassword_Connects()
        {
            var api = await Start("secret");
            Assert.False(IClientApi.IsConnected);
            Assert.Equal(AuthorizationStateBotty.Code, (await api.FirstStepPhoneNumber("+15550100")).Item1);
            Assert.Equal(AuthorizationStateBotty.Password, (await api.SecondStepCode("12345")).Item1);
            Assert.Equal(AuthorizationStateBotty.Connected, (await api.SendTelegramPassword("secret")).Item1);
            Assert.True(IClientApi.IsConnected);
        }

        [Fact]
        public async Task SignIn_WrongStep_ReturnsTheErrorAndStaysOnTheStep()
        {
            var api = await Start("secret");
            // An empty number is refused with its error text, and the client stays on the phone
            // step, so the valid number can follow.
            Assert.Equal((AuthorizationStateBotty.Error, "PHONE_NUMBER_INVALID"), await api.FirstStepPhoneNumber(""));
            await api.FirstStepPhoneNumber("+15550100");
            Assert.Equal((AuthorizationStateBotty.Error, "PHONE_CODE_INVALID"), await api.SecondStepCode("99999"));
            Assert.Equal(AuthorizationStateBotty.Password, (await api.SecondStepCode("12345")).Item1);
            // Errors leave the step in place: after the wrong code the right one still moves on,
            // and after the wrong password the right one connects.
            Assert.Equal((AuthorizationStateBotty.Error, "PASSWORD_HASH_INVALID"), await api.SendTelegramPassword("wrong"));
            Assert.False(IClientApi.IsConnected);
            Assert.Equal(AuthorizationStateBotty.Connected, (await api.SendTelegramPassword("secret")).Item1);
        }

        [Fact]
        public async Task Logout_Disconnects_AndTheNextClientAsksForThePhoneNumber()
        {
            var api = await SignIn();
            await api.LogoutAsync();
            Assert.False(IClientApi.IsConnected);

            // A new client after logout must start over: the phone number leads to the Code step
            // again.
            api = new IClientApi(0, "hash", System.IO.Path.GetTempPath());
            await Task.WhenAny(api.WaitConnectionAsync(), Task.Delay(2_500));
            Assert.Equal(AuthorizationStateBotty.Code, (await api.FirstStepPhoneNumber("+15550100")).Item1);
        }

        [Fact]
        public async Task LoadChats_ListsTheChats_WhichCanBeReadOpenedAndClosed()
        {
            var api = await SignIn();
            // The third argument is the public username that GetPublicChatByName finds.
            var signals = Client.Account.AddChat("Signals", new ChatTypeSupergroup { SupergroupId = 7, IsChannel = true }, "signals").Chat.Id;
            var friend = Client.Account.AddChat("Friend", new ChatTypePrivate { UserId = 42 }).Chat.Id;

            await api.LoadChats();
            // Polls up to 100 × 20 ms for both chats. ChatListLoaded may list a chat more than
            // once, hence Distinct.
            for (int i = 0; i < 100 && api.ChatListLoaded.ToArray().Select(d => d.ChatsID).Distinct().Count() < 2; i++)
            {
                await Task.Delay(20);
            }

            // Higher Position comes first, so the friend chat, added second, must lead.
            Assert.Equal(new[] { friend, signals }, api.ChatListLoaded.ToArray().OrderByDescending(d => d.Position).Select(d => d.ChatsID).Distinct());
            var chat = await api.GetChatAsync(signals);
            Assert.Equal("Signals", chat.Title);
            Assert.True(chat.IsChannel);
            Assert.Equal(signals, (await api.GetPublicChatByName("signals")).ChatId);
            Assert.True(api.OpenChat(signals));
            Assert.True(api.CloseChat(signals));
        }

        [Fact]
        public async Task Messages_SentAndIncoming_AreRaisedThroughOnNewMessageReceived()
        {
            var api = await SignIn();
            var chat = Client.Account.AddChat("Friend", new ChatTypePrivate { UserId = 42 }).Chat.Id;
            var sent = new TaskCompletionSource<IMessage>();
            var incoming = new TaskCompletionSource<IMessage>();
            // Routes by sender: user 42 is the incoming side, and anything else is the account's
            // own sent message.
            Action<IMessage> handler = m => (m.FromID == 42 ? incoming : sent).TrySetResult(m);
            IClientApi.OnNewMessageReceived += handler;
            try
            {
                var pending = await api.SendMessage(chat, "EURUSD buy");
                var received = await Within(sent.Task);
                Assert.Equal("EURUSD buy", received.Message);
                // SendMessage returns the message as first created, and the event carries it under
                // a different id.
                Assert.NotEqual(pending.Id, received.Id);

                Client.Account.ReceiveMessage(chat, 42, "hello");
                Assert.Equal("hello", (await Within(incoming.Task)).Message);
            }
            finally
            {
                IClientApi.OnNewMessageReceived -= handler;
            }
        }

        [Fact]
        public async Task Messages_InQuickSuccession_AreRaisedInTheOrderTheyArrive()
        {
            await SignIn();
            var chat = Client.Account.AddChat("Signals", new ChatTypePrivate { UserId = 42 }).Chat.Id;
            // Fifty messages are injected back to back to check that the event keeps their arrival
            // order.
            var texts = Enumerable.Range(0, 50).Select(i => "signal " + i).ToArray();
            var heard = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // Only this chat counts, so other events don't disturb the sequence.
            Action<IMessage> handler = m => { if (m.ChatID == chat) heard.Enqueue(m.Message); };
            IClientApi.OnNewMessageReceived += handler;
            try
            {
                foreach (var text in texts)
                    Client.Account.ReceiveMessage(chat, 42, text);
                // Waits up to 250 × 20 ms = 5 s for all fifty, then Assert.Equal compares the
                // whole sequence in order.
                for (int i = 0; i < 250 && heard.Count < texts.Length; i++)
                    await Task.Delay(20);
                Assert.Equal(texts, heard);
            }
            finally
            {
                IClientApi.OnNewMessageReceived -= handler;
            }
        }

        [Fact]
        public async Task History_IsNewestFirst_AndAMessageIsFoundById()
        {
            var api = await SignIn();
            var chat = Client.Account.AddChat("Friend", new ChatTypePrivate { UserId = 42 }).Chat.Id;
            var first = Client.Account.ReceiveMessage(chat, 42, "first");
            Client.Account.ReceiveMessage(chat, 42, "second");

            // History comes newest first, and FindMessageByID returns the older message with its
            // sender.
            Assert.Equal(new[] { "second", "first" }, (await api.GetChatHistory(chat)).Select(m => m.Message));
            var found = await api.FindMessageByID(chat, first.Id);
            Assert.Equal("first", found.Message);
            Assert.Equal(42, found.FromID);
        }

        [Fact]
        public async Task BotGroup_IsCreatedWithTheBot_AndGetsItsPhoto()
        {
            var api = await SignIn();
            // A group with the bot can only be made once the bot exists as a private chat with
            // BotId.
            Client.Account.AddChat("Bot", new ChatTypePrivate { UserId = BotId }, "my_bot");
            var group = await api.CreateBotGroup(BotId, "Notices");
            Assert.Equal("Notices", group.Title);
            Assert.True(await api.GroupExist(group.ChatId));

            // An empty temp file serves as the photo, and its path must come back both on the chat
            // and by photo id.
            var icon = System.IO.Path.GetTempFileName();
            try
            {
                await api.SetChatPhoto(group.ChatId, icon);
                var photo = (await api.GetChatAsync(group.ChatId)).Photo;
                Assert.Equal(icon, photo.LocalPath);
                Assert.Equal(icon, await api.GetChatImagePath(photo.ID));
            }
            finally
            {
                System.IO.File.Delete(icon);
            }
        }

        [Fact]
        public async Task IsGroupAdmin_HoldsForAnAdministrator_NotForAMember()
        {
            var api = await SignIn();
            var admin = Client.Account.AddChat("Mine", new ChatTypeSupergroup { SupergroupId = 1 });
            // Only this chat is given administrator status, and the other keeps the status AddChat
            // gives it.
            admin.Status = new ChatMemberStatusAdministrator();
            var member = Client.Account.AddChat("Theirs", new ChatTypeSupergroup { SupergroupId = 2 });

            Assert.True(await api.IsGroupAdmin(admin.Chat.Id));
            Assert.False(await api.IsGroupAdmin(member.Chat.Id));
        }

        [Fact]
        public async Task UnknownChat_GivesEmptyResults_AndNoUserMeansNoGroup()
        {
            var api = await SignIn();
            // Chat 404 was never added. Lookups return an object with ChatId 0 rather than null,
            // while sending and finding a message return null and the history is empty.
            Assert.Equal(0, (await api.GetChatAsync(404)).ChatId);
            Assert.Equal(0, (await api.GetPublicChatByName("nobody")).ChatId);
            Assert.Null(await api.SendMessage(404, "lost"));
            Assert.Empty(await api.GetChatHistory(404));
            Assert.Null(await api.FindMessageByID(404, 1));
            Assert.False(api.OpenChat(404));
            Assert.False(await api.IsGroupAdmin(404));
            // No bot chat was added in this test, so the group can't be made and comes back with
            // ChatId 0.
            Assert.Equal(0, (await api.CreateBotGroup(BotId, "Notices")).ChatId);
        }
    }
}
