/*
 * Turns three cTrader Open API messages into one IMetatraderOrder shape: an open position, a
 * closing deal, or an order. Each constructor reads its message and fills the same properties. All
 * three use ConvertToAction to map side and order type onto ACTION_TYPE, and all turn
 * Unix-millisecond timestamps into DateTime values. Volumes are divided by the symbol's contract
 * size before FromMonetary turns them into Lots.
 */
using System;
using ModelLibrary;
using OpenAPI.Net;
using OpenAPI.Net.Helpers;

#pragma warning disable CS8602

namespace MetatraderApi.Model;

public class CTraderTrade : IMetatraderOrder
{
    /// <summary>
    /// Builds a still-open position; CloseTime and Expiration stay at DateTime.MinValue and the
    /// action is always treated as a market one.
    /// </summary>
    public CTraderTrade(ProtoOAPosition result, string symbol, double currentPrice, double profit, double contractSize,
        double partialVolume = 0)
    {
        Ticket = result.PositionId;
        Comment = result.TradeData.Comment;
        IsClosed = false;
        CloseTime = DateTime.MinValue;
        ErrorFromMtApi = false;
        CurrentPrice = currentPrice;
        HasExpiration = false;
        Action = ConvertToAction(result.TradeData.TradeSide, ProtoOAOrderType.Market);
        Expiration = DateTime.MinValue;
        // A nonzero partialVolume replaces the position's own volume, e.g. partialVolume 500000
        // with contractSize 10000000 gives 0.05 before FromMonetary.
        Lots = (partialVolume == 0
            ? result.TradeData.Volume / contractSize
            : partialVolume / contractSize).FromMonetary();
        // A null or non-numeric Label makes TryParse fail, so MagicNumber keeps its default of 0.
        if (long.TryParse(result.TradeData.Label, out var magic)) MagicNumber = magic;

        OpenPrice = result.Price;
        Symbol = symbol;
        TakeProfit = result.TakeProfit;
        Profit = profit;
        // DateTimeOffset.FromUnixTimeMilliseconds has offset zero, so DateTime carries UTC clock
        // time with an unspecified Kind.
        OpenTime = DateTimeOffset.FromUnixTimeMilliseconds(result.TradeData.OpenTimestamp).DateTime;
        StopLoss = result.StopLoss;
    }

    /// <summary>
    /// Builds a closed trade from a deal; with a null position, Comment is null and MagicNumber
    /// stays 0.
    /// </summary>
    public CTraderTrade(ProtoOADeal result, string symbol, double contractSize,
        ProtoOAPosition protoOaPosition)
    {
        Ticket = result.PositionId;
        Action = ConvertToAction(result.TradeSide, ProtoOAOrderType.Market);
        CloseTime = DateTimeOffset.FromUnixTimeMilliseconds(result.UtcLastUpdateTimestamp).DateTime;
        Comment = protoOaPosition is not null ? protoOaPosition.TradeData.Comment : null;
        IsClosed = true;
        ErrorFromMtApi = false;
        HasExpiration = false;
        CurrentPrice = 0;
        // A deal without ClosePositionDetail leaves Lots and Profit at 0.
        if (result.ClosePositionDetail is not null)
        {
            Expiration = DateTime.MinValue;

            Lots = (result.ClosePositionDetail.ClosedVolume / contractSize).FromMonetary();
            var grossProfit = result.ClosePositionDetail.GrossProfit.FromMonetary();
            // Commission and swap are scaled by 10^MoneyDigits, e.g. MoneyDigits 2 turns -350 into
            // -3.5, while gross profit goes through FromMonetary.
            var commission = result.ClosePositionDetail.Commission / Math.Pow(10, result.MoneyDigits);
            var swap = result.ClosePositionDetail.Swap / Math.Pow(10, result.MoneyDigits);

            // Net profit is gross plus commission plus swap, rounded to two decimals.
            Profit = Math.Round(grossProfit + commission + swap, 2);
        }

        if (long.TryParse(protoOaPosition is not null ? protoOaPosition.TradeData.Label : null, out var magic))
            MagicNumber = magic;

        // OpenPrice is the closing deal's execution price; stop loss, take profit and close price
        // are zeroed.
        OpenPrice = result.ExecutionPrice;
        StopLoss = 0;
        OpenTime = DateTimeOffset.FromUnixTimeMilliseconds(result.CreateTimestamp).DateTime;
        ClosePrice = 0;
        TakeProfit = 0;
        Symbol = symbol;
    }

    /// <summary>
    /// Unknown types fall to the default branch and become OP_BUY whatever the side.
    /// </summary>
    private static ACTION_TYPE ConvertToAction(ProtoOATradeSide tradeSide, ProtoOAOrderType orderType)
    {
        // The order type picks the family (market, limit, stop) and the trade side picks buy or
        // sell within it.
        switch (orderType)
        {
            case ProtoOAOrderType.Market:
            case ProtoOAOrderType.MarketRange:
            case ProtoOAOrderType.StopLossTakeProfit:
                return tradeSide == ProtoOATradeSide.Sell ? ACTION_TYPE.OP_SELL : ACTION_TYPE.OP_BUY;
            case ProtoOAOrderType.Limit:
                return tradeSide == ProtoOATradeSide.Sell ? ACTION_TYPE.OP_SELLLIMIT : ACTION_TYPE.OP_BUYLIMIT;
            case ProtoOAOrderType.Stop:
            case ProtoOAOrderType.StopLimit:
                return tradeSide == ProtoOATradeSide.Sell ? ACTION_TYPE.OP_SELLSTOP : ACTION_TYPE.OP_BUYSTOP;
            default:
                return ACTION_TYPE.OP_BUY;
        }
    }

