using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MetatraderApi;
using MetatraderApi.Client.Legacy;
using MetatraderApi.Model;
using TradingAPI.MT4Server;

namespace MetatraderApi;

/// <summary>
/// Wraps one QuoteClient session; every query and order action goes through whichever QuoteClient
/// the last BeginConnect created, so a new connect replaces the earlier session.
/// </summary>
public class Metatrader4Client : IMetaTraderClient
{
    private QuoteClient QuoteClient;

    public Metatrader4Client()
    {
        QuoteClient = new QuoteClient();
        // Each -= before += keeps a handler from being attached twice to the same client, so one
        // event never raises ConnectionStateChanged more than once.
        QuoteClient.OnDisconnect -= Disconnect_Handler;
        QuoteClient.OnDisconnect += Disconnect_Handler;
        QuoteClient.OnConnect -= ConnectAttempt;
        QuoteClient.OnConnect += ConnectAttempt;
    }
    public event Action<MetatraderConnectionState> ConnectionStateChanged;
    public event Action<string> OnLog;
    public bool WasConnected { get; private set; }
    public double AccountBalance()
    {
        return QuoteClient.AccountBalance;
    }
    public double AccountEquity()
    {
        return QuoteClient.AccountEquity;
    }
    public string AccountServer()
    {
        return QuoteClient.GetServerInfo().name;
    }
    public void BeginConnect(string server, long username, string password, out string errorMessage, int port = 443)
    {
        errorMessage = string.Empty;
        // Port defaults to 443 and the account number is cast to int, so a username above
        // int.MaxValue does not survive the cast intact.
        QuoteClient = new QuoteClient((int)username, password, server, port);
        // Handlers are attached again because this is a new client instance; the ones hooked in
        // the constructor belong to the replaced client.
        QuoteClient.OnOrderUpdate -= UpdateOrder;
        QuoteClient.OnOrderUpdate += UpdateOrder;
        QuoteClient.OnDisconnect -= Disconnect_Handler;
        QuoteClient.OnDisconnect += Disconnect_Handler;
        QuoteClient.OnConnect -= ConnectAttempt;
        QuoteClient.OnConnect += ConnectAttempt;
        QuoteClient.OnQuote -= Quote_Handler;
        QuoteClient.OnQuote += Quote_Handler;
        try
        {
            QuoteClient.Connect();

            // Subscribing needs a live session, so a connect that returns without error but is not
            // connected leaves errorMessage empty and subscribes to nothing.
            if (!IsConnected()) return;
            // Subscribes to the first listed symbol only; an empty symbol list passes null here.
            QuoteClient.Subscribe(QuoteClient.Symbols.FirstOrDefault());
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            errorMessage = e.Message;
            // A failed connect reuses the disconnect path so listeners see
            // MetatraderConnectionState.Failed, the same as a dropped session.
            Disconnect_Handler(null, new DisconnectEventArgs { Exception = e });
        }
    }
    private static void Quote_Handler(object sender, QuoteEventArgs e)
    {

    }
    private void ConnectAttempt(object sender, ConnectEventArgs e)
    {
        // Investor logins and a disconnected manager never raise Connected and leave WasConnected
        // unchanged.
        if (IsInvestor()) return;
        if (!MetaTraderManager.IsConnected) return;
        WasConnected = true;
        ConnectionStateChanged?.Invoke(MetatraderConnectionState.Connected);
    }
    /// <summary>
    /// Disconnect from the host.
    /// </summary>
    public void DisconnectClient()
    {
        WasConnected = false;
        QuoteClient.Disconnect();
    }

    public bool IsInvestor()
    {
        return QuoteClient.IsInvestor;
    }
    /// <summary>
    /// Gets a <see cref="string"/> holding the current trading account's number.
    /// </summary>
    public string GetAccountNumber()
    {
        var user = QuoteClient.User.ToString();
        return user.ToString();
    }

    public string[] GetAllSymbols()
    {
        return QuoteClient.Symbols;
    }

