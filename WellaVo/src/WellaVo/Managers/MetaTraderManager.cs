/*
 * Connects the bot to a MetaTrader or cTrader account through the MetatraderApi library and places
 * and formats its trades. Settings from SettingsManager.Options decide which connection path
 * ConnectMetatraderIfReady takes. KeepMetatraderAlive drives CheckAccountReadiness, which
 * reconnects and counts failures in the persisted ReconnectCount, ExtendedRetryCycle and
 * NextRetryTime fields through HandleError and ResetReconnectState. Execute runs library calls one
 * at a time under a shared lock and turns their exceptions into failed TResult values plus
 * Telegram messages. Order helpers convert action types, clean the order comment and resolve the
 * broker symbol from the alias list that UpdateAliasSymbols builds.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaVo.Settings;
using WellaVo.ViewModel;
using Token = OpenAPI.Net.Auth.Token;
using WellaVo.Utils;
using static WellaVo.Managers.CredentialManager;
using static WellaVo.Utils.Const;
using WellaVo.Model;
using System.Text.RegularExpressions;
using MetatraderApi;
using MtApi;
using RestClientBotty;
using System.Text;

namespace WellaVo.Managers
{
    public static partial class MetaTraderManager
    {
        public static bool Log;

        // Anti-overlapping protection
        private static int _keepMetatraderAliveRunning = 0;
        /// <summary>
        /// Held by every Execute call, so work passed to Execute never runs on two threads at once,
        /// even though each call starts its own task.
        /// </summary>
        private static readonly object _connectionLock = new object();

        // Heartbeat protection - prevents frequent calls
        private static DateTime _lastHeartbeatTime = DateTime.MinValue;
        /// <summary>
        /// KeepMetatraderAlive sets _lastHeartbeatTime to the current time plus this interval, and
        /// VerifyAccountAlive reports false until that moment has passed.
        /// </summary>
        private static readonly TimeSpan _heartbeatInterval = TimeSpan.FromMinutes(10); // Minimum interval


        /// <summary>
        /// The check ignores case. A null Options or BrokerName makes the comparison null == true,
        /// which gives false instead of throwing.
        /// </summary>
        public static bool IsSyntheticBroker =>
            SettingsManager.Options?.BrokerName?.ToLower().Contains("synthetic") == true;


        /// <summary>
        /// Maps each of the six order kinds to the library's enum one to one. Any other value
        /// throws ArgumentOutOfRangeException, which OrderSend rethrows because its message matches
        /// neither of that method's checks.
        /// </summary>
        public static MetatraderApi.ACTION_TYPE ActionTypeToACTION_TYPE(this RestClientBotty.ActionType actionType)
        {
            switch (actionType)
            {
                case RestClientBotty.ActionType.Sell:
                    return ACTION_TYPE.SELL;
                case RestClientBotty.ActionType.Buy:
                    return ACTION_TYPE.BUY;
                case RestClientBotty.ActionType.SellLimit:
                    return ACTION_TYPE.SELL_LIMIT;
                case RestClientBotty.ActionType.BuyLimit:
                    return ACTION_TYPE.BUY_LIMIT;
                case RestClientBotty.ActionType.BuyStop:
                    return ACTION_TYPE.BUY_STOP;
                case RestClientBotty.ActionType.SellStop:
                    return ACTION_TYPE.SELL_STOP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(actionType), actionType, null);
            }
        }

        /// <summary>
        /// Tries up to three connection paths in order. The cTrader path returns once the account
        /// id is accepted. The password path returns after a single BeginConnect. The legacy path
        /// runs only when neither returned.
        /// </summary>
        public static void ConnectMetatraderIfReady()
        {
            string serverTimeZoneStr = null;
            string passwordServerTimeZoneStr = null;
            string legacyServerTimeZoneStr = null;
            string res;

            // IsAccountReady can be true through either its cTrader rule or its password rule, so
            // the library's own IsCtrader() decides whether the cTrader branch runs.
            if (IsAccountReady())
            {
                if (MetatraderApi.MetaTraderManager.IsCtrader())
                {
                    // Blocks the calling thread for one second before the cTrader connect.
                    Task.Delay(1000).Wait();
                    MetatraderApi.MetaTraderManager.BeginConnect(SettingsManager.Options.MetatraderServer,
                        SettingsManager.Options.MetatraderUser, string.Empty, out serverTimeZoneStr,
                        SettingsManager.Options.MetatraderPort, SettingsManager.Options.CTradeToken);

                    // A successful account selection counts as a connection, so the reconnect
                    // counter is cleared and saved in the background.
                    if (MetatraderApi.MetaTraderManager.CTradeSetAccountID(SettingsManager.Options.CTraderAccount))
                    {
                        SettingsManager.Options.ReconnectCount = 0;
                        Task.Run(SettingsManager.SaveSettings);
                        return;
                    }

                    // A rejected account id turns cTrader mode off in the settings. Control then
                    // falls through to the password path, and the next IsAccountReady call no
                    // longer takes its cTrader shortcut.
                    SettingsManager.Options.IsCTrade = false;
                }
            }

            // Once ReconnectMetatraderUpgrade has set UpgradeMetatraderDone, this path is skipped
            // for good and only the legacy path remains.
            if (IsAccountReady() &&
                CredentialManager.TryGetPassword(Const.METATRADER_PASS, out res) &&
                !SettingsManager.Options.UpgradeMetatraderDone)
            {
                MetatraderApi.MetaTraderManager.BeginConnect(SettingsManager.Options.MetatraderServer,
                    SettingsManager.Options.MetatraderUser, res, out passwordServerTimeZoneStr,
                    SettingsManager.Options.MetatraderPort, SettingsManager.Options.CTradeToken);
                return;
            }

            // The legacy connect passes an empty server, user 0, no password and a null token. It
            // runs on any port except 50051.
            if (SettingsManager.Options.IsMetatraderLegacy &&
                SettingsManager.Options.MetatraderPort != 50051)
                MetatraderApi.MetaTraderManager.BeginConnect(string.Empty, (long)0, string.Empty, out legacyServerTimeZoneStr,
                    SettingsManager.Options.MetatraderPort, (Token)null);
        }

        /// <summary>
        /// Returns a task that produces a TResult: the data with success true, or default data with
        /// success false plus a readable message. No exception escapes the task. With
        /// sendMessageIfError false, failures are only logged.
        /// </summary>
        public static Task<TResult<TMetatraderResult>> Execute<TMetatraderResult>(Func<TMetatraderResult> func,
            bool sendMessageIfError = true)
        {
            return Task.Factory.StartNew(() =>
            {
                lock (_connectionLock)
                {
                    var result = string.Empty;
                    var data = default(TMetatraderResult);
                    try
                    {
                        // The delegate runs inside the lock, so a slow library call delays every
                        // other Execute caller.
                        data = func();
                        return TResult<TMetatraderResult>.FromResult(data, true);
                    }
                    catch (MtConnectionException connEx)
                    {
                        Logger.Log(connEx);
                        result = Bot.Resources.UIResources.lblMetatraderError + Const.TWO_DOTS + "\n" + connEx.Message;
                        if (sendMessageIfError)
                            TelegramClientManager.SendCustomMessage(result);
                        return TResult<TMetatraderResult>.FromResult(data, false, result);
                    }
                    catch (MtExecutionException execEx)
                    {
                        // Handle specific MetaTrader error codes
                        if (execEx.ErrorCode != MtErrorCode.NO_CONNECTION)
                        {
                            // Market closed is answered with the volume hint (msgVolumeIncorrect),
                            // the same hint used for the invalid distance text further below.
                            if (execEx.ErrorCode == MtErrorCode.MARKET_CLOSED)
                            {
                                result =
                                    $"{Bot.Resources.UIResources.lblMetatraderError}{Const.TWO_DOTS}\n{execEx.Message}\n{Bot.Resources.UIResources.msgVolumeIncorrect}";
                            }
                            else if (execEx.ErrorCode == MtErrorCode.COMMON_ERROR)
                            {
                                result =
                                    $"{Bot.Resources.UIResources.lblMetatraderError}{Const.TWO_DOTS}\n{execEx.Message}\n{Bot.Resources.UIResources.msgCommonError}";
                            }
                            else if (execEx.ErrorCode == MtErrorCode.TRADE_DISABLED)
                            {
                                result =
                                    $"{Bot.Resources.UIResources.lblMetatraderError}{Const.TWO_DOTS}\n{execEx.Message}\n{Bot.Resources.UIResources.msgTradeDisabled}";
                            }
                            else if ((int)execEx.ErrorCode == -1)
                            {
                                //For some reason, is thrown an generic error
                                result = Bot.Resources.UIResources.lblMetatraderError +
                                         " - Esse broker não é suportado pelo WellaVo. Use outro broker, por favor!";
                            }
                            else
                            {
                                result =
                                    $"{Bot.Resources.UIResources.lblMetatraderError}{Const.TWO_DOTS}\n{execEx.Message}\n({execEx.ErrorCode}";
                            }

                            if (sendMessageIfError)
                                TelegramClientManager.SendCustomMessage(result);
                        }

                        Logger.Log(execEx);
                        Logger.Log(result);
                        // Every MtExecutionException, including NO_CONNECTION, ends here as a
                        // failed result carrying default data.
                        return TResult<TMetatraderResult>.FromResult(data, false, result);
                    }
                    catch (MtApi5.ExecutionException execEx5)
                    {
                        // Handle MetaTrader5 specific errors (cTrader/Spotware)
                        result =
                            $"{Bot.Resources.UIResources.lblMetatraderError}{Const.TWO_DOTS}\n{execEx5.Message}\n({execEx5.ErrorCode}";
                        if (sendMessageIfError)
                            TelegramClientManager.SendCustomMessage(result);
                        Logger.Log(execEx5);
                        return TResult<TMetatraderResult>.FromResult(data, false, result);
                    }
                    catch (Exception ex)
                    {
                        // The message is normalized by lowercasing and dropping spaces and dots.
                        // "Invalid-distance-from-the-current-level." then matches the first check.
                        // The broker check is tested afterwards, so when both match, its text
                        // wins.
                        result = Bot.Resources.UIResources.lblMetatraderError + Const.TWO_DOTS + "\n" + ex.Message;
                        if (ex.Message.ToLower().Replace(" ", "").Replace(".", "")
                            .Contains("invalid-distance-from-the-current-level"))
                        {
                            result =
                                $"{Bot.Resources.UIResources.lblMetatraderError}{Const.TWO_DOTS}\n{ex.Message}\n{Bot.Resources.UIResources.msgVolumeIncorrect}";
                        }

                        if (ex.Message.ToLower().Replace(" ", "").Contains("prohibitedbybroker"))
                        {
                            result =
                                $"{Bot.Resources.UIResources.lblMetatraderError}{Const.TWO_DOTS}\n{ex.Message}\n{Bot.Resources.UIResources.msgTradeDisabled}";
                        }

                        if (sendMessageIfError)
                            TelegramClientManager.SendCustomMessage(result);
                        Logger.Log(ex);
                        return TResult<TMetatraderResult>.FromResult(data, false, result);
                    }
                }
            });
        }

        /// <summary>
        /// Each call adds another subscription of both event handlers before the library is
        /// initialized with the platform choice, legacy mode and cTrader mode.
        /// </summary>
        public static void Initialize()
        {
            MetatraderApi.MetaTraderManager.OnLog += LogMetatraderApi;
            MetatraderApi.MetaTraderManager.OnTokenChanged += SaveCTraderToken;
            // The client of the platform the settings name is made at start, so a ready account connects
            // without the wizard (which makes it otherwise).
            MetatraderApi.MetaTraderManager.Initialize(SettingsManager.Options.MetaTraderChoice == Model.Enums.Metatrader.MT4,
                SettingsManager.Options.IsMetatraderLegacy, SettingsManager.Options.IsCTrade);
        }

        /// <summary>
        /// The cTrader shortcut needs all three flags. Otherwise the account counts as ready only
        /// with a non-empty stored password, a non-zero user, a non-empty server and a non-zero
        /// port. A missing password leaves the string null or empty, so the result is false.
        /// </summary>
        public static bool IsAccountReady()
        {
            if (SettingsManager.Options.IsCTrade && SettingsManager.Options.IsCTraderReady &&
                SettingsManager.Options.MetatraderSetup) return true;

            var metatraderPassword = string.Empty;
            CredentialManager.TryGetPassword(Const.METATRADER_PASS, out metatraderPassword);

            return !string.IsNullOrEmpty(metatraderPassword) && SettingsManager.Options.MetatraderUser != 0 &&
                   !string.IsNullOrEmpty(SettingsManager.Options.MetatraderServer) &&
                   SettingsManager.Options.MetatraderPort != 0;
        }

        /// <summary>
        /// True for Buy, BuyLimit and BuyStop only. Every sell kind returns false.
        /// </summary>
        public static bool IsBuyAction(this RestClientBotty.ActionType actionType)
        {
            var result = actionType == ActionType.Buy
                         || actionType == ActionType.BuyStop
                         || actionType == ActionType.BuyLimit;
            return result;
        }

        /// <summary>
        /// True only for the four pending kinds. Market Buy and Sell return false.
        /// </summary>
        public static bool IsOderAction(this RestClientBotty.ActionType actionType)
        {
            var result = actionType == ActionType.BuyStop
                         || actionType == ActionType.BuyLimit
                         || actionType == ActionType.SellLimit
                         || actionType == ActionType.SellStop;
            return result;
        }

        /// <summary>
        /// A caller that arrives while another run is active returns at once instead of waiting.
        /// The flag is cleared in finally, so an exception in CheckAccountReadiness cannot leave it
        /// stuck at 1.
        /// </summary>
        public static void KeepMetatraderAlive()
        {
            // Check if already running
            if (Interlocked.CompareExchange(ref _keepMetatraderAliveRunning, 1, 0) != 0)
            {
                return; // Already running, exit immediately
            }

            try
            {
                var currentTime = DateTime.UtcNow;
                // Pushes the heartbeat moment one interval into the future on every run, so
                // VerifyAccountAlive stays false for the next ten minutes.
                _lastHeartbeatTime = currentTime.Add(_heartbeatInterval);
                
                // Perform readiness check
                CheckAccountReadiness();
            }
            finally
            {
                // Always release lock
                Interlocked.Exchange(ref _keepMetatraderAliveRunning, 0);
            }
        }

        /// <summary>
        /// Reconnects a ready account that is not connected, unless the user disconnected it or an
        /// extended retry cycle is still waiting; the outcome resets or advances the retry counters.
        /// </summary>
        private static void CheckAccountReadiness()
        {
            // While an extended retry cycle has a NextRetryTime in the future, nothing is checked,
            // not even an existing connection.
            if (SettingsManager.Options.NextRetryTime.HasValue && DateTime.UtcNow < SettingsManager.Options.NextRetryTime.Value)
                return;

            if (!MetatraderApi.MetaTraderManager.IsConnected)
            {
                // A user-initiated disconnect or an incomplete account stops reconnection without
                // counting a failure.
                if (MetatraderApi.MetaTraderManager.DisconnectedbyUser || !IsAccountReady())
                    return;
                ConnectMetatraderIfReady();
                if (!MetatraderApi.MetaTraderManager.IsConnected)
                {
                    HandleError(Bot.Resources.UIResources.lblMetatraderError);
                    return;
                }
            }

            // Reached only while connected, either already or after a successful reconnect. It
            // clears leftover counters from earlier failures.
            if (SettingsManager.Options.ReconnectCount > 0 || SettingsManager.Options.ExtendedRetryCycle > 0)
                ResetReconnectState();
        }

        private static bool VerifyAccountAlive()
        {
            if (DateTime.UtcNow <= _lastHeartbeatTime)
                return false;

            Logger.Log($"[HEARTBEAT] _heartbeatInterval: {_heartbeatInterval.TotalMinutes}");
            return true;
        }

        /// <summary>
        /// Attempt 1 gives 1 minute, attempt 2 gives 5 minutes, and 3 or more (or anything else,
        /// such as 0) gives 14 minutes.
        /// </summary>
        private static TimeSpan GetExponentialBackoffDelay(int attempt)
        {
            return attempt switch
            {
                1 => TimeSpan.FromMinutes(1),
                2 => TimeSpan.FromMinutes(5),
                _ => TimeSpan.FromMinutes(14)
            };
        }

        /// <summary>
        /// Attempts 1 to 37 are only logged. ReconnectCount is never lowered here, so once it
        /// reaches 38, every later failure also starts a new extended cycle. Example: failure 38
        /// waits 1 minute, failure 39 waits 5, and failure 40 and beyond wait 14 minutes each.
        /// </summary>
        private static void HandleError(string error)
        {
            // Increment reconnection attempts
            SettingsManager.Options.ReconnectCount++;

            if (SettingsManager.Options.ReconnectCount >= 38) // Max attempts - start extended retry cycle
            {
                SettingsManager.Options.ExtendedRetryCycle++; // Track extended cycles

                var retryInterval = GetExponentialBackoffDelay(SettingsManager.Options.ExtendedRetryCycle);
                SettingsManager.Options.NextRetryTime = DateTime.UtcNow.Add(retryInterval);

                Logger.Log($"{error} - Extended retry cycle {SettingsManager.Options.ExtendedRetryCycle} in {retryInterval.TotalMinutes} minutes");

                // The Telegram warning goes out only when the first extended cycle starts, not on
                // later cycles.
                if (SettingsManager.Options.ExtendedRetryCycle == 1)
                {
                    TelegramClientManager.SendCustomMessage(error +
                        "\n⚠️ Cannot connect to the cTrader server. Sending an expert (bot_status) - try manually restarting cTrader.");
                }
            }
            else
            {
                Logger.Log(
                    $"Reconnection attempt {SettingsManager.Options.ReconnectCount} of 38 failed.");
            }

            // Counter changes are persisted in the background, so they survive a restart and keep
            // gating CheckAccountReadiness through NextRetryTime.
            Task.Run(SettingsManager.SaveSettings);
        }

        /// <summary>
        /// Reset the reconnection counters after a successful connection
        /// </summary>
        public static void ResetReconnectState()
        {
            // Only notify about success if we were in an extended retry cycle
            if (SettingsManager.Options.ExtendedRetryCycle > 0)
            {
                // The restore notice is sent only after a Telegram warning could have been sent,
                // that is, only when at least one extended cycle had started.
                TelegramClientManager.SendCustomMessage("✅ cTrader connection restored successfully!");
            }
            
            SettingsManager.Options.ReconnectCount = 0;
            SettingsManager.Options.ExtendedRetryCycle = 0; // Reset extended retry cycle counter
            SettingsManager.Options.NextRetryTime = null;
            Task.Run(SettingsManager.SaveSettings);
        }


        /// <summary>
        /// Создать действие - переподключиться
        /// </summary>
        public static void ReconnectMetatraderUpgrade() => Task.Run(() =>
        {
            // Setting this flag permanently disables the password connect path in
            // ConnectMetatraderIfReady. The settings are not saved here.
            SettingsManager.Options.UpgradeMetatraderDone = true;
            Logger.Log("User!");
            Logger.Log("User started updating/reinstalling Metatrader if needed...");
        });

        /// <summary>
        /// Maps each order kind to its localized label. Any unlisted value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string Localize(this MetatraderApi.ACTION_TYPE actionType)
        {
            switch (actionType)
            {
                case ACTION_TYPE.SELL:
                    return Bot.Resources.UIResources.msgOrderTypeSell;
                case ACTION_TYPE.BUY:
                    return Bot.Resources.UIResources.msgOrderTypeBuy;
                case ACTION_TYPE.SELL_LIMIT:
                    return Bot.Resources.UIResources.msgOrderTypeSellLimit;
                case ACTION_TYPE.BUY_LIMIT:
                    return Bot.Resources.UIResources.msgOrderTypeBuyLimit;
                case ACTION_TYPE.BUY_STOP:
                    return Bot.Resources.UIResources.msgOrderTypeBuyStop;
                case ACTION_TYPE.SELL_STOP:
                    return Bot.Resources.UIResources.msgOrderTypeSellStop;
                default: throw new ArgumentOutOfRangeException(nameof(actionType), actionType, null);
            }
        }

        public static long OrderSend(string itemSymbol, RestClientBotty.ActionType tradeOperation, double itemLots,
            double itemSymbolValue, double itemStopLoss, double itemTp1, string comment, DateTime expiration)
        {
            long result;
            try
            {
                // The ASCII round trip turns every non-ASCII character into '?', which the regex
                // then removes. Example: "Sinais Ouro €" becomes "Sinais Ouro ?" and then
                // "SinaisOuro". NotInsertComment sends an empty comment.
                if (!SettingsManager.Options.NotInsertComment)
                {
                    comment = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(comment));
                }
                else
                {
                    comment = string.Empty;
                }
                
                // Remove spaces and all special characters using regex
                // This will keep only letters (a-z, A-Z) and numbers (0-9)
                var regex = new Regex(@"[^a-zA-Z0-9]");
                comment = regex.Replace(comment, "");
                
                // Trim to maximum length
                if (comment.Length > 31)
                {
                    // Comments longer than 31 characters keep only their first 31.
                    comment = comment.Substring(0, 31);
                }
                
                result = MetatraderApi.MetaTraderManager.OrderSend(itemSymbol, ActionTypeToACTION_TYPE(tradeOperation),
                    itemLots, itemSymbolValue, itemStopLoss, itemTp1, comment,
                    expiration, SettingsManager.Options.Slippage);
            }
            catch (Exception ex)
            {
                // An insufficient-funds message ("no money", ignoring spaces) does not throw. The
                // method returns the fixed value 10008 as if it were the library's result.
                if (ex.Message.ToLower().Replace(" ", "").Contains("no-money"))
                {
                    result = 10008;
                }
                else
                {
                    // A trade volume error first logs the symbol's minimum lot, lot step and
                    // maximum lot for diagnosis. This error and every other one are then rethrown
                    // unchanged.
                    if (ex.Message.ToLower().Contains("trade-volume"))
                        WriteLotValueLogs(itemSymbol, itemLots);

                    throw;
                }
            }

            return result;
        }


        /// <summary>
        /// Opens one order of the signal on the broker's symbol (its alias when it has one), commented with
        /// the name of the chat it came from.
        /// </summary>
        public static long OpenOrder(RestClientBotty.ActionType command, decimal lots, double price, decimal stopLoss,
            decimal takeProfit, DateTime expiration, ForexItem item)
        {
            // The comment is the name of the forwarded chat whose ChatID equals the item's
            // channel. With no such chat it is empty.
            var chat = SettingsManager.Options.ForwardChats.FirstOrDefault(c => c.ChatID == item.ChannelID);
            return OrderSend(string.IsNullOrEmpty(item.Alias) ? item.Symbol : item.Alias, command, (double)lots, price,
                (double)stopLoss, (double)takeProfit, chat?.Name ?? string.Empty, expiration);
        }

        // One order carrying the lots of every level, with the take profit of the last one.
        public static long OpenMultipleWithStopLoss(RestClientBotty.ActionType command, decimal price, decimal stopLoss, decimal lots1,
            decimal lots2, decimal lots3, decimal tp1, decimal tp2, decimal tp3, DateTime expiration, ForexItem item) =>
            OpenOrder(command, lots1 + lots2 + lots3, (double)price, stopLoss, tp3, expiration, item);

        /// <summary>
        /// Two-level variant: one order for lots1 + lots2 using tp2. Example: 0.10 + 0.05 gives a
        /// single 0.15 lot order at tp2.
        /// </summary>
        public static long OpenMultipleWithStopLoss(RestClientBotty.ActionType command, decimal price, decimal stopLoss, decimal lots1,
            decimal lots2, decimal tp1, decimal tp2, DateTime expiration, ForexItem item) =>
            OpenOrder(command, lots1 + lots2, (double)price, stopLoss, tp2, expiration, item);

        /// <summary>
        /// Single-level variant: passes lots1 and tp1 straight through to OpenOrder.
        /// </summary>
        public static long OpenMultipleWithStopLoss(RestClientBotty.ActionType command, decimal price, decimal stopLoss, decimal lots1,
            decimal tp1, DateTime expiration, ForexItem item) =>
            OpenOrder(command, lots1, (double)price, stopLoss, tp1, expiration, item);

        /// <summary>
        /// Fetching the lot limits can itself fail. The catch still logs the symbol and computed
        /// volume together with that error, so a logging failure never replaces the original trade
        /// exception.
        /// </summary>
        static void WriteLotValueLogs(string itemSymbol, double itemLots)
        {
            try
            {
                Logger.Log($"Volume Broker - Símbolo do Ativo: {itemSymbol}, Volume Calculado: {itemLots}, Lote Mínimo: {MetatraderApi.MetaTraderManager.GetMinLot(itemSymbol)}, Lot Step: {MetatraderApi.MetaTraderManager.GetBrokerPairLotStep(itemSymbol)}, Lote Máximo: {MetatraderApi.MetaTraderManager.GetMaximumLot(itemSymbol)}");
            }
            catch (Exception ex)
            {
                Logger.Log("Volume Broker - Símbolo do Ativo: " + itemSymbol + ", Volume Calculado: " + itemLots.ToString() +
                           " [ERRO AO GRAVAR NO LOG] " + ex.Message + ".");
            }
        }
        
        /// <summary>
        /// Does nothing when disconnected or in legacy mode. Otherwise it requests a buy-side value
        /// for each pair that has a non-empty alias and skips entries without one.
        /// </summary>
        public static void UpdateQuotes()
        {
            if (MetatraderApi.MetaTraderManager.IsConnected)
            {
                if (!SettingsManager.Options.IsMetatraderLegacy)
                {
                    var aliasArray = SettingsManager.Options.BrokerPairAliasList;
                    for (int index = 0; index < aliasArray.Length; ++index)
                    {
                        var aliasItem = aliasArray[index];
                        if (!string.IsNullOrEmpty(aliasItem.Alias))
                            MetatraderApi.MetaTraderManager.GetSymbolValue(aliasItem.Alias, ACTION_TYPE.BUY, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Gives each known pair the broker's symbol for it and stores the list in the settings. Aliases the
        /// user set are kept; with regenerate the generated ones are made again, else only pairs without an
        /// alias get one. A pair matches its own name, then its index names (Const.IndicesAliasList), then the
        /// shortest broker symbol holding its name ("EURUSD.m").
        /// </summary>
        public static BrokerAliasItem[] UpdateAliasSymbols(bool regenerate = false)
        {
            // Works on a copy of the stored list. When disconnected, that copy is returned and the
            // settings stay unchanged.
            var aliases = SettingsManager.Options.BrokerPairAliasList.ToList();
            if (!MetatraderApi.MetaTraderManager.IsConnected)
                return aliases.ToArray();

            if (regenerate)
                aliases.RemoveAll(a => a.GeneratedBySystem);
            var brokerSymbols = MetatraderApi.MetaTraderManager.GetAllSymbols();
            foreach (var pair in SymbolsManager.SymbolDictionary.Keys)
            {
                // Any pair that already has an entry keeps it. This covers user aliases, plus
                // generated ones when regenerate is false.
                if (aliases.Any(a => a.Pair == pair))
                    continue;
                var names = new[] { pair }.Concat(Const.IndicesAliasList.TryGetValue(pair, out var indexNames) ? indexNames : Enumerable.Empty<string>());
                // Exact, case-insensitive matches are tried in name order: the pair itself, then
                // its index names. Only if none exists does the shortest symbol containing the
                // pair win. Example: for "EURUSD" with symbols "EURUSDmicro" and "EURUSD.m", the
                // 8-character "EURUSD.m" is chosen.
                var symbol = names.Select(n => brokerSymbols.FirstOrDefault(s => s.Equals(n, StringComparison.OrdinalIgnoreCase))).FirstOrDefault(s => s != null)
                             ?? brokerSymbols.Where(s => s.Contains(pair, StringComparison.OrdinalIgnoreCase)).OrderBy(s => s.Length).FirstOrDefault();
                // Pairs with no matching broker symbol get no entry.
                if (symbol != null)
                    aliases.Add(new BrokerAliasItem(pair, symbol, true, true));
            }

            // The new list replaces the stored one in memory only. This method does not call
            // SaveSettings.
            SettingsManager.Options.BrokerPairAliasList = aliases.ToArray();
            return SettingsManager.Options.BrokerPairAliasList;
        }

        private static void LogMetatraderApi(string message)
        {
            Logger.Log(message);
        }

        // A refreshed cTrader token is saved with the settings, so the next start connects with it.
        private static void SaveCTraderToken(Token token)
        {
            SettingsManager.Options.CTradeToken = token;
            SettingsManager.SaveSettings();
        }
    }
}
