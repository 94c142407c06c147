using MetatraderApi.Model;
using OpenAPI.Net.Auth;
using RestClientBotty;
using Trading;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using Xunit;
using Mt = MetatraderApi.MetaTraderManager;

namespace WellaVo.Tests;

/// <summary>
/// A placed trade managed to its end on the stand-in cTrader account: each test goes through the managers and
/// the library in the order MainWindowViewModel calls them (the view model itself cannot be loaded here).
/// </summary>
[Collection("Program")]
public class TradeManagementTests : IDisposable
{
    public TradeManagementTests()
    {
        BrokerAccount.Reset();
        SettingsManager.Options = new Options
        {
            IsCTrade = true, IsCTraderReady = true, MetatraderSetup = true, MetatraderServer = "broker.example", MetatraderUser = 1001,
            MetatraderPort = 443, CTraderAccount = new CTraderAccount { AccountID = 1001 },
            CTradeToken = new Token { AccessToken = "secret", RefreshToken = "secret", ExpiresIn = DateTimeOffset.Now.AddDays(1) }
        };
        MetaTraderManager.Initialize();
        MetaTraderManager.ConnectMetatraderIfReady();
    }

    public void Dispose()
    {
        if (Mt.IsConnected) Mt.DisconnectClient();
    }

    private static ForexItem Signal(ActionType action = ActionType.Buy, string symbol = "EURUSD", decimal price = 1.1m) => new()
    {
        Symbol = symbol, ActionType = action, SymbolValue = price, StopLoss = 1.04m, TP1 = 1.11m, TP2 = 1.12m, TP3 = 1.13m
    };

    // What MainWindowViewModel.Execute sends for one TP.
    private static long Open(ForexItem item, decimal lots, decimal tp) =>
        MetaTraderManager.Execute(() => MetaTraderManager.OpenOrder(item.ActionType, lots, (double)item.SymbolValue, item.StopLoss, tp, DateTime.Now.AddDays(1), item)).Result.Result;

    // GetOrderByTicketAsync, the read UpdateTradeAfterTP1, ManageTP2Order and ProcessTP3Order start from.
    private static MetatraderApi.IMetatraderOrder Read(long ticket) =>
        MetaTraderManager.Execute(() => Mt.GetRunningOrder(ticket), true).Result.Result;

    /// <summary>
    /// MonitorTrade's TP steps: an open leg reads as open (its stop loss steps run), a leg the broker closed
    /// reads as closed or is found in the history (its TPxFinish is set), so the trade moves to the history.
    /// </summary>
    [Fact]
    public void The_legs_of_a_three_TP_signal_read_as_finished_as_the_broker_closes_them()
    {
        var item = Signal();
        var tickets = new[] { Open(item, 0.03m, item.TP1), Open(item, 0.02m, item.TP2), Open(item, 0.01m, item.TP3) };

        foreach (var ticket in tickets)
        {
            Assert.False(Read(ticket).IsClosed);
            Mt.OrderClose(ticket);
            Assert.True(Read(ticket)?.IsClosed ?? Mt.GetHistoricOrder(ticket) != null);
        }
    }

    /// <summary>
    /// "close half now" on three buys of 0.04 lots: AssignDecreasedLots closes SmartCloseHalfPercentage of each
    /// leg, snapped to the broker's lot step, and follows the rest under the ticket the broker returns.
    /// </summary>
    [Fact]
    public void Close_half_leaves_each_leg_the_rest_that_SmartCloseHalfPercentage_gives()
    {
        SettingsManager.Options.CustomModificatorTypeDictionary[SmartBottyModificationType.CloseHalf] = new[] { "close half" };
        ParserManager.FindTradeModificators("close half now", out bool _, out bool _, out bool half, out string _, out string _, out _, out _, out _);
        Assert.True(half);

        var item = Signal();
        var lotStep = Mt.GetBrokerPairLotStep(item.Symbol);
        foreach (var ticket in new[] { Open(item, 0.04m, item.TP1), Open(item, 0.04m, item.TP2), Open(item, 0.04m, item.TP3) })
        {
            var lots = Math.Round(Math.Round(0.04 * SettingsManager.Options.SmartCloseHalfPercentage / 100, 2) / lotStep) * lotStep;
            var rest = MetaTraderManager.Execute(() => Mt.OrderClosePartial(ticket, lots), true).Result.Result;

            Assert.Equal(0.02, Read(rest).Lots, 6);
        }
    }

    /// <summary>An edited signal's new SL goes to a pending leg with the item's entry price (SetNewStopLossPrice).</summary>
    [Fact]
    public void An_edited_SL_keeps_the_pending_legs_entry_price()
    {
        var item = Signal(ActionType.BuyLimit, price: 1.05m);
        var ticket = Open(item, 0.05m, item.TP1);

        Assert.True(MetaTraderManager.Execute(() => Mt.OrderModify(ticket, (double)item.SymbolValue, 1.03, (double)item.TP1, DateTime.MaxValue), true).Result.Result);

        Assert.Equal((1.05, 1.03), (BrokerAccount.Find(ticket).OpenPrice, BrokerAccount.Find(ticket).StopLoss));
    }

    /// <summary>
    /// A symbol the broker lacks: the terminal gives -1 digits (ExecuteTradeAsync stops the signal there with
    /// a notice) and -1 for an order (Execute records no ticket); the pips fall back to the symbol's usual form.
    /// </summary>
    [Fact]
    public void A_symbol_the_broker_lacks_gives_no_digits_and_no_ticket()
    {
        var item = Signal(symbol: "GBPJPY", price: 190.50m);

        Assert.True(MetaTraderManager.Execute(() => Mt.GetDigitCount(item.Symbol), true).Result.Result < 0);
        Assert.Equal(500m, MoneyManager.GetPips(item.Symbol, 190.50m, 190.00m, item.ActionType));
        Assert.True(Open(item, 0.01m, 191.00m) <= 0);
        Assert.Empty(BrokerAccount.OpenOrders());
    }
}
