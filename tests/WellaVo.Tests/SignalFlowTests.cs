/*
 * Follows a signal from app start to the broker and the bot chat. Start signs the in-memory
 * Telegram account in once, connects the bot and MetaTrader and opens the watched chat. Heard
 * collects what OnClientReceivedMessage raises, Parse sends the text to the backend and applies
 * the pair filter, and Trade opens the order and sends the notice. The servers and the watched
 * chat are static and shared, while each Start replaces Options, Historical and the broker
 * account, and each finally disposes the bot and disconnects MetaTrader, so every test begins from
 * the same state. The last test runs the Firestore feed on a folder of its own.
 */
using System.Text.Json;
using MetatraderApi.Model;
using OpenAPI.Net.Auth;
using RestClientBotty;
using Telegram.Td;
using Telegram.Td.Api;
using Trading;
using TelegramWrapper.Model;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using Xunit;
using Mt = MetatraderApi.MetaTraderManager;

namespace WellaVo.Tests
{
    /// <summary>
    /// The signal flow from the program's start to the broker and the bot chat, on the TDLib, Bot API, backend, trading and
    /// Firestore stand-ins. MainWindowViewModel (WPF) doesn't load here, so each test runs the start as App does and then the
    /// managers' calls in the order TL_OnNewMessageReceived makes them.
    /// </summary>
    [Collection("Program")]
    public class SignalFlowTests
    {
        /// <summary>
        /// Lazy, so the Bot API server starts on first use and then serves every test of this
        /// class.
        /// </summary>
        static readonly Lazy<string> BotApi = new(() => TelegramBotApi.Program.Start("http://127.0.0.1:0").Urls.First());
        /// <summary>
        /// A backend of its own, apart from the BackendTests fixture, reached directly by URL
        /// rather than through Controller.Settings.
        /// </summary>
        static readonly Lazy<RestClientIxtario.RestClient> Backend = new(() => new(BackendServer.Program.Start("http://127.0.0.1:0").Urls.First()));
        /// <summary>
        /// Added once when the class's statics initialise; every test watches this same supergroup,
        /// and Heard filters by its id.
        /// </summary>
        static readonly long Watched = Client.Account.AddChat("Signals", new ChatTypeSupergroup { SupergroupId = 51 }).Chat.Id;

        /// <summary>App start with a bot stored: the bot, the Telegram pre-connection and its test message to the bot, MetaTrader.</summary>
        static async Task<long> Start(bool noBot = false)
        {
            // A new bot chat on each call, so the notices of one test land in a chat no other test
            // uses.
            var botChat = Client.Account.AddChat("Bot chat", new ChatTypeBasicGroup { BasicGroupId = 52 }).Chat;
            // Options are replaced whole: the number before the colon of the bot key is the bot id
            // later asserted on the notice, and EURUSD enabled with GBPUSD disabled is what sends
            // the two theory pairs different ways.
            SettingsManager.Options = new Options
            {
                TelegramBotApiUrl = BotApi.Value, NoBotMode = noBot, Bot = new TelegramBot { APIKey = "7000000052:" + new string('b', 35), BotChat = new IChat { ChatId = botChat.Id } },
                ForwardChats = new[] { new TelegramChat(Watched, "Signals", null, default, 0, 0, null, false, null, default) },
                PairModelList = new[] { new PairModel("EURUSD", "EUR/USD", true, 0.01d, false, ActionType.Buy, 100, 50, false), new PairModel("GBPUSD", "GBP/USD", false, 0.01d, false, ActionType.Buy, 100, 50, false) },
                IsCTrade = true, IsCTraderReady = true, MetatraderSetup = true, MetatraderServer = "broker.example", MetatraderUser = 1001, MetatraderPort = 443,
                CTraderAccount = new CTraderAccount { AccountID = 1001 }, CTradeToken = new Token { AccessToken = "secret", RefreshToken = "secret", ExpiresIn = DateTimeOffset.Now.AddDays(1) }
            };
            // Empty trade history and broker account, so RunningsTradeList and OpenOrders hold
            // only this test's trade.
            SettingsManager.Historical = new Historical();
            BrokerAccount.Reset();
            // The flag's value at a fresh start.
            TelegramClientManager.FirstLoadingFinished = false;
            // The account stays signed in across tests, so the phone and code steps run only the
            // first time.
            if (!TelegramClientManager.IsConnected)
            {
                await TelegramClientManager.PreConnectionTelegram();
                await TelegramClientManager.ConnectTelegramFirstStep("+15550100");
                await TelegramClientManager.ConnectTelegramSecondStep(Client.Account.Code);
            }

            // Bot first, then the post-login step, then the test message to the bot, which has to
            // succeed before MetaTrader is started.
            TelegramBotManager.ConnectTelegramBotClient();
            await TelegramClientManager.PreConnectionTelegram();
            Assert.True(await TelegramClientManager.TrySendTestMessageToBot());
            MetaTraderManager.Initialize();
            MetaTraderManager.ConnectMetatraderIfReady();
            // Opens the chats in ForwardChats, here only Watched, so their new messages are
            // raised.
            TelegramClientManager.StartListenerChat();
            return botChat.Id;
        }

