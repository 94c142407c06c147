using RestClientBotty;
using RestClientBotty.Enums;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using Xunit;

namespace WellaVo.Tests
{
    /// <summary>
    /// The jobs of MainWindowViewModel and SettingsViewModel. Both classes hold WPF-typed fields
    /// (Visibility, Brush, ICollectionView, BitmapImage) and cannot be loaded here, so each test goes
    /// through the managers the view model calls, in the order it calls them.
    /// </summary>
    [Collection("Program")]
    public class ViewModelTests
    {
        private const string Signal = "EURUSD BUY 1.0842 SL 1.0800 TP 1.0900";

        public ViewModelTests()
        {
            SettingsManager.Options = new Options { PairModelList = new[] { new PairModel("EURUSD", "EUR/USD", true, 0.01d, false, ActionType.Buy, 100, 50, false) } };
            SettingsManager.Historical = new Historical();
        }

        /// <summary>
        /// TL_OnNewMessageReceived / ExecuteTradeAsync / SendTrade: the backend parses the signal, the
        /// symbol filter lets it through, the backend sizes the lots from the account, and the order
        /// goes to the broker through the app's MetaTraderManager.
        /// </summary>
        [Fact]
        public async Task Signal_is_parsed_sized_and_sent_as_an_order()
        {
            var server = BackendServer.Program.Start("http://127.0.0.1:0");
            try
            {
                var client = new RestClientIxtario.RestClient(server.Urls.First());
                var parsed = await client.PostRequestAsync<MessageModel, InfoDataEntity<ForexItemModel>>(Const.PARSE_MESSAGE, new MessageModel { Message = Signal, IsBotty = true });
                Assert.Equal(RestClientBotty.Result.Success, parsed.Result);
                var item = new ForexItem { Symbol = parsed.Data.Symbol, ActionType = parsed.Data.ExecutionType, SymbolValue = parsed.Data.SymbolValue, StopLoss = parsed.Data.StopLoss, TP1 = parsed.Data.TP1 };
                Assert.True(SymbolsManager.IsEnabled(item.Symbol));

                MetatraderApi.MetaTraderManager.Initialize(true);
                MetatraderApi.MetaTraderManager.BeginConnect("broker.example", 1001, "secret", out var error);
                Assert.True(MetatraderApi.MetaTraderManager.IsConnected, error);
                var lots = await client.PostRequestAsync<ForexItemLotModel, InfoDataEntity<ForexItemLotModel>>(Const.GET_LOTS_V4, new ForexItemLotModel
                {
                    Symbol = item.Symbol,
                    CloseSubOpen = (double)(item.SymbolValue - item.StopLoss),
                    AccountAmount = (int)MetatraderApi.MetaTraderManager.GetAccountBalance(),
                    RiskPercentageDouble = 1,
                    RisqueType = RiskType.Percentage,
                    ContractSize = MetatraderApi.MetaTraderManager.GetContractSize(item.Symbol),
                    MinLot = MetatraderApi.MetaTraderManager.GetMinLot(item.Symbol),
                    LotStep = MetatraderApi.MetaTraderManager.GetBrokerPairLotStep(item.Symbol)
                });
                Assert.Equal(RestClientBotty.Result.Success, lots.Result);
                item.LotsTP1 = lots.Data.MicroLotResult;

                var ticket = (await Managers.MetaTraderManager.Execute(() => Managers.MetaTraderManager.OpenOrder(item.ActionType, item.LotsTP1, (double)item.SymbolValue, item.StopLoss, item.TP1, DateTime.Now, item))).Result;
                var order = MetatraderApi.MetaTraderManager.GetAllOpenedOrders().Single(o => o.Ticket == ticket);
                Assert.Equal((double)item.LotsTP1, order.Lots, 6);
            }
            finally
            {
                MetatraderApi.MetaTraderManager.DisconnectClient();
                await server.StopAsync();
            }
        }

        /// <summary>
        /// A reply is a management command when it holds one of the user's keywords
        /// (ParserManager.FindTradeModificators, called by TL_OnNewMessageReceived).
        /// </summary>
        [Theory]
        [InlineData("please CLOSE now", "close")]
        [InlineData("close half of it", "half")]
        [InlineData("move sl to 1.0850", "sl")]
        [InlineData("set to BE", "be")]
        [InlineData("running well", "")]
        public void Management_command_is_found_by_its_keyword(string reply, string expected)
        {
            var keywords = SettingsManager.Options.CustomModificatorTypeDictionary;
            keywords[SmartBottyModificationType.Close] = new[] { "close" };
            keywords[SmartBottyModificationType.CloseHalf] = new[] { "close half" };
            keywords[SmartBottyModificationType.SetStopLoss] = new[] { "move sl" };
            keywords[SmartBottyModificationType.SetBreakeven] = new[] { "to be" };

            ParserManager.FindTradeModificators(reply, out bool breakeven, out bool close, out bool half, out string sl, out string tp, out _, out _, out _);

            string found = half ? "half" : close ? "close" : sl != null ? "sl" : breakeven ? "be" : tp != null ? "tp" : "";
            Assert.Equal(expected, found);
        }

