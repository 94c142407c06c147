/*
 * Connects one cTrader account through the Open API client and answers account, symbol and order
 * queries from it. CTradeSetAccountID must run first: it builds a new model, authorizes the
 * account, and loads the trader, assets and symbols. It then subscribes spot prices, reconciles
 * the account, starts a 3-second timer and raises Connected. Most symbol getters read the model's
 * symbol list filled there. Requests follow one pattern: get a response task from SendRequest,
 * send the request message, then block or await on that task. DisconnectClient unsubscribes spots
 * and disposes the client, subscriptions and timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MetatraderApi.Model;
using OpenAPI.Net;
using OpenAPI.Net.Auth;
using OpenAPI.Net.Helpers;
using System.Reactive.Linq;
using Timer = System.Timers.Timer;
#pragma warning disable CS0162
#pragma warning disable CS8509
#pragma warning disable
#nullable enable
namespace MetatraderApi
{
    #region DONTTOUCH
    public partial class CTraderClient : IMetaTraderClient
    {
        public bool CTradeSetAccountID(CTraderAccount accountID)
        {
            // Replaces any earlier model, so symbols, assets and subscriptions loaded for a
            // previous account are no longer reachable through it.
            model = new CTraderClientModel()
            {
                Account = new CTraderAccount()
                {
                    AccountID = accountID.AccountID,
                    IsLive = accountID.IsLive
                }
            };
            // The response task is obtained before the auth request is sent, so the reply is
            // awaited from the moment the message goes out.
            var task = SendRequest<ProtoOAAccountAuthRes>(null, false, false, 10000);
            ProtoOAAccountAuthReq accountAuthReq = new ProtoOAAccountAuthReq()
            {
                AccessToken = accessToken!.AccessToken,
                CtidTraderAccountId = accountID.AccountID,
                PayloadType = ProtoOAPayloadType.ProtoOaAccountAuthReq
            };
            ApiClient.SendMessage(accountAuthReq).Wait();
            // Waits at most 10 seconds for the auth response and returns false on timeout, leaving
            // the model partly set and the account not marked connected.
            if (Task.WhenAny(task.Task, Task.Delay(10000)).Result != task.Task)
                return false;
            if (task.Task.Result == null)
                return false;
            ProtoOATrader protoOATrader = GetTrader(true);
            model.Account.AccountServer = protoOATrader.BrokerName;
            model.Account.LoginID = protoOATrader.TraderLogin;
            // Leverage arrives in cents; the cast runs before the integer division, so 50000
            // becomes 500 and 10050 truncates to 100. Missing leverage gives 0.
            model.Account.Leverage = protoOATrader.HasLeverageInCents ? (int)protoOATrader.LeverageInCents / 100 : 0;
            model.Trader = protoOATrader;
            var protoOaAsset = GetAssets();
            model.Assets = protoOaAsset;
            model.AccountDepositAsset =
                protoOaAsset.FirstOrDefault(c => c.AssetId == protoOATrader.DepositAssetId);
            // Symbols are appended to the model's list, and conversion symbols are built only
            // after this, so they can use the full symbol list.
            model.Symbols.AddRange(BuildSymbolModelsAsync(GetLightSymbols().ToArray(), protoOaAsset).Result);
            BuildConversionSymbols();
            var symbolIDs = model.Symbols.Select(p => p.Id).ToArray();
            // Subscribes spot prices for every loaded symbol, which the tick lookups in the
            // getters below rely on.
            SubscribeSpots(symbolIDs).Wait();
            ReconcileAccount(true, true);
            connectionTimer = new Timer(3000) { AutoReset = true };
            // The timer fires every 3000 ms until disposed; its handler gets this client and the
            // trader captured at connect time.
            connectionTimer.Elapsed += new AccountSetupContext { Owner = this, Trader = protoOATrader }.OnElapsed;
            connectionTimer.Start();
            IsAccountConnected = true;
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var stateChanged = connectionStateChanged;
            stateChanged?.Invoke(MetatraderConnectionState.Connected);
            return true;
        }

        public void DisconnectClient()
        {
            try
            {
                // Unsubscribes every symbol subscribed at connect time; the finally block runs the
                // teardown even if this send throws.
                var symbolIDs = model.Symbols.Select(p => p.Id).ToArray();
                var unsubscribeSpots = new ProtoOAUnsubscribeSpotsReq()
                {
                    CtidTraderAccountId = model.Account.AccountID,
                    SymbolId = { symbolIDs }
                };
                ApiClient.SendMessage(unsubscribeSpots).Wait();
            }
            finally
            {
                // Each disposal is null-conditional so teardown still runs when a subscription or
                // the timer was never created; Disconnected is raised last.
                authSucceeded = false;
                WasConnected = false;
                ApiClient.Dispose();
                model.SpotSubscriptions?.Dispose();
                model.Disconnection?.Dispose();
                model.OnTradeUpdate?.Dispose();
                connectionTimer?.Dispose();
                connectionStateChanged?.Invoke(MetatraderConnectionState.Disconnected);
            }
        }
#region ACCOUNT

#region GET
        public async Task<CTraderAccount[]> GetAccountIDList()
        {
            var task = SendRequest<ProtoOAGetAccountListByAccessTokenRes>(null, false, false, 10000);
            ProtoOAGetAccountListByAccessTokenReq protoOAGetAccountListByAccessTokenReq = new ProtoOAGetAccountListByAccessTokenReq()
            {
                AccessToken = accessToken!.AccessToken
            };
            await ApiClient.SendMessage(protoOAGetAccountListByAccessTokenReq);
            // Maps each returned account to its id and live flag; the call waits on the response
            // with no timeout of its own.
            return (await task.Task).CtidTraderAccount
                .Select(p => new CTraderAccount() { AccountID = (long)p.CtidTraderAccountId, IsLive = p.IsLive })
                .ToArray();
        }
        public string GetAccountNumber() => model.Account.LoginID.ToString();
        public long GetAccountNumberLong() => model.Account.LoginID;
        
#endregion
#endregion
#region TRADING

#region GET
        public IMetatraderOrder[]? GetAllOpenedOrders()
        {
            // Pending orders are listed first, then open positions; if the reconcile returns null,
            // an empty array is returned.
            var orders = ReconcileAccount(false, false);
            List<IMetatraderOrder> orderlist = new List<IMetatraderOrder>();
            if (orders != null)
            {
                foreach (var order in orders.Order)
                {
                    var symbol = GetSymbolName(order.TradeData.SymbolId);
                    var orderTickData = FetchAccountDataAsync(order.TradeData.SymbolId).Result;
                    // One symbol without tick data makes the whole call return null, dropping
                    // entries already collected.
                    if (orderTickData == null)
                        return null;
                    var symbolModel = model.Symbols.FirstOrDefault(p => p.SymbolName == symbol);
                    ProtoOASymbol? protoOaSymbol = symbolModel?.Data;

                    // Buy trades are priced at Ask and sell trades at Bid; pending orders get a
                    // profit of 0.
                    var price = order.TradeData.TradeSide == ProtoOATradeSide.Buy ? orderTickData.Ask : orderTickData.Bid;
                    orderlist.Add(new CTraderTrade(order, symbol, price, 0, protoOaSymbol,
                        GetContractSize(symbol)));
                }

                foreach (var protoOaPosition in orders.Position)
                {
                    var symbol = GetSymbolName(protoOaPosition.TradeData.SymbolId);
                    var tickData = FetchAccountDataAsync(protoOaPosition.TradeData.SymbolId).Result;
                    if (tickData == null)
                        return null;
                        var currentPrice = protoOaPosition.TradeData.TradeSide == ProtoOATradeSide.Buy
                            ? tickData.Ask
                            : tickData.Bid;
                        // Money values are integers scaled by MoneyDigits, e.g. Commission 1234
                        // with MoneyDigits 2 gives 12.34; swap is scaled the same way.
                        var commission = protoOaPosition.Commission /
                                         Math.Pow(10.00, protoOaPosition.MoneyDigits);
                        var swap = protoOaPosition.Swap /
                                   Math.Pow(10.00, protoOaPosition.MoneyDigits);
                        var volume = protoOaPosition.TradeData.Volume;
                        var protoOaSymbol = model.Symbols.FirstOrDefault(p => p.Id == protoOaPosition.TradeData.SymbolId);
                        var symbolData = protoOaSymbol != null
                            ? protoOaSymbol.Data
                            : null;
                        // Profit is computed from entry price, current tick, commission, swap and
                        // volume, with null symbol data when the id is not in the model.
                        var profit = CalculateProfit(protoOaPosition.TradeData.TradeSide, tickData, protoOaPosition.Price, commission,
                            swap,volume, symbolData,symbol);
                        orderlist.Add(new CTraderTrade(protoOaPosition, symbol, currentPrice,
                            profit, GetContractSize(symbol), 0.0));
                }
            }

            return orderlist.ToArray();
        }

        public string[] GetAllSymbols()
        {
            lock (cacheLock)
            {
                // Returns null rather than an empty array while no symbols are loaded; the lock
                // guards the list against concurrent updates.
                if (model.Symbols.Count != 0)
                {
                    return model.Symbols.Select(p => p.SymbolName).ToArray();
                }

                return null;
            }
        }

        public BrokerCompanyWrap[]? GetBrokerCompany(string search)
        {
            // Always returns null.
            return null;
        }

        public double GetBrokerSpread(string symbol)
        {
            var sid = GetSymbolId(symbol);
            var sSymbolData = FetchAccountDataAsync(sid).Result;
            if (sSymbolData == null)
                return 0;
            // Spread is the raw Ask minus Bid in price units; 0 when no tick data is available.
            return sSymbolData.Ask - sSymbolData.Bid;
        }

        public double GetContractSize(string symbol)
        {
            // An unknown symbol passes -1 through the converter instead of failing, so callers get
            // a negative result rather than an exception.
            return OpenAPI.Net.Helpers.MonetaryConverter.FromMonetary(model.Symbols.FirstOrDefault(c=>c.SymbolName == symbol)?.Data?.LotSize ?? -1);

        }

        public double GetLotSize(string symbol)
        {
            // Returns the unconverted lot size, unlike GetContractSize, or -1 for an unknown
            // symbol.
            return model.Symbols.FirstOrDefault(c=>c.SymbolName == symbol)?.Data?.LotSize ?? -1;
        }

        public double GetDigitCount(string symbol)
        {
            return model.Symbols.FirstOrDefault(c=>c.SymbolName == symbol)?.Data?.Digits ?? -1;
        }

        public IMetatraderOrder? GetHistoricOrder(long orderNumber)
        {
            // Deals are fetched fresh on each call, after the account is initialized.
            InitializeAccountAsync().Wait();
            var task = SendRequest<ProtoOADealListRes>(null, false, false, 10000);
            ProtoOADealListReq dealListReq = new ProtoOADealListReq()
            {
                CtidTraderAccountId = model.Account.AccountID
            };
            ApiClient.SendMessage(dealListReq).Wait();
            var deals = task.Task.Result;
            if (deals == null)
                return null;
            foreach (var deal in deals.Deal)
            {
                // The order number is compared with each deal's PositionId, and the first matching
                // deal is returned together with any cached deal for that position.
                if (orderNumber != deal.PositionId)
                    continue;
                var contractSize = GetContractSize(GetSymbolName(deal.SymbolId));
                var b =
                    new CTraderTrade(deal, GetSymbolName(deal.SymbolId),
                        contractSize, model.Deals.FirstOrDefault(p=>p.PositionId == deal.PositionId));
                return b;
            }

            return null;
        }
        
        public double GetLotStep(string symbol)
        {
            // The lot step is reported as equal to the minimum lot.
            return GetMinLot(symbol);
        }

        public double GetMaximumLot(string symbol)
        {
            // Converts maximum volume to lots by dividing by the contract size; for an unknown
            // symbol both sides use the -1 fallback.
            return OpenAPI.Net.Helpers.MonetaryConverter.FromMonetary(model.Symbols.FirstOrDefault(c=>c.SymbolName == symbol)?.Data?.MaxVolume ?? -1)/GetContractSize(symbol);

        }

        public double GetMinLot(string symbol)
        {
            return OpenAPI.Net.Helpers.MonetaryConverter.FromMonetary(model.Symbols.FirstOrDefault(c=>c.SymbolName == symbol)?.Data?.MinVolume ?? -1)/GetContractSize(symbol);

        }

        public int GetOpenOrdersCount()
        {
            var orders = ReconcileAccount(false, false);
            // Counts pending orders plus open positions, or -1 when reconciliation returns
            // nothing.
            return orders != null ? orders.Order.Count + orders.Position.Count : -1;
        }
#endregion

#endregion
    }
    #endregion
    #region HELPERS
    #endregion
}
#pragma warning restore
