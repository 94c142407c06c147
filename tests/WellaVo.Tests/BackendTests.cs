/*
 * Runs the client's backend calls against a backend server started once for the class on a free
 * local port. The app settings are swapped to a temporary file that points both server URLs at
 * that server. Each test gets a fresh RestClient and a fresh Options, calls one route and checks
 * the Result code and the returned data. The calls use the same Const routes and model types the
 * app uses, plus the LicenseManager, MoneyManager and EconomicCalendarScheduleManager code that
 * acts on the replies. The last test runs a second, throwaway server to check retries and replies
 * that aren't JSON.
 */
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using RestClientBotty;
using RestClientBotty.Enums;
using RestClientBotty.Model;
using RestClientIxtario;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using Xunit;
using Result = RestClientBotty.Result;

namespace WellaVo.Tests;

/// <summary>
/// The backend jobs against stubs/BackendServer on a free port, through the client App start-up makes (RestClient.Initialize())
/// and the managers' code that runs here. App.RestClient (WPF) and the licence store (advapi32) don't load on Linux, so the
/// calls RequestServerManager makes through them are sent as it sends them.
/// </summary>
[Collection("Program")]
public class BackendTests : IClassFixture<BackendTests.Server>
{
    /// <summary>
    /// Class fixture: xUnit builds it once before the first test of the class and disposes it after
    /// the last, so all tests share one server, one temporary folder and the swapped settings.
    /// </summary>
    public sealed class Server : IDisposable
    {
        /// <summary>
        /// Read before the constructor replaces Controller.Settings, so Dispose can put the
        /// original back for the other classes of the collection.
        /// </summary>
        private readonly AppSettings _settings = Controller.Settings;
        public readonly string Folder = Directory.CreateTempSubdirectory("wellavo-backend-").FullName;
        public readonly WebApplication App;

        public Server()
        {
            // Port 0 lets the OS pick a free port; support messages are written under the
            // fixture's folder, where SupportMessageIsDeliveredWithItsLog looks for them.
            App = BackendServer.Program.Start("http://127.0.0.1:0", Path.Combine(Folder, "support"));
            // Once the server has started, its first address carries the port actually bound, not
            // 0.
            string url = App.Urls.First(), file = Path.Combine(Folder, "appsettings.json");
            // The doubled braces are literal braces of the interpolated string, giving a JSON
            // object whose two URL keys both name this server.
            File.WriteAllText(file, $"{{ \"Server_Url\": \"{url}\", \"Server_Url_v2\": \"{url}\" }}");
            Controller.Settings = new AppSettings(file);
        }

        public void Dispose()
        {
            // Settings are restored first, then the server is stopped, then the folder is deleted
            // recursively with the settings file and the support messages in it.
            Controller.Settings = _settings;
            App.StopAsync().Wait();
            Directory.Delete(Folder, true);
        }
    }

    private readonly Server _server;
    /// <summary>
    /// xUnit makes a new instance per test and the fixture exists before it, so each test's client
    /// is built after Controller.Settings points at the test server's file.
    /// </summary>
    private readonly RestClient _client = RestClient.Initialize();
    private static readonly LicenseModel Licence = new() { License = "LIC-123", AppID = "app-1" };

    public BackendTests(Server server)
    {
        _server = server;
        // Fresh Options per test, so a test that sets PriceRangeSelection or the calendar options
        // doesn't leak into the next.
        SettingsManager.Options = new Options();
    }

    [Fact]
    public async Task LicenceCheckAndRegistrationAreRefused()
    {
        // Three refusals for the same licence key: the check reports NotFound, while the
        // registration and the account lookup report InvalidLicense.
        var check = await _client.PostRequestAsync<LicenseModel, InfoDataEntity<LicenseModel>>(Const.IS_REGISTER_V2, Licence);
        var register = await _client.PostRequestAsync<LicenseModel, InfoDataEntity<LicenseModel>>(Const.REGISTER_LICENSE_V2, new LicenseModel { Email = "a@b.c", License = "LIC-123", AppID = "app-1" });
        var account = await RequestServerManager.GetMyAccount(new LicenseModel { License = "LIC-123" });

        Assert.Equal(Result.NotFound, check.Result);
        Assert.Equal(Result.InvalidLicense, register.Result);
        Assert.Equal(Result.InvalidLicense, account.Result);
        // Item3 of the returned tuple is the Result; an empty licence gives EmptyFields.
        Assert.Equal(Result.EmptyFields, (await LicenseManager.TryRegisterLicense("a@b.c", "")).Item3);
    }

