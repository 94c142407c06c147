/*
 * Translates the program's own ACTION_TYPE enum to and from the order-type enums of several
 * trading libraries, and derives the order kind and trade side from it. Each member is a stateless
 * extension method built on a switch or a chain of comparisons. For the MT4 Op, MtApi
 * TradeOperation and mtapi.mt5 OrderType, the six ACTION_TYPE values map one-to-one in both
 * directions, so converting out and back returns the starting value. The converters throw
 * ArgumentOutOfRangeException on any input they do not handle, while GetOrderType and GetTradeSide
 * fall back to a default instead.
 */
using System;
using TradingAPI.MT4Server;
using MtApi;
using MtApi5;

namespace MetatraderApi
{
    public static class MetatraderHelper
    {
        

        /// <summary>
        /// Maps an ACTION_TYPE to the MT4 server Op of the same direction and kind, and
        /// OpToACTION_TYPE is its inverse. Any value besides the six listed, such as an unnamed
        /// integer cast to the enum, throws ArgumentOutOfRangeException carrying the offending
        /// value.
        /// </summary>
        public static Op ACTION_TYPEToOperation(this ACTION_TYPE ACTION_TYPE)
        {
            switch (ACTION_TYPE)
            {
                case ACTION_TYPE.SELL:
                    return Op.OP_SELL;
                case ACTION_TYPE.BUY:
                    return Op.OP_BUY;
                case ACTION_TYPE.SELL_LIMIT:
                    return Op.OP_SELLLIMIT;
                case ACTION_TYPE.BUY_LIMIT:
                    return Op.OP_BUYLIMIT;
                case ACTION_TYPE.BUY_STOP:
                    return Op.OP_BUYSTOP;
                case ACTION_TYPE.SELL_STOP:
                    return Op.OP_SELLSTOP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
            }
        }
        /// <summary>
        /// The same six-way mapping targets the MT5 OrderType enum, and OrderTypeToACTION_TYPE
        /// reverses it.
        /// </summary>
        public static mtapi.mt5.OrderType ACTION_TYPEToOrderType(this ACTION_TYPE ACTION_TYPE)
        {
            switch (ACTION_TYPE)
            {
                case ACTION_TYPE.SELL:
                    return mtapi.mt5.OrderType.VM_ORDER_TYPE_SELL;
                case ACTION_TYPE.BUY:
                    return mtapi.mt5.OrderType.VM_ORDER_TYPE_BUY;
                case ACTION_TYPE.SELL_LIMIT:
                    return mtapi.mt5.OrderType.VM_ORDER_TYPE_SELL_LIMIT;
                case ACTION_TYPE.BUY_LIMIT:
                    return mtapi.mt5.OrderType.VM_ORDER_TYPE_BUY_LIMIT;
                case ACTION_TYPE.BUY_STOP:
                    return mtapi.mt5.OrderType.VM_ORDER_TYPE_BUY_STOP;
                case ACTION_TYPE.SELL_STOP:
                    return mtapi.mt5.OrderType.VM_ORDER_TYPE_SELL_STOP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
            }
        }
        /// <summary>
        /// The same mapping again targets the MtApi TradeOperation enum, reversed by
        /// TradeOperationToACTION_TYPE.
        /// </summary>
        public static MtApi.TradeOperation ACTION_TYPEToTradeOperation(this ACTION_TYPE ACTION_TYPE)
        {
            switch (ACTION_TYPE)
            {
                case ACTION_TYPE.SELL:
                    return MtApi.TradeOperation.OP_SELL;
                case ACTION_TYPE.BUY:
                    return MtApi.TradeOperation.OP_BUY;
                case ACTION_TYPE.SELL_LIMIT:
                    return MtApi.TradeOperation.OP_SELLLIMIT;
                case ACTION_TYPE.BUY_LIMIT:
                    return MtApi.TradeOperation.OP_BUYLIMIT;
                case ACTION_TYPE.BUY_STOP:
                    return MtApi.TradeOperation.OP_BUYSTOP;
                case ACTION_TYPE.SELL_STOP:
                    return MtApi.TradeOperation.OP_SELLSTOP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ACTION_TYPE), ACTION_TYPE, null);
            }
        }
        /// <summary>
        /// Reverses ACTION_TYPEToTradeOperation, and any TradeOperation outside the six handled
        /// cases throws.
        /// </summary>
        public static ACTION_TYPE TradeOperationToACTION_TYPE(this MtApi.TradeOperation tradeOperation)
        {
            switch (tradeOperation)
            {
                case MtApi.TradeOperation.OP_BUY:
                    return  ACTION_TYPE.BUY;
                case MtApi.TradeOperation.OP_SELL:
                    return  ACTION_TYPE.SELL  ;
                case MtApi.TradeOperation.OP_BUYLIMIT:
                    return  ACTION_TYPE.BUY_LIMIT  ;
                case MtApi.TradeOperation.OP_SELLLIMIT:
                    return  ACTION_TYPE.SELL_LIMIT  ;
                case MtApi.TradeOperation.OP_BUYSTOP:
                    return  ACTION_TYPE.BUY_STOP  ;
                case MtApi.TradeOperation.OP_SELLSTOP:
                    return  ACTION_TYPE.SELL_STOP ;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tradeOperation), tradeOperation, null);
            }
        }
        
        /// <summary>
        /// Reverses ACTION_TYPEToOperation.
        /// </summary>
        public static ACTION_TYPE OpToACTION_TYPE(this TradingAPI.MT4Server.Op operation)
        {
            switch (operation)
            {
                case TradingAPI.MT4Server.Op.OP_BUY:
                    return ACTION_TYPE.BUY;
                case TradingAPI.MT4Server.Op.OP_SELL:
                    return ACTION_TYPE.SELL;
                case TradingAPI.MT4Server.Op.OP_BUYLIMIT:
                    return ACTION_TYPE.BUY_LIMIT;
                case TradingAPI.MT4Server.Op.OP_BUYSTOP:
                    return ACTION_TYPE.BUY_STOP;
                case TradingAPI.MT4Server.Op.OP_SELLLIMIT:
                    return ACTION_TYPE.SELL_LIMIT;
                case TradingAPI.MT4Server.Op.OP_SELLSTOP:
                    return ACTION_TYPE.SELL_STOP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        /// <summary>
        /// Unlike the other reverse mappings, this one accepts more inputs than ACTION_TYPE has
        /// values, so several inputs share one result and converting that result back does not
        /// restore the original order type.
        /// </summary>
        public static ACTION_TYPE ENUM_ORDER_TYPEToACTION_TYPE(this MtApi5.ENUM_ORDER_TYPE operation)
        {
            switch (operation)
            {
                case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_BUY:
                    return ACTION_TYPE.BUY;
                case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_SELL:
                    return ACTION_TYPE.SELL;
                case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_BUY_LIMIT:
                    return ACTION_TYPE.BUY_LIMIT;
                case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_SELL_LIMIT:
                    return ACTION_TYPE.SELL_LIMIT;
                case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_BUY_STOP:
                    return ACTION_TYPE.BUY_STOP;
                case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_SELL_STOP:
                    return ACTION_TYPE.SELL_STOP;
                
                    // Stop-limit types collapse to the plain stop of the same side, so
                    // ORDER_TYPE_BUY_STOP_LIMIT becomes BUY_STOP and the limit part is dropped.
                    case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_BUY_STOP_LIMIT:
                    return ACTION_TYPE.BUY_STOP;
                    case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_SELL_STOP_LIMIT:
                    return ACTION_TYPE.SELL_STOP;
                    
                               // A close-by order carries no direction in this mapping and is
                               // reported as BUY.
                               case MtApi5.ENUM_ORDER_TYPE.ORDER_TYPE_CLOSE_BY:
                    return ACTION_TYPE.BUY;
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }
        /// <summary>
        /// Reverses ACTION_TYPEToOrderType.
        /// </summary>
        public static ACTION_TYPE OrderTypeToACTION_TYPE(this mtapi.mt5.OrderType orderType)
        {
            switch (orderType)
            {
                case mtapi.mt5.OrderType.VM_ORDER_TYPE_BUY:
                    return ACTION_TYPE.BUY;
                case mtapi.mt5.OrderType.VM_ORDER_TYPE_SELL:
                    return ACTION_TYPE.SELL;
                case mtapi.mt5.OrderType.VM_ORDER_TYPE_BUY_LIMIT:
                    return ACTION_TYPE.BUY_LIMIT;
                case mtapi.mt5.OrderType.VM_ORDER_TYPE_SELL_LIMIT:
                    return ACTION_TYPE.SELL_LIMIT;
                case mtapi.mt5.OrderType.VM_ORDER_TYPE_BUY_STOP:
                    return ACTION_TYPE.BUY_STOP;
                case mtapi.mt5.OrderType.VM_ORDER_TYPE_SELL_STOP:
                    return ACTION_TYPE.SELL_STOP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(orderType), orderType, null);
            }
        }

        /// <summary>
        /// Tests only for the two market actions, so it is true for the four pending kinds and also
        /// for any value outside the named ones.
        /// </summary>
        public static bool IsOderAction(this ACTION_TYPE ACTION_TYPE)
        {
            return ACTION_TYPE!=ACTION_TYPE.BUY && ACTION_TYPE != ACTION_TYPE.SELL;
        }

        /// <summary>
        /// Market actions give MarketRange, limit actions give Limit and stop actions give Stop.
        /// </summary>
        public static  ProtoOAOrderType GetOrderType(this ACTION_TYPE ACTION_TYPE)
        {
            if (ACTION_TYPE == ACTION_TYPE.SELL || ACTION_TYPE == ACTION_TYPE.BUY)
                return ProtoOAOrderType.MarketRange;
            
            if (ACTION_TYPE == ACTION_TYPE.SELL_LIMIT || ACTION_TYPE == ACTION_TYPE.BUY_LIMIT)
                return ProtoOAOrderType.Limit;
            
            if (ACTION_TYPE == ACTION_TYPE.BUY_STOP || ACTION_TYPE == ACTION_TYPE.SELL_STOP)
                return ProtoOAOrderType.Stop;
            // Any other value falls through to MarketRange rather than throwing, unlike the
            // converters above.
            return ProtoOAOrderType.MarketRange;
        }
        /// <summary>
        /// True only for BUY, BUY_LIMIT and BUY_STOP, so sells and any unnamed value give false.
        /// </summary>
        public static  bool IsBuyAction(this ACTION_TYPE ACTION_TYPE)
        {
            bool isBuy = ACTION_TYPE == ACTION_TYPE.BUY
                || ACTION_TYPE == ACTION_TYPE.BUY_LIMIT
                      || ACTION_TYPE == ACTION_TYPE.BUY_STOP;
            
            
            
            return isBuy;
        }
        /// <summary>
        /// Takes the side from the action's direction alone, whether it is a market, limit or stop
        /// action.
        /// </summary>
        public static  ProtoOATradeSide GetTradeSide(this ACTION_TYPE ACTION_TYPE)
        {
            if (ACTION_TYPE == ACTION_TYPE.SELL 
                || ACTION_TYPE == ACTION_TYPE.SELL_LIMIT
                || ACTION_TYPE == ACTION_TYPE.SELL_STOP)
                return ProtoOATradeSide.Sell;
            if (ACTION_TYPE == ACTION_TYPE.BUY 
                || ACTION_TYPE == ACTION_TYPE.BUY_LIMIT 
                                         || ACTION_TYPE == ACTION_TYPE.BUY_STOP)
                return ProtoOATradeSide.Buy;
            // Values matching neither group default to Buy, so for them GetTradeSide returns Buy
            // while IsBuyAction returns false.
            return ProtoOATradeSide.Buy;
        }
        
    }
}
