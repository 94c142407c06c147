/*
 * Converts order kinds between the program's ACTION_TYPE enum and the operation enums of the
 * trading client libraries it imports. Each method is a switch-based extension method, so callers
 * write calls such as value.ACTION_TYPEToOrderType(). The conversions for Op, OrderType and
 * TradeOperation each cover the same six buy and sell kinds, one to one in both directions, so
 * converting out and back returns the starting value. Any value without a case throws
 * ArgumentOutOfRangeException carrying the value, instead of falling back to a default.
 */
using System;
using MetatraderApi.Client.Legacy;
using MetatraderApi.Model;
using MtApi;
using MtApi5;
using mtapi.mt5;
using TradingAPI.MT4Server;

namespace MetatraderApi;

/// <summary>
/// Holds no state; each method's result depends only on its argument.
/// </summary>
public static class MetatraderHelper
{
    /// <summary>
    /// Maps the six supported ACTION_TYPE kinds to Op. For example, ACTION_TYPE.BUY_STOP becomes
    /// Op.BuyStop, and OpToACTION_TYPE turns it back into BUY_STOP.
    /// </summary>
    public static Op ACTION_TYPEToOperation(this ACTION_TYPE ACTION_TYPE)
    {
        switch (ACTION_TYPE)
        {
            case ACTION_TYPE.SELL:
                return Op.Sell;
            case ACTION_TYPE.BUY:
                return Op.Buy;
            case ACTION_TYPE.SELL_LIMIT:
                return Op.SellLimit;
            case ACTION_TYPE.BUY_LIMIT:
                return Op.BuyLimit;
            case ACTION_TYPE.BUY_STOP:
                return Op.BuyStop;
            case ACTION_TYPE.SELL_STOP:
                return Op.SellStop;
            default:
                // Any other ACTION_TYPE member, or an undefined integer cast to the enum, ends
                // here, so callers must keep to the six trade kinds before converting.
                throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
        }
    }

    /// <summary>
    /// Same six-way mapping as ACTION_TYPEToOperation, but onto mtapi.mt5.OrderType;
    /// OrderTypeToACTION_TYPE is its inverse.
    /// </summary>
    public static mtapi.mt5.OrderType ACTION_TYPEToOrderType(this ACTION_TYPE ACTION_TYPE)
    {
        switch (ACTION_TYPE)
        {
            case ACTION_TYPE.SELL:
                return mtapi.mt5.OrderType.Sell;
            case ACTION_TYPE.BUY:
                return mtapi.mt5.OrderType.Buy;
            case ACTION_TYPE.SELL_LIMIT:
                return mtapi.mt5.OrderType.SellLimit;
            case ACTION_TYPE.BUY_LIMIT:
                return mtapi.mt5.OrderType.BuyLimit;
            case ACTION_TYPE.BUY_STOP:
                return mtapi.mt5.OrderType.BuyStop;
            case ACTION_TYPE.SELL_STOP:
                return mtapi.mt5.OrderType.SellStop;
            default:
                throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
        }
    }

    /// <summary>
    /// Same six-way mapping onto TradeOperation's OP_ members; TradeOperationToACTION_TYPE reverses
    /// it.
    /// </summary>
    public static TradeOperation ACTION_TYPEToTradeOperation(this ACTION_TYPE ACTION_TYPE)
    {
        switch (ACTION_TYPE)
        {
            case ACTION_TYPE.SELL:
                return TradeOperation.OP_SELL;
            case ACTION_TYPE.BUY:
                return TradeOperation.OP_BUY;
            case ACTION_TYPE.SELL_LIMIT:
                return TradeOperation.OP_SELLLIMIT;
            case ACTION_TYPE.BUY_LIMIT:
                return TradeOperation.OP_BUYLIMIT;
            case ACTION_TYPE.BUY_STOP:
                return TradeOperation.OP_BUYSTOP;
            case ACTION_TYPE.SELL_STOP:
                return TradeOperation.OP_SELLSTOP;
            default:
                throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
        }
    }


    /// <summary>
    /// Inverse of ACTION_TYPEToTradeOperation; TradeOperation members outside the six buy and sell
    /// market and pending kinds throw.
    /// </summary>
    public static ACTION_TYPE TradeOperationToACTION_TYPE(this TradeOperation tradeOperation)
    {
        switch (tradeOperation)
        {
            case TradeOperation.OP_BUY:
                return ACTION_TYPE.BUY;
            case TradeOperation.OP_SELL:
                return ACTION_TYPE.SELL;
            case TradeOperation.OP_BUYLIMIT:
                return ACTION_TYPE.BUY_LIMIT;
            case TradeOperation.OP_BUYSTOP:
                return ACTION_TYPE.BUY_STOP;
            case TradeOperation.OP_SELLLIMIT:
                return ACTION_TYPE.SELL_LIMIT;
            case TradeOperation.OP_SELLSTOP:
                return ACTION_TYPE.SELL_STOP;
            default:
                throw new ArgumentOutOfRangeException(nameof(tradeOperation), tradeOperation, null);
        }
    }

