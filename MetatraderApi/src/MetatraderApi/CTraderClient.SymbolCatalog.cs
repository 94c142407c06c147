/*
 * Fetches account, asset, symbol and reconcile data from the cTrader Open API and keeps a local
 * cache of symbols and orders in model. Each request method creates a response waiter with
 * SendRequest, sends the message through ApiClient and then blocks on the waiter's result. Symbol
 * models are built from enabled light symbols, their full details and the asset list.
 * BuildConversionSymbols then links each cached symbol to a way of converting its quote currency
 * into the deposit currency. Cache lookups and order updates take the cacheLock and ordersLock
 * locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OpenAPI.Net;
using MetatraderApi.Model;
using OpenAPI.Net.Helpers;

namespace MetatraderApi
{
    public partial class CTraderClient : IMetaTraderClient
    {
        /// <summary>
        /// Merges a partial order update into the cached order with the same OrderId. Only fields
        /// the update carries are copied, so a zero volume or an empty label leaves the cached
        /// value in place. An update for an unknown id is ignored.
        /// </summary>
        private void UpdateOrder(ProtoOAOrder order)
        {
            if (order is null)
                return;
            lock (ordersLock)
            {
                ProtoOAOrder? target = model.Orders.FirstOrDefault(x => x.OrderId == order.OrderId);
                if (target is not null)
                {
                    if (order.HasStopLoss)
                        target.StopLoss = order.StopLoss;
                    if (order.HasTakeProfit)
                        target.TakeProfit = order.TakeProfit;
                    if (order.TradeData.Volume != 0)
                        target.TradeData.Volume = order.TradeData.Volume;
                    if (!string.IsNullOrEmpty(order.TradeData.Label))
                        target.TradeData.Label = order.TradeData.Label;
                }
            }
        }
        #region Requests
        /// <summary>
        /// Appends one conversion entry per symbol, so calling this again adds duplicates. A symbol
        /// already quoted in the deposit asset points to itself. Otherwise only the name
        /// quote+deposit is tried: EURGBP on a USD account looks for "GBPUSD". If that name is not
        /// cached, a placeholder model with ForceGetValue set is added instead.
        /// </summary>
        private void BuildConversionSymbols()
        {
            //Check Current Symbol Conversion Rate
            foreach (SymbolModel localSymbol in model.Symbols)
            {
                if (localSymbol.QuoteAsset.AssetId == model.AccountDepositAsset.AssetId)
                {
                    localSymbol.ConversionSymbols.Add(localSymbol);
                    continue;
                }

                var directConversion = $"{localSymbol.QuoteAsset.Name}{model.AccountDepositAsset.Name}";
                var converSymbol = model.Symbols.FirstOrDefault(x => x.SymbolName == directConversion);
                if (converSymbol != null)
                    localSymbol.ConversionSymbols.Add(converSymbol);
                else
                    localSymbol.ConversionSymbols.Add(new SymbolModel()
                    {
                        BaseAsset = localSymbol.QuoteAsset,
                        QuoteAsset = model.AccountDepositAsset,
                        ForceGetValue = true
                    });
            }

        }

        /// <summary>
        /// Unless Export is set, this blocks until account initialization finishes. With syncCache,
        /// the returned orders and positions are fed into the cache through AddOrder and
        /// AddRunningPosition.
        /// </summary>
        private ProtoOAReconcileRes? ReconcileAccount(bool Export = false,bool syncCache=false)
        {
            if (!Export)
            {
                var waitObj = InitializeAccountAsync();
                waitObj.Wait();
            }
            var request = new ProtoOAReconcileReq()
            {
                CtidTraderAccountId = model.Account.AccountID
            };
            var task = SendRequest<ProtoOAReconcileRes>(null, false, false);
            ApiClient.SendMessage(request, null).Wait();
            // Result blocks the calling thread until the waiter created above completes.
            var response = task.Task.Result;
            if (syncCache && response != null)
            {
                foreach (ProtoOAOrder order in response.Order)
                    AddOrder(order);
                foreach (ProtoOAPosition position in response.Position)
                    AddRunningPosition(position);
            }
            return response;
        }

        /// <summary>
        /// Returns null when the asset list response is null.
        /// </summary>
        private ProtoOAAsset[]? GetAssets()
        {
            var task = SendRequest<ProtoOAAssetListRes>(null, false, false);
            var request = new ProtoOAAssetListReq()
            {
                CtidTraderAccountId = model.Account.AccountID
            };
            ApiClient.SendMessage(request, null).Wait();
            var response = task.Task.Result;
            if (response == null)
                return null;
            return response.Asset.ToArray();
        }

        /// <summary>
        /// Example: if pips times pip value times volume comes to 12.345, commission is -0.5 and
        /// swap is -0.1, the result is 12.35 + (-1.0) + (-0.1) = 11.25.
        /// </summary>
        private double CalculateProfit(ProtoOATradeSide side,PriceQuote tick,double openPrice,double commission,double swap,double volume,ProtoOASymbol symbol,string symbolName)
        {
            double pips;
            // A buy is valued at the bid and a sell at the ask, both against openPrice.
            if (side == ProtoOATradeSide.Buy)
                pips = symbol.GetPipsFromPrice(tick.Bid - openPrice);
            else
                pips = symbol.GetPipsFromPrice(openPrice - tick.Ask);
            // The money value from pips is rounded to 2 decimals before the commission, charged on
            // opening and again on closing, and the swap are added, and the total is rounded again.
            return Math.Round((Math.Round(pips * symbol.GetPipValue(GetTickValue(symbolName, side == ProtoOATradeSide.Buy)) * MonetaryConverter.FromMonetary(volume), 2) + (commission * 2) + swap), 2);
        }
        /// <summary>
        /// Returns -1 when the cache is empty or no symbol matches. The match is exact against the
        /// asset-concatenated SymbolName set in BuildSymbolModelsAsync, not the broker's symbol
        /// name.
        /// </summary>
        private long GetSymbolId(string Symbol)
        {
            lock (cacheLock)
            {
                if (model.Symbols.Count is 0) return -1;
                var sym = model.Symbols.FirstOrDefault(S => S.SymbolName == Symbol);
                return sym is null ? -1 : sym.Id;
            }
        }
        /// <summary>
        /// Blocks on the send and on the result rather than awaiting them. Returns null when the
        /// response is null.
        /// </summary>
        private async Task<ProtoOASymbol[]?> GetSymbolsByIdsAsync(long[] ids)
        {
            var request = new ProtoOASymbolByIdReq()
            {
                CtidTraderAccountId = model.Account.AccountID,
            };
            request.SymbolId.AddRange(ids);
            var task = SendRequest<ProtoOASymbolByIdRes>(null, false, false);
            ApiClient.SendMessage(request, null).Wait();
            var response = task.Task.Result;
            if (response == null)
                return null;
            return response.Symbol.ToArray();
        }
        /// <summary>
        /// Requests details for every light symbol in a single call, then pairs each light symbol
        /// with its details by SymbolId. Light symbols without details are skipped. Null is
        /// returned only when the detail request itself yields null.
        /// </summary>
        private async Task<SymbolModel[]?> BuildSymbolModelsAsync(ProtoOALightSymbol[] lightSymbols, ProtoOAAsset[] assets)
        {
            var smbls = await GetSymbolsByIdsAsync(lightSymbols.Select(ls => ls.SymbolId).ToArray());
            List<SymbolModel> result = new List<SymbolModel>();
            if (smbls != null)
            {
                foreach (var ls in lightSymbols)
                {
                    string symbolClearedName;
                    // The cached name joins the base and quote asset names: "EUR" and "USD" give
                    // "EURUSD". A missing asset contributes nothing here, but First below throws
                    // for it.
                    symbolClearedName = string.Concat(assets.FirstOrDefault(A => A.AssetId == ls.BaseAssetId)?.Name,
                            assets.FirstOrDefault(A => A.AssetId == ls.QuoteAssetId)?.Name);
                    var sym = smbls.FirstOrDefault(S => S.SymbolId == ls.SymbolId);
                    if (sym is not null)
                        result.Add(new SymbolModel
                        {
                            Id = sym.SymbolId,
                            SymbolName = symbolClearedName,
                            Digits = sym.Digits,
                            Backed = ls.Enabled,
                            ContractSize = sym.LotSize,
                            LightSymbol = ls,
                            Symbol = sym,
                            BaseAsset = assets.First(A => A.AssetId == ls.BaseAssetId),
                            QuoteAsset = assets.First(A => A.AssetId == ls.QuoteAssetId)
                        });
                }
                return result.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string when the cache is empty and null when the id is not found. On a
        /// match it returns the broker's light-symbol name, which can differ from SymbolName.
        /// </summary>
        private string GetSymbolName(long Symbol)
        {
            lock (cacheLock)
            {
                if (model.Symbols.Count is 0) return string.Empty;
                var sym = model.Symbols.FirstOrDefault(S => S.Id == Symbol);
                return sym is null ? null : sym.LightSymbol.SymbolName;
            }
        }
        /// <summary>
        /// Archived symbols are excluded by the request, and disabled ones are filtered out after
        /// the response.
        /// </summary>
        private ProtoOALightSymbol[]? GetLightSymbols()
        {
            var request = new ProtoOASymbolsListReq()
            {
                CtidTraderAccountId = model.Account.AccountID,
                IncludeArchivedSymbols = false
            };
            var task = SendRequest<ProtoOASymbolsListRes>(null, false, false);
            ApiClient.SendMessage(request, null).Wait();
            var response = task.Task.Result;
            if (response == null)
                return null;
            return response.Symbol.Where(S => S.Enabled).ToArray();
        }
        /// <summary>
        /// Waits for account initialization unless Export is set, just as ReconcileAccount does.
        /// Returns null when no trader response arrives.
        /// </summary>
        private ProtoOATrader? GetTrader(bool Export = false)
        {
            if (!Export)
            {
                var waitObj = InitializeAccountAsync();
                waitObj.Wait();
            }
            var request = new ProtoOATraderReq()
            {
                CtidTraderAccountId = model.Account.AccountID
            };
            var task = SendRequest<ProtoOATraderRes>(null, false, false);
            ApiClient.SendMessage(request, null).Wait();
            var response = task.Task.Result;
            return response?.Trader;
        }
        #endregion
    }
}