    [Fact]
    public async Task SignalIsParsedAndItsRangeApplied()
    {
        var parsed = await Parse("EURUSD BUY 1.0850 - 1.0870\nSL 1.0800\nTP 1.0900\nTP 1.0950");
        // The item starts from the parsed SymbolValue; with MiddlePrice, SetPriceRange turns the
        // range into (1.0850 + 1.0870) / 2 = 1.0860, the 1.086 asserted below.
        var item = new ForexItem { SymbolValue = parsed.Data.SymbolValue };
        SettingsManager.Options.PriceRangeSelection = PriceRangeSelection.MiddlePrice;
        MoneyManager.SetPriceRange(item, parsed.Data);

        Assert.Equal(Result.Success, parsed.Result);
        Assert.Equal(("EURUSD", "EUR", "USD", ActionType.Buy), (parsed.Data.Symbol, parsed.Data.SymbolBase, parsed.Data.SymbolQuote, parsed.Data.ExecutionType));
        // Only two TP lines in the text, so TP3 stays 0.
        Assert.Equal((1.08m, 1.09m, 1.095m, 0m), (parsed.Data.StopLoss, parsed.Data.TP1, parsed.Data.TP2, parsed.Data.TP3));
        Assert.Equal(1.086m, item.SymbolValue);
    }

    [Theory]
    [InlineData("Good morning everyone", Result.Error, "invalid signal")]
    [InlineData("XAUUSD SELL 2035 SL 2045", Result.TpNotFound, "tp not found")]
    public async Task ParseFailureKeepsTheItemAndItsMessage(string text, Result result, string error)
    {
        var parsed = await Parse(text);

        Assert.Equal(result, parsed.Result);
        // Lower-cased so the check ignores the server's capitalisation; Data is present even on
        // failure, since it carries ErrorMessage.
        Assert.Contains(error, parsed.Data.ErrorMessage.ToLower());
    }

    [Theory]
    [InlineData(RiskType.Percentage, 1, 0.2, 100)]
    [InlineData(RiskType.RiskMoney, 50, 0.1, 50)]
    public async Task LotsFollowTheRisk(RiskType type, double risk, decimal lot, decimal money)
    {
        // CloseSubOpen × ContractSize × QuoteHomeCurrencyValue = 0.005 × 100000 × 1 = 500 per lot,
        // and the expected rows agree with money / 500: 1% of 10000 = 100 gives 0.2 lots, a fixed
        // 50 gives 0.1.
        var model = new ForexItemLotModel
        {
            Symbol = "EURUSD", ExecutionType = ActionType.Buy, RiskPercentageDouble = risk, RisqueType = type,
            AccountAmount = 10000, AccountCurrency = AccountCurrency.USD.ToString(), CloseSubOpen = 0.005, ContractSize = 100000,
            QuoteHomeCurrencyValue = 1, MinLot = 0.01, LotStep = 0.01, LotMax = 50
        };
        var lots = await _client.PostRequestAsync<ForexItemLotModel, InfoDataEntity<ForexItemLotModel>>(Const.GET_LOTS_V4, model);

        Assert.Equal(Result.Success, lots.Result);
        Assert.Equal((lot, money), (lots.Data.MicroLotResult, lots.Data.MicroLotValueUSDResult));
    }

    [Fact]
    public async Task KeywordListsCoverEveryConstType()
    {
        var version = await _client.GetInfoDataRequestAsync<string>(Const.GET_CONSTS_VERSION_V7);
        var count = await _client.GetInfoDataRequestAsync<int>(Const.GET_CONSTS_COUNT_V6);
        var lists = await _client.GetInfoDataRequestAsync<Dictionary<ConstType, List<string>>>(Const.GET_CONSTS_V6);

        Assert.False(string.IsNullOrEmpty(version.Data));
        // Both key sets are ordered before comparing, so the dictionary's order doesn't matter,
        // only that every ConstType and nothing else is present.
        Assert.Equal(Enum.GetValues<ConstType>().Order(), lists.Data.Keys.Order());
        // The count route must equal the total number of words across all lists.
        Assert.Equal(count.Data, lists.Data.Values.Sum(l => l.Count));
        Assert.Contains(lists.Data[ConstType.Close], w => w.Length > 0);
    }

    [Fact]
    public async Task CalendarBlocksOnlyThePairsOfTodaysEvents()
    {
        var calendar = await _client.PostRequestAsync<LicenseModel, InfoDataEntity<EconomicCalendarModel[]>>(Const.GET_ECONOMIC_CALENDAR_V2, Licence);
        // Stored as LoadEconomicCalendar does; today's high-impact USD event is inside a day-long window.
        SettingsManager.Options = new Options
        {
            EconomicCalendarList = calendar.Data.ToList(), LastCheckEconomicCalendar = DateTime.UtcNow.Date, UseHighImpact = true,
            UseHighBefore = true, UseHighAfter = true, BeforeEconomicMinHigh = 1440, AfterEconomicMinHigh = 1440
        };

        Assert.Equal(Result.Success, calendar.Result);
        // Both windows are 1440 minutes, a whole day either side, so any high-impact event of
        // today counts; EUR/USD is blocked through its USD side.
        Assert.True(EconomicCalendarScheduleManager.EconomicCalendarIsBlocked(new ForexItem { SymbolBase = "EUR", SymbolQuote = "USD" }, out var before, out var after));
        // Across the before and after lists together, exactly one entry may be a high-impact USD
        // event.
        Assert.Single(before.Concat(after), e => e.Currency == "USD" && e.EconomicImpact == EconomicImpact.High);
        // The same options leave EUR/GBP free, as neither of its currencies has a blocking event
        // in the window.
        Assert.False(EconomicCalendarScheduleManager.EconomicCalendarIsBlocked(new ForexItem { SymbolBase = "EUR", SymbolQuote = "GBP" }, out _, out _));
    }

