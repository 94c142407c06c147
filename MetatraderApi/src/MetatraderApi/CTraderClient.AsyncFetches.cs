/*
 * Sends cTrader Open API requests and waits for their replies, or reads the price cache, to get
 * accounts, symbol details, symbol models and bid/ask quotes. Each request gets a completion
 * source from SendRequest before the message goes out, and the method then reads the reply from
 * that task. GetSymbolModelsAsync relies on GetSymbolsByIdAsync, which needs model.Account already
 * set because its request carries that account ID. FetchAccountDataAsync sends nothing: it polls
 * Bid, Ask and their update times on model.Symbols, which other code keeps current.
 */
using Newtonsoft.Json;
using MetatraderApi.Model;
using System.Reactive.Linq;
using System.Security.Cryptography;

namespace MetatraderApi
{
    public partial class CTraderClient :IMetaTraderClient
    {
        #region Ctrader functions

        /// <summary>
        /// get the available account list by a specific access token
        /// </summary>
        /// <returns></returns>
        private async Task<CTraderAccount[]?> GetAccountListAsync()
        {
            try
            {
                // Blocks until account setup finishes, because the request below reads
                // accessToken.AccessToken.
                this.InitializeAccountAsync().Wait();

                ProtoOAGetAccountListByAccessTokenReq protoOaGetAccountListByAccessTokenReq = new ProtoOAGetAccountListByAccessTokenReq()
                {
                    AccessToken = this.accessToken.AccessToken
                };

                // The completion source is taken before SendMessage, so it already exists when the
                // reply comes back.
                TaskCompletionSource<ProtoOAGetAccountListByAccessTokenRes> CompletionSource = this.SendRequest<ProtoOAGetAccountListByAccessTokenRes>(null, true, true, 6);

                await this.client.SendMessage(protoOaGetAccountListByAccessTokenReq);

                // Waits at most 6000 ms; if the delay wins, the method falls through and returns
                // null rather than throwing.
                if (await Task.WhenAny(CompletionSource.Task, Task.Delay(6000)) == CompletionSource.Task)
                {
                    var fres = CompletionSource.Task.Result;
                    if (fres is not null)
                    {
                        // Both flags are set only after a non-null reply, so a reply listing
                        // accounts counts as proof that the token worked.
                        this.WasConnected = true;
                        this.authSucceeded = true;
                        // Maps each account one to one; for example, a reply with two accounts
                        // gives a two-element array holding ID, live flag and login.
                        return fres.CtidTraderAccount.Select(p => new MetatraderApi.Model.CTraderAccount { AccountID = (long)p.CtidTraderAccountId, IsLive = p.IsLive, LoginID = p.TraderLogin }).ToArray();
                    }

                }

                return null;
            }
            catch (Exception ex)
            {
                // Rethrows with the original stack, so a faulted reply or a failed setup reaches
                // the caller unchanged.
                throw;
            }
        }



        /// <summary>
        /// function that given a Id of symbol return the Bid and Ask or Null
        /// </summary>
        /// <param name="SymbolId"></param>
        /// <param name="WaitMs"></param>
        /// <returns></returns>
        private async Task<PriceQuote?> FetchAccountDataAsync(long SymbolId, int WaitMs = 10000)
        {
            try
            {
                // Reads only the local symbol cache; an unknown ID gives null at once.
                var Symbol = this.model.Symbols.FirstOrDefault(p => p.Id == SymbolId);

                TimeSpan BidTime, AskTime;
                if (Symbol == null)
                {
                    return null;
                }

                BidTime = DateTime.Now - Symbol.LastBidUpdate;
                AskTime = DateTime.Now - Symbol.LastAskUpdate;


                double diffsec = BidTime.TotalSeconds;
                // A quote is fresh when both sides changed within 6 seconds and neither is 0. For
                // example, a bid 2 s old and an ask 8 s old fail, so the method starts polling.
                if (diffsec <= 6 && AskTime.TotalSeconds <= 6 && Symbol.Bid != 0 && Symbol.Ask != 0)
                {
                    return new PriceQuote() { Bid = Symbol.Bid, Ask = Symbol.Ask };
                }
                DateTime dtini = DateTime.Now;
                TimeSpan waitdiv = TimeSpan.FromSeconds(6);
                // Polls every 20 ms for up to 6 seconds, timed from the start of polling, in the
                // hope that an update refreshes both sides.
                while (DateTime.Now - dtini < waitdiv)
                {
                    await Task.Delay(20);

                    BidTime = DateTime.Now - Symbol.LastBidUpdate;
                    diffsec = BidTime.TotalSeconds;
                    AskTime = DateTime.Now - Symbol.LastAskUpdate;
                    if (diffsec <= 6 && AskTime.TotalSeconds <= 6 && Symbol.Bid != 0 && Symbol.Ask != 0)
                    {
                        return new PriceQuote() { Bid = Symbol.Bid, Ask = Symbol.Ask };
                    }
                }
                // After the timeout it returns the last known prices, stale or not, provided both
                // are set; a side still at 0 gives null.
                if (Symbol.Bid == 0 || Symbol.Ask == 0)
                {
                    return null;
                }
                return new PriceQuote() { Bid = Symbol.Bid, Ask = Symbol.Ask };
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// thanks to Symbol ID's return a list of Symbols with the name an other properties
        /// </summary>
        /// <param name="SymbolId"></param>
        /// <param name="WaitMs"></param>
        /// <returns></returns>
        private async Task<ProtoOASymbol[]?> GetSymbolsByIdAsync(long[] SymbolId, int WaitMs = 10000)
        {
            try
            {
                ProtoOASymbolByIdReq protoOaGetAccountListByAccessTokenReq = new ProtoOASymbolByIdReq()
                {
                    CtidTraderAccountId = this.model.Account.AccountID,
                    SymbolId = { SymbolId }
                };

                // Registers for the reply before sending, as the account request does.
                TaskCompletionSource<ProtoOASymbolByIdRes> CompletionSource = this.SendRequest<ProtoOASymbolByIdRes>(null, true, true, 6);

                await this.ApiClient.SendMessage(protoOaGetAccountListByAccessTokenReq);

                // Task.Result blocks the thread until the reply arrives; unlike the account
                // request, there is no timeout here.
                var response = CompletionSource.Task.Result;
                if (response == null)
                {
                    return null;
                }
                return response.Symbol.ToArray();
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// builds the symbol models from the light symbols, their full symbol data and the assets
        /// </summary>
        private async Task<SymbolModel[]?> GetSymbolModelsAsync(ProtoOAAsset[] All_Assets, ProtoOALightSymbol[] All_Symbols)
        {
            try
            {
                // Requests full details for every light symbol in one message.
                ProtoOASymbol[]? total_symbolos = await this.GetSymbolsByIdAsync(All_Symbols.Select(p => p.SymbolId).ToArray());
                if (total_symbolos == null)
                {
                    return null;
                }

                // Keeps only symbols the server returned; for example, light symbols 1, 2 and 3
                // with details for 1 and 3 give two models. A missing base or quote asset makes
                // First throw, and the catch rethrows it.
                return All_Symbols
                    .Where(p => total_symbolos.Any(x => p.SymbolId == x.SymbolId))
                    .Select(p => new SymbolModel()
                    {
                        LightSymbol = p,
                        Data = total_symbolos.First(x => x.SymbolId == p.SymbolId),
                        BaseAsset = All_Assets.First(x => x.AssetId == p.BaseAssetId),
                        QuoteAsset = All_Assets.First(x => x.AssetId == p.QuoteAssetId)
                    }).ToArray();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        #endregion
    }
}
