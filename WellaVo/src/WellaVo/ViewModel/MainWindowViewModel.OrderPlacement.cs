/*
 * Places a trading signal with the broker as up to three take-profit legs, each with its own price
 * and lot size. SendTrade can first reject a signal whose symbol matches a running trade, then
 * hands off to Execute. Execute either opens one combined position for the furthest filled
 * take-profit, or opens the TP1, TP2 and TP3 legs as separate orders in sequence. Each leg that
 * succeeds writes its ticket and Has flag onto the ForexItem, and later legs read those flags to
 * decide whether their own failure ends the call. Every broker call goes through
 * MetaTraderManager.Execute.
 */
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Server;
using WellaVo.Settings;
using WellaVo.Utils;
using MahApps.Metro.IconPacks;
using MetatraderApi;
using Newtonsoft.Json;
using RestClientBotty;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telegram.Bot.Requests;
using MetaTraderManager = WellaVo.Managers.MetaTraderManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns a ticket or error code with a message; skipUniquePairCheck bypasses the
        /// running-pair check. The match is by substring: a running trade with symbol "EURUSDm"
        /// blocks a new "EURUSD" signal.
        /// </summary>
        private async Task<(long, string)> SendTrade(ForexItem item, bool skipUniquePairCheck)
        {
            if (SettingsManager.Options.UseUniqueTradePerPair && !skipUniquePairCheck)
            {
                // The lock is held only while the running-trade list is enumerated, so code that
                // changes the list under the same lock cannot do so mid-loop.
                lock (HistoricalLock)
                {
                    foreach (var trade in SettingsManager.Historical.RunningsTradeList)
                    {
                        if (trade.Symbol.Contains(item.Symbol))
                        {
                            // The constant error code and localized message are returned without
                            // any broker call being made.
                            return (Const.UNIQUE_PAIR_PER_TRADE_ERROR, UIResources.ErrorPairIsAlreadyRunning);
                        }
                    }
                }
            }

            var executeResult = await Execute(item);
            return (executeResult.Item1, executeResult.Item2);
        }

        /// <summary>
        /// Returns the ticket of the last leg placed, or of an earlier leg when a later one fails,
        /// together with the message from the last broker call.
        /// </summary>
        private async Task<(long, string)> Execute(ForexItem item)
        {
            ActionType command = item.ActionType;
            // tradeDate is the order expiry. It stays at the current time for market actions and
            // is pushed forward only for pending actions; with settings of 1 day, 2 hours and 30
            // minutes it becomes now plus 26.5 hours.
            DateTime tradeDate = DateTime.Now;
            if (WellaVo.Managers.MetaTraderManager.IsOderAction(command))
            {
                tradeDate = tradeDate.AddDays(SettingsManager.Options.PendingOrderExpirationDays);
                tradeDate = tradeDate.AddHours(SettingsManager.Options.PendingOrderExpirationHours);
                tradeDate = tradeDate.AddMinutes(SettingsManager.Options.PendingOrderExpirationMinuts);
            }

            // If no leg qualifies, these initial values are returned unchanged as (0, empty
            // string).
            long ticket = 0;
            string error = string.Empty;
            // Only the highest take-profit with a nonzero price and nonzero lots is used. The
            // lower legs' lots and prices go into the same call, and its single ticket is stored
            // on that highest leg only.
            if (SettingsManager.Options.AlwaysTakeLastTP)
            {
                if (item.TP3 != 0m && item.LotsTP3 != 0m)
                {
                    var openResult = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OpenMultipleWithStopLoss(command, item.SymbolValue, item.StopLoss, item.LotsTP1, item.LotsTP2, item.LotsTP3, item.TP1, item.TP2, item.TP3, tradeDate, item));
                    error = openResult.ErrorMessage;
                    ticket = openResult.Result;
                    // A ticket of 0 or less (-1 for a symbol the broker lacks) means the broker
                    // call failed. Nothing is recorded on the item in that case.
                    if (ticket <= 0L)
                    {
                        return (ticket, error);
                    }

                    item.OrderNumberTP3 = ticket;
                    item.HasTP3 = true;
                }
                else if (item.TP2 != 0m && item.LotsTP2 != 0m)
                {
                    var openResult = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OpenMultipleWithStopLoss(command, item.SymbolValue, item.StopLoss, item.LotsTP1, item.LotsTP2, item.TP1, item.TP2, tradeDate, item));
                    error = openResult.ErrorMessage;
                    ticket = openResult.Result;
                    if (ticket <= 0L)
                    {
                        return (ticket, error);
                    }

                    item.OrderNumberTP2 = ticket;
                    item.HasTP2 = true;
                }
                else if (item.TP1 != 0m && item.LotsTP1 != 0m)
                {
                    var openResult = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OpenMultipleWithStopLoss(command, item.SymbolValue, item.StopLoss, item.LotsTP1, item.TP1, tradeDate, item));
                    error = openResult.ErrorMessage;
                    ticket = openResult.Result;
                    if (ticket <= 0L)
                    {
                        return (ticket, error);
                    }

                    item.OrderNumberTP1 = ticket;
                    item.HasTP1 = true;
                }
            }
            else
            {
                // In separate-order mode, a TP1 failure returns at once, so TP2 and TP3 are never
                // attempted.
                if (item.TP1IsAvailable())
                {
                    var openResult = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OpenOrder(command, item.LotsTP1, (double)item.SymbolValue, item.StopLoss, item.TP1, tradeDate, item));
                    error = openResult.ErrorMessage;
                    ticket = openResult.Result;
                    if (ticket <= 0L)
                    {
                        return (ticket, error);
                    }

                    item.OrderNumberTP1 = ticket;
                    item.HasTP1 = true;
                }

                // This check runs before TP2 is sent. At or above the limit it returns TP1's
                // ticket, or 0 if TP1 was not available.
                if (item.TP2IsAvailable() && SettingsManager.Options.UseMaxTradeCount)
                {
                    var orderCount = await WellaVo.Managers.MetaTraderManager.Execute(MetatraderApi.MetaTraderManager.GetOrderCount, true);
                    if (orderCount.Result >= SettingsManager.Options.MaxTradeCount)
                    {
                        return (ticket, error);
                    }
                }

                if (item.TP2IsAvailable())
                {
                    // By default TP2 uses the signal's own price and stop loss.
                    double smartLaunchPrice = (double)item.SymbolValue;
                    decimal stopLoss = item.StopLoss;
                    // Smart launch applies only when TP1 is also available. TP2 then becomes a
                    // limit order at its own smart-launch price and stop loss, and its expiry is
                    // recomputed even if the original action was a market order.
                    if (SettingsManager.Options.UseSmartLaunch && SettingsManager.Options.SmartLaunchPercentage > 0m)
                    {
                        if (item.TP1IsAvailable())
                        {
                            // The changed command is not reset afterwards, so the TP3 leg starts
                            // from it.
                            command = (WellaVo.Managers.MetaTraderManager.IsBuyAction(command) ? ActionType.BuyLimit : ActionType.SellLimit);
                            smartLaunchPrice = (double)item.SymbolValueSmartLaunchTP2;
                            stopLoss = item.StopLossSmartLaunchTP2;
                            tradeDate = DateTime.Now.AddDays(SettingsManager.Options.PendingOrderExpirationDays);
                            tradeDate = tradeDate.AddHours(SettingsManager.Options.PendingOrderExpirationHours);
                            tradeDate = tradeDate.AddMinutes(SettingsManager.Options.PendingOrderExpirationMinuts);
                        }
                    }

                    var openResult = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OpenOrder(command, item.LotsTP2, smartLaunchPrice, stopLoss, item.TP2, tradeDate, item));
                    error = openResult.ErrorMessage;
                    ticket = openResult.Result;
                    // A TP2 failure ends the call only if TP1 was not placed. Otherwise the result
                    // falls back to TP1's ticket and the TP2 error is stored on the item.
                    if (ticket <= 0L)
                    {
                        if (!item.HasTP1)
                        {
                            return (ticket, error);
                        }
                    }

                    if (ticket > 0L)
                    {
                        item.OrderNumberTP2 = ticket;
                        item.HasTP2 = true;
                    }
                    else
                    {
                        ticket = item.OrderNumberTP1;
                        item.ErrorTP2 = error;
                    }
                }

                // This is the same order-count limit, checked before TP3. Hitting it returns the
                // current ticket, which is TP2's or the TP1 fallback.
                if (item.TP3IsAvailable() && SettingsManager.Options.UseMaxTradeCount)
                {
                    var orderCount = await WellaVo.Managers.MetaTraderManager.Execute(MetatraderApi.MetaTraderManager.GetOrderCount, true);
                    if (orderCount.Result >= SettingsManager.Options.MaxTradeCount)
                    {
                        return (ticket, error);
                    }
                }

                if (item.TP3IsAvailable())
                {
                    double smartLaunchPrice = (double)item.SymbolValue;
                    decimal stopLoss = item.StopLoss;
                    // TP3 gets smart launch when TP1 or TP2 is available, not only when either was
                    // placed. A signal with TP3 alone keeps its original price and command.
                    if (SettingsManager.Options.UseSmartLaunch && SettingsManager.Options.SmartLaunchPercentage > 0m && (item.TP1IsAvailable() || item.TP2IsAvailable()))
                    {
                        command = (WellaVo.Managers.MetaTraderManager.IsBuyAction(command) ? ActionType.BuyLimit : ActionType.SellLimit);
                        smartLaunchPrice = (double)item.SymbolValueSmartLaunchTP3;
                        stopLoss = item.StopLossSmartLaunchTP3;
                        tradeDate = DateTime.Now.AddDays(SettingsManager.Options.PendingOrderExpirationDays);
                        tradeDate = tradeDate.AddHours(SettingsManager.Options.PendingOrderExpirationHours);
                        tradeDate = tradeDate.AddMinutes(SettingsManager.Options.PendingOrderExpirationMinuts);
                    }

                    var openResult = await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.OpenOrder(command, item.LotsTP3, smartLaunchPrice, stopLoss, item.TP3, tradeDate, item));
                    error = openResult.ErrorMessage;
                    ticket = openResult.Result;
                    if (ticket <= 0L)
                    {
                        // A TP3 failure ends the call only when neither earlier leg was placed.
                        if (!item.HasTP1 && !item.HasTP2)
                        {
                            return (ticket, error);
                        }
                    }

                    if (ticket > 0L)
                    {
                        item.OrderNumberTP3 = ticket;
                        item.HasTP3 = true;
                    }
                    else
                    {
                        // The result reports the TP1 order number, or the TP2 one when TP1 was not
                        // placed, and keeps the TP3 error on the item.
                        ticket = item.HasTP1 ? item.OrderNumberTP1 : item.OrderNumberTP2;
                        item.ErrorTP3 = error;
                    }
                }
            }

            // error holds the last broker message, so a positive ticket from an earlier leg can
            // come back paired with a later leg's failure message.
            return (ticket, error);
        }

    }
}
