/*
 * These tests run the trade jobs through MetaTraderManager on a BrokerAccount that is reset for
 * each test and that quotes EURUSD at bid 1.1 and ask 1.1002. Each test builds a ForexItem signal
 * and opens orders the way the main window does, through Execute and OpenOrder. It then reads the
 * booked Deal by ticket, or acts on the running order through the Mt client. The constructor
 * resets the account, replaces SettingsManager.Options and connects. Dispose disconnects, so every
 * test starts from the same static state, and the shared collection keeps these tests from running
 * at the same time.
 */
using System.Globalization;
using MetatraderApi.Model;
using OpenAPI.Net.Auth;
using RestClientBotty;
using Trading;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using Xunit;
using Mt = MetatraderApi.MetaTraderManager;

namespace WellaVo.Tests;

/// <summary>
/// The trade jobs through WellaVo.Managers.MetaTraderManager and the code below the main window that carries
/// them, on the stand-in cTrader account of stubs/Trading (the program's cTrader set-up needs no OS credential store).
/// </summary>
[Collection("Program")]
public class TradingTests : IDisposable
{
    /// <summary>
    /// Used both as the signal's ChannelID and as the one forward chat, so an order's comment can
    /// be traced back to that chat's name.
    /// </summary>
    private const long Chat = -100123;

    public TradingTests()
    {
        // Clears the account's deals and balance, so tickets and the asserted 10000 balance never
        // carry over from an earlier test.
        BrokerAccount.Reset();
        // Options is replaced as a whole. Flags a previous test changed, such as ReconnectCount,
        // OneClickingMode or the alias list, return to their defaults here.
        SettingsManager.Options = new Options
        {
            IsCTrade = true, IsCTraderReady = true, MetatraderSetup = true, MetatraderServer = "broker.example", MetatraderUser = 1001,
            MetatraderPort = 443, CTraderAccount = new CTraderAccount { AccountID = 1001 },
            CTradeToken = new Token { AccessToken = "secret", RefreshToken = "secret", ExpiresIn = DateTimeOffset.Now.AddDays(1) },
            ForwardChats = new[] { new TelegramChat(Chat, "Gold Signals #1", null, default, 0, 0, null, false, null, default) }
        };
        MetaTraderManager.Initialize();
        // Needs the options set above. After this call the account is logged in, which the first
        // test asserts.
        MetaTraderManager.ConnectMetatraderIfReady();
    }

    public void Dispose()
    {
        // Only disconnects if still connected, because some tests drop the connection themselves.
        if (Mt.IsConnected) Mt.DisconnectClient();
    }

    /// <summary>
    /// The lots per level (0.03, 0.02, 0.01) are all different, so every assertion can tell which
    /// level an order came from.
    /// </summary>
    private static ForexItem Signal(ActionType action, decimal price = 1.1m, string symbol = "EURUSD") => new()
    {
        Symbol = symbol, ActionType = action, ChannelID = Chat, SymbolValue = price, StopLoss = 1.09m,
        TP1 = 1.11m, TP2 = 1.12m, TP3 = 1.13m, LotsTP1 = 0.03m, LotsTP2 = 0.02m, LotsTP3 = 0.01m
    };

    // What MainWindowViewModel.Execute(ForexItem) sends for one level.
    private static long Open(ForexItem item, decimal lots, decimal tp) =>
        MetaTraderManager.Execute(() => MetaTraderManager.OpenOrder(item.ActionType, lots, (double)item.SymbolValue, item.StopLoss, tp,
            DateTime.Now.AddDays(1), item)).Result.Result;

    /// <summary>
    /// Reads the account's own record of a ticket, not the client's view, so the tests check what
    /// the broker actually booked.
    /// </summary>
    private static Deal Deal(long ticket) => BrokerAccount.Find(ticket);

    [Fact]
    public void Connect_when_ready_logs_in_the_stored_account()
    {
        Assert.True(Mt.IsConnected);
        Assert.Equal(10000, Mt.GetAccountBalance());
    }

