/*
 * Runs the jobs the program asks of MetaTraderManager against the in-memory BrokerAccount, most of
 * them once for each Kind of client. The constructor reloads the broker and subscribes to the
 * manager's state event, and Dispose unsubscribes and disconnects, so every test starts from the
 * balance, prices and tickets of broker.csv. Parallel runs are turned off for the assembly because
 * BrokerAccount and MetaTraderManager are static, and tests running at once would share orders and
 * connections. Some clients learn of fills, closes and prices only later, so Until polls for those
 * results instead of reading them once.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using botty_server.Manager;
using MetatraderApi.Model;
using MtApi;
using OpenAPI.Net.Auth;
using Trading;
using TradingAPI.MT4Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MetatraderApi.Tests;

/// <summary>
/// The client MetaTraderManager is set up with; Connect turns each kind into the three flags passed
/// to Initialize.
/// </summary>
public enum Kind { Mt4, Mt5, LegacyMt4, LegacyMt5, CTrader }

/// <summary>The jobs the program asks of MetaTraderManager, on the stand-in broker, for each kind of client.</summary>
public class MetaTraderManagerTests : IDisposable
{
    /// <summary>
    /// Every kind runs the tests for jobs every client supports.
    /// </summary>
    public static TheoryData<Kind> All => new() { Kind.Mt4, Kind.Mt5, Kind.LegacyMt4, Kind.LegacyMt5, Kind.CTrader };
    /// <summary>
    /// Only Mt4 and Mt5 run host lookup, price history, historic lookup and server time.
    /// </summary>
    public static TheoryData<Kind> Direct => new() { Kind.Mt4, Kind.Mt5 };

    /// <summary>
    /// A ConcurrentQueue lets the handler add states while a test polls them.
    /// </summary>
    private readonly ConcurrentQueue<MetatraderConnectionState> _states = new();

    public MetaTraderManagerTests()
    {
        // The account login is 1001, so new tickets start at 1001 and each test sees the same
        // first tickets.
        BrokerAccount.Reset();
        // The event is static, so the same method group is removed in Dispose; otherwise handlers
        // from earlier tests would pile up.
        MetaTraderManager.ConnectionStateChanged += _states.Enqueue;
    }

    public void Dispose()
    {
        MetaTraderManager.ConnectionStateChanged -= _states.Enqueue;
        // Errors are ignored because some tests never connect or are refused.
        try { MetaTraderManager.DisconnectClient(); } catch { }
    }

    /// <summary>
    /// The password travels as both tokens, so a wrong password reaches the cTrader client as a
    /// wrong token.
    /// </summary>
    private static Token TokenFor(string password) => new() { AccessToken = password, RefreshToken = password, ExpiresIn = DateTimeOffset.Now.AddDays(1) };

    /// <summary>Connects the way the program does; returns the error message ("refused" when cTrader refuses the account).</summary>
    private static string Connect(Kind kind, string password = "secret")
    {
        // The first flag is set for Mt4 and LegacyMt4, the second for both legacy kinds and the
        // third only for CTrader; LegacyMt5, for example, gives (false, true, false).
        MetaTraderManager.Initialize(kind is Kind.Mt4 or Kind.LegacyMt4, kind is Kind.LegacyMt4 or Kind.LegacyMt5, kind == Kind.CTrader);
        MetaTraderManager.BeginConnect("broker.example", 1001, password, out var error, 443, TokenFor(password));
        // For cTrader the account is chosen after connecting, and a refusal there is reported as
        // "refused" in place of BeginConnect's error.
        if (kind == Kind.CTrader && !MetaTraderManager.CTradeSetAccountID(new CTraderAccount { AccountID = 1001 }))
            return "refused";
        return error;
    }

    private static void Until(Func<bool> condition)
    {
        // Polls at most 100 times, 20 ms apart (about two seconds), then asserts once more, so a
        // condition still false fails the test.
        for (var i = 0; i < 100 && !condition(); i++) Thread.Sleep(20);
        Assert.True(condition());
    }

    /// <summary>
    /// A market order when price is 0; the two zeros are stop loss and take profit, as the
    /// pending-order test shows by passing 1.04 and 1.07 there.
    /// </summary>
    private static long Send(ACTION_TYPE action, double lots = 0.1, double price = 0) =>
        MetaTraderManager.OrderSend("EURUSD", action, lots, price, 0, 0, "test", DateTime.Now.AddDays(1), 10);

    /// <summary>
    /// Null when the ticket is not listed; SingleOrDefault throws if it is listed twice.
    /// </summary>
    private static IMetatraderOrder Opened(long ticket) => MetaTraderManager.GetAllOpenedOrders().SingleOrDefault(o => o.Ticket == ticket);

    [Theory, MemberData(nameof(All))]
    public void Connect_logs_in_and_reports_connected(Kind kind)
    {
        Assert.Equal(string.Empty, Connect(kind));
        Assert.True(MetaTraderManager.IsConnected);
        Until(() => _states.Contains(MetatraderConnectionState.Connected));
    }

    [Theory, MemberData(nameof(Direct))]
    public void Fastest_host_is_found_and_logged_in(Kind kind)
    {
        // Both listeners take a free port; the second is stopped so nothing listens on its port
        // and only the open port should count as reachable.
        using var open = Listen();
        using var closed = Listen();
        var openPort = ((IPEndPoint)open.Server.LocalEndPoint!).Port;
        var closedPort = ((IPEndPoint)closed.Server.LocalEndPoint!).Port;
        closed.Stop();

        var (ok, fastest) = MetaTraderManager.GetFastestHost(new List<HostModel> { new("localhost", openPort), new("localhost", closedPort) }, 2000, true);
        Assert.True(ok);
        Assert.Equal(openPort, Assert.Single(fastest).Key.Port);

        MetaTraderManager.Initialize(kind == Kind.Mt4);
        // The host is written as name and port joined by a dash.
        var (host, error) = MetaTraderManager.TryConnectMetatraderWithHosts(new[] { "localhost-" + openPort }, 1001, "secret");
        Assert.Equal(openPort, host.Port);
        Assert.Equal(string.Empty, error);
        Assert.True(MetaTraderManager.IsConnected);
    }

    /// <summary>A listener on a port without a 9, since host names with a 9 are skipped.</summary>
    private static TcpListener Listen()
    {
        while (true)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            if (!((IPEndPoint)listener.LocalEndpoint).Port.ToString().Contains('9')) return listener;
            listener.Stop();
        }
    }

    [Theory, MemberData(nameof(All))]
    public void Account_info_is_read(Kind kind)
    {
        Connect(kind);
        // Equity equals balance because Reset leaves no open position.
        Assert.Equal(10000, MetaTraderManager.GetAccountBalance());
        Assert.Equal(10000, MetaTraderManager.GetAccountEquity());
        Assert.Equal("USD", MetaTraderManager.GetWalletSymbol());
        Assert.Equal("1001", MetaTraderManager.GetAccountNumber());
        Assert.False(string.IsNullOrEmpty(MetaTraderManager.GetAccountServer()));
    }

    [Theory, MemberData(nameof(All))]
    public void Symbols_and_their_specs_are_read(Kind kind)
    {
        Connect(kind);
        Assert.Contains("EURUSD", MetaTraderManager.GetAllSymbols());
        Assert.True(MetaTraderManager.SymbolExist("EURUSD"));
        Assert.Equal(100000, MetaTraderManager.GetContractSize("EURUSD"));
        Assert.Equal(5, MetaTraderManager.GetDigitCount("EURUSD"));
        Assert.Equal(0.01, MetaTraderManager.GetMinLot("EURUSD"), 6);
        Assert.Equal(0.01, MetaTraderManager.GetBrokerPairLotStep("EURUSD"), 6);
        Assert.Equal(100, MetaTraderManager.GetMaximumLot("EURUSD"), 6);
        Assert.Equal(0.00001, MetaTraderManager.GetTickSize("EURUSD"), 9);
    }

    [Theory, MemberData(nameof(All))]
    public void Bid_and_ask_follow_the_price(Kind kind)
    {
        Connect(kind);
        BrokerAccount.SetPrice("EURUSD", 1.2, 1.2003);
        // SELL reads the bid and BUY_LIMIT the ask, the same split the last test checks through
        // GetMarketInfoModeType.
        Until(() => MetaTraderManager.GetSymbolValue("EURUSD", ACTION_TYPE.SELL) == 1.2
                    && MetaTraderManager.GetSymbolValue("EURUSD", ACTION_TYPE.BUY_LIMIT) == 1.2003);
    }

    [Theory, MemberData(nameof(All))]
    public void Market_order_opens_at_the_ask(Kind kind)
    {
        Connect(kind);
        var ticket = Send(ACTION_TYPE.BUY);
        var order = Opened(ticket);
        Assert.Equal("EURUSD", order.Symbol);
        Assert.Equal(ACTION_TYPE.BUY, order.Action);
        Assert.Equal(0.1, order.Lots, 6);
        // A buy opens at the ask, 1.1002 as loaded.
        Assert.Equal(1.1002, order.OpenPrice, 6);
    }

    [Theory, MemberData(nameof(All))]
    public void Close_books_the_profit(Kind kind)
    {
        Connect(kind);
        var ticket = Send(ACTION_TYPE.BUY);
        BrokerAccount.SetPrice("EURUSD", 1.101, 1.1012);
        Assert.True(MetaTraderManager.OrderClose(ticket));
        Until(() => Opened(ticket) == null);
        // Opened at 1.1002 and closed at the new bid 1.101: 0.0008 × 0.1 lot × 100000 = 8 USD,
        // with no conversion since the quote is the account currency, so 10000 becomes 10008.
        Assert.Equal(10008, MetaTraderManager.GetAccountBalance());
    }

    [Theory, MemberData(nameof(All))]
    public void Partial_close_leaves_the_rest_open(Kind kind)
    {
        Connect(kind);
        var ticket = Send(ACTION_TYPE.SELL);
        // Closing 0.04 of 0.1 leaves 0.06 open under the new ticket this returns.
        var rest = MetaTraderManager.OrderClosePartial(ticket, 0.04);
        Until(() => Math.Abs(MetaTraderManager.GetAllOpenedOrders().Sum(o => o.Lots) - 0.06) < 1e-9);
        Assert.Equal(0.06, Opened(rest)?.Lots ?? 0, 6);
    }

    [Theory, MemberData(nameof(All))]
    public void History_shows_the_profit_of_each_closed_part(Kind kind)
    {
        Connect(kind);
        var ticket = Send(ACTION_TYPE.BUY, 0.2);
        BrokerAccount.SetPrice("EURUSD", 1.101, 1.1012);
        var rest = MetaTraderManager.OrderClosePartial(ticket, 0.1);
        BrokerAccount.SetPrice("EURUSD", 1.1012, 1.1014);
        Assert.True(MetaTraderManager.OrderClose(rest));
        // The rest, 0.1 lot bought at 1.1002 and closed at 1.1012, earns 0.001 × 0.1 × 100000 =
        // 10.
        Until(() => MetaTraderManager.GetHistoricOrder(rest)?.Profit == 10);
        // The first part, closed at 1.101, earned 8 and stays in history under the original
        // ticket, so the balance is 10000 + 8 + 10.
        Assert.Equal(8, MetaTraderManager.GetHistoricOrder(ticket).Profit);
        Assert.Equal(10018, MetaTraderManager.GetAccountBalance());
    }

    [Theory, MemberData(nameof(All))]
    public void Open_orders_read_as_running_and_closed_ones_as_closed(Kind kind)
    {
        Connect(kind);
        var ticket = Send(ACTION_TYPE.BUY);
        Assert.False(Opened(ticket).IsClosed);
        Assert.False(MetaTraderManager.GetRunningOrder(ticket).IsClosed);
        Assert.True(MetaTraderManager.OrderClose(ticket));
        // After closing, GetRunningOrder still returns the order, now marked closed.
        Until(() => MetaTraderManager.GetRunningOrder(ticket)?.IsClosed == true);
    }

    [Theory, MemberData(nameof(All))]
    public void Positions_and_pending_orders_are_listed_once_each(Kind kind)
    {
        Connect(kind);
        var buy = Send(ACTION_TYPE.BUY, 0.2);
        var limit = MetaTraderManager.OrderSend("GBPUSD", ACTION_TYPE.SELL_LIMIT, 0.1, 1.3, 0, 0, "test", DateTime.Now.AddDays(1), 10);
        var rest = MetaTraderManager.OrderClosePartial(buy, 0.1);
        // The partly closed buy has left the open list and only its rest remains; sorting both
        // sides ignores listing order, and a null entry reads as ticket 0 so it fails the
        // comparison instead of throwing.
        Assert.Equal(new[] { limit, rest }.Order(), MetaTraderManager.GetAllOpenedOrders().Select(o => o?.Ticket ?? 0).Order());
    }

    [Theory, MemberData(nameof(All))]
    public void Pending_order_keeps_its_stop_loss_and_take_profit(Kind kind)
    {
        Connect(kind);
        var ticket = MetaTraderManager.OrderSend("EURUSD", ACTION_TYPE.BUY_LIMIT, 0.1, 1.05, 1.04, 1.07, "test", DateTime.Now.AddDays(1), 10);
        Assert.Equal((1.04, 1.07), (Opened(ticket).StopLoss, Opened(ticket).TakeProfit));
    }

    [Theory, MemberData(nameof(All))]
    public void Pending_order_waits_and_is_cancelled(Kind kind)
    {
        Connect(kind);
        // 1.05 is below the ask, so the buy limit stays pending; the broker fills it only once the
        // ask reaches it.
        var ticket = Send(ACTION_TYPE.BUY_LIMIT, 0.1, 1.05);
        var order = Opened(ticket);
        Assert.Equal(ACTION_TYPE.BUY_LIMIT, order.Action);
        Assert.Equal(1.05, order.OpenPrice, 6);
        // For a pending order OrderClose cancels it.
        Assert.True(MetaTraderManager.OrderClose(ticket));
        Until(() => Opened(ticket) == null);
    }

    [Theory, MemberData(nameof(All))]
    public void Modify_sets_stop_loss_and_take_profit(Kind kind)
    {
        Connect(kind);
        var ticket = Send(ACTION_TYPE.BUY);
        // Price 0 and a default expiration leave those untouched; for a market position the broker
        // changes only stop loss and take profit.
        Assert.True(MetaTraderManager.OrderModify(ticket, 0, 1.09, 1.12, default));
        Until(() => Opened(ticket) is { StopLoss: 1.09, TakeProfit: 1.12 });
    }

    [Theory, MemberData(nameof(All))]
    public void Open_orders_are_listed_and_counted(Kind kind)
    {
        Connect(kind);
        var buy = Send(ACTION_TYPE.BUY);
        var sell = Send(ACTION_TYPE.SELL, 0.2);
        var tickets = MetaTraderManager.GetAllOpenedOrders().Select(o => o.Ticket).ToArray();
        Assert.Contains(buy, tickets);
        Assert.Contains(sell, tickets);
        Assert.Equal(2, MetaTraderManager.GetOrderCount());
    }

    [Fact]
    public void CTrader_reports_order_updates()
    {
        // The cTrader client is driven directly here, not through MetaTraderManager.
        var client = new CTraderClient(null);
        client.BeginConnect(string.Empty, 0, string.Empty, out _, 10000, TokenFor("secret"));
        Assert.Contains(client.GetAccountIDList().Result, a => a.AccountID == 1001);
        Assert.True(client.CTradeSetAccountID(new CTraderAccount { AccountID = 1001 }));
        var seen = new ConcurrentQueue<OrderUpdateAction>();
        client.OnOrderUpdate += update => seen.Enqueue(update.Item1);
        var ticket = client.OrderSend("EURUSD", ACTION_TYPE.BUY, 0.1, 0, 0, 0, "events", default, 10);
        Assert.True(client.OrderClose(ticket));
        // Open and Close may be reported after the calls return, hence the polling.
        Until(() => seen.Contains(OrderUpdateAction.Open) && seen.Contains(OrderUpdateAction.Close));
        client.DisconnectClient();
    }

    [Theory, InlineData(false), InlineData(true)]
    public void CTrader_close_all_closes_every_position_and_reports_one_it_could_not(bool oneClosedAtTheBroker)
    {
        // Three buys are made straight at the broker before the client connects, so the client has
        // to find them on connecting.
        var first = BrokerAccount.Send("EURUSD", 0, 0.1, 0, 0, 0, "all", 0, default).Ticket;
        for (var i = 0; i < 2; i++) BrokerAccount.Send("EURUSD", 0, 0.1, 0, 0, 0, "all", 0, default);
        var client = new CTraderClient(null);
        client.BeginConnect(string.Empty, 0, string.Empty, out _, 10000, TokenFor("secret"));
        Assert.True(client.CTradeSetAccountID(new CTraderAccount { AccountID = 1001 }));
        // The broker closes the first position (say at its stop loss) while the client, held in its handling of that
        // close, still lists it, so the client's own close of it is refused.
        var hold = new ManualResetEventSlim();
        if (oneClosedAtTheBroker)
        {
            client.OnOrderUpdate += update => { if (update.Item1 == OrderUpdateAction.Close && update.Item2.Ticket == first) hold.Wait(); };
            BrokerAccount.Close(first, 0.1);
        }
        // With no broker-side close the client closes all three and reports true; otherwise its
        // close of the first is refused and it reports false, yet the other two are still closed.
        Assert.Equal(!oneClosedAtTheBroker, client.OrderCloseAll());
        Assert.Empty(BrokerAccount.OpenOrders());
        // The held handler is released only after the assertions, so disconnecting is not blocked.
        hold.Set();
        client.DisconnectClient();
    }

    [Theory, MemberData(nameof(Direct))]
    public async Task Price_history_is_downloaded(Kind kind)
    {
        Connect(kind);
        BrokerAccount.SetPrice("EURUSD", 1.2, 1.2002);
        var bars = await MetaTraderManager.DownloadPriceHistoryAsync("EURUSD", DateTime.UtcNow.AddHours(-2), DateTime.UtcNow, 5);
        // Two hours hold 24 five-minute bars; the range allows one more for a bar only partly
        // inside the window.
        Assert.InRange(bars.Length, 24, 25);
        // The ticks begin at the loaded bid of 1.1, and the only move is to 1.2, which closes the
        // last bar.
        Assert.Equal(1.1, bars[0].Open);
        Assert.Equal(1.2, bars[^1].Close);
    }

    [Theory, MemberData(nameof(Direct))]
    public void Unknown_ticket_has_no_history(Kind kind)
    {
        Connect(kind);
        // 424242 is never issued, since tickets count up from 1001 and each test makes only a few.
        Assert.Null(MetaTraderManager.GetHistoricOrder(424242));
    }

    [Theory, MemberData(nameof(Direct))]
    public void Server_time_is_read(Kind kind)
    {
        Connect(kind);
        Assert.InRange(MetaTraderManager.GetServerTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
    }

    [Theory, InlineData(Kind.Mt4), InlineData(Kind.Mt5), InlineData(Kind.CTrader)]
    public void Wrong_password_is_refused(Kind kind)
    {
        var error = Connect(kind, "wrong");
        // The MT clients name the error in BeginConnect; cTrader refuses at account choice, which
        // Connect turns into "refused".
        Assert.Contains(kind == Kind.CTrader ? "refused" : "Invalid account", error);
        Assert.False(MetaTraderManager.IsConnected);
    }

    [Fact]
    public void CTrader_refused_close_reports_failure()
    {
        Connect(Kind.CTrader);
        var ticket = Send(ACTION_TYPE.BUY);
        Assert.True(MetaTraderManager.OrderClose(ticket));
        Until(() => Opened(ticket) == null);
        // The position is already gone, so a second close of the same ticket reports false.
        Assert.False(MetaTraderManager.OrderClose(ticket));
    }

    [Fact]
    public void CTrader_volume_is_rounded_to_whole_units()
    {
        Connect(Kind.CTrader);
        var ticket = Send(ACTION_TYPE.BUY, 0.57);
        // The lots come back as 0.57 to nine places, so the conversion to whole units and back
        // loses nothing.
        Assert.Equal(0.57, Opened(ticket).Lots, 9);
    }

    [Fact]
    public void CTrader_tick_value_converts_to_the_deposit_currency()
    {
        Connect(Kind.CTrader);
        // The resolver is static, so it is set to a fixed rate (1/150 for JPY into USD, 0
        // otherwise) and cleared in finally for the other tests.
        PairValueManager.Resolver = (quote, deposit) => Task.FromResult(quote == "JPY" && deposit == "USD" ? 1m / 150m : 0m);
        try
        {
            // EURUSD quotes in the deposit currency, so one 0.00001 point needs no conversion;
            // USDJPY's 0.001 yen turns into 0.001 / 150 dollars.
            Assert.Equal(0.00001, MetaTraderManager.GetTickValue("EURUSD", true), 12);
            Assert.Equal(0.001 / 150, MetaTraderManager.GetTickValue("USDJPY", true), 12);
        }
        finally
        {
            PairValueManager.Resolver = null;
        }
    }

    [Fact]
    public void Action_types_map_to_every_api()
    {
        foreach (var action in new[] { ACTION_TYPE.BUY, ACTION_TYPE.SELL, ACTION_TYPE.BUY_LIMIT, ACTION_TYPE.SELL_LIMIT, ACTION_TYPE.BUY_STOP, ACTION_TYPE.SELL_STOP })
        {
            // Each action must survive a round trip through every API's own order type.
            Assert.Equal(action, action.ACTION_TYPEToOperation().OpToACTION_TYPE());
            Assert.Equal(action, action.ACTION_TYPEToTradeOperation().TradeOperationToACTION_TYPE());
            Assert.Equal(action, action.ACTION_TYPEToOrderType().OrderTypeToACTION_TYPE());
            Assert.Equal(action, MetaTraderManager.GetOrderTypeMQL5(action).ENUM_ORDER_TYPEToACTION_TYPE());
            Assert.Equal(action, MetaTraderManager.GetTradeOperation(action).TradeOperationToACTION_TYPE());
            Assert.Equal(action.IsBuyAction() ? MarketInfoModeType.MODE_ASK : MarketInfoModeType.MODE_BID, MetaTraderManager.GetMarketInfoModeType(action));
            Assert.Equal(action is not (ACTION_TYPE.BUY or ACTION_TYPE.SELL), action.IsOderAction());
        }
        // ACTION_TYPE also has an OP_SELLSTOP member, and it maps to Op.OP_SELLSTOP.
        Assert.Equal(Op.OP_SELLSTOP, ACTION_TYPE.OP_SELLSTOP.ACTION_TYPEToOperation());
    }
}
