/*
 * Gives a cTrader account a lookup, close and status layer over the cached account model. Pending
 * orders and open positions are read from model.Orders and model.Running under ordersLock and
 * orderLock. When neither cache holds an id, the code falls back to a reconcile call and then to
 * order history. Each cancel or close first obtains a pending ProtoOAExecutionEvent reply task,
 * sends the request, and then blocks on that task's Result. Sends to close positions go through
 * closeLock, so only one runs at a time. Tick value is worked out from the symbol's quote asset,
 * the deposit asset and conversion-symbol prices, and is cached on the symbol.
 */
using Google.Protobuf;
using Newtonsoft.Json;
using OpenAPI.Net;
using OpenAPI.Net.Auth;
using OpenAPI.Net.Helpers;
using botty_server.Manager;
using MetatraderApi.Model;
using System.Collections.Concurrent;

namespace MetatraderApi;

public partial class CTraderClient : IMetaTraderClient
{
    public IMetatraderOrder GetRunningOrder(long orderNumber)
    {
        ProtoOAOrder? order;
        lock (ordersLock)
        {
            order = model.Orders.FirstOrDefault(o => o.OrderId == orderNumber);
        }
        ProtoOAPosition? position;
        lock (orderLock)
        {
            position = model.Running.FirstOrDefault(p => p.PositionId == orderNumber);
        }
        if (order is null && position is null)
        {
            // Neither cache knows the id, so the account is reconciled and both lists from that
            // response are searched instead.
            ProtoOAReconcileRes response = ReconcileAccount(false, false);
            if (response is not null)
            {
                order = response.Order.FirstOrDefault(o => o.OrderId == orderNumber);
                position = response.Position.FirstOrDefault(p => p.PositionId == orderNumber);
            }
        }
        // A position is checked before an order with the same id, so a filled order is reported as
        // the running trade.
        if (position is not null)
        {
            var symbol = GetSymbolName(position.TradeData.SymbolId);
            PriceQuote? brokerSymbol = FetchAccountDataAsync(position.TradeData.SymbolId).Result;
            if (brokerSymbol is null)
                return null;
            // A buy is valued at the price it would close at, the bid, and a sell at the ask; for
            // example, a buy with bid 1.1000 and ask 1.1002 gets 1.1000.
            double closePrice = position.TradeData.TradeSide == ProtoOATradeSide.Buy ? brokerSymbol.Bid : brokerSymbol.Ask;
            // Money fields arrive as integers scaled by MoneyDigits; a Commission of 1234 with
            // MoneyDigits 2 becomes 12.34.
            var commission = position.Commission / Math.Pow(10, position.MoneyDigits);
            var swap = position.Swap / Math.Pow(10, position.MoneyDigits);
            var symbolModel = model.Symbols.FirstOrDefault(s => s.SymbolName == symbol);
            var profit = CalculateProfit(position.TradeData.TradeSide,
                brokerSymbol,
                position.Price,
                commission,
                swap,
                position.TradeData.Volume,
                symbolModel?.Data,
                symbol);

            return new CTraderTrade(position, symbol, closePrice, profit, GetContractSize(symbol), 0);
        }
        // Unknown to both the caches and the reconcile, so the id is looked up as a historic
        // order.
        if (order is null) return GetHistoricOrder(orderNumber);
        var orderSymbol = GetSymbolName(order.TradeData.SymbolId);
        PriceQuote? orderQuote = FetchAccountDataAsync(order.TradeData.SymbolId).Result;
        if (orderQuote is null)
            return null;
        ProtoOASymbol? orderSymbolData = model.Symbols.FirstOrDefault(s => s.SymbolName == orderSymbol)?.Data;
        double orderPrice = order.TradeData.TradeSide == ProtoOATradeSide.Buy ? orderQuote.Bid : orderQuote.Ask;
        // A pending order has no running result, so profit is passed as 0.
        return new CTraderTrade(order, orderSymbol, orderPrice, 0, orderSymbolData, GetContractSize(orderSymbol));
    }

    public double GetTickSize(string symbol)
    {
        // Gives 0 when the symbol or its data is not cached.
        return model.Symbols.FirstOrDefault(s => s.SymbolName == symbol)?.Data?.GetTickSize() ?? default;
    }

    public double GetTickValue(string symbol, bool isBuy)
    {
        var symbolDataFinal = model.Symbols.FirstOrDefault(s => s.SymbolName == symbol);
        if (symbolDataFinal is null) return default;
        var conversionSymbol = symbolDataFinal.ConversionSymbols.FirstOrDefault();
        // Only the first conversion symbol can be filled in here, and only while its Bid is still
        // 0 and ForceGetValue is set; its bid and ask are both set to the one pair price.
        if (conversionSymbol is not null && conversionSymbol.Bid == default)
        {
            if (conversionSymbol.ForceGetValue)
            {
                var pairPrice = PairValueManager.GetPairValueAsync(conversionSymbol.BaseAsset.Name,
                    conversionSymbol.QuoteAsset.Name).Result;
                conversionSymbol.Bid = (double)pairPrice;
                conversionSymbol.Ask = (double)pairPrice;
            }
        }
        // The quote currency is already the deposit currency, so no conversion is needed; the
        // value is computed once and cached on the symbol.
        if (symbolDataFinal.QuoteAsset.AssetId == model.AccountDepositAsset.AssetId && symbolDataFinal.TickValue == default)
        {
            symbolDataFinal.TickValue = symbolDataFinal.Data.GetTickValue(symbolDataFinal.QuoteAsset, model.AccountDepositAsset, null);
            return symbolDataFinal.TickValue;
        }
        // Otherwise a value is computed only when every conversion symbol has a nonzero bid;
        // failing that, the cached TickValue, possibly 0, is returned.
        if (symbolDataFinal.ConversionSymbols.Count > 0 &&
            symbolDataFinal.ConversionSymbols.All(s => s.Bid != default))
        {
            symbolDataFinal.TickValue = symbolDataFinal.Data.GetTickValue(symbolDataFinal.QuoteAsset, model.AccountDepositAsset,
                symbolDataFinal.ConversionSymbols.Select(s => new Tuple<ProtoOAAsset, ProtoOAAsset, double>(s.BaseAsset, s.QuoteAsset, s.Bid)));
        }
        return symbolDataFinal.TickValue;
    }

