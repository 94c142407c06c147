using System.Collections.Concurrent;
using System.Text.Json;
using WellaVo.Managers;
using WellaVo.Settings;
using Xunit;

namespace WellaVo.Tests
{
    /// <summary>
    /// The Firestore signal feed through FirebaseManager on the Firestore stand-in (documents are JSON files in the folder
    /// FIRESTORE_FOLDER names). The feed starts only for the premium tier, which nothing grants here, so the tests start it
    /// through FirebaseManager.Init, as LicenseManager would.
    /// </summary>
    [Collection("Program")]
    public class FirebaseTests
    {
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "wellavo-firestore-" + Guid.NewGuid().ToString("N"));
        static readonly ConcurrentQueue<(string Text, long Id, long ReplyTo, string DocumentId)> Heard = new();
        static readonly Lazy<Task> Started = new(Start);

        static async Task Start()
        {
            SettingsManager.Options ??= new Options();
            Environment.SetEnvironmentVariable("FIRESTORE_FOLDER", Folder);
            // A handler stays on for the whole class, as the main window's does.
            FirebaseManager.OnNewMessage += (text, id, replyTo, documentId) => Heard.Enqueue((text, id, replyTo, documentId));
            await FirebaseManager.Init(true);
            // The first snapshot is ignored: a document caught in it is never read, so probes go in until one is read.
            for (int i = 0; i < 10 && !await Add("Gold", "probe" + i, new { Account = "Gold" }); i++)
            {
            }
        }

        /// <summary>Writes a document and waits until the feed has read it (FirebaseManager logs each document it reads).</summary>
        static async Task<bool> Add(string collection, string id, object fields)
        {
            var read = new TaskCompletionSource();
            Action<string> handler = line => { if (line.EndsWith(" : " + id)) read.TrySetResult(); };
            Logger.OnLog += handler;
            try
            {
                Directory.CreateDirectory(Path.Combine(Folder, collection));
                var temp = Path.Combine(Folder, id + ".tmp");
                File.WriteAllText(temp, JsonSerializer.Serialize(fields));
                File.Move(temp, Path.Combine(Folder, collection, id + ".json"));
                return await Task.WhenAny(read.Task, Task.Delay(1_000)) == read.Task;
            }
            finally
            {
                Logger.OnLog -= handler;
            }
        }

        /// <summary>Adds the documents one after the other, then a marker that always passes, and gives what reached the flow.</summary>
        static async Task<string[]> Feed(params (string Id, object Fields)[] documents)
        {
            await Started.Value;
            Heard.Clear();
            foreach (var (id, fields) in documents) Assert.True(await Add("Gold", id, fields));
            var marker = "marker" + Guid.NewGuid().ToString("N");
            Assert.True(await Add("Gold", marker, new { Account = "Other", OpenedTrade = "marker", Infos = new { } }));
            for (int i = 0; i < 100 && !Heard.Any(h => h.DocumentId == marker); i++) await Task.Delay(10);
            return Heard.Select(h => h.DocumentId).Where(d => d != marker).ToArray();
        }

        static void Allow(string source, bool on)
        {
            var options = SettingsManager.Options;
            switch (source)
            {
                case "Gold": options.PassionTradingGold = on; break;
                case "Crypto": options.PassionTradingCrypto = on; break;
                case "Forex": options.PassionTradingForex = on; break;
                case "Indices": options.PassionTradingIndices = on; break;
                case "Montante": options.PassionTradingMontante = on; break;
            }
        }

        [Fact]
        public async Task DocumentAdded_ReachesTheSignalFlow_AndSoDoesItsReply()
        {
            var id = "signal" + Guid.NewGuid().ToString("N");
            Assert.Equal(new[] { id }, await Feed((id, new { Account = "Gold", OpenedTrade = "XAUUSD BUY", Infos = new { entry = 1950, tp2 = 1960, stoploss = 1940 } })));

            var signal = Heard.First(h => h.DocumentId == id);
            Assert.Equal(string.Join(Environment.NewLine, "XAUUSD BUY", "Entry => 1950", "TP2 => 1960", "SL => 1940", ""), signal.Text);
            Assert.Equal(0, signal.ReplyTo);

            // A reply counts only in the minute it was launched.
            if (DateTime.UtcNow.Second >= 58) await Task.Delay(2_500);
            Heard.Clear();
            var reply = "reply" + Guid.NewGuid().ToString("N");
            var launchedAt = new Dictionary<string, string> { ["timestampValue"] = DateTime.UtcNow.ToString("o") };
            Assert.True(await Add(id + "_Detailed_Message", reply, new { Status = "TP1 hit", LaunchedAt = launchedAt }));
            for (int i = 0; i < 100 && Heard.IsEmpty; i++) await Task.Delay(10);
            Assert.Equal(("TP1 hit\n", signal.Id, reply), (Heard.Single().Text, Heard.Single().ReplyTo, Heard.Single().DocumentId));
        }

        /// <summary>Each asset's setting stops its documents; a "Montante" document goes by its own setting and gets the broker alias mark.</summary>
        [Theory]
        [InlineData("Gold", false, "Gold")]
        [InlineData("Crypto", false, "Crypto")]
        [InlineData("Forex", false, "Forex")]
        [InlineData("Indices", false, "Indices")]
        [InlineData("Forex", true, "Montante")]
        public async Task SourceSetting_Off_KeepsItsDocumentsOut(string account, bool isMontante, string source)
        {
            var off = "off" + Guid.NewGuid().ToString("N");
            var on = "on" + Guid.NewGuid().ToString("N");
            object Document() => new { Account = account, isMontante, OpenedTrade = "SIGNAL", Infos = new { entry = 1 } };
            await Started.Value;
            try
            {
                Allow(source, false);
                Assert.Empty(await Feed((off, Document())));
                Allow(source, true);
                Assert.Equal(new[] { on }, await Feed((on, Document())));
                Assert.Equal(isMontante, Heard.First().Text.EndsWith(TelegramManager.BROKER_ALIAS_CHARACTER + Environment.NewLine));
            }
            finally
            {
                Allow(source, true);
            }
        }

        [Fact]
        public async Task UserConversation_IsWrittenToTheUsersDocument()
        {
            await Started.Value;
            var user = "user" + Guid.NewGuid().ToString("N");
            await FirebaseManager.AddMessageAsync(user, "Welcome");
            await FirebaseManager.UpdateUserAsync(user, useBotLastOpenedTime: true);

            var message = Directory.GetFiles(Path.Combine(Folder, "Users", user, "Messages")).Single();
            Assert.Contains("\"Welcome\"", File.ReadAllText(message));
            var document = File.ReadAllText(Path.Combine(Folder, "Users", user + ".json"));
            Assert.Contains("BotLastOpenedTime", document);
        }
    }
}