    /// <summary>
    /// Static, so every instance shares this buffer; it only grows, filled from order updates and
    /// read when looking up orders by ticket.
    /// </summary>
    private static readonly List<Order> GlobalBufOrders = new List<Order>();
    public IMetatraderOrder[] GetAllOpenedOrders()
    {
        QuoteClient.UpdateProfits(null);
        var orders = QuoteClient.GetOpenedOrders();
        return orders
            .Select(o => new MetatraderOrder(o, false))
            .Cast<IMetatraderOrder>()
            .ToArray();
    }
    /// <summary>
    /// Gets the <see cref="BrokerCompanyWrap"/> entries that match the specified search text.
    /// </summary>
    public BrokerCompanyWrap[] GetBrokerCompany(string search)
    {
        try
        {
            var wrapResult = BrokerCompanyWrapResult.FromBrokerCompany(Broker.Search(search));
            return wrapResult != null ? wrapResult.Result : null;
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            return null;
        }
    }
    /// <summary>
    /// Gets a <see cref="double"/> holding broker's spread for a specified <see cref="string"/> symbol name.
    /// </summary>
    public double GetBrokerSpread(string symbol)
    {
        QuoteEventArgs quote = WaitForQuote(symbol);
        if (quote == null) return 0;

        // Rounded to the symbol's digit count.
        return Math.Round(quote.Ask - quote.Bid, (int)GetDigitCount(symbol));
    }
    /// <summary>
    /// Polls until a quote arrives, the session drops or 2000 ms pass; null when none came.
    /// </summary>
    private QuoteEventArgs WaitForQuote(string symbol)
    {
        QuoteEventArgs quote = null;
        var timeout = DateTime.UtcNow.AddMilliseconds(2000);
        while (quote == null && IsConnected() && DateTime.UtcNow < timeout)
        {
            quote = QuoteClient.GetQuote(symbol, 0, 0);
            if (quote == null) Thread.Sleep(10);
        }
        return quote;
    }
    /// <summary>
    /// Gets a <see cref="double"/> holding current symbol's contract size.
    /// </summary>
    public double GetContractSize(string symbol)
    {
        return QuoteClient.GetSymbolInfo(symbol).ContractSize;
    }
    /// <summary>
    /// Gets a <see cref="double"/> holding current symbol's digit count after a dot. 
    /// </summary>
    public double GetDigitCount(string symbol)
    {
        return QuoteClient.GetSymbolInfo(symbol).Digits;
    }
    /// <summary>
    /// Gets a <see cref="IMetatraderOrder"/> holding an order by specified order number.
    /// </summary>
    public IMetatraderOrder GetHistoricOrder(long orderNumber)
    {
        // The buffer is checked first; only a ticket not seen through order updates triggers a
        // history download.
        Order order;
        lock (GlobalBufOrders) order = GlobalBufOrders.LastOrDefault(o => o.Ticket == (int)orderNumber);
        var orderNotFound = order == null;
        if (orderNotFound)
        {
            // History is limited to one day either side of now, sorted by close time; a ticket
            // outside that window yields null.
            order = QuoteClient.DownloadOrderHistory(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), OrderSort.ByCloseTime, true)
                .FirstOrDefault(o => o.Ticket == (int)orderNumber);
            return order != null ? new MetatraderOrder(order, true) : null;
        }
        return new MetatraderOrder(order, true);

    }
    /// <summary>
    /// Gets a <see cref="double"/> holding current symbol's lot step.
    /// </summary>
    public double GetLotStep(string symbol)
    {
        return QuoteClient.GetSymbolGroupParams(symbol).LotStep;
    }
    /// <summary>
    /// Gets a <see cref="double"/> holding current symbol's maximum marginable lot size.
    /// </summary>
    public double GetMaximumLot(string symbol)
    {
        return QuoteClient.GetSymbolGroupParams(symbol).lot_max;
    }
    public double GetMinLot(string symbol)
    {
        // An unknown symbol returns 0 instead of asking the server for its group parameters.
        if (!QuoteClient.Symbols.Contains(symbol)) return 0;
        var symbolInfo = QuoteClient.GetSymbolGroupParams(symbol);
        return symbolInfo.MinLot;
    }
    public bool SymbolExist(string symbol)
    {
        return QuoteClient.Symbols.Contains(symbol);
    }
    /// <summary>
    /// Gets a <see cref="int"/> holding current opened orders count.
    /// </summary>
    public int GetOpenOrdersCount()
    {
        return QuoteClient.GetOpenedOrders().Length;
    }
    /// <summary>
    /// Gets profit calculation mode by specified symbol name.
    /// </summary>
    public int GetProfitCalculationMode(string symbol)
    {
        return (int)QuoteClient.GetSymbolInfo(symbol).ProfitMode;
    }
    /// <summary>
    /// Gets profit calculation mode as a text string by specified symbol name.
    /// </summary>
    public string GetProfitCalculationModeString(string symbol)
    {
        var symbolInfo = QuoteClient.GetSymbolInfo(symbol);
        return symbolInfo.ProfitMode.ToString();
    }
    /// <summary>
    /// Gets a <see cref="IMetatraderOrder"/> holding an order by specified order number.
    /// </summary>
    public IMetatraderOrder GetRunningOrder(long orderNumber)
    {
        try
        {
            QuoteClient.UpdateProfits(null);
            var order = QuoteClient.GetOpenedOrder((int)orderNumber);
            // A missing open order is turned into an exception so the catch block runs the
            // fallback lookup.
            if (order == null) throw new Exception("buy laangle walahi");
            return new MetatraderOrder(order, false);
        }
        catch (Exception e)
        {
            // Fallback order: buffered updates, then the two-day history window; the error is
            // logged and null returned only when both miss.
            Order order;
            lock (GlobalBufOrders) order = GlobalBufOrders.LastOrDefault(o => o.Ticket == (int)orderNumber);
            var orderFound = order != null;
            if (orderFound)
            {
                return new MetatraderOrder(order, true);
            }
            order = QuoteClient.DownloadOrderHistory(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), OrderSort.ByCloseTime, true)
                .FirstOrDefault(o => o.Ticket == (int)orderNumber);
            if (order != null)
            {
                return new MetatraderOrder(order, true);
            }
            OnLog?.Invoke(e.Message);
            return null;
        }
    }
    /// <summary>
    /// Update order Handler.
    /// </summary>
    private void UpdateOrder(object sender, OrderUpdateEventArgs e)
    {
        // Only opening and closing positions are buffered; both cases do the same add, so a ticket
        // can appear twice and LastOrDefault returns the newer entry.
        var isOrderClosed = e.Action == OrderUpdateAction.PositionOpen || e.Action == OrderUpdateAction.PositionClose;
        if (!isOrderClosed) return;
        switch (e.Action)
        {
            case OrderUpdateAction.PositionOpen:
                lock (GlobalBufOrders) GlobalBufOrders.Add(e.Order);
                break;
            case OrderUpdateAction.PositionClose:
                lock (GlobalBufOrders) GlobalBufOrders.Add(e.Order);
                break;
        }
    }
    /// <summary>
    /// Gets a <see cref="double"/> holding current symbol's tick size.
    /// </summary>
    public double GetTickSize(string symbol)
    {
        return QuoteClient.GetSymbolInfo(symbol).Ex.tick_size;
    }
    /// <summary>
    /// Gets a <see cref="double"/> holding current symbol's minimal tick value.
    /// </summary>
    public double GetTickValue(string symbol)
    {
        return QuoteClient.GetSymbolInfo(symbol).Ex.tick_value;
    }
    /// <summary>
    /// Gets a <see cref="string"/> holding current trading account's balance currency.
    /// </summary>
    public string GetWalletSymbol()
    {
        return QuoteClient.Account.currency;
    }
    /// <summary>
    /// Check the client is connected to host.
    /// </summary>
    public bool IsConnected()
    {
        return QuoteClient.Connected;
    }
    public bool IsPairDisabled(string symbol)
    {
        var symbolInfo = QuoteClient.GetSymbolInfo(symbol);
        var tradeMode = symbolInfo.TradeMode;
        // Trade mode values 0 and 1 are treated as disabled; any other value counts as tradable.
        var isDisabled = (int)tradeMode is 0 or 1;
        return isDisabled;
    }
    /// <summary>
    /// Returns 0 for an unknown symbol, for a disabled symbol unless ignoreDisabledPair is set, and
    /// for a failed quote. Callers cannot tell these apart from a real price.
    /// </summary>
    public double MarketInfo(string symbol, ACTION_TYPE ACTION_TYPE, bool ignoreDisabledPair = false, bool wait = true)
    {
        var symbolModeExist = SymbolExist(symbol);
        if (!symbolModeExist) return 0;
        var isPairDisabled = IsPairDisabled(symbol);
        var symbolIsDisabled = isPairDisabled && !ignoreDisabledPair;
        if (symbolIsDisabled)
        {
            return 0;
        }

        var infoAskBid = default(QuoteEventArgs);
        if (wait)
        {
            infoAskBid = WaitForQuote(symbol);
            if (infoAskBid == null) return 0;
        }
        else
        {
            try
            {
                infoAskBid = QuoteClient.GetQuote(symbol);
            }
            catch
            {
                return 0;
            }
        }
        switch (ACTION_TYPE)
        {
            // Sell-side actions are priced at Bid and buy-side actions at Ask.
            case ACTION_TYPE.SELL:
            case ACTION_TYPE.SELL_LIMIT:
            case ACTION_TYPE.SELL_STOP:
                return infoAskBid.Bid;
            case ACTION_TYPE.BUY:
            case ACTION_TYPE.BUY_LIMIT:
            case ACTION_TYPE.BUY_STOP:
                return infoAskBid.Ask;
            default:
                throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
        }
    }
    /// <summary>
    /// Order cancel.
    /// </summary>
    public bool OrderCancel(long orderNumber)
    {
        var isSuccess = false;
        var orderClient = new OrderClient(QuoteClient);
        try
        {
            var order = QuoteClient.GetOpenedOrder((int)orderNumber);
            // Uses the order's current ClosePrice as the price argument with 0 as the final
            // argument; any failure, including an unknown ticket, is logged and returns false.
            orderClient.OrderDelete((int)orderNumber, order.Type, order.Symbol, order.ClosePrice, 0);
            isSuccess = true;
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            isSuccess = false;
        }
        return isSuccess;
    }
    /// <summary>
    /// Order close.
    /// </summary>
    public bool OrderClose(long orderNumber)
    {
        var isSuccess = false;
        var orderClient = new OrderClient(QuoteClient);
        try
        {
            var order = QuoteClient.GetOpenedOrder((int)orderNumber);
            orderClient.OrderClose(order.Symbol, (int)orderNumber, order.Lots, order.ClosePrice, 0);
            isSuccess = true;
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            isSuccess = false;
        }
        return isSuccess;
    }
    /// <summary>
    /// Order close partially.
    /// </summary>
    public bool OrderClosePartially(long orderNumber, double lots)
    {
        var isSuccess = false;
        var orderClient = new OrderClient(QuoteClient);
        try
        {
            var order = QuoteClient.GetOpenedOrder((int)orderNumber);
            // Same call as a full close except for the lot count; the lots value is passed through
            // unchecked against the lot step or the order's size.
            orderClient.OrderClose(order.Symbol, (int)orderNumber, lots, order.ClosePrice, 0);
            isSuccess = true;
        }
        catch (Exception e)
        {
            OnLog?.Invoke(e.Message);
            isSuccess = false;
        }
        return isSuccess;
    }
    /// <summary>
    /// Order Modify.
    /// </summary>
    public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
    {
        // No try/catch here, unlike the other order actions: an unknown ticket or a server
        // rejection throws to the caller, and true means only that no exception occurred.
        var order = QuoteClient.GetOpenedOrder((int)orderNumber);
        var orderClient = new OrderClient(QuoteClient);
        orderClient.OrderModify((int)orderNumber, order.Symbol, order.Type, order.Lots, newPrice, newStopLoss, newTp, newExpiration);
        return true;
    }
    /// <summary>
    /// Reconnect client.
    /// </summary>
    public void Reconnect(string host, int port)
    {
        // Reuses the existing client and its handlers, changing only host and port before
        // connecting again.
        QuoteClient.Host = host;
        QuoteClient.Port = port;
        QuoteClient.Connect();
        var isConnected = IsConnected();
        // Subscribes again only when the first symbol is not already subscribed, so repeated
        // reconnects do not stack subscriptions.
        if (isConnected && !QuoteClient.IsSubscribed(QuoteClient.Symbols.FirstOrDefault()))
        {
            QuoteClient.Subscribe(QuoteClient.Symbols.FirstOrDefault());
        }
    }
    /// <summary>
    /// Disconnect Handler
    /// </summary>
    private void Disconnect_Handler(object sender, DisconnectEventArgs e)
    {
        // Any disconnect, including a deliberate DisconnectClient call, is reported as Failed.
        OnLog?.Invoke("fn Disconnect_Handler Exception Occured: " + e.Exception);
        ConnectionStateChanged?.Invoke(MetatraderConnectionState.Failed);
    }
}
