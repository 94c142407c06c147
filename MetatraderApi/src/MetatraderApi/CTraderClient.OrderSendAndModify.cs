/*
 * Places, amends and partly closes trades on a cTrader account, and keeps the cached lists in
 * model (Running, Orders, Deals, Symbols) in step with the execution events that come back. Each
 * public trading call first blocks on InitializeAccountAsync. It then reads the cache under the
 * lock for that list: orderLock for Running and Deals, ordersLock for Orders, cacheLock for
 * Symbols. Under closeLock it creates a waiter with SendRequest before sending the message, then
 * blocks on the waiter's result. Because closeLock is held, only one such request and reply round
 * runs at a time. The private helpers add, merge or retire cached entries by id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MetatraderApi.Model;
using OpenAPI.Net;
using OpenAPI.Net.Auth;
using OpenAPI.Net.Helpers;


namespace MetatraderApi
{
    public partial class CTraderClient : IMetaTraderClient
    {
        /// <summary>
        /// Turns lots into a volume using the contract size of the position's symbol when the
        /// position is cached in Running, and otherwise the symbol of GetRunningOrder(orderNumber).
        /// Returns true whenever any execution event arrives, whatever its type.
        /// </summary>
        public bool OrderClosePartially(long orderNumber, double lots)
        {
            InitializeAccountAsync().Wait();
            ProtoOAPosition position = null;
            ProtoOAExecutionEvent item = null;
            lock (orderLock)
            {
                position = model.Running.FirstOrDefault(x => x.PositionId == orderNumber);
            }
            lock (closeLock)
            {
                // The waiter exists before SendMessage runs, and Task.Result blocks this thread
                // until the waiter completes.
                var task = SendRequest<ProtoOAExecutionEvent>();
                // With 0.5 lots and a contract size of 100000, the value passed to
                // MonetaryConverter.ToMonetary is 50000.
                var request = new ProtoOAClosePositionReq
                {
                    CtidTraderAccountId = model.Account.AccountID,
                    PositionId = orderNumber,
                    Volume = MonetaryConverter.ToMonetary(lots * (position != null ? GetContractSize(GetSymbolName(position.TradeData.SymbolId)) : GetContractSize(GetRunningOrder(orderNumber)?.Symbol))),
                };

                ApiClient.SendMessage(request).Wait();

                item = task.Task.Result;
            }

            if (item != null)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// orderNumber may name either a pending order or a position. A cached position with that
        /// id takes precedence, so the order branch runs only when a pending order is found and no
        /// running position matches. When nothing is cached, the server's reconciled pending orders
        /// are searched. If that also finds nothing, the position branch still runs with
        /// orderNumber as the position id.
        /// </summary>
        public bool OrderModify(long orderNumber, double newPrice, double newStopLoss, double newTp, DateTime newExpiration)
        {
            InitializeAccountAsync().Wait();
            ProtoOAOrder order = null;
            lock (ordersLock)
            {
                order = model.Orders.FirstOrDefault(x => x.OrderId == orderNumber);
            }
            ProtoOAPosition running = null;
            lock (orderLock)
            {
                running = model.Running.FirstOrDefault(x => x.PositionId == orderNumber);
            }
            var req_id = orderNumber;
            if (order == null && running == null)
            {
                order = ReconcileAccount(false, false).Order.FirstOrDefault(x => x.OrderId == req_id);
                if (order != null)
                {
                    req_id = order.OrderId;
                }
            }
            bool updateOrder = order != null && running == null;
            if (updateOrder && order != null) req_id = order.OrderId;
            if (updateOrder)
            {
                // Casting newExpiration to DateTimeOffset treats a Local or Unspecified DateTime
                // as local time and a Utc one as UTC. This decides the millisecond timestamp that
                // is sent.
                var request = new ProtoOAAmendOrderReq
                {
                    CtidTraderAccountId = model.Account.AccountID,
                    OrderId = req_id,
                    ExpirationTimestamp = ((DateTimeOffset)newExpiration).ToUnixTimeMilliseconds(),
                };
                // A zero stop loss or take profit leaves that field unset in the order amend,
                // rather than copying the current value as the position branch does.
                if (newTp != 0)
                {
                    request.TakeProfit = newTp;
                }
                if (newStopLoss != 0)
                {
                    request.StopLoss = newStopLoss;
                }
                // Stop and stop-limit orders are repriced through StopPrice and all other orders through
                // LimitPrice. A zero new price sends the current one again.
                if (order.OrderType == ProtoOAOrderType.StopLimit || order.OrderType == ProtoOAOrderType.Stop)
                {
                    request.StopPrice = newPrice == 0 ? order.StopPrice : newPrice;
                }
                else
                {
                    request.LimitPrice = newPrice == 0 ? order.LimitPrice : newPrice;
                }
                ProtoOAExecutionEvent item = null;
                lock (closeLock)
                {
                    var task = SendRequest<ProtoOAExecutionEvent>();
                    ApiClient.SendMessage(request).Wait();
                    item = task.Task.Result;
                }
                if (item != null)
                {
                    return true;
                }
                return false;
            }
            else
            {
                // Always sends TrailingStopLoss false with the Trade trigger method. For stop loss
                // and take profit, zero keeps the cached position's current value by sending it
                // again. If nothing is cached or the position has no such level, the field stays
                // unset.
                var request = new ProtoOAAmendPositionSLTPReq
                {
                    CtidTraderAccountId = model.Account.AccountID,
                    PositionId = orderNumber,
                    TrailingStopLoss = false,
                    StopLossTriggerMethod = ProtoOAOrderTriggerMethod.Trade
                };
                if (newTp != 0)
                {
                    request.TakeProfit = newTp;
                }
                else
                {
                    if (running != null && running.HasTakeProfit)
                    {
                        request.TakeProfit = running.TakeProfit;
                    }
                }
                if (newStopLoss != 0)
                {
                    request.StopLoss = newStopLoss;
                }
                else
                {
                    if (running != null && running.HasStopLoss)
                    {
                        request.StopLoss = running.StopLoss;
                    }
                }

                ProtoOAExecutionEvent item = null;
                lock (closeLock)
                {
                    var task = SendRequest<ProtoOAExecutionEvent>();
                    ApiClient.SendMessage(request).Wait();
                    item = task.Task.Result;
                }
                if (item != null)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Pending actions send absolute stop loss, take profit and entry price, Good Till Date,
        /// with the expiration. Market actions fetch the current quote and send stop loss and take
        /// profit as distances from it, Immediate Or Cancel, with a slippage band. Returns the
        /// position id, or -1 when the symbol is not cached or no execution event arrives. A
        /// rejected or cancelled order throws.
        /// </summary>
        public long OrderSend(string itemSymbol, ACTION_TYPE tradeOperation, double itemLots, double itemSymbolValue, double itemStopLoss, double itemTp1, string comment, DateTime expiration, int slippage, long magicNumber = 0)
        {
            InitializeAccountAsync().Wait();

            var type = MetatraderHelper.GetOrderType(tradeOperation);
            var symbolId = GetSymbolId(itemSymbol);
            ProtoOANewOrderReq order;
            if (MetatraderHelper.IsOderAction(tradeOperation))
            {
                order = new ProtoOANewOrderReq
                {
                    CtidTraderAccountId = model.Account.AccountID,
                    Volume = (long)Math.Round(itemLots * GetLotSize(itemSymbol)),
                    OrderType = type,
                    TradeSide = MetatraderHelper.GetTradeSide(tradeOperation),
                    Comment = comment,
                    Label = magicNumber.ToString(),
                    SymbolId = symbolId,
                    ExpirationTimestamp = ((DateTimeOffset)expiration).ToUnixTimeMilliseconds(),
                    TimeInForce = ProtoOATimeInForce.GoodTillDate,
                };
                if (itemStopLoss != 0)
                    order.StopLoss = itemStopLoss;
                if (itemTp1 != 0)
                    order.TakeProfit = itemTp1;
                // Limit orders carry the entry price in LimitPrice. Stop and StopLimit orders
                // carry it only in StopPrice, and other order types get no price here.
                if (type == ProtoOAOrderType.Limit)
                {
                    order.LimitPrice = itemSymbolValue;
                }

                if (type is ProtoOAOrderType.Stop or ProtoOAOrderType.StopLimit)
                {
                    order.StopPrice = itemSymbolValue;
                }
            }
            else
            {
                var marketPrice = FetchAccountDataAsync(symbolId).Result;
                var smbl = model.Symbols.FirstOrDefault(x => x.SymbolName == itemSymbol)?.Data;
                // The symbol must be in the cache, matched by exact name, or nothing is sent.
                if (smbl == null)
                {
                    return -1;
                }
                long relativeTakeProfit = 0;
                long relativeStopLoss = 0;

                // Distances are measured from the price the order would fill at: Ask for a buy and
                // Bid for a sell. A buy at Ask 1.1000 with take profit 1.1050 passes 0.0050 to
                // GetPipsFromPrice. A sell at Bid 1.1000 with take profit 1.0950 passes the same
                // 0.0050.
                if (itemTp1 != 0)
                {

                    double pips;
                    if (MetatraderHelper.IsBuyAction(tradeOperation))
                    {
                        pips = smbl.GetPipsFromPrice(itemTp1 - marketPrice.Ask);
                    }
                    else
                    {
                        pips = smbl.GetPipsFromPrice(marketPrice.Bid - itemTp1);
                    }
                    relativeTakeProfit = smbl.GetRelativeFromPips(pips);
                }

                // Subtraction is reversed for stop losses, so a stop loss below Ask for a buy, or
                // above Bid for a sell, gives a positive distance.
                if (itemStopLoss != 0)
                {
                    double pips;
                    if (MetatraderHelper.IsBuyAction(tradeOperation))
                    {
                        pips = smbl.GetPipsFromPrice(marketPrice.Ask - itemStopLoss);
                    }
                    else
                    {
                        pips = smbl.GetPipsFromPrice(itemStopLoss - marketPrice.Bid);

                    }
                    relativeStopLoss = smbl.GetRelativeFromPips(pips);
                }

                // Volume is lots times lot size, rounded. For example, 0.1 lots with a lot size of
                // 100000 gives 10000.
                order = new ProtoOANewOrderReq
                {
                    CtidTraderAccountId = model.Account.AccountID,
                    Volume = (long)Math.Round(itemLots * GetLotSize(itemSymbol)),
                    OrderType = type,
                    TradeSide = MetatraderHelper.GetTradeSide(tradeOperation),
                    Comment = comment,
                    Label = magicNumber.ToString(),
                    SymbolId = symbolId,
                    TimeInForce = ProtoOATimeInForce.ImmediateOrCancel,
                    BaseSlippagePrice = MetatraderHelper.IsBuyAction(tradeOperation) ? marketPrice.Ask : marketPrice.Bid,
                    SlippageInPoints = (int)smbl.GetPointsFromPips(slippage)
                };
                if (itemStopLoss != 0)
                    order.RelativeStopLoss = relativeStopLoss;

                if (itemTp1 != 0)
                    order.RelativeTakeProfit = relativeTakeProfit;


            }
            ProtoOAExecutionEvent item = null;
            lock (closeLock)
            {
                var task = SendRequest<ProtoOAExecutionEvent>(null, true, true);

                ApiClient.SendMessage(order).Wait();

                item = task.Task.Result;

                // On a fill the position id is copied onto the event's order, so the cached order
                // entry carries it.
                if (item != null && item.ExecutionType == ProtoOAExecutionType.OrderFilled)
                {
                    item.Order.PositionId = item.Position.PositionId;
                }
            }

            if (item != null)
            {
                // Rejection and cancellation throw with the server's error code instead of
                // returning -1.
                if (item.ExecutionType == ProtoOAExecutionType.OrderRejected || item.ExecutionType == ProtoOAExecutionType.OrderCancelled)
                {
                    throw new Exception($"Order rejected: {item.ErrorCode}");
                }
                // Each Add skips an id that is already listed, so the Update after it merges the
                // new values into the entry that is already there. Both ignore null.
                // A pending order's position is only created, not running, until the order fills.
                if (!MetatraderHelper.IsOderAction(tradeOperation))
                    AddRunningPosition(item.Position);
                UpdateRunningPosition(item.Position);
                AddOrder(item.Order);
                UpdateOrder(item.Order);

                // For a pending order the id returned comes from the event's order. For a market
                // order it comes from the event's position.
                if (MetatraderHelper.IsOderAction(tradeOperation))
                {
                    return item.Order.PositionId;
                }
                else
                {
                    return item.Position.PositionId;
                }
            }
            return -1;
        }
        /// <summary>
        /// host and port are not used; the existing connection settings are restored.
        /// </summary>
        public void Reconnect(string host, int port)
        {
            RestoreConnection(true);
        }
        /// <summary>
        /// Compares names with both sides upper-cased, so matching ignores case; symbol must not be
        /// null. An empty cache returns false.
        /// </summary>
        public bool SymbolExist(string symbol)
        {

            lock (cacheLock)
            {
                if (model.Symbols.Count != 0)
                {
                    bool exist = model.Symbols.FirstOrDefault(x => x.SymbolName.ToUpper() == symbol.ToUpper()) != null;
                    return exist;
                }
                return false;
            }
        }
        /// <summary>
        /// Retires a position: its Running entry and the first Orders entry with the same position
        /// id are removed, and the position is added to Deals unless Deals already holds that id.
        /// Null is ignored.
        /// </summary>
        private void ApplyPositionEvent(ProtoOAPosition position)
        {
            if (position == null)
            {
                return;
            }
            lock (orderLock)
            {
                var item = model.Running.FirstOrDefault(x => x.PositionId == position.PositionId);
                if (item != null)
                {
                    model.Running.Remove(item);
                }
            }
            lock (ordersLock)
            {
                var order = model.Orders.FirstOrDefault(x => x.PositionId == position.PositionId);
                if (order != null)
                {
                    model.Orders.Remove(order);
                }
            }
            lock (orderLock)
            {
                if (model.Deals.All(x => x.PositionId != position.PositionId))
                {
                    model.Deals.Add(position);
                }
            }
        }
        /// <summary>
        /// Merges into the cached Running entry only what the incoming position actually carries:
        /// flagged prices, swap and commission, a non-zero volume and a non-empty label. Fields
        /// that are absent keep their cached values. A position not in Running changes nothing.
        /// TradeData must be present.
        /// </summary>
        private void UpdateRunningPosition(ProtoOAPosition position)
        {
            if (position == null)
            {
                return;
            }
            lock (orderLock)
            {
                var item = model.Running.FirstOrDefault(x => x.PositionId == position.PositionId);
                if (item != null)
                {
                    if (position.HasStopLoss)
                    {
                        item.StopLoss = position.StopLoss;
                    }
                    if (position.HasTakeProfit)
                    {
                        item.TakeProfit = position.TakeProfit;
                    }
                    if (position.TradeData.Volume != 0)
                    {
                        item.TradeData.Volume = position.TradeData.Volume;
                    }
                    if (!string.IsNullOrEmpty(position.TradeData.Label))
                    {
                        item.TradeData.Label = position.TradeData.Label;
                    }
                    if (position.HasPrice)
                    {
                        item.Price = position.Price;
                    }
                    if (position.HasSwap)
                    {
                        item.Swap = position.Swap;
                    }
                    if (position.HasCommission)
                    {
                        item.Commission = position.Commission;
                    }
                }
            }
        }

        /// <summary>
        /// Orders stay unique by OrderId, so a second Add with a known id keeps the first instance
        /// unchanged.
        /// </summary>
        private void AddOrder(ProtoOAOrder itemOrder)
        {
            if (itemOrder == null)
            {
                return;
            }
            lock (ordersLock)
            {
                if (model.Orders.All(x => x.OrderId != itemOrder.OrderId))
                {
                    model.Orders.Add(itemOrder);
                }
            }
        }

        /// <summary>
        /// Running stays unique by PositionId in the same way; the first instance added is the one
        /// that later updates modify.
        /// </summary>
        private void AddRunningPosition(ProtoOAPosition itemPositions)
        {

            if (itemPositions == null)
            {
                return;
            }
            lock (orderLock)
            {
                if (model.Running.All(x => x.PositionId != itemPositions.PositionId))
                {
                    model.Running.Add(itemPositions);
                }
            }

        }
    }
}
