/*
 * Wraps a single trade order in one common shape, whichever MetaTrader library produced it. Each
 * constructor copies fields from its own source type (MtApi, separate MtApi5 values, TradingAPI
 * MT4Server or mtapi.mt5) and converts that library's operation type to ACTION_TYPE through
 * MetatraderHelper. It also fills CurrentPrice by asking MetaTraderManager for the symbol's value.
 * Profit is rounded to five decimals in every source-based constructor. The closed flag comes from
 * the caller, and only the MtApi constructor also checks the order's own close time.
 */
using MtApi;

using System;

namespace MetatraderApi
{
    public class MetatraderOrder : IMetatraderOrder
    {
        public ACTION_TYPE Action { get; set; }
        public DateTime CloseTime { get; set; }
        public string Comment { get; set; }
        public double CurrentPrice { get; set; }
        /// <summary>
        /// Assigned from an argument only by the single-argument constructor.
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

        /// <summary>
        /// Builds an otherwise empty order that carries just the error flag: strings stay null,
        /// numbers 0, dates DateTime.MinValue and IsClosed false.
        /// </summary>
        public MetatraderOrder(bool errorFromMtApi)
        {
            this.ErrorFromMtApi = errorFromMtApi;
        }

        public MetatraderOrder(MtApi.MtOrder mtOrder, bool isClosed)
        {
            // With a null source the order keeps its default values and records only the caller's
            // closed flag.
            if (mtOrder != null)
            {
                Ticket = mtOrder.Ticket;
                OpenTime = mtOrder.OpenTime;
                Lots = mtOrder.Lots;
                CloseTime = mtOrder.CloseTime;
                Expiration = mtOrder.Expiration;
                TakeProfit = mtOrder.TakeProfit;
                OpenPrice = mtOrder.OpenPrice;
                Comment = mtOrder.Comment;
                Symbol = mtOrder.Symbol;
                // The price is looked up from MetaTraderManager at construction, using the symbol
                // and the converted action, so it reflects the symbol's value when this object is
                // made rather than a value stored on the order.
                CurrentPrice = MetaTraderManager.GetSymbolValue(mtOrder.Symbol, MetatraderHelper.TradeOperationToACTION_TYPE(mtOrder.Operation), ErrorFromMtApi, false);
                StopLoss = mtOrder.StopLoss;
                ErrorFromMtApi = ErrorFromMtApi;
                // Rounded to five decimals with .NET's default to-even rounding, so 12.3456789
                // becomes 12.34568.
                Profit = Math.Round(mtOrder.Profit, 5);
                Action = MetatraderHelper.TradeOperationToACTION_TYPE(mtOrder.Operation);
                // Order considered is closed if initilized with a ticket that is closed. 
                // MtApi lib, apparently unable to find closed ticket, will give open = 0
                // Also, very important - considered closed if match requested ticket is closed. 
                IsClosed = isClosed? isClosed : mtOrder.MtCloseTime != 0 ? true : false;
            } else
            {
                IsClosed = isClosed;
            }
        }

        /// <summary>
        /// Builds an order from separate MetaTrader 5 values rather than a library object; the
        /// ENUM_ORDER_TYPE is converted to ACTION_TYPE both for the price lookup and for Action.
        /// </summary>
        public MetatraderOrder(string symbol, double takeProfit, DateTime expiration, MtApi5.ENUM_ORDER_TYPE actionType, double profit, string comment, long ticket, DateTime closeTime, double stopLoss, double openPrice, double lots, DateTime openTime, bool isClosed)
        {
            Symbol = symbol;
            StopLoss = stopLoss;
            Profit = Math.Round(profit, 5);
            CloseTime = closeTime;
            TakeProfit = takeProfit;
            CurrentPrice = MetaTraderManager.GetSymbolValue(symbol, MetatraderHelper.ENUM_ORDER_TYPEToACTION_TYPE(actionType), ErrorFromMtApi, false);
            OpenTime = openTime;
            Comment = comment;
            Ticket = ticket;
            Expiration = expiration;
            Action = MetatraderHelper.ENUM_ORDER_TYPEToACTION_TYPE(actionType);
            ErrorFromMtApi = ErrorFromMtApi;
            IsClosed = isClosed;
            OpenPrice = openPrice;
            Lots = lots;
        }

        /// <summary>
        /// For TradingAPI MT4Server orders, IsClosed comes only from the argument and the order's
        /// close time is not consulted.
        /// </summary>
        public MetatraderOrder(TradingAPI.MT4Server.Order mtOrder, bool isClosed) 
        {
            if (mtOrder != null)
            {
                Ticket = mtOrder.Ticket;
                OpenTime = mtOrder.OpenTime;
                Lots = mtOrder.Lots;
                CloseTime = mtOrder.CloseTime;
                Expiration = mtOrder.Expiration;
                TakeProfit = mtOrder.TakeProfit;
                OpenPrice = mtOrder.OpenPrice;
                Comment = mtOrder.Comment;
                Symbol = mtOrder.Symbol;
                CurrentPrice = MetaTraderManager.GetSymbolValue(mtOrder.Symbol, MetatraderHelper.OpToACTION_TYPE(mtOrder.Type), ErrorFromMtApi, false);
                StopLoss = mtOrder.StopLoss;
                Profit = Math.Round(mtOrder.Profit, 5);
                Action = MetatraderHelper.OpToACTION_TYPE(mtOrder.Type);
                IsClosed = isClosed;
            } else
            {
                IsClosed = isClosed;
            }
        }

        public MetatraderOrder(mtapi.mt5.Order mtOrder, bool isClosed)
        {
            if (mtOrder != null)
            {
                Ticket = mtOrder.Ticket;
                OpenTime = mtOrder.OpenTime;
                Lots = mtOrder.Lots;
                CloseTime = mtOrder.CloseTime;
                // This library's field is named ExpirationTime and is mapped onto Expiration.
                Expiration = mtOrder.ExpirationTime;
                TakeProfit = mtOrder.TakeProfit;
                OpenPrice = mtOrder.OpenPrice;
                Comment = mtOrder.Comment;
                Symbol = mtOrder.Symbol;
                CurrentPrice = MetaTraderManager.GetSymbolValue(mtOrder.Symbol, MetatraderHelper.OrderTypeToACTION_TYPE(mtOrder.OrderType), ErrorFromMtApi, false);
                StopLoss = mtOrder.StopLoss;
                Profit = Math.Round(mtOrder.Profit, 5);
                Action = MetatraderHelper.OrderTypeToACTION_TYPE(mtOrder.OrderType);
                IsClosed = isClosed;
            } else
            {
                IsClosed = isClosed;
            }
        }
    }
}