    /// <summary>
    /// Inverse of ACTION_TYPEToOperation; the cases are ordered differently, but each pair matches
    /// the outbound mapping.
    /// </summary>
    public static ACTION_TYPE OpToACTION_TYPE(this Op operation)
    {
        switch (operation)
        {
            case Op.Buy:
                return ACTION_TYPE.BUY;
            case Op.Sell:
                return ACTION_TYPE.SELL;
            case Op.BuyStop:
                return ACTION_TYPE.BUY_STOP;
            case Op.BuyLimit:
                return ACTION_TYPE.BUY_LIMIT;
            case Op.SellLimit:
                return ACTION_TYPE.SELL_LIMIT;
            case Op.SellStop:
                return ACTION_TYPE.SELL_STOP;
            default:
                throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
        }
    }

    /// <summary>
    /// Works inbound only, and is many-to-one: the stop-limit kinds fold into the plain stop kinds,
    /// and ORDER_TYPE_CLOSE_BY becomes BUY, so the original ENUM_ORDER_TYPE cannot be recovered
    /// from the result. For example, ORDER_TYPE_SELL_STOP_LIMIT yields SELL_STOP, which
    /// ACTION_TYPEToOrderType would then send out as a plain SellStop.
    /// </summary>
    public static ACTION_TYPE ENUM_ORDER_TYPEToACTION_TYPE(this ENUM_ORDER_TYPE operation)
    {
        switch (operation)
        {
            case ENUM_ORDER_TYPE.ORDER_TYPE_BUY:
                return ACTION_TYPE.BUY;
            case ENUM_ORDER_TYPE.ORDER_TYPE_SELL:
                return ACTION_TYPE.SELL;
            case ENUM_ORDER_TYPE.ORDER_TYPE_BUY_LIMIT:
                return ACTION_TYPE.BUY_LIMIT;
            case ENUM_ORDER_TYPE.ORDER_TYPE_SELL_LIMIT:
                return ACTION_TYPE.SELL_LIMIT;
            case ENUM_ORDER_TYPE.ORDER_TYPE_BUY_STOP:
                return ACTION_TYPE.BUY_STOP;
            case ENUM_ORDER_TYPE.ORDER_TYPE_SELL_STOP:
                return ACTION_TYPE.SELL_STOP;
            case ENUM_ORDER_TYPE.ORDER_TYPE_BUY_STOP_LIMIT:
                return ACTION_TYPE.BUY_STOP;
            case ENUM_ORDER_TYPE.ORDER_TYPE_SELL_STOP_LIMIT:
                return ACTION_TYPE.SELL_STOP;
            case ENUM_ORDER_TYPE.ORDER_TYPE_CLOSE_BY:
                return ACTION_TYPE.BUY;
            default:
                throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
        }
    }

    /// <summary>
    /// Inverse of ACTION_TYPEToOrderType; OrderType members beyond the six listed throw.
    /// </summary>
    public static ACTION_TYPE OrderTypeToACTION_TYPE(this mtapi.mt5.OrderType orderType)
    {
        switch (orderType)
        {
            case mtapi.mt5.OrderType.Buy:
                return ACTION_TYPE.BUY;
            case mtapi.mt5.OrderType.Sell:
                return ACTION_TYPE.SELL;
            case mtapi.mt5.OrderType.BuyLimit:
                return ACTION_TYPE.BUY_LIMIT;
            case mtapi.mt5.OrderType.SellLimit:
                return ACTION_TYPE.SELL_LIMIT;
            case mtapi.mt5.OrderType.BuyStop:
                return ACTION_TYPE.BUY_STOP;
            case mtapi.mt5.OrderType.SellStop:
                return ACTION_TYPE.SELL_STOP;
            default:
                throw new ArgumentOutOfRangeException(nameof(orderType), orderType, null);
        }
    }

    /// <summary>
    /// Returns true only for the four pending kinds (the limit and stop orders). BUY, SELL and any
    /// other value give false, which separates pending orders from market orders.
    /// </summary>
    public static bool IsOderAction(this ACTION_TYPE ACTION_TYPE)
    {
        return ACTION_TYPE is ACTION_TYPE.SELL_LIMIT or ACTION_TYPE.SELL_STOP or ACTION_TYPE.BUY_LIMIT or ACTION_TYPE.BUY_STOP;
    }
}