        /// <summary>Runs the action and gives every message of the chat that reached the flow within the next half second.</summary>
        static async Task<List<IMessage>> Heard(long chatId, Func<Task> action)
        {
            var heard = new List<IMessage>();
            // Only the target chat's messages are kept; the lock guards the list since the event
            // may be raised on another thread while this method reads Count.
            Action<IMessage, bool> handler = (m, _) => { if (m.ChatID == chatId) lock (heard) heard.Add(m); };
            TelegramClientManager.OnClientReceivedMessage += handler;
            try
            {
                await action();
                // Waits up to 50 × 20 ms = 1 s for a first message, then 500 ms more so that a
                // duplicate would also be caught by Assert.Single.
                for (int i = 0; i < 50 && heard.Count == 0; i++) await Task.Delay(20);
                await Task.Delay(500);
                return heard;
            }
            finally
            {
                // Always unsubscribed, so later tests don't run this closure.
                TelegramClientManager.OnClientReceivedMessage -= handler;
            }
        }

        /// <summary>
        /// The backend parses the message as the account heard it, the pair filter decides. The view model's header line, which
        /// ExecuteTradeAsync drops again before parsing, is not reached here.
        /// </summary>
        static async Task<ForexItemResult> Parse(IMessage message)
        {
            var data = message.Message;
            // The text is lower-cased before it is posted, and no licence is sent.
            var parsed = await Backend.Value.PostRequestAsync<MessageModel, InfoDataEntity<ForexItemModel>>(Const.PARSE_MESSAGE, new MessageModel { Message = data.ToLower(), IsBotty = true });
            // A refused parse becomes an error result with the backend's message; Data may be
            // null, hence the ?.
            if (parsed.Result != RestClientBotty.Result.Success) return ForexItemResult.FromError(parsed.Data?.ErrorMessage);
            // The message id and chat id stay on the item for the reply lookup, and every accepted
            // trade gets a fixed 0.01 lot for TP1.
            var item = new ForexItem { MessageID = message.Id.ToString(), ChannelID = message.ChatID, OriginalMessage = data, Symbol = parsed.Data.Symbol, ActionType = parsed.Data.ExecutionType, SymbolValue = parsed.Data.SymbolValue, StopLoss = parsed.Data.StopLoss, TP1 = parsed.Data.TP1, LotsTP1 = 0.01m };
            // The pair filter: EURUSD passes, GBPUSD gives lblThisPairIsDisabled, the text the
            // theory expects in the bot chat.
            return SymbolsManager.IsEnabled(item.Symbol) ? ForexItemResult.FromSuccess(item) : ForexItemResult.FromError(Bot.Resources.UIResources.lblThisPairIsDisabled);
        }

        /// <summary>The end of TL_OnNewMessageReceived: the order for an accepted signal, then SendForexItemResult's notice.</summary>
        static async Task<long> Trade(ForexItemResult result, long botChat)
        {
            long order = 0;
            if (result.Success)
            {
                var item = result.Item;
                // Execute runs OpenOrder and its Result is the ticket, kept as OrderNumberTP1 so
                // the open order can be found again.
                order = item.OrderNumberTP1 = (await MetaTraderManager.Execute(() => MetaTraderManager.OpenOrder(item.ActionType, item.LotsTP1, (double)item.SymbolValue, item.StopLoss, item.TP1, DateTime.Now, item))).Result;
                // Recorded as running; the reply test searches this list by message and channel.
                SettingsManager.Historical.RunningsTradeList.Add(item);
            }
            // Both ways end in one notice: the item's text for an order, the refusal message
            // otherwise.
            await TelegramBotManager.SendTextMessageAsync(botChat, result.Success ? result.Item.ToString() : result.Message);
            return order;
        }

