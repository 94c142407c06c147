using RestClientBotty;
using Telegram.Td;
using Telegram.Td.Api;
using TelegramWrapper.Model;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.ViewModel;
using Xunit;

namespace WellaVo.Tests
{
    /// <summary>
    /// The Telegram windows' jobs (login, Settings status, forward authors, premium rating) through the managers they call,
    /// on the TDLib stand-in; the windows themselves don't load here.
    /// </summary>
    [Collection("Program")]
    public class TelegramWindowTests
    {
        /// <summary>
        /// Settings: disconnect, then the login window's phone, code and password steps, then PrepareTelegramConnection
        /// (PreConnectionTelegram) when the window closes: the status reaches Settings and a watched chat is heard again.
        /// </summary>
        [Fact]
        public async Task SignInFromSettings_StatusAndMessagesComeBack()
        {
            SettingsManager.Options ??= new Options();
            await TelegramClientManager.PreConnectionTelegram();
            await TelegramClientManager.LogoutAsync();
            // The settings window preconnects when it opens, before the phone number can be typed.
            await TelegramClientManager.PreConnectionTelegram();
            Client.Account.Password = "secret";
            var chat = Client.Account.AddChat("Window signals", new ChatTypeSupergroup { SupergroupId = 51 }).Chat.Id;
            SettingsManager.Options.ForwardChats = new[] { new TelegramChat(chat, "Window signals", null, ChannelTradeRisk.NoSet, 0, 0, null, false, null, NotFoundAction.None) };
            var states = new List<bool>();
            var heard = new TaskCompletionSource<string>();
            Action<bool> status = states.Add;
            Action<IMessage, bool> message = (m, _) => { if (m.ChatID == chat) heard.TrySetResult(m.Message); };
            TelegramClientManager.OnConnectionChanged += status;
            TelegramClientManager.OnClientReceivedMessage += message;
            try
            {
                Assert.Equal(AuthorizationStateBotty.Code, (await TelegramClientManager.ConnectTelegramFirstStep("+15550100")).Item1);
                Assert.Equal(AuthorizationStateBotty.Password, (await TelegramClientManager.ConnectTelegramSecondStep(Client.Account.Code)).Item1);
                Assert.Equal(AuthorizationStateBotty.Connected, (await TelegramClientManager.ConnectTelegramSendPassword("secret")).Item1);
                states.Clear();
                await TelegramClientManager.PreConnectionTelegram();
                Assert.Equal(new[] { true }, states);

                TelegramClientManager.StartListenerChat();
                Client.Account.ReceiveMessage(chat, chat, "EURUSD buy");
                Assert.Same(heard.Task, await Task.WhenAny(heard.Task, Task.Delay(5_000)));
                Assert.Equal("EURUSD buy", await heard.Task);
            }
            finally
            {
                TelegramClientManager.OnConnectionChanged -= status;
                TelegramClientManager.OnClientReceivedMessage -= message;
                Client.Account.Password = null;
                SettingsManager.Options.ForwardChats = null;
                TelegramClientManager.CloseAllChats();
            }
        }

        /// <summary>
        /// The forward window lists a chat's authors from its history; their ticks are saved with the chat and read back,
        /// as ExecuteTradeAsync reads them to take or refuse a signal by its author.
        /// </summary>
        [Fact]
        public async Task ForwardAuthors_FromHistory_KeepTheirTicks()
        {
            SettingsManager.Options ??= new Options();
            if (!TelegramClientManager.IsConnected)
            {
                await TelegramClientManager.PreConnectionTelegram();
                await TelegramClientManager.ConnectTelegramFirstStep("+15550100");
                await TelegramClientManager.ConnectTelegramSecondStep(Client.Account.Code);
            }
            var chat = Client.Account.AddChat("Signed signals", new ChatTypeSupergroup { SupergroupId = 52 }).Chat.Id;
            Client.Account.ReceiveMessage(chat, chat, "GBPUSD sell").AuthorSignature = "Alice";
            Client.Account.ReceiveMessage(chat, chat, "GBPUSD buy").AuthorSignature = "Bob";

            var authors = (await TelegramClientManager.GetChatHistory(chat)).Select(m => m.AuthorSignature).ToList();
            Assert.Equal(new[] { "Bob", "Alice" }, authors);

            var ticked = authors.Select(a => new AuthorTelegramItem(a, a == "Alice")).ToList();
            SettingsManager.Options.ForwardChats = new[] { new TelegramChat(chat, "Signed signals", null, ChannelTradeRisk.Percentage, 0, 0, ticked, true, null, NotFoundAction.None) };
            SettingsManager.SaveSettings();
            SettingsManager.Options = null;
            SettingsManager.LoadSettings();
            System.IO.File.Delete(SettingsManager.OptionFilePath);

            var saved = SettingsManager.Options.ForwardChats.Single();
            Assert.True(saved.TakeTradeByTraderName);
            Assert.Equal(new[] { ("Bob", false), ("Alice", true) }, saved.Authors.Select(a => (a.AuthorName, a.IsEnabled)));
            SettingsManager.Options.ForwardChats = null;
        }

        /// <summary>The rating window offers 5, and opens at a stored rating of 5 as an edit.</summary>
        [Fact]
        public void RatingWindow_OffersFive()
        {
            var rating = new RatingPremiumWindowViewModel(null, new IChatLink { UserRating = 5 });

            Assert.Equal(5, rating.SelectedValue);
            Assert.Equal(Bot.Resources.UIResources.butEdit, rating.SendString);
        }
    }
}
