using System.Reflection;
using Bot.Resources;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using RestClientBotty.Enums;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel;
using Xunit;

namespace WellaVo.Tests
{
    /// <summary>
    /// The settings window's jobs below the window: the per-pair rows (EditPairModelViewModel, the
    /// DataContext of EditPairModelWindows) and the rules that read the saved options.
    /// </summary>
    [Collection("Program")]
    public class SettingsTests
    {
        public SettingsTests()
        {
            SettingsManager.Options = new Options { PairModelList = new[] { new PairModel("EURUSD", "EUR/USD", true, 0.01d, false, ActionType.Buy, 100, 50, false) } };
        }

        /// <summary>With risk on each pair chosen, a pair's lots cell is enabled (PairModelViewModel.IsRiskPerPairEnabled).</summary>
        [Fact]
        public void Risk_on_each_pair_enables_the_lots_of_a_pair()
        {
            SettingsManager.Options.TradeRisk = MainTradeRisk.EachPair;

            Assert.True(new EditPairModelViewModel().PairModelList[0].IsRiskPerPairEnabled);
        }

        /// <summary>A pair's lots pasted with a comma are refused, not read with the comma as a thousands mark.</summary>
        [Fact]
        public void Lots_with_a_comma_are_refused_not_read_as_thousands()
        {
            var row = new EditPairModelViewModel().PairModelList[0];

            row.Lots = "0,5";

            Assert.Equal(0.01d, row.GetLots);
        }

        /// <summary>A pair's row set to one action type and saved lets only that action through.</summary>
        [Fact]
        public void A_pair_saved_as_sell_only_refuses_a_buy()
        {
            var window = new EditPairModelViewModel();
            window.PairModelList[0].AllowUniqueActionType = true;
            window.PairModelList[0].IsOn = true;

            window.SaveCommand.Execute(null);
            File.Delete(SettingsManager.OptionFilePath);

            Assert.True(SymbolsManager.IsActionTypeEnabled("EURUSD", ActionType.Sell));
            Assert.False(SymbolsManager.IsActionTypeEnabled("EURUSD", ActionType.Buy));
        }

        /// <summary>
        /// The global TP risk window (TpRiskWindowViewModel) refuses the stored zero risks, saved
        /// untouched, as zero, and the refused risk type chosen isn't kept.
        /// </summary>
        [Theory]
        [InlineData(TPTradeRisk.Percentage)]
        [InlineData(TPTradeRisk.Lots)]
        public void Zero_tp_risks_are_refused_as_zero_and_keep_the_risk_type(TPTradeRisk chosen)
        {
            var stored = SettingsManager.Options.TradeRiskTP = chosen == TPTradeRisk.Lots ? TPTradeRisk.Percentage : TPTradeRisk.Lots;
            var dialogs = new Dialogs();
            var window = new TpRiskWindowViewModel(dialogs) { UseRiskPercentage = chosen == TPTradeRisk.Percentage, UseRiskLots = chosen == TPTradeRisk.Lots };

            window.SaveCommand.Execute(null);

            Assert.Equal(UIResources.lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero, dialogs.Message);
            Assert.Equal(stored, SettingsManager.Options.TradeRiskTP);
        }

        /// <summary>
        /// A message with one of the backend's risky words is risky only while the risky-trade switch
        /// is on. The backend's word list is put in Const's cache, as its refresh would (App.RestClient
        /// doesn't load here).
        /// </summary>
        [Fact]
        public void A_risky_word_makes_a_risky_trade_only_with_the_switch_on()
        {
            WithBackendWords(ConstType.RiskyTrade, "risky", () =>
            {
                Assert.False(MoneyManager.IsSmartRiskyTrade("XAUUSD BUY now, risky"));
                SettingsManager.Options.UseSmartRiskyTrade = true;
                Assert.True(MoneyManager.IsSmartRiskyTrade("XAUUSD BUY now, risky"));
            });
        }

        /// <summary>Keeps the last message a view model shows.</summary>
        private sealed class Dialogs : IDialogCoordinator
        {
            public string? Message;

            public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings? settings = null)
            {
                Message = message;
                return Task.FromResult(MessageDialogResult.Affirmative);
            }

            public Task<string> ShowInputAsync(object context, string title, string message, MetroDialogSettings? settings = null) => Task.FromResult(string.Empty);

            public MessageDialogResult ShowModalMessageExternal(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings? settings = null) => MessageDialogResult.Affirmative;
        }

        /// <summary>Runs the check with one backend word list in Const's cache, then puts the cache back.</summary>
        internal static void WithBackendWords(ConstType type, string word, Action check)
        {
            var cache = typeof(Const).GetField("_serverConsts", BindingFlags.NonPublic | BindingFlags.Static)!;
            var saved = cache.GetValue(null);
            cache.SetValue(null, new Dictionary<ConstType, List<string>> { [type] = new() { word } });
            try
            {
                check();
            }
            finally
            {
                cache.SetValue(null, saved);
            }
        }
    }
}