        /// <summary>
        /// A backend close word closes where it stands as a word, at the end of the reply too; a word it
        /// begins ("closed") doesn't close.
        /// </summary>
        [Theory]
        [InlineData("eurusd close", true)]
        [InlineData("eurusd closed in profit", false)]
        public void A_backend_close_word_closes_only_as_a_word(string reply, bool closes)
        {
            SettingsTests.WithBackendWords(ConstType.Close, "close", () =>
            {
                ParserManager.FindTradeModificators(reply, out _, out bool close, out _, out _, out _, out _, out _, out _);
                Assert.Equal(closes, close);
            });
        }

        /// <summary>The settings window's changes are saved and read back (SettingsManager).</summary>
        [Fact]
        public void Settings_are_saved_and_loaded()
        {
            SettingsManager.Options.MaxTradeCount = 7;
            SettingsManager.Options.Autosubmit = true;
            SettingsManager.SaveSettings();
            SettingsManager.Options = null;

            SettingsManager.LoadSettings();
            File.Delete(SettingsManager.OptionFilePath);

            Assert.Equal(7, SettingsManager.Options.MaxTradeCount);
            Assert.True(SettingsManager.Options.Autosubmit);
        }

        /// <summary>The history's export command writes one CSV row per trade.</summary>
        [Fact]
        public void History_is_exported_as_csv()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            var trades = new[] { new ForexItem { Symbol = "EURUSD" }, new ForexItem { Symbol = "XAUUSD" } };

            MiscHelper.ExportHistoricToCSV(trades, file);

            var rows = File.ReadAllLines(file);
            File.Delete(file);
            Assert.Equal(2, rows.Length);
            Assert.Contains("XAUUSD", rows[1]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_disabled_symbol_is_refused(bool enabled)
        {
            SettingsManager.Options.PairModelList[0].Enabled = enabled;

            Assert.Equal(enabled, SymbolsManager.IsEnabled("EURUSD"));
        }

        /// <summary>Trading hours: a signal outside the schedule window is refused.</summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void An_hour_outside_the_window_is_refused(bool wholeDay, bool blocked)
        {
            SettingsManager.Options.AllowTradingBySchedule = true;
            SettingsManager.Options.UseCustomSchedule1 = true;
            SettingsManager.Options.StartCustomTime1 = DateTime.MinValue;
            SettingsManager.Options.EndCustomTime1 = wholeDay ? DateTime.MinValue.AddDays(1).AddTicks(-1) : DateTime.MinValue;

            Assert.Equal(blocked, EconomicCalendarScheduleManager.CustomScheduleIsBlocked(out _));
        }

        /// <summary>A window whose start is later in the day than its end runs across midnight.</summary>
        [Fact]
        public void A_window_across_midnight_lets_its_hours_through()
        {
            SettingsManager.Options.AllowTradingBySchedule = true;
            SettingsManager.Options.UseCustomSchedule1 = true;
            SettingsManager.Options.StartCustomTime1 = DateTime.UtcNow.AddHours(-1);
            SettingsManager.Options.EndCustomTime1 = DateTime.UtcNow.AddHours(-2);

            Assert.False(EconomicCalendarScheduleManager.CustomScheduleIsBlocked(out _));
        }

        /// <summary>An important event of one of the pair's currencies blocks trading for a while after it.</summary>
        [Theory]
        [InlineData("USD", true)]
        [InlineData("JPY", false)]
        public void A_blocked_calendar_slot_is_refused(string currency, bool blocked)
        {
            var options = SettingsManager.Options;
            options.UseHighImpact = options.UseHighAfter = true;
            options.LastCheckEconomicCalendar = DateTime.UtcNow;
            options.EconomicCalendarList = new List<EconomicCalendarModel> { new() { Currency = currency, EconomicImpact = EconomicImpact.High, Date = DateTime.UtcNow.AddSeconds(-1), Event = "Rates" } };
            var item = new ForexItem { Symbol = "EURUSD", SymbolBase = "EUR", SymbolQuote = "USD" };

            Assert.Equal(blocked, EconomicCalendarScheduleManager.EconomicCalendarIsBlocked(item, out _, out _));
        }
    }
}
