/*
 * On each call, looks up the TP1 order of a ForexItem and either moves its stop loss while it is
 * open or records it as finished once it has closed. While open, four rules run in a fixed order:
 * smart pips, smart trailing stop, smart entry, then a smart SL that stores a ghost stop level and
 * partially closes the position when price crosses it. Each rule turns the price gain into pips,
 * compares it with a threshold from SettingsManager.Options, logs the move and then changes the
 * order or the item's state. Progress lives on the ForexItem itself (iteration counters,
 * moved/closed flags, TP1ModificationFailed, SLModified), so repeated calls pick up where earlier
 * ones stopped. Async broker calls are blocked on with .Result or .Wait, so the method runs
 * synchronously.
 */
using System;
using System.ComponentModel;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using MetatraderApi;
using ForexItem = WellaVo.Model.ForexItem;
using Result = WellaVo.Model.Result;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region TargetManagement

        /// <summary>
        /// Returns the fetched TP1 order, or null when the item has no TP1, TP1 is already
        /// finished, the connection or order data is unusable, or the order cannot be found. A null
        /// result therefore does not tell apart "nothing to do" from "try again later".
        /// </summary>
        private IMetatraderOrder? UpdateTradeAfterTP1(ForexItem a)
        {
            // Stays null when HasTP1 is false or TP1Finish is already true, which is what the
            // method returns in those cases.
            IMetatraderOrder tp1Order = null;
            if (a.HasTP1)
            {
                if (!a.TP1Finish)
                {
                    // Blocks on the async ticket lookup; the result may be null when the broker no
                    // longer lists the order as open.
                    tp1Order = GetOrderByTicketAsync(a.OrderNumberTP1).Result;
                    // Leaves without changing any state when disconnected, when the API flagged an
                    // error, or when an order that is still open shows a profit of exactly 0.0, so
                    // that reading is skipped until a later call. A null order passes this check
                    // while connected and is handled further down.
                    if (!MetatraderApi.MetaTraderManager.IsConnected || (tp1Order != null && (tp1Order.ErrorFromMtApi || (tp1Order.Profit.Equals(0.0) && !tp1Order.IsClosed))))
                    {
                        return null;
                    }
                    if (tp1Order != null && !tp1Order.IsClosed)
                    {
                        // The smart pips threshold grows with the iteration counter: with
                        // SmartPips 10 it fires at 10 pips on iteration 1, then at 20 and 30 after
                        // each counted move.
                        if (SettingsManager.Options.SmartPips != 0 && SettingsManager.Options.UseSmartPips)
                        {
                            double currentPrice = tp1Order.CurrentPrice;
                            decimal pipsGained = MoneyManager.GetPips(a.Symbol, (decimal)currentPrice, a.SymbolValue, a.ActionType);
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && pipsGained != 0m)
                            {
                                // For symbols where ShouldAjustPips is true, the GetPips result is
                                // divided by 10; every pip value in this method gets the same
                                // adjustment, so a change here must be repeated in all of them.
                                pipsGained /= 10m;
                            }
                            if (pipsGained >= (decimal)(SettingsManager.Options.SmartPips * a.SmartPipsIterationTP1))
                            {
                                decimal slPrice;
                                // The first move uses GetNewSlFromTP1Win. Later moves place the SL
                                // at a fixed offset from the current price: 50 for adjusted
                                // symbols, 5 otherwise.
                                if (a.SmartPipsIterationTP1 == 1)
                                {
                                    slPrice = MoneyManager.GetNewSlFromTP1Win(a, tp1Order);
                                }
                                else
                                {
                                    slPrice = MoneyManager.GetNewSlWithPipsUnder((decimal)currentPrice, a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? 50 : 5, a.ActionType);
                                }
                                // The new SL is sent only when UniqueBreakevenAllowModification
                                // accepts it against the order's open price and current stop loss;
                                // if it refuses, no counter changes and the same threshold is
                                // checked again on the next call.
                                if (MoneyManager.UniqueBreakevenAllowModification(a, tp1Order.OpenPrice, (double)slPrice, tp1Order.StopLoss))
                                {
                                    string description = a.Description();
                                    string[] messageParts = new string[]
                                    {
                                        Bot.Resources.UIResources.lblSlMovedAt,
                                        slPrice.ToString(),
                                        " " + Bot.Resources.UIResources.lblPips + " ",
                                        decimal.Truncate(pipsGained).ToString(),
                                        " " + Bot.Resources.UIResources.lblpips + " ",
                                        Bot.Resources.UIResources.lblfor,
                                        " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                                    };
                                    LogTrade(description, a.ActionType, a.Symbol, string.Concat(messageParts), Bot.Resources.UIResources.lblSmartPips);
                                    // The flag after the item is the negation of
                                    // UsePartialClosureSmartPips, while the trailing stop always
                                    // passes true in that position. The call is blocked on until
                                    // the broker answers.
                                    Result result = SetNewStopLossPrice(a.OrderNumberTP1, (double)slPrice, currentPrice, tp1Order.TakeProfit, tp1Order.Expiration, a, !SettingsManager.Options.UsePartialClosureSmartPips, false).Result;
                                    if (!result.Success && !string.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        TelegramClientManager.SendCustomMessage(result.ErrorMessage);
                                    }
                                    // The first failure only sets TP1ModificationFailed and keeps
                                    // the counter, so the step is retried on the next call.
                                    // Because this method never clears that flag and all four
                                    // rules share it, every later failure counts as done and
                                    // advances the counter as if it had succeeded.
                                    if (a.TP1ModificationFailed || result.Success)
                                    {
                                        a.SmartPipsIterationTP1++;
                                        a.SLModified = true;
                                    }
                                    else
                                    {
                                        a.TP1ModificationFailed = true;
                                    }
                                }
                            }
                        }

                        // Trailing stop threshold is SmartTrailingStopValue times its own
                        // iteration counter; with a value of 15 and iteration 2, it fires once the
                        // gain reaches 30 pips.
                        if (SettingsManager.Options.SmartTrailingStopValue != 0 && SettingsManager.Options.UseSmartTrailingStop)
                        {
                            double currentPrice = tp1Order.CurrentPrice;
                            decimal pipsGained = MoneyManager.GetPips(a.Symbol, (decimal)currentPrice, a.SymbolValue, a.ActionType);
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && pipsGained != 0m)
                            {
                                pipsGained /= 10m;
                            }
                            if (pipsGained >= (decimal)(SettingsManager.Options.SmartTrailingStopValue * a.SmartTrailingStopIterationTP1))
                            {
                                // The new SL is derived from the order's current StopLoss, not
                                // from the price, and is shifted by the configured value,
                                // multiplied by 10 for adjusted symbols.
                                decimal slPrice = MoneyManager.TrailingStopSL((decimal)tp1Order.StopLoss, a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? (SettingsManager.Options.SmartTrailingStopValue * 10) : SettingsManager.Options.SmartTrailingStopValue, a.ActionType);
                                if (MoneyManager.UniqueBreakevenAllowModification(a, tp1Order.OpenPrice, (double)slPrice, tp1Order.StopLoss))
                                {
                                    string description = a.Description();
                                    string[] messageParts = new string[]
                                    {
                                        Bot.Resources.UIResources.lblSlMovedAt,
                                        slPrice.ToString(),
                                        " " + Bot.Resources.UIResources.lblPips + " ",
                                        decimal.Truncate(pipsGained).ToString(),
                                        " " + Bot.Resources.UIResources.lblpips + " ",
                                        Bot.Resources.UIResources.lblfor,
                                        " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                                    };
                                    LogTrade(description, a.ActionType, a.Symbol, string.Concat(messageParts), Bot.Resources.UIResources.lblSmartTrailingStop);
                                    Result result = SetNewStopLossPrice(a.OrderNumberTP1, (double)slPrice, currentPrice, tp1Order.TakeProfit, tp1Order.Expiration, a, true, false).Result;
                                    if (!result.Success && !string.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        TelegramClientManager.SendCustomMessage(result.ErrorMessage);
                                    }
                                    if (a.TP1ModificationFailed || result.Success)
                                    {
                                        a.SmartTrailingStopIterationTP1++;
                                        a.SLModified = true;
                                    }
                                    else
                                    {
                                        a.TP1ModificationFailed = true;
                                    }
                                }
                            }
                        }

                        // Smart entry moves the SL at most once per item, guarded by
                        // SmartEntryTP1Moved.
                        if (SettingsManager.Options.UseSmartEntry && SettingsManager.Options.SmartEntry != 0 && !a.SmartEntryTP1Moved)
                        {
                            double currentPrice = tp1Order.CurrentPrice;
                            decimal pipsGained = MoneyManager.GetPips(a.Symbol, (decimal)currentPrice, a.SymbolValue, a.ActionType);
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && pipsGained != 0m)
                            {
                                pipsGained /= 10m;
                            }
                            bool apply = false;
                            decimal percentToTp1 = 0m;
                            // Pips compares the gained pips directly. Percentage compares
                            // the gain as a percentage of the distance to TP1, so 30 pips gained
                            // of 60 gives 50, which fires when SmartEntry is 50 or less.
                            if (SettingsManager.Options.SmartEntryType == SmartEntryType.Pips)
                            {
                                if (pipsGained >= (decimal)SettingsManager.Options.SmartEntry)
                                {
                                    apply = true;
                                }
                            }
                            else if (pipsGained != 0m)
                            {
                                // The TP1 price is converted to pips in the same adjusted units as
                                // the gain, so the ratio below compares like with like.
                                decimal tp1Pips = MoneyManager.GetPips(a.Symbol, a.TP1, a.SymbolValue, a.ActionType);
                                if (MoneyManager.ShouldAjustPips(a.Symbol) && tp1Pips != 0m)
                                {
                                    tp1Pips /= 10m;
                                }
                                percentToTp1 = pipsGained * 100m / tp1Pips;
                                if (percentToTp1 >= (decimal)SettingsManager.Options.SmartEntry)
                                {
                                    apply = true;
                                }
                            }
                            if (apply)
                            {
                                // The target SL comes from GetNewSlFromTP with SLType.FromTP1
                                // rather than from the current price.
                                decimal newSl = MoneyManager.GetNewSlFromTP(a, SLType.FromTP1, tp1Order);
                                if (MoneyManager.UniqueBreakevenAllowModification(a, tp1Order.OpenPrice, (double)newSl, tp1Order.StopLoss))
                                {
                                    // Percentage mode logs the truncated percentage with the
                                    // entry-percent label; pips mode logs the truncated pip gain.
                                    bool isProportional = SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage;
                                    string description = a.Description();
                                    string[] messageParts = new string[]
                                    {
                                        Bot.Resources.UIResources.lblSlMovedAt,
                                        newSl.ToString(),
                                        " " + Bot.Resources.UIResources.lblPips + " ",
                                        decimal.Truncate(isProportional ? percentToTp1 : pipsGained).ToString(),
                                        isProportional ? (" " + Bot.Resources.UIResources.lblEntryPercent + " ") : (" " + Bot.Resources.UIResources.lblpips + " "),
                                        Bot.Resources.UIResources.lblfor,
                                        " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                                    };
                                    LogTrade(description, a.ActionType, a.Symbol, string.Concat(messageParts), Bot.Resources.UIResources.lblSmartEntry);
                                    // Unlike the two rules above, this rule calls
                                    // ModifyTradeWithDynamicBreakeven, which returns a Result
                                    // directly. Its flag argument comes from
                                    // UsePartialClosureSmartEntry.
                                    Result result = ModifyTradeWithDynamicBreakeven(a.OrderNumberTP1, (double)newSl, currentPrice, tp1Order.TakeProfit, tp1Order.Expiration, a, !SettingsManager.Options.UsePartialClosureSmartEntry, false, 0);
                                    if (!result.Success && !string.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        TelegramClientManager.SendCustomMessage(result.ErrorMessage);
                                    }
                                    if (a.TP1ModificationFailed || result.Success)
                                    {
                                        a.SmartEntryTP1Moved = true;
                                        a.SLModified = true;
                                    }
                                    else
                                    {
                                        a.TP1ModificationFailed = true;
                                    }
                                }
                            }
                        }

                        // The smart SL needs a nonzero SmartSLValue, UseSmartSL and
                        // UsePartialClosure all set; otherwise the order is returned once the
                        // first three rules have run.
                        if (SettingsManager.Options.SmartSLValue == 0 || !SettingsManager.Options.UseSmartSL || !SettingsManager.Options.UsePartialClosure)
                        {
                            return tp1Order;
                        }
                        double currentPriceTP1 = tp1Order.CurrentPrice;
                        decimal smartSlPipsGained = MoneyManager.GetPips(a.Symbol, (decimal)currentPriceTP1, a.SymbolValue, a.ActionType);
                        if (MoneyManager.ShouldAjustPips(a.Symbol) && smartSlPipsGained != 0m)
                        {
                            smartSlPipsGained /= 10m;
                        }
                        // Each time the gain crosses SmartSLValue times SmartSLIteration_TP1, a
                        // new ghost level is computed. It is only stored on the item in
                        // SmartPartialSL_TP1 and is not sent to the broker.
                        if (smartSlPipsGained >= (decimal)(SettingsManager.Options.SmartSLValue * a.SmartSL.SmartSLIteration_TP1))
                        {
                            decimal slPrice = MoneyManager.GetNewSlWithPipsUnder((decimal)currentPriceTP1, a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? 50 : 5, a.ActionType);
                            decimal pips = MoneyManager.GetPips(a.Symbol, slPrice, a.SymbolValue, a.ActionType);
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && pips != 0m)
                            {
                                pips /= 10m;
                            }
                            // If the offset level would still be below entry in pips,
                            // GetNewSlFromTP1Win is used instead. The int cast truncates toward
                            // zero, so -0.7 pips becomes 0 and keeps the offset level, while -1.2
                            // becomes -1 and takes the fallback.
                            if ((int)pips < 0)
                            {
                                slPrice = MoneyManager.GetNewSlFromTP1Win(a, tp1Order);
                            }
                            string description = a.Description();
                            string[] messageParts = new string[]
                            {
                                Bot.Resources.UIResources.lblbGhostSlCreatedAt,
                                slPrice.ToString(),
                                " " + Bot.Resources.UIResources.lblPips + " ",
                                decimal.Truncate(smartSlPipsGained).ToString(),
                                " " + Bot.Resources.UIResources.lblpips + " ",
                                Bot.Resources.UIResources.lblfor,
                                " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                            };
                            LogTrade(description, a.ActionType, a.Symbol, string.Concat(messageParts), Bot.Resources.UIResources.lblSmartSL);
                            a.SmartSL.SmartPartialSL_TP1 = slPrice;
                            a.SmartSL.SmartSLIteration_TP1++;
                        }
                        // There is nothing to watch until a ghost level exists. Once a partial
                        // closure has been done for TP1, it is not repeated.
                        if (a.SmartSL.SmartPartialSL_TP1 == 0m || a.SmartSL.SmartSLWasClosed_TP1)
                        {
                            return tp1Order;
                        }
                        // A PartialClosureTP1 of 0 turns the closure off, although ghost levels
                        // are still computed and logged above.
                        if (SettingsManager.Options.PartialClosureTP1 == 0)
                        {
                            return tp1Order;
                        }
                        bool isBuy = WellaVo.Managers.MetaTraderManager.IsBuyAction(a.ActionType);
                        // A buy is hit when the price is at or below the ghost level, a sell when
                        // it is at or above it. For example, a buy with a ghost level of 1.1000
                        // and a price of 1.0998 gives -0.0002 <= 0, so it is hit; otherwise the
                        // order is returned unchanged.
                        if (isBuy ? !(currentPriceTP1 - (double)a.SmartSL.SmartPartialSL_TP1 <= 0.0) : !((double)a.SmartSL.SmartPartialSL_TP1 - currentPriceTP1 <= 0.0))
                        {
                            return tp1Order;
                        }
                        string hitDescription = a.Description();
                        string[] hitMessageParts = new string[]
                        {
                            Bot.Resources.UIResources.lblGhostSLHitPartialClotureOf,
                            SettingsManager.Options.PartialClosureTP1.ToString(),
                            " " + Bot.Resources.UIResources.lblpips + " ",
                            Bot.Resources.UIResources.lblfor,
                            " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                        };
                        LogTrade(hitDescription, a.ActionType, a.Symbol, string.Concat(hitMessageParts), Bot.Resources.UIResources.lblSmartSL);
                        // The partial closure is blocked on before the flags are set. Setting
                        // SmartSLWasClosed_TP1 stops any further closure for TP1. Resetting the
                        // iteration to 1 restarts the threshold multiples, so new ghost levels can
                        // still be logged but will not close anything again.
                        JobPartialClosure(a.OrderNumberTP1, a, false, null, true).Wait();
                        a.SmartSL.SmartSLWasClosed_TP1 = true;
                        a.SmartSL.SmartSLIteration_TP1 = 1;
                        return tp1Order;
                    }
                    // The order is no longer open. If it is also missing from history, its state
                    // is unknown and nothing is recorded. If history has it, TP1 is marked
                    // finished with the local time, because no close time is available.
                    if (tp1Order == null)
                    {
                        if (!IsOrderInHistory(a.OrderNumberTP1))
                        {
                            return null;
                        }
                        a.TP1Finish = true;
                        a.EndDateTP1 = DateTime.Now;
                        return null;
                    }
                    // The order is closed, since open orders returned earlier. A loss cancels TP1
                    // and closes any TP2 and TP3 orders that are still pending.
                    if (tp1Order.Profit < 0.0)
                    {
                        a.TP1Canceled = true;
                        try
                        {
                            if (a.IsPendingTP2)
                            {
                                // If closing TP2 throws, TP2Finish stays false and TP3 is not
                                // attempted. The empty catch then lets the TP1 finish below still
                                // be recorded.
                                CloseTradeAsync(a.OrderNumberTP2).Wait();
                                a.TP2Finish = true;
                            }
                            if (a.IsPendingTP3)
                            {
                                CloseTradeAsync(a.OrderNumberTP3).Wait();
                                a.TP3Finish = true;
                            }
                        }
                        catch
                        {
                        }
                    }
                    // For any closed order, whether in profit or at a loss, the end date comes
                    // from the broker's close time and not from the local clock.
                    a.EndDateTP1 = tp1Order.CloseTime;
                    a.TP1Finish = true;
                }
            }
            return tp1Order;
        }
        #endregion
    }
}