    [Fact]
    public void Keep_alive_reconnects_a_dropped_account_and_clears_the_retry_count()
    {
        Mt.DisconnectClient();
        SettingsManager.Options.ReconnectCount = 5;

        // With the account dropped and a retry count of 5, this call must log in again and reset
        // the count to 0.
        MetaTraderManager.KeepMetatraderAlive();

        Assert.True(Mt.IsConnected);
        Assert.Equal(0, SettingsManager.Options.ReconnectCount);
    }

    [Fact]
    public void Keep_alive_leaves_an_account_the_user_disconnected()
    {
        Mt.DisconnectClient();
        // This flag is static, and the finally block clears it, so later tests still reconnect.
        Mt.DisconnectedbyUser = true;
        try
        {
            MetaTraderManager.KeepMetatraderAlive();
            Assert.False(Mt.IsConnected);
        }
        finally { Mt.DisconnectedbyUser = false; }
    }

    [Fact]
    public void A_signal_is_placed_as_one_order_per_TP_with_its_lots_SL_TP_and_the_chat_as_comment()
    {
        var item = Signal(ActionType.Buy);
        // Three separate orders, one per TP level, each with its own lots and take profit.
        var tickets = new[] { Open(item, item.LotsTP1, item.TP1), Open(item, item.LotsTP2, item.TP2), Open(item, item.LotsTP3, item.TP3) };

        Assert.Equal(new[] { 0.03, 0.02, 0.01 }, tickets.Select(t => Deal(t).Lots));
        Assert.Equal(new[] { 1.11, 1.12, 1.13 }, tickets.Select(t => Deal(t).TakeProfit));
        // The comment is the chat name "Gold Signals #1" with its spaces and '#' removed. Type 0
        // is a buy, and the stop loss of 1.09 is shared by all three orders.
        Assert.All(tickets.Select(Deal), d => Assert.Equal(("EURUSD", 0, 1.09, "GoldSignals1"), (d.Symbol, d.Type, d.StopLoss, d.Comment)));
    }

    [Fact]
    public void Always_take_last_TP_sends_one_order_with_the_lots_of_every_level_and_TP3()
    {
        var item = Signal(ActionType.Sell);
        // All three levels collapse into one order: 0.03 + 0.02 + 0.01 = 0.06 lots, with the last
        // take profit of 1.13. Type 1 is a sell.
        var ticket = MetaTraderManager.OpenMultipleWithStopLoss(item.ActionType, item.SymbolValue, item.StopLoss, item.LotsTP1, item.LotsTP2,
            item.LotsTP3, item.TP1, item.TP2, item.TP3, DateTime.Now, item);

        Assert.Equal((1, 0.06, 1.13), (Deal(ticket).Type, Deal(ticket).Lots, Deal(ticket).TakeProfit));
    }

    [Theory]
    [InlineData(ActionType.Buy, 0, 1.1002)]
    [InlineData(ActionType.Sell, 1, 1.1)]
    [InlineData(ActionType.BuyLimit, 2, 1.05)]
    [InlineData(ActionType.SellLimit, 3, 1.15)]
    [InlineData(ActionType.BuyStop, 4, 1.15)]
    [InlineData(ActionType.SellStop, 5, 1.05)]
    public void Market_actions_open_at_the_quote_and_pending_ones_wait_at_their_price(ActionType action, int type, double openPrice)
    {
        // A market order gets a signal price of 1.2 that must be ignored: a buy fills at the ask
        // of 1.1002 and a sell at the bid of 1.1. A pending order keeps its own price, for example
        // a BuyLimit at 1.05.
        var item = Signal(action, (decimal)(action.IsOderAction() ? openPrice : 1.2));
        var deal = Deal(Open(item, 0.01m, item.TP1));

        Assert.Equal((type, openPrice), (deal.Type, deal.OpenPrice));
        // Types above 1 are the pending kinds, and only those must come back as order actions on
        // the running order.
        Assert.Equal(type > 1, MetatraderApi.MetatraderHelper.IsOderAction(Mt.GetRunningOrder(deal.Ticket).Action));
    }

