/*
 * Builds one uniform order record from four different order sources: an MtOrder, loose field
 * values with an MtApi5 order type, an Order, and an mtapi.mt5 Order. Every data-bearing
 * constructor converts the source's operation or type to ACTION_TYPE through an extension method.
 * It then passes that action and the symbol to MetaTraderManager.GetSymbolValue to fill
 * CurrentPrice, and rounds Profit to two decimals. The single-flag constructor yields an empty
 * record whose only job is to carry the error flag.
 */
using System;
using MtApi;
using Newtonsoft.Json;
using TradingAPI.MT4Server;
using ENUM_ORDER_TYPE = MtApi5.ENUM_ORDER_TYPE;

namespace MetatraderApi;

public class MetatraderOrder : IMetatraderOrder
{
    /// <summary>
    /// Only the error flag is set, so strings stay null, numbers zero and dates DateTime.MinValue.
    /// </summary>
    public MetatraderOrder(bool errorFromMtApi)
    {
        ErrorFromMtApi = errorFromMtApi;
    }

    /// <summary>
    /// A null mtOrder leaves every field at its default except IsClosed, and ErrorFromMtApi stays
    /// false.
    /// </summary>
    public MetatraderOrder(MtOrder? mtOrder, bool isClosed)
    {
        if (mtOrder != null)
        {
            // The price looked up depends on the action, so the same symbol can give different
            // values for buy and sell orders.
            CurrentPrice = MetaTraderManager.GetSymbolValue(mtOrder.Symbol, mtOrder.Operation.TradeOperationToACTION_TYPE(), false, true);
            Action = mtOrder.Operation.TradeOperationToACTION_TYPE();
            Ticket = mtOrder.Ticket;
            Symbol = mtOrder.Symbol;
            Lots = mtOrder.Lots;
            OpenTime = mtOrder.OpenTime;
            OpenPrice = mtOrder.OpenPrice;
            StopLoss = mtOrder.StopLoss;
            TakeProfit = mtOrder.TakeProfit;
            // The order counts as closed if the caller says so or the source has any non-zero
            // MtCloseTime, so isClosed false still gives true for an order with a close time.
            IsClosed = isClosed || mtOrder.MtCloseTime != 0;
            // Rounding to two places turns, for example, 12.3467 into 12.35.
            Profit = Math.Round(mtOrder.Profit, 2);
            Comment = mtOrder.Comment;
            Expiration = mtOrder.Expiration;
            CloseTime = mtOrder.CloseTime;
            ErrorFromMtApi = false;
        }
        else
            IsClosed = isClosed;
    }

    /// <summary>
    /// The order type is converted to ACTION_TYPE twice, once for the price lookup and once for
    /// Action.
    /// </summary>
    public MetatraderOrder(string symbol, double takeProfit, DateTime expiration,
        ENUM_ORDER_TYPE actionType, double profit, string comment, long ticket,
        DateTime closeTime, double stopLoss, double openPrice, double lots, DateTime openTime, bool isClosed)
    {
        CurrentPrice = MetaTraderManager.GetSymbolValue(symbol, actionType.ENUM_ORDER_TYPEToACTION_TYPE(), false, true);
        TakeProfit = takeProfit;
        OpenPrice = openPrice;
        Lots = lots;
        Expiration = expiration;
        Ticket = ticket;
        Profit = Math.Round(profit, 2);
        Comment = comment;
        OpenTime = openTime;
        ErrorFromMtApi = false;
        Action = actionType.ENUM_ORDER_TYPEToACTION_TYPE();
        StopLoss = stopLoss;
        Symbol = symbol;
        IsClosed = isClosed;
        CloseTime = closeTime;
    }

    /// <summary>
    /// Unlike the MtOrder constructor, closed state here comes only from the argument and ignores
    /// the source's close time; a null mtOrder still sets IsClosed.
    /// </summary>
    public MetatraderOrder(Order? mtOrder, bool isClosed)
    {
        if (mtOrder != null)
        {
            CurrentPrice = MetaTraderManager.GetSymbolValue(mtOrder.Symbol, mtOrder.Type.OpToACTION_TYPE(), false, true);
            Ticket = mtOrder.Ticket;
            TakeProfit = mtOrder.TakeProfit;
            Comment = mtOrder.Comment;
            OpenPrice = mtOrder.OpenPrice;
            Action = mtOrder.Type.OpToACTION_TYPE();
            Symbol = mtOrder.Symbol;
            Lots = mtOrder.Lots;
            CloseTime = mtOrder.CloseTime;
            StopLoss = mtOrder.StopLoss;
            ErrorFromMtApi = false;
            Expiration = mtOrder.Expiration;
            Profit = Math.Round(mtOrder.Profit, 2);
            OpenTime = mtOrder.OpenTime;
        }

        IsClosed = isClosed;
    }

    /// <summary>
    /// Expiration is read from the source's ExpirationTime, and IsClosed is again taken only from
    /// the argument.
    /// </summary>
    public MetatraderOrder(mtapi.mt5.Order? mtOrder, bool isClosed)
    {
        if (mtOrder != null)
        {
            CurrentPrice = MetaTraderManager.GetSymbolValue(mtOrder.Symbol, mtOrder.OrderType.OrderTypeToACTION_TYPE(),
                false, true);
            ErrorFromMtApi = false;
            Lots = mtOrder.Lots;
            Symbol = mtOrder.Symbol;
            Comment = mtOrder.Comment;
            StopLoss = mtOrder.StopLoss;
            Profit = Math.Round(mtOrder.Profit, 2);
            TakeProfit = mtOrder.TakeProfit;
            Expiration = mtOrder.ExpirationTime;
            Action = mtOrder.OrderType.OrderTypeToACTION_TYPE();
            CloseTime = mtOrder.CloseTime;
            Ticket = mtOrder.Ticket;
            OpenPrice = mtOrder.OpenPrice;
            OpenTime = mtOrder.OpenTime;
        }
        
        IsClosed = isClosed;
    }

    public ACTION_TYPE Action { get; set; }
    public DateTime CloseTime { get; set; }
    public string Comment { get; set; }

    public double CurrentPrice { get; set; }

    /// <summary>
    /// Among the constructors, only the single-flag one can set this true.
    /// </summary>
    public bool ErrorFromMtApi { get; set; }

    public DateTime Expiration { get; set; }

    public bool IsClosed { get; set; }

    public double Lots { get; set; }

    public double OpenPrice { get; set; }

    public DateTime OpenTime { get; set; }

    public double Profit { get; set; }
    public double StopLoss { get; set; }

    public string Symbol { get; set; }

    public double TakeProfit { get; set; }

    public long Ticket { get; set; }
}
