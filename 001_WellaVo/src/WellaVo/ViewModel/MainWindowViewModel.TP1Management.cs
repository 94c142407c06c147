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
        /// Runs the stop loss steps for the TP1 order while it is open and records its end once it
        /// closes. Returns the order, or null when it cannot be read or no longer exists.
        /// </summary>
        private IMetatraderOrder? UpdateTradeAfterTP1(ForexItem a)
        {
            IMetatraderOrder mO = null;
            if (a.HasTP1)
            {
                if (!a.TP1Finish)
                {
                    mO = GetOrderByTicketAsync(a.OrderNumberTP1).Result;
                    // Skip this pass and return null when the terminal is disconnected, the API
                    // reported an error, or the order is still open with a profit of exactly zero.
                    // No stop is moved on such a reading.
                    if (!MetatraderApi.MetaTraderManager.IsConnected || (mO != null && (mO.ErrorFromMtApi || (mO.Profit.Equals(0.0) && !mO.IsClosed))))
                    {
                        return null;
                    }
                    if (mO != null && !mO.IsClosed)
                    {
                        if (SettingsManager.Options.SmartPips != 0 && SettingsManager.Options.UseSmartPips)
                        {
                            double currentPrice = mO.CurrentPrice;
                            decimal num = MoneyManager.GetPips(a.Symbol, (decimal)currentPrice, a.SymbolValue, a.ActionType);
                            // Symbols that need adjusting report pips ten times larger, so they
                            // are scaled down before comparison. The fixed 5 and 50 offsets and
                            // SmartTrailingStopValue * 10 follow the same scale.
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && num != 0m)
                            {
                                num /= 10m;
                            }
                            // The threshold grows with each successful step. With SmartPips 10 the
                            // stop moves at 10 pips, then 20, then 30.
                            if (num >= (decimal)(SettingsManager.Options.SmartPips * a.SmartPipsIterationTP1))
                            {
                                decimal num2;
                                // The first step uses the TP1-win stop. Later steps place the stop
                                // a fixed 5 (or 50) pips behind the current price.
                                if (a.SmartPipsIterationTP1 == 1)
                                {
                                    num2 = MoneyManager.GetNewSlFromTP1Win(a, mO);
                                }
                                else
                                {
                                    num2 = MoneyManager.GetNewSlWithPipsUnder((decimal)currentPrice, a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? 50 : 5, a.ActionType);
                                }
                                if (MoneyManager.UniqueBreakevenAllowModification(a, mO.OpenPrice, (double)num2, mO.StopLoss))
                                {
                                    string message = a.Description();
                                    string[] obj = new string[]
                                    {
                                        Bot.Resources.UIResources.lblSlMovedAt,
                                        num2.ToString(),
                                        " " + Bot.Resources.UIResources.lblPips + " ",
                                        decimal.Truncate(num).ToString(),
                                        " " + Bot.Resources.UIResources.lblpips + " ",
                                        Bot.Resources.UIResources.lblfor,
                                        " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                                    };
                                    LogTrade(message, a.ActionType, a.Symbol, string.Concat(obj), Bot.Resources.UIResources.lblSmartPips);
                                    // The partial closure argument follows
                                    // UsePartialClosureSmartPips here, whereas the trailing stop
                                    // below always passes true.
                                    Result result = SetNewStopLossPrice(a.OrderNumberTP1, (double)num2, currentPrice, mO.TakeProfit, mO.Expiration, a, !SettingsManager.Options.UsePartialClosureSmartPips, false).Result;
                                    if (!result.Success && !string.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        TelegramClientManager.SendCustomMessage(result.ErrorMessage);
                                    }
                                    // TP1ModificationFailed is shared by the smart pips, trailing
                                    // and smart entry steps. After one failure the next attempt
                                    // advances the counter even if it fails too, so a step is
                                    // retried once and then skipped.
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

                        if (SettingsManager.Options.SmartTrailingStopValue != 0 && SettingsManager.Options.UseSmartTrailingStop)
                        {
                            double currentPrice2 = mO.CurrentPrice;
                            decimal num = MoneyManager.GetPips(a.Symbol, (decimal)currentPrice2, a.SymbolValue, a.ActionType);
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && num != 0m)
                            {
                                num /= 10m;
                            }
                            if (num >= (decimal)(SettingsManager.Options.SmartTrailingStopValue * a.SmartTrailingStopIterationTP1))
                            {
                                // The trailing stop is offset from the current stop loss, not from
                                // the price. Each crossing of the next multiple moves it by one
                                // step.
                                decimal num3 = MoneyManager.TrailingStopSL((decimal)mO.StopLoss, a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? (SettingsManager.Options.SmartTrailingStopValue * 10) : SettingsManager.Options.SmartTrailingStopValue, a.ActionType);
                                if (MoneyManager.UniqueBreakevenAllowModification(a, mO.OpenPrice, (double)num3, mO.StopLoss))
                                {
                                    string message2 = a.Description();
                                    string[] obj = new string[]
                                    {
                                        Bot.Resources.UIResources.lblSlMovedAt,
                                        num3.ToString(),
                                        " " + Bot.Resources.UIResources.lblPips + " ",
                                        decimal.Truncate(num).ToString(),
                                        " " + Bot.Resources.UIResources.lblpips + " ",
                                        Bot.Resources.UIResources.lblfor,
                                        " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                                    };
                                    LogTrade(message2, a.ActionType, a.Symbol, string.Concat(obj), Bot.Resources.UIResources.lblSmartTrailingStop);
                                    Result result2 = SetNewStopLossPrice(a.OrderNumberTP1, (double)num3, currentPrice2, mO.TakeProfit, mO.Expiration, a, true, false).Result;
                                    if (!result2.Success && !string.IsNullOrEmpty(result2.ErrorMessage))
                                    {
                                        TelegramClientManager.SendCustomMessage(result2.ErrorMessage);
                                    }
                                    if (a.TP1ModificationFailed || result2.Success)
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

                        // SmartEntryTP1Moved limits this step to one stop move per trade.
                        if (SettingsManager.Options.UseSmartEntry && SettingsManager.Options.SmartEntry != 0 && !a.SmartEntryTP1Moved)
                        {
                            double currentPrice3 = mO.CurrentPrice;
                            decimal num4 = MoneyManager.GetPips(a.Symbol, (decimal)currentPrice3, a.SymbolValue, a.ActionType);
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && num4 != 0m)
                            {
                                num4 /= 10m;
                            }
                            bool flag2 = false;
                            decimal num = 0m;
                            // Pips compares the gained pips directly. Percentage compares
                            // the gain as a percentage of the distance to TP1, so 30 pips gained
                            // of 60 gives 50, which fires when SmartEntry is 50 or less.
                            if (SettingsManager.Options.SmartEntryType == SmartEntryType.Pips)
                            {
                                if (num4 >= (decimal)SettingsManager.Options.SmartEntry)
                                {
                                    flag2 = true;
                                }
                            }
                            else if (num4 != 0m)
                            {
                                decimal num6 = MoneyManager.GetPips(a.Symbol, a.TP1, a.SymbolValue, a.ActionType);
                                if (MoneyManager.ShouldAjustPips(a.Symbol) && num6 != 0m)
                                {
                                    num6 /= 10m;
                                }
                                num = num4 * 100m / num6;
                                if (num >= (decimal)SettingsManager.Options.SmartEntry)
                                {
                                    flag2 = true;
                                }
                            }
                            if (flag2)
                            {
                                decimal num7 = MoneyManager.GetNewSlFromTP(a, SLType.FromTP1, mO);
                                if (MoneyManager.UniqueBreakevenAllowModification(a, mO.OpenPrice, (double)num7, mO.StopLoss))
                                {
                                    bool isProportional = SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage;
                                    string message3 = a.Description();
                                    string[] obj = new string[]
                                    {
                                        Bot.Resources.UIResources.lblSlMovedAt,
                                        num7.ToString(),
                                        " " + Bot.Resources.UIResources.lblPips + " ",
                                        decimal.Truncate(isProportional ? num : num4).ToString(),
                                        isProportional ? (" " + Bot.Resources.UIResources.lblEntryPercent + " ") : (" " + Bot.Resources.UIResources.lblpips + " "),
                                        Bot.Resources.UIResources.lblfor,
                                        " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                                    };
                                    LogTrade(message3, a.ActionType, a.Symbol, string.Concat(obj), Bot.Resources.UIResources.lblSmartEntry);
                                    Result result3 = ModifyTradeWithDynamicBreakeven(a.OrderNumberTP1, (double)num7, currentPrice3, mO.TakeProfit, mO.Expiration, a, !SettingsManager.Options.UsePartialClosureSmartEntry, false, 0);
                                    if (!result3.Success && !string.IsNullOrEmpty(result3.ErrorMessage))
                                    {
                                        TelegramClientManager.SendCustomMessage(result3.ErrorMessage);
                                    }
                                    if (a.TP1ModificationFailed || result3.Success)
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

                        // The virtual stop needs a non-zero value plus both the smart SL and
                        // partial closure options. Without all three the order is returned as is.
                        if (SettingsManager.Options.SmartSLValue == 0 || !SettingsManager.Options.UseSmartSL || !SettingsManager.Options.UsePartialClosure)
                        {
                            return mO;
                        }
                        double currentPrice4 = mO.CurrentPrice;
                        decimal num5 = MoneyManager.GetPips(a.Symbol, (decimal)currentPrice4, a.SymbolValue, a.ActionType);
                        if (MoneyManager.ShouldAjustPips(a.Symbol) && num5 != 0m)
                        {
                            num5 /= 10m;
                        }
                        // The virtual stop steps up every SmartSLValue pips, using the same
                        // iteration multiple as the smart pips step.
                        if (num5 >= (decimal)(SettingsManager.Options.SmartSLValue * a.SmartSL.SmartSLIteration_TP1))
                        {
                            decimal num8 = MoneyManager.GetNewSlWithPipsUnder((decimal)currentPrice4, a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? 50 : 5, a.ActionType);
                            decimal pips = MoneyManager.GetPips(a.Symbol, num8, a.SymbolValue, a.ActionType);
                            if (MoneyManager.ShouldAjustPips(a.Symbol) && pips != 0m)
                            {
                                pips /= 10m;
                            }
                            // The (int) cast truncates toward zero, so only a candidate at least
                            // one whole pip on the losing side of entry falls back to the TP1-win
                            // stop. For example, -0.6 becomes 0 and is kept.
                            if ((int)pips < 0)
                            {
                                num8 = MoneyManager.GetNewSlFromTP1Win(a, mO);
                            }
                            string message4 = a.Description();
                            string[] obj = new string[]
                            {
                                Bot.Resources.UIResources.lblbGhostSlCreatedAt,
                                num8.ToString(),
                                " " + Bot.Resources.UIResources.lblPips + " ",
                                decimal.Truncate(num5).ToString(),
                                " " + Bot.Resources.UIResources.lblpips + " ",
                                Bot.Resources.UIResources.lblfor,
                                " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                            };
                            LogTrade(message4, a.ActionType, a.Symbol, string.Concat(obj), Bot.Resources.UIResources.lblSmartSL);
                            // This price is only kept on the item. It is not sent to the broker
                            // and is checked against the price below.
                            a.SmartSL.SmartPartialSL_TP1 = num8;
                            a.SmartSL.SmartSLIteration_TP1++;
                        }
                        // Stop here when no virtual stop has been set yet, or it has already
                        // triggered its partial closure.
                        if (a.SmartSL.SmartPartialSL_TP1 == 0m || a.SmartSL.SmartSLWasClosed_TP1)
                        {
                            return mO;
                        }
                        // A partial closure size of zero means a virtual stop hit has nothing to
                        // close.
                        if (SettingsManager.Options.PartialClosureTP1 == 0)
                        {
                            return mO;
                        }
                        bool isBuy = WellaVo.Managers.MetaTraderManager.IsBuyAction(a.ActionType);
                        // The virtual stop is hit when a buy's price is at or below it, or a
                        // sell's price is at or above it. Otherwise nothing is closed on this
                        // pass.
                        if (isBuy ? !(currentPrice4 - (double)a.SmartSL.SmartPartialSL_TP1 <= 0.0) : !((double)a.SmartSL.SmartPartialSL_TP1 - currentPrice4 <= 0.0))
                        {
                            return mO;
                        }
                        string message5 = a.Description();
                        string[] ghostObj = new string[]
                        {
                            Bot.Resources.UIResources.lblGhostSLHitPartialClotureOf,
                            SettingsManager.Options.PartialClosureTP1.ToString(),
                            " " + Bot.Resources.UIResources.lblpips + " ",
                            Bot.Resources.UIResources.lblfor,
                            " " + Bot.Resources.UIResources.lblthe + " " + Bot.Resources.UIResources.lblTP1
                        };
                        LogTrade(message5, a.ActionType, a.Symbol, string.Concat(ghostObj), Bot.Resources.UIResources.lblSmartSL);
                        // Wait for the partial closure before flagging it. The flag keeps it to
                        // one closure per trade, and the iteration goes back to 1.
                        JobPartialClosure(a.OrderNumberTP1, a, false, null, true).Wait();
                        a.SmartSL.SmartSLWasClosed_TP1 = true;
                        a.SmartSL.SmartSLIteration_TP1 = 1;
                        return mO;
                    }
                    // A missing order is marked finished only once it is found in history.
                    // Otherwise null is returned and the check repeats on the next call.
                    if (mO == null)
                    {
                        if (!IsOrderInHistory(a.OrderNumberTP1))
                        {
                            return null;
                        }
                        a.TP1Finish = true;
                        a.EndDateTP1 = DateTime.Now;
                        return null;
                    }
                    // A closed order with a loss cancels the pending TP2 and TP3 orders. The empty
                    // catch means a failed cancel still lets EndDateTP1 and TP1Finish be recorded
                    // below, but then that order's finish flag stays unset.
                    if (mO.Profit < 0.0)
                    {
                        a.TP1Canceled = true;
                        try
                        {
                            if (a.IsPendingTP2)
                            {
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
                    // The end time comes from the broker's close time here, while the history path
                    // records the local time.
                    a.EndDateTP1 = mO.CloseTime;
                    a.TP1Finish = true;
                }
            }
            return mO;
        }
        #endregion
    }
}