    [Theory]
    [InlineData(true, 1.1002)]
    [InlineData(false, 1.1)]
    public void The_manual_trade_takes_the_ask_for_a_buy_and_the_bid_for_a_sell(bool isBuy, double price)
    {
        // MainWindowViewModel.GetSymbolValueToPrice's lookup for the manual-trade form.
        Assert.Equal(price, Mt.GetSymbolValue("EURUSD", MetaTraderManager.ActionTypeToACTION_TYPE(isBuy ? ActionType.Buy : ActionType.Sell), false, false));
    }

    [Fact]
    public void A_refused_order_gives_no_ticket_and_tells_the_bot_chat()
    {
        var notices = new List<string>();
        // The handler is kept in a variable so that the same delegate can be detached from the
        // static event in the finally block.
        Action<string, bool> handler = (text, _) => notices.Add(text);
        TelegramClientManager.OnBottyCustomMessage += handler;
        try
        {
            var item = Signal(ActionType.Buy);
            var result = MetaTraderManager.Execute(() => MetaTraderManager.OpenOrder(item.ActionType, 0.001m, 1.1, item.StopLoss, item.TP1, DateTime.Now, item)).Result;

            // A size of 0.001 lots is refused. The result is Success false with ticket 0, exactly
            // one notice is sent, and no order is left open.
            Assert.Equal((false, 0L), (result.Success, result.Result));
            Assert.Contains("Order rejected", Assert.Single(notices));
            Assert.Empty(BrokerAccount.OpenOrders());
        }
        finally { TelegramClientManager.OnBottyCustomMessage -= handler; }
    }

    [Fact]
    public void Breakeven_moves_the_stop_loss_to_the_entry_once()
    {
        var item = Signal(ActionType.Buy);
        var ticket = Open(item, item.LotsTP1, item.TP1);
        var order = Mt.GetRunningOrder(ticket);
        var breakeven = MoneyManager.GetNewSlFromTP1Win(item, order);

        // The first check passes because the stop is still at 1.09. Once the stop sits at the
        // entry of 1.1002, the same check fails, so breakeven is applied only once.
        Assert.True(MoneyManager.UniqueBreakevenAllowModification(item, order.OpenPrice, (double)breakeven, order.StopLoss));
        Assert.True(MetaTraderManager.Execute(() => Mt.OrderModify(ticket, order.CurrentPrice, (double)breakeven, order.TakeProfit, order.Expiration)).Result.Result);

        Assert.Equal(1.1002, Deal(ticket).StopLoss);
        Assert.False(MoneyManager.UniqueBreakevenAllowModification(item, order.OpenPrice, (double)breakeven, Deal(ticket).StopLoss));
    }

    [Fact]
    public void Modify_SL_and_TP_changes_the_order_at_the_broker()
    {
        var item = Signal(ActionType.Sell);
        var ticket = Open(item, item.LotsTP1, item.TP1);
        var order = Mt.GetRunningOrder(ticket);

        Assert.True(MetaTraderManager.Execute(() => Mt.OrderModify(ticket, order.OpenPrice, 1.105, 1.08, order.Expiration)).Result.Result);

        Assert.Equal((1.105, 1.08), (Deal(ticket).StopLoss, Deal(ticket).TakeProfit));
    }

    [Theory]
    [InlineData(ActionType.Sell)]
    [InlineData(ActionType.SellLimit)]
    public void Close_TP2_closes_that_order_or_deletes_it_while_pending_and_leaves_the_others(ActionType action)
    {
        // At 1.15, a Sell still fills at the bid, while a SellLimit waits above the market.
        // Closing TP2 therefore covers both a filled order and a pending one.
        var item = Signal(action, 1.15m);
        var tickets = new[] { Open(item, item.LotsTP1, item.TP1), Open(item, item.LotsTP2, item.TP2), Open(item, item.LotsTP3, item.TP3) };

        Assert.True(MetaTraderManager.Execute(() => Mt.OrderClose(tickets[1])).Result.Result);

        Assert.Equal(new[] { tickets[0], tickets[2] }, BrokerAccount.OpenOrders().Select(d => d.Ticket));
    }