    [Fact]
    public async Task UpdatesListReleasesWithVersions()
    {
        var updates = await _client.GetInfoDataRequestAsync<List<TelverexUpdateModel>>(Const.GET_UPDATES);

        Assert.Equal(Result.Ok, updates.Result);
        // The highest release is found by comparing the values GetVersion returns, and must be
        // 1.1.0.
        Assert.Equal(new Version(1, 1, 0), updates.Data.Max(u => u.GetVersion()));
    }

    [Fact]
    public async Task SupportMessageIsDeliveredWithItsLog()
    {
        var sent = await _client.PostRequestAsync(Const.SEND_MESSAGE_TO_SUPPORT, new SupportMessageModel
        {
            MailFrom = "a@b.c", Username = "trader", Message = "It stopped.", Bytes = [1, 2, 3], AttachmentName = "log.txt"
        });
        // Single: this is the only test of the class that posts to support, and each message gets
        // its own directory under the fixture's support folder.
        string dir = Directory.GetDirectories(Path.Combine(_server.Folder, "support")).Single();

        Assert.Equal(Result.Ok, sent.Result);
        Assert.Contains("It stopped.", File.ReadAllText(Path.Combine(dir, "message.txt")));
        // The attachment is stored byte for byte under its AttachmentName.
        Assert.Equal([1, 2, 3], File.ReadAllBytes(Path.Combine(dir, "log.txt")));
    }

    [Fact]
    public async Task PremiumIsUnpaid()
    {
        var rating = await _client.PostRequestAsync(Const.POST_BOTTY_PREMIUM_RATING, new RatingPremium { ChannelID = -100123, RatingAverage = 4, License = Licence });
        var premium = await _client.PostRequestAsync<LicenseModel, InfoDataEntity<PremiumLinksV2[]>>(Const.GET_PREMIUM_DATA_V3, Licence);

        Assert.Equal(Result.No, rating.Result);
        Assert.Equal(Result.No, premium.Result);
    }

    [Fact]
    public async Task PairValueIsTheAccountCurrencyInTheQuoteCurrency()
    {
        // As MainWindowViewModel.AppplyHomeCurrencyValue asks for USDJPY: account currency in Email, quote in TransactionID.
        var value = await _client.PostRequestAsync<LicenseModel, InfoDataEntity<decimal>>(Const.GET_PAIR_VALUE,
            new LicenseModel { License = Licence.License, AppID = Licence.AppID, Email = "USD", TransactionID = "JPY" });

        Assert.Equal(Result.Ok, value.Result);
        Assert.Equal(150.12m, value.Data);
    }

    [Fact]
    public async Task ServerErrorsAreRetriedOnceAndBadRepliesAreErrors()
    {
        // Counts requests to /healthy: odd calls fail with 503, even calls succeed.
        int calls = 0;
        var builder = WebApplication.CreateBuilder();
        // Keeps the throwaway server's logs out of the test output.
        builder.Logging.ClearProviders();
        // await using stops and disposes the server when the test ends, whether or not an
        // assertion fails.
        await using var flaky = builder.Build();
        flaky.Urls.Add("http://127.0.0.1:0");
        flaky.MapGet("/healthy", () => ++calls % 2 == 1 ? Results.StatusCode(503) : Results.Text("{\"Result\":\"Success\",\"Data\":true}"));
        flaky.MapGet("/down", () => Results.StatusCode(503));
        flaky.MapGet("/get_updates", () => Results.Text("<html>maintenance</html>", "text/html"));
        await flaky.StartAsync();
        var client = new RestClient(flaky.Urls.First());

        // One 503 and then a success: the value arrives and the handler ran twice, so the client
        // repeated the failed call once.
        Assert.True((await client.GetInfoDataRequestAsync<bool>(Const.HEALTHY)).Data);
        Assert.Equal(2, calls);
        // A route that always answers 503 ends in a WebException instead of a Result.
        await Assert.ThrowsAsync<WebException>(() => client.GetInfoDataRequestAsync<bool>("/down"));
        // The fixture's client is unaffected by the throwaway server.
        Assert.True((await _client.GetInfoDataRequestAsync<bool>(Const.HEALTHY)).Data);
        // An HTML page where JSON is expected comes back as Result.Error, not as an exception.
        Assert.Equal(Result.Error, (await client.GetInfoDataRequestAsync<List<TelverexUpdateModel>>(Const.GET_UPDATES)).Result);
    }

    /// <summary>
    /// Posts the text as a bot-origin message with the shared licence; every parse test goes
    /// through here.
    /// </summary>
    private Task<InfoDataEntity<ForexItemModel>> Parse(string text) =>
        _client.PostRequestAsync<MessageModel, InfoDataEntity<ForexItemModel>>(Const.PARSE_MESSAGE, new MessageModel
        {
            Message = text, License = Licence, IsBotty = true
        });
}