    public string GetWalletSymbol()
    {
        var asset = model.Assets.FirstOrDefault(a => a.AssetId == model.AccountDepositAsset.AssetId);
        // Null when the deposit asset is not in the asset list.
        if (asset is null) return null;
        return asset.Name;
    }

    public bool IsConnected()
    {
        // Reports connected only when auth succeeded, the account is connected and the API client
        // is not disposed.
        if (authSucceeded)
        {
            if (IsAccountConnected)
                return ApiClient.IsDisposed == false;
        }
        return false;
    }

    public bool IsInvestor()
    {
        return false;
    }

    public bool IsPairDisabled(string symbol)
    {
        lock (cacheLock)
        {
            // With an empty symbol cache, every pair is reported disabled.
            if (model.Symbols.Count == 0)
            {
                return true;
            }
            var symbolDat = model.Symbols.FirstOrDefault(s => s.SymbolName == symbol);
            // A symbol missing from the cache counts as disabled too.
            return symbolDat == null || symbolDat.LightSymbol.Enabled == false;
        }
    }

    public bool OrderCancel(long orderNumber)
    {
        InitializeAccountAsync().Wait();

        // The reply task is obtained before the cancel request is sent; its Result is read after
        // the send.
        var task = SendRequest<ProtoOAExecutionEvent>(null, true, false, 30000);

        ProtoOAOrder? position;

        lock (ordersLock)
        {
            position = model.Orders.FirstOrDefault(p => p.OrderId == orderNumber);
        }

        // If the order is not cached it is looked for in a reconcile; if still absent, OrderId 0
        // is sent.
        ProtoOACancelOrderReq request = new()
        {
            CtidTraderAccountId = model.Account.AccountID,
            OrderId = position is not null ? position.OrderId : ReconcileAccount(false, false)?.Order.FirstOrDefault(o => o.OrderId == orderNumber)?.OrderId ?? default,
        };
        ApiClient.SendMessage(request, null).Wait();
        var resultClose = task.Task.Result;
        if (resultClose is null) return false;

        // A missing reply, or any execution type other than OrderCancelled, counts as failure.
        return resultClose.ExecutionType == ProtoOAExecutionType.OrderCancelled;
    }

    public bool OrderCloseAll()
    {
        var result = true;
        // Works on a copy of Running taken at the start, not on the live collection.
        foreach (var position in model.Running.ToArray())
        {
            // Each position is closed in its own try, so one failure does not stop the others; the
            // method returns false when any close failed or got no reply.
            try
            {
                var volume = position.TradeData.Volume;

                // closeLock keeps this loop and OrderClose from having two close requests waiting
                // on replies at once.
                lock (closeLock)
                {
                    var task = SendRequest<ProtoOAExecutionEvent>(null, true, false, 30000);

                    ProtoOAClosePositionReq request = new()
                    {
                        CtidTraderAccountId = model.Account.AccountID,
                        PositionId = position.PositionId,
                        Volume = volume,
                    };
                    ApiClient.SendMessage(request, null).Wait();
                    var resultClose = task.Task.Result;
                    // A non-empty ErrorCode on the reply marks the batch as failed, but the loop
                    // carries on.
                    if (resultClose is null || !string.IsNullOrEmpty(resultClose.ErrorCode)) result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
        }

        return result;
    }

    public bool OrderClose(long positionID)
    {
        InitializeAccountAsync().Wait();

        ProtoOAOrder? order;
        lock (ordersLock)
            order = model.Orders.FirstOrDefault(o => o.OrderId == positionID);

        ProtoOAPosition? position = null;
        lock (orderLock)
            position = model.Running.FirstOrDefault(o => o.PositionId == positionID);

        // A pending order with no position behind it is cancelled rather than closed.
        if (position is null && order is not null)
            return OrderCancel(positionID);

        var volume = default(long);
        if (position is null)
            volume = (long)GetRunningOrder(positionID).Lots;

        if (position is not null)
            volume = position.TradeData.Volume;

        ProtoOAExecutionEvent? executionEvent;
        lock (closeLock)
        {
            var task = SendRequest<ProtoOAExecutionEvent>(null, true, false, 30000);

            ProtoOAClosePositionReq request = new()
            {
                CtidTraderAccountId = model.Account.AccountID,
                PositionId = positionID,
                Volume = volume
            };
            ApiClient.SendMessage(request, null).Wait();
            executionEvent = task.Task.Result;
        }

        // Success needs a reply with no error code.
        return executionEvent is not null && string.IsNullOrEmpty(executionEvent.ErrorCode);
    }

    public string AccountCompanyName()
    {
        // The company name is taken to be the server name.
        return AccountServer();
    }

    public void ClearCache()
    {
        //do nothing
    }
}