    [Fact]
    public void Close_half_closes_the_lots_asked_and_keeps_the_rest_under_the_returned_ticket()
    {
        var item = Signal(ActionType.Buy);
        var ticket = Open(item, 0.05m, item.TP1);

        // Closing 0.02 of 0.05 lots marks the original ticket closed at 0.02 lots and returns a
        // new ticket that holds the remaining 0.03.
        var rest = MetaTraderManager.Execute(() => Mt.OrderClosePartial(ticket, 0.02)).Result.Result;

        Assert.Equal((0.02, true), (Deal(ticket).Lots, Deal(ticket).Closed));
        Assert.Equal((0.03, false), (Deal(rest).Lots, Deal(rest).Closed));
    }

    [Fact]
    public void The_running_list_row_closes_its_trade_in_one_click_mode()
    {
        var ticket = Open(Signal(ActionType.Buy), 0.01m, 1.11m);
        SettingsManager.Options.OneClickingMode = true;
        SettingsManager.Options.EULAOneClickingMode.Accepted = true;

        new MetatraderOrderViewModel(Mt.GetRunningOrder(ticket)).CloseTradeCommand.Execute(null);

        // The command closes the trade off the test thread, so the test polls up to 100 times at
        // 20 ms each, about two seconds, before asserting.
        for (var i = 0; i < 100 && !Deal(ticket).Closed; i++) Thread.Sleep(20);
        Assert.True(Deal(ticket).Closed);
    }

    [Fact]
    public void Running_orders_report_the_profit_sign_that_close_positive_and_close_negative_filter_on()
    {
        var buy = Open(Signal(ActionType.Buy), 0.01m, 1.2m);
        var sell = Open(Signal(ActionType.Sell), 0.01m, 1.0m);
        // The buy opened at 1.1002 and now gains at bid 1.1050. The sell opened at 1.1 and now
        // loses at ask 1.1052. So only the buy passes the Profit >= 0 filter.
        BrokerAccount.SetPrice("EURUSD", 1.1050, 1.1052);

        foreach (var order in Mt.GetAllOpenedOrders().Where(o => o.Profit >= 0))
            Mt.OrderClose(order.Ticket);

        Assert.True(Deal(buy).Closed && Deal(buy).Profit > 0);
        Assert.True(Mt.GetRunningOrder(sell).Profit < 0);
    }

    [Fact]
    public void Aliases_give_a_pair_the_brokers_symbol_and_its_orders_go_there()
    {
        SettingsManager.Options.BrokerPairAliasList = new[] { new BrokerAliasItem("SILVER", "XAGUSD.user") };

        // User aliases come back unflagged. GOLD gets GOLDm from the system and is flagged
        // GeneratedBySystem.
        var aliases = MetaTraderManager.UpdateAliasSymbols(true);

        Assert.Contains(aliases, a => a.Pair == "SILVER" && a.Alias == "XAGUSD.user" && !a.GeneratedBySystem);
        var gold = Assert.Single(aliases, a => a.Pair == "GOLD");
        Assert.Equal(("GOLDm", true), (gold.Alias, gold.GeneratedBySystem));
        var item = Signal(ActionType.Buy, symbol: "GOLD");
        item.Alias = gold.Alias;
        // The order goes to the alias and not to the pair name. A take profit of 0 is passed for
        // this order.
        Assert.Equal("GOLDm", Deal(Open(item, 0.1m, 0)).Symbol);
    }

    [Fact]
    public void The_pairs_minimum_lot_comes_from_the_broker_symbol()
    {
        // EditPairModelViewModel.ResetToMinLot's call for each pair (through its alias).
        var minLot = MetaTraderManager.Execute(() => Mt.GetMinLot("GOLDm").ToString(CultureInfo.InvariantCulture), true).Result;

        // Formatting with the invariant culture keeps the decimal point as '.', so "0.1" matches
        // on any machine locale.
        Assert.Equal("0.1", minLot.Result);
    }
}