        /// <summary>
        /// Single-line and multi-line forms of the same EURUSD signal must both open an order;
        /// GBPUSD is refused by the pair filter, not by the parser.
        /// </summary>
        [Theory]
        [InlineData("EURUSD BUY 1.1 SL 1.09 TP 1.11", true)]
        [InlineData("EURUSD BUY 1.1\nSL 1.09\nTP 1.11", true)]
        [InlineData("GBPUSD SELL 1.3 SL 1.31 TP 1.29", false)]
        public async Task After_the_start_a_signal_in_a_watched_chat_becomes_one_order_or_its_refusal_reaches_the_bot_chat(string text, bool accepted)
        {
            long botChat = await Start();
            try
            {
                // ReceiveMessage returns no task, so it is wrapped in a completed one for Heard.
                var message = Assert.Single(await Heard(Watched, () => Task.FromResult(Client.Account.ReceiveMessage(Watched, Watched, text))));
                var result = await Parse(message);
                var order = await Trade(result, botChat);

                Assert.Equal(accepted, result.Success);
                // Exactly the new ticket is open, or nothing when refused, since Start reset the
                // broker account.
                Assert.Equal(accepted ? new[] { order } : Array.Empty<long>(), BrokerAccount.OpenOrders().Select(d => d.Ticket));
                var notice = TelegramBotApi.Program.Messages.Last();
                // The notice came from this test's bot, 7000000052, to this test's bot chat.
                Assert.Equal((7000000052, botChat), (notice.BotId, notice.ChatId));
                Assert.Equal(accepted ? result.Item.ToString() : Bot.Resources.UIResources.lblThisPairIsDisabled, notice.Text);
            }
            finally
            {
                // Disposed and disconnected so the next Start connects afresh.
                TelegramBotManager.Dispose();
                if (Mt.IsConnected) Mt.DisconnectClient();
            }
        }

        [Fact]
        public async Task A_reply_to_a_signal_finds_its_trade_by_message_id_and_moves_it_to_breakeven()
        {
            long botChat = await Start();
            try
            {
                var signal = Assert.Single(await Heard(Watched, () => Task.FromResult(Client.Account.ReceiveMessage(Watched, Watched, "EURUSD BUY 1.1 SL 1.09 TP 1.11"))));
                await Trade(await Parse(signal), botChat);
                // Registers the breakeven keyword that the reply text below has to match.
                SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.SetBreakeven] = new[] { "to be" };

                // The account itself sends the reply, with signal.Id as the replied message, and
                // it is heard like any other message of the watched chat.
                var reply = Assert.Single(await Heard(Watched, () => TelegramClientManager.SendMessageAsync("set to BE", Watched, signal.Id)));

                // FindTradeFromChannel's key: the replied message's id and its chat.
                var key = reply.ReplyToMsgID + Const.BOT_FIREBASE_SEPERATOR + reply.ChatID;
                // The same key on both sides, message id + separator + channel id, so exactly one
                // running trade must match.
                var trade = Assert.Single(SettingsManager.Historical.RunningsTradeList, x => x.MessageID + Const.BOT_FIREBASE_SEPERATOR + x.ChannelID == key);
                // Only the breakeven flag is checked; the other seven outputs are discarded.
                ParserManager.FindTradeModificators(reply.Message, out bool breakeven, out _, out _, out _, out _, out _, out _, out _);
                Assert.True(breakeven);
                var order = Mt.GetRunningOrder(trade.OrderNumberTP1);
                // Breakeven: the stop loss argument is the order's open price, while its take
                // profit and expiration are kept.
                Assert.True((await MetaTraderManager.Execute(() => Mt.OrderModify(order.Ticket, order.CurrentPrice, order.OpenPrice, order.TakeProfit, order.Expiration))).Result);
                // Read back from the broker account, not from the order object fetched before the
                // change.
                Assert.Equal(order.OpenPrice, BrokerAccount.Find(order.Ticket).StopLoss);
            }
            finally
            {
                TelegramBotManager.Dispose();
                if (Mt.IsConnected) Mt.DisconnectClient();
            }
        }