    /// <summary>
    /// Builds an order; relative stop and take-profit distances are resolved against OpenPrice
    /// through the symbol data.
    /// </summary>
    public CTraderTrade(ProtoOAOrder result, string symbol, double currentPrice, double profit, ProtoOASymbol data,
        double contractSize)
    {
        Ticket = result.PositionId;
        Lots = (result.TradeData.Volume / contractSize).FromMonetary();
        Comment = result.TradeData.Comment;
        // Converted even when no expiration is set, giving the 1970 epoch for a zero timestamp;
        // HasExpiration says whether the value means anything.
        Expiration = DateTimeOffset.FromUnixTimeMilliseconds(result.ExpirationTimestamp).DateTime;
        Action = ConvertToAction(result.TradeData.TradeSide, result.OrderType);
        ErrorFromMtApi = false;
        HasExpiration = result.HasExpirationTimestamp;
        IsClosed = false;
        CloseTime = DateTime.MinValue;
        CurrentPrice = currentPrice;

        if (long.TryParse(result.TradeData.Label, out var magic)) MagicNumber = magic;

        // Market and MarketRange orders take the current price; Stop takes StopPrice; every other
        // type, StopLimit included, takes LimitPrice.
        var isOpen = result.OrderType is ProtoOAOrderType.Market or ProtoOAOrderType.MarketRange;

        OpenPrice = isOpen
            ? currentPrice
            : result.OrderType == ProtoOAOrderType.Stop
                ? result.StopPrice
                : result.LimitPrice;

        OpenTime = DateTimeOffset.FromUnixTimeMilliseconds(result.TradeData.OpenTimestamp).DateTime;

        Symbol = symbol;
        Profit = profit;
        // A pending order carries its levels as prices; relative levels, when set, replace them below.
        StopLoss = result.StopLoss;
        TakeProfit = result.TakeProfit;

        // For buys, stop loss sits below and take profit above OpenPrice; for sells the signs
        // flip, e.g. a sell at 1.1000 with a relative stop giving 0.0020 puts StopLoss at 1.1020.
        if (MetatraderHelper.IsBuyAction(Action))
        {
            if (result.RelativeStopLoss != 0)
                StopLoss = -data.GetPriceFromRelative(result.RelativeStopLoss) + OpenPrice;

            // Returning here leaves TakeProfit at the absolute price already set.
            if (result.RelativeTakeProfit == 0)
                return;

            TakeProfit = data.GetPriceFromRelative(result.RelativeTakeProfit) + OpenPrice;
        }
        else
        {
            if (result.RelativeStopLoss != 0)
                StopLoss = data.GetPriceFromRelative(result.RelativeStopLoss) + OpenPrice;

            if (result.RelativeTakeProfit != 0)
                TakeProfit = -data.GetPriceFromRelative(result.RelativeTakeProfit) + OpenPrice;
        }
    }

    /// <summary>
    /// One "Name : value" pair per line; Profit shows with a "$" suffix only for closed trades and
    /// "-" otherwise.
    /// </summary>
    public override string ToString()
    {
        var a = $"{nameof(Ticket)} : {Ticket}";
        var b = $"{nameof(CloseTime)} : {CloseTime}";
        var c = $"{nameof(Comment)} : {Comment}";
        var d = $"{nameof(ClosePrice)} : {ClosePrice}";
        var e = $"{nameof(IsClosed)} : {IsClosed}";
        var f = $"{nameof(Lots)} : {Lots}";
        var g = $"{nameof(OpenPrice)} : {OpenPrice}";
        var h = $"{nameof(OpenTime)} : {OpenTime}";
        var i = $"{nameof(Action)} : {Action}";
        var j = $"{nameof(Profit)} : {(IsClosed ? Profit + "$" : "-")}";
        var k = $"{nameof(CurrentPrice)} : {CurrentPrice}";
        var l = $"{nameof(MagicNumber)} : {MagicNumber}";
        var m = $"{nameof(StopLoss)} : {StopLoss}";
        var n = $"{nameof(TakeProfit)} : {TakeProfit}";
        var o = $"{nameof(Symbol)} : {Symbol}";

        return $"{a}\n{b}\n{c}\n{d}\n{e}\n{f}\n{g}\n{h}\n{i}\n{j}\n{k}\n{l}\n{m}\n{n}\n{o}";
    }


    public ACTION_TYPE Action { get; set; }
    public DateTime CloseTime { get; set; }
    public string Comment { get; set; }
    public double CurrentPrice { get; set; }
    public bool ErrorFromMtApi { get; set; }
    public DateTime Expiration { get; set; }
    public bool HasExpiration { get; set; }
    public bool IsClosed { get; set; }
    public double Lots { get; set; }
    public long MagicNumber { get; set; }
    public double OpenPrice { get; set; }
    public DateTime OpenTime { get; set; }
    public double Profit { get; set; }
    public double StopLoss { get; set; }
    public string Symbol { get; set; }
    public double TakeProfit { get; set; }
    /// <summary>
    /// Filled from PositionId in every constructor, the order one included.
    /// </summary>
    public long Ticket { get; set; }

    public double ClosePrice { get; set; }
}