        [Fact]
        public async Task Without_a_bot_the_notices_the_account_sends_to_the_bot_chat_are_not_taken_for_commands()
        {
            long botChat = await Start(noBot: true);
            try
            {
                // With NoBotMode the notice is sent by the account, so it arrives in the bot chat
                // like a typed message; IsOwnNotice must tell it from the /help command the
                // account sends next.
                var notice = Assert.Single(await Heard(botChat, () => TelegramBotManager.SendTextMessageAsync(botChat, "Trade opened")));
                var command = Assert.Single(await Heard(botChat, () => TelegramClientManager.SendMessageAsync("/help", botChat)));

                Assert.True(TelegramBotManager.IsOwnNotice(notice));
                Assert.False(TelegramBotManager.IsOwnNotice(command));
            }
            finally
            {
                TelegramBotManager.Dispose();
                if (Mt.IsConnected) Mt.DisconnectClient();
            }
        }

        /// <summary>
        /// Two documents land in one round: the first one's source is off. The second still reaches the flow, with its first line.
        /// The feed is started on a folder of its own and stopped after, so FirebaseTests start theirs afresh.
        /// </summary>
        [Fact]
        public async Task A_source_switched_off_leaves_the_next_document_of_the_same_round_to_the_flow()
        {
            // A fresh temporary folder for the feed, so documents of earlier runs aren't read.
            var folder = Directory.CreateTempSubdirectory("wellavo-flow-").FullName;
            var heard = new List<(string Text, string Id)>();
            // Only the text and the document id are kept; the two long arguments are ignored.
            Action<string, long, long, string> handler = (text, _, _, id) => { lock (heard) heard.Add((text, id)); };
            // Switches the Crypto source off; the a-off document below belongs to it.
            SettingsManager.Options = new Options { PassionTradingCrypto = false };
            // Stops any feed already running, so the next start picks up the environment variable
            // set below.
            await FirebaseManager.Init(false);
            Environment.SetEnvironmentVariable("FIRESTORE_FOLDER", folder);
            FirebaseManager.OnNewMessage += handler;
            try
            {
                // Started after the variable is set, so the feed watches this folder.
                await FirebaseManager.Init(true);
                var gold = Directory.CreateDirectory(Path.Combine(folder, "Gold")).FullName;
                void Write(string id, object fields) => System.IO.File.WriteAllText(Path.Combine(gold, id + ".json"), JsonSerializer.Serialize(fields));
                // Probe documents are written until the feed hears one, up to 10 × 500 ms, so the
                // real pair below goes to a feed known to be running.
                for (int i = 0; i < 10 && heard.Count == 0; i++)
                {
                    Write("probe" + i, new { Account = "Gold", OpenedTrade = "probe", Infos = new { } });
                    await Task.Delay(500);
                }

                // Written back to back so that both fall into the same round, the switched-off one
                // first.
                Write("a-off", new { Account = "Crypto", OpenedTrade = "BTCUSD BUY", Infos = new { entry = 1 } });
                Write("b-on", new { Account = "Gold", OpenedTrade = "XAUUSD BUY", Infos = new { entry = 1950 } });
                // Up to 100 × 20 ms = 2 s for the second document.
                for (int i = 0; i < 100 && !heard.Any(h => h.Id == "b-on"); i++) await Task.Delay(20);

                var text = Assert.Single(heard, h => h.Id == "b-on").Text;
                Assert.DoesNotContain(heard, h => h.Id == "a-off");
                // The text starts with OpenedTrade, the document's first line.
                Assert.StartsWith("XAUUSD BUY", text);
            }
            finally
            {
                FirebaseManager.OnNewMessage -= handler;
                // Stops this feed and clears the variable, so neither reaches the next Init(true).
                await FirebaseManager.Init(false);
                Environment.SetEnvironmentVariable("FIRESTORE_FOLDER", null);
            }
        }
    }
}
