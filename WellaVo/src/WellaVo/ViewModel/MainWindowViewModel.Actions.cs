/*
 * Runs one monitoring pass over the TP2 order of a ForexItem: it fetches the order, gives up for
 * this pass when the platform is unusable, and then either manages the stop loss of an open order
 * or records how a closed or missing order ended. For an open order it runs the rule sections in a
 * fixed order (Smart Pips, Smart Trailing Stop, Smart Entry, Smart SL, Smart TP Multiple, Smart TP
 * Unique, partial closure), and each section is switched on by SettingsManager.Options. State that
 * must survive between passes lives on the ForexItem as flags and iteration counters, which is
 * what keeps each rule from firing more than once per step. Asynchronous calls are blocked on with
 * Result or Wait, so the whole pass runs synchronously on the caller's thread.
 */
#pragma warning disable 8202, 8509

using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using MetatraderApi;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel
{
    /// <summary>
    /// Returns the fetched TP2 order after processing it. It returns null when the item has no
    /// unfinished TP2, when the pass is skipped, or when the order is gone, and callers cannot tell
    /// these cases apart. Each call changes the passed ForexItem in place, so calling it twice with
    /// unchanged prices can still act differently, because counters and flags set on the first call
    /// shift the thresholds for the second.
    /// </summary>
    private IMetatraderOrder? ManageTP2Order(ForexItem a)
    {
        // Stays null when the item has no TP2 or TP2 is already finished, and the method then
        // falls straight through to return null.
        IMetatraderOrder? tp2Order = null;
        if (a.HasTP2 && !a.TP2Finish)
        {
            // The asynchronous lookup is blocked on, so the caller waits for the platform round
            // trip.
            tp2Order = GetOrderByTicketAsync(a.OrderNumberTP2).Result;
            // Skips the pass without changing the item when the platform is disconnected, when the
            // order reports an API error, or when an order that is still open shows a profit of
            // exactly zero. A null order is not rejected here; it goes to the closed branch below.
            if (!MetatraderApi.MetaTraderManager.IsConnected || (tp2Order is not null &&
                (tp2Order.ErrorFromMtApi || (tp2Order.Profit.Equals(0d) && !tp2Order.IsClosed))))
                return null;
            // Only an order that exists and is still open gets stop-loss management; a null or
            // closed order goes to the else branch.
            if (tp2Order is not null && !tp2Order.IsClosed)
            {
                // A pending TP2 is promoted once: the levels shift up one step, with the entry
                // reference taking the old TP1 and TP1 taking TP2. Clearing IsPendingTP2 keeps
                // this from happening on the next call. Every pip distance below is measured from
                // the new SymbolValue.
                if (a.IsPendingTP2)
                {
                    a.StopLoss = a.StopLossSmartLaunchTP2;
                    a.SymbolValue = a.TP1;
                    a.TP1 = a.TP2;
                    a.IsPendingTP2 = false;
                    a.SLModified = true;
                }
                    #region SmartPips
                    // Price and the order fields in tp2Order are read once per call, so every section
                    // below compares against the stop loss as it was before this call; a move sent
                    // by an earlier section is not seen by later ones until the next call.
                    var currentPrice = tp2Order.CurrentPrice;
                    // Smart Pips needs both a non-zero SmartPips value and UseSmartPips to be set.
                    if (SettingsManager.Options.SmartPips != 0)
                    {
                        if (SettingsManager.Options.UseSmartPips)
                        {
                            // Pip gain of the current price measured from SymbolValue in the trade
                            // direction.
                            var pips = MoneyManager
                                .GetPips(
                                    a.Symbol,
                                    (decimal)currentPrice, 
                                    a.SymbolValue,
                                    a.ActionType
                                );
                            // For symbols where ShouldAjustPips is true, the raw count is divided
                            // by ten, so a raw 250 becomes 25; zero is left as it is. The same
                            // scaling is repeated in each section below.
                            pips = !MoneyManager.ShouldAjustPips(a.Symbol) ||
                                        pips == decimal.Zero
                                            ? pips
                                            : pips / 10;
                            // The threshold grows with each successful move. With SmartPips 10 the
                            // first move needs 10 pips, then iteration 2 needs 20, iteration 3
                            // needs 30, and so on.
                            if (pips >= SettingsManager.Options.SmartPips * a.SmartPipsIterationTP2)
                            {
                                decimal newSl;
                                // The first step places the stop from the TP1 win. Later steps
                                // place it a fixed distance under the current price, passing 50 or
                                // 5 so that it matches the tenfold scaling used for the pip count.
                                if (a.SmartPipsIterationTP2 == 1)
                                    newSl = MoneyManager.GetNewSlFromTP1Win(a, tp2Order);
                                else
                                    newSl = MoneyManager.GetNewSlWithPipsUnder((decimal)currentPrice, 
                                        a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? 50 : 5, 
                                        a.ActionType);

                                // Every section checks its candidate stop with
                                // UniqueBreakevenAllowModification, against the open price and the
                                // order's current stop loss, before logging or sending anything. A
                                // refused move leaves the counters as they are, so the same
                                // threshold is tested again on the next call.
                                if (MoneyManager.UniqueBreakevenAllowModification(a, 
                                    tp2Order.OpenPrice, 
                                    (double)newSl, 
                                    tp2Order.StopLoss))
                                {
                                    var riskDescriptionPips = a.Description();
                                    var actionTypePips = a.ActionType;
                                    var symbolPips = a.Symbol;
                                    var msgPips = $"{Bot.Resources.UIResources.lblSlMovedAt} {newSl} {decimal.Truncate(pips)}   {Bot.Resources.UIResources.lblfor}      {SettingsManager.Options.SmartPips}";
                                    LogTrade(riskDescriptionPips, 
                                        actionTypePips, symbolPips, msgPips, Bot.Resources.UIResources.lblSmartPips);
                                    // The seventh argument is true only when partial closure for
                                    // Smart Pips is switched off. The call is blocked on until the
                                    // platform answers.
                                    var modifyResultPips = SetNewStopLossPrice(a.OrderNumberTP2, 
                                        (double)newSl, 
                                        currentPrice, 
                                        tp2Order.TakeProfit, 
                                        tp2Order.Expiration, 
                                        a,
                                        !SettingsManager.Options.UsePartialClosureSmartPips, false).Result;
                                    // A failed modification is forwarded over Telegram, but only
                                    // when it carries a message.
                                    if (!modifyResultPips.Success)
                                    {
                                        if (!string.IsNullOrEmpty(modifyResultPips.ErrorMessage))
                                            TelegramClientManager.SendCustomMessage(modifyResultPips.ErrorMessage);
                                    }
                                    // TP2ModificationFailed is set on the first failure. Once it
                                    // is set, the else branch runs whatever the result, which
                                    // advances the iteration and marks SLModified.
                                    if (!a.TP2ModificationFailed && !modifyResultPips.Success)
                                    {
                                        a.TP2ModificationFailed = true;
                                    }
                                    else
                                    {
                                        a.SmartPipsIterationTP2++;
                                        a.SLModified = true;
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region SmartTrailingStop
                    // Smart Trailing Stop follows the same gating as Smart Pips, using its own
                    // value and counter.
                    if (SettingsManager.Options.SmartTrailingStopValue != 0)
                    {
                        if (SettingsManager.Options.UseSmartTrailingStop)
                        {
                            var pips = MoneyManager.GetPips(
                                a.Symbol,
                                (decimal)currentPrice, 
                                a.SymbolValue,
                                a.ActionType
                            );
                            pips = !MoneyManager.ShouldAjustPips(a.Symbol) ||
                                        pips == decimal.Zero
                                            ? pips
                                            : pips / 10;
                            // For example, SmartTrailingStopValue 15 with iteration 2 means the
                            // move fires at 30 pips.
                            var smartTrailingStopValue = SettingsManager.Options.SmartTrailingStopValue * a.SmartTrailingStopIterationTP2;
                            if (pips >= smartTrailingStopValue)
                            {
                                // The new stop is stepped from the order's current stop loss
                                // rather than from the price. The step is the trailing value,
                                // multiplied by ten for symbols where ShouldAjustPips is true, to
                                // match the pip scaling.
                                var newSl = MoneyManager.TrailingStopSL((decimal)tp2Order.StopLoss, 
                                    a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol)
                                        ? SettingsManager.Options.SmartTrailingStopValue * 10
                                        : SettingsManager.Options.SmartTrailingStopValue, a.ActionType);
                                if (MoneyManager.UniqueBreakevenAllowModification(a, 
                                    tp2Order.OpenPrice, 
                                    (double)newSl, 
                                    tp2Order.StopLoss))
                                {
                                    var riskDescriptionTrailing = a.Description();
                                    var actionTypeTrailing = a.ActionType;
                                    var symbolTrailing = a.Symbol;
                                    var msgTrailing = $"{Bot.Resources.UIResources.lblSlMovedAt} {newSl} {decimal.Truncate(pips)}   {Bot.Resources.UIResources.lblfor}      {smartTrailingStopValue}";
                                    LogTrade(riskDescriptionTrailing, 
                                        actionTypeTrailing, symbolTrailing, msgTrailing, 
                                        Bot.Resources.UIResources.lblSmartTrailingStop);
                                    // Unlike Smart Pips, this call always passes true as the
                                    // seventh argument.
                                    var modifyResultTrailingStop = SetNewStopLossPrice(a.OrderNumberTP2, 
                                        (double)newSl, 
                                        currentPrice, 
                                        tp2Order.TakeProfit, 
                                        tp2Order.Expiration, 
                                        a,
                                        true, false).Result;
                                    if (!modifyResultTrailingStop.Success)
                                        if (!string.IsNullOrEmpty(modifyResultTrailingStop.ErrorMessage))
                                            TelegramClientManager.SendCustomMessage(modifyResultTrailingStop.ErrorMessage);
                                    if (!a.TP2ModificationFailed && !modifyResultTrailingStop.Success)
                                    {
                                        a.TP2ModificationFailed = true;
                                    }
                                    else
                                    {
                                        a.SmartTrailingStopIterationTP2++;
                                        a.SLModified = true;
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region SmartEntry
                    // Smart Entry moves the TP2 stop at most once, and SmartEntryTP2Moved records
                    // that the move was made.
                    if (SettingsManager.Options.UseSmartEntry)
                    {
                        if (SettingsManager.Options.SmartEntry != 0)
                        {
                            if (!a.SmartEntryTP2Moved)
                            {
                                var pips = MoneyManager.GetPips(
                                    a.Symbol,
                                    (decimal)currentPrice, 
                                    a.SymbolValue,
                                    a.ActionType
                                );
                                pips = !MoneyManager.ShouldAjustPips(a.Symbol) ||
                                            pips == decimal.Zero
                                                ? pips
                                                : pips / 10;
                                var validEntry = false;
                                // Holds the percentage used in the log message. It stays at its
                                // default in Pips mode.
                                decimal tp1Pips = default;
                                // Any type other than Pips uses the percentage rule, and the
                                // message below reports the TP1 distance for it.
                                if (SettingsManager.Options.SmartEntryType == SmartEntryType.Pips)
                                {
                                    // In Pips mode the option is a plain pip threshold; for
                                    // example, SmartEntry 20 fires at 20 pips of gain.
                                    if (pips >= SettingsManager.Options.SmartEntry)
                                        validEntry = true;
                                }
                                else
                                {
                                    // With no gain yet, the percentage rule is not evaluated, so a
                                    // zero pip count never counts as a valid entry.
                                    if (pips != decimal.Zero)
                                    {
                                        // When the TP1 stop was already moved by Smart Entry, TP2
                                        // follows at once, and the message reports the configured
                                        // value itself.
                                        if (a.SmartEntryTP1Moved)
                                        {
                                            validEntry = true;
                                            tp1Pips = SettingsManager.Options.SmartEntry;
                                        }
                                        else
                                        {
                                            // The percentage is measured against the pip distance
                                            // from SymbolValue to TP2, scaled by the same
                                            // divide-by-ten rule.
                                            decimal tp1PipsActual = MoneyManager.GetPips(a.Symbol, a.TP2, a.SymbolValue,
                                                a.ActionType);
                                            tp1PipsActual = !MoneyManager.ShouldAjustPips(a.Symbol) ||
                                                            tp1PipsActual == decimal.Zero
                                                ? tp1PipsActual
                                                : tp1PipsActual / 10;
                                            // Current gain as a percentage of that distance. With
                                            // 30 pips gained and a distance of 60, tp1Pips is 50,
                                            // which passes a SmartEntry of 50.
                                            tp1Pips = (pips * 100) / tp1PipsActual;
                                            if (tp1Pips >= SettingsManager.Options.SmartEntry)
                                                validEntry = true;
                                        }
                                    }
                                }

                                if (validEntry)
                                {
                                    // The stop is taken from the take-profit levels with
                                    // SLType.NewSL, not from the current price.
                                    var newSl = MoneyManager.GetNewSlFromTP(a, SLType.NewSL, tp2Order);
                                    if (MoneyManager.UniqueBreakevenAllowModification(a, tp2Order.OpenPrice, (double)newSl,
                                            tp2Order.StopLoss))
                                    {
                                        var riskDescriptionEntry = a.Description();
                                        var actionTypeEntry = a.ActionType;
                                        var symbolEntry = a.Symbol;
                                        var msgEntry = $"{Bot.Resources.UIResources.lblSlMovedAt} {newSl} {decimal.Truncate(SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage ? tp1Pips : pips)}   {(SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage ? Bot.Resources.UIResources.lblfore : Bot.Resources.UIResources.lblfor)}      {SettingsManager.Options.SmartEntry}";
                                        LogTrade(riskDescriptionEntry, 
                                            actionTypeEntry, symbolEntry, msgEntry, Bot.Resources.UIResources.lblSmartEntry);
                                        // This modification path returns its result directly,
                                        // without the Result blocking used by SetNewStopLossPrice,
                                        // and passes the Smart Entry partial-closure option as its
                                        // seventh argument.
                                        var modifyResultEntry = ModifyTradeWithDynamicBreakeven(a.OrderNumberTP2,
                                            (double)newSl,
                                            currentPrice,
                                            tp2Order.TakeProfit,
                                            tp2Order.Expiration,
                                            a,
                                            !SettingsManager.Options.UsePartialClosureSmartEntry, false, 0);
                                        if (!modifyResultEntry.Success)
                                        {
                                            if (!string.IsNullOrEmpty(modifyResultEntry.ErrorMessage))
                                                TelegramClientManager.SendCustomMessage(modifyResultEntry.ErrorMessage);
                                        }

                                        if (!a.TP2ModificationFailed && !modifyResultEntry.Success)
                                        {
                                            a.TP2ModificationFailed = true;
                                        }
                                        else
                                        {
                                            // Setting SmartEntryTP2Moved ends Smart Entry for this
                                            // order, including the case where a repeated failure
                                            // falls into this branch.
                                            a.SmartEntryTP2Moved = true;
                                            a.SLModified = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region SmartSL
                    // Smart SL needs its value, UseSmartSL and UsePartialClosure all to be set. It
                    // never modifies the order; it keeps a virtual stop level on the item and
                    // closes part of the position when the price crosses that level.
                    if (SettingsManager.Options.SmartSLValue != 0)
                    {
                        if (SettingsManager.Options.UseSmartSL)
                        {
                            if (SettingsManager.Options.UsePartialClosure)
                            {
                                var pips = MoneyManager.GetPips(
                                    a.Symbol,
                                    (decimal)currentPrice, 
                                    a.SymbolValue,
                                    a.ActionType
                                );
                                pips = !MoneyManager.ShouldAjustPips(a.Symbol) ||
                                            pips == decimal.Zero
                                                ? pips
                                                : pips / 10;
                                // Each time the gain reaches SmartSLValue times the iteration, a
                                // new virtual stop level is recorded.
                                if (pips >= SettingsManager.Options.SmartSLValue * a.SmartSL.SmartSLIteration_TP2)
                                {
                                    // The candidate level sits a fixed distance under the current
                                    // price, which is 50 or 5 depending on ShouldAjustPips.
                                    var newSl = MoneyManager.GetNewSlWithPipsUnder((decimal)currentPrice, 
                                        a.Symbol, MoneyManager.ShouldAjustPips(a.Symbol) ? 50 : 5, 
                                        a.ActionType);
                                    // The candidate's pip distance from SymbolValue decides
                                    // whether it still sits on the profit side of the entry.
                                    var pipsSl = MoneyManager.GetPips(a.Symbol, newSl, a.SymbolValue, a.ActionType);
                                    pipsSl = !MoneyManager.ShouldAjustPips(a.Symbol) ||
                                                pipsSl == decimal.Zero
                                                    ? pipsSl
                                                    : pipsSl / 10;
                                    // If the candidate is behind the entry, the level from the TP1
                                    // win is used instead. The int cast truncates toward zero, so
                                    // a distance of -0.5 becomes 0 and the candidate is kept.
                                    if ((int)pipsSl < 0)
                                    {
                                        newSl = MoneyManager.GetNewSlFromTP1Win(a, tp2Order);
                                    }
                                    var riskDescriptionSmartSl = a.Description();
                                    var actionTypeSmartSl = a.ActionType;
                                    var symbolSmartSl = a.Symbol;
                                    var msgSmartSl = $"{Bot.Resources.UIResources.lblbGhostSlCreatedAt} {newSl} {decimal.Truncate(pips)}   {Bot.Resources.UIResources.lblfor}      {SettingsManager.Options.SmartSLValue}";
                                    LogTrade(riskDescriptionSmartSl, 
                                        actionTypeSmartSl, symbolSmartSl, msgSmartSl, 
                                        Bot.Resources.UIResources.lblSmartSL);
                                    // Recording the level and advancing the counter is done with
                                    // no platform call, so these steps cannot fail.
                                    a.SmartSL.SmartPartialSL_TP2 = newSl;
                                    a.SmartSL.SmartSLIteration_TP2++;
                                }

                                // Zero means no virtual stop has been set yet.
                                if (a.SmartSL.SmartPartialSL_TP2 != decimal.Zero)
                                {
                                    // After one triggered partial closure, SmartSLWasClosed_TP2
                                    // stays true, so later virtual levels are still recorded but
                                    // they do not close anything more in this method.
                                    if (!a.SmartSL.SmartSLWasClosed_TP2)
                                    {
                                        // A PartialClosureTP2 of zero switches the trigger off
                                        // entirely.
                                        if (SettingsManager.Options.PartialClosureTP2 != 0)
                                        {
                                            if (Managers.MetaTraderManager.IsBuyAction(a.ActionType))
                                            {
                                                // For a buy, the level is hit when the price is at
                                                // or below it; for a sell, the check below mirrors
                                                // this and fires at or above it.
                                                if (currentPrice - (double)a.SmartSL.SmartPartialSL_TP2 <= 0)
                                                {
                                                    var riskDescriptionGhostSl = a.Description();
                                                    var actionTypeGhostSl = a.ActionType;
                                                    var symbolGhostSl = a.Symbol;
                                                    var msgGhostSl = $"{Bot.Resources.UIResources.lblGhostSLHitPartialClotureOf} {SettingsManager.Options.PartialClosureTP2}!   {Bot.Resources.UIResources.lblfor}      { Bot.Resources.UIResources.lblSmartSL}";
                                                    LogTrade(riskDescriptionGhostSl, 
                                                        actionTypeGhostSl, symbolGhostSl, msgGhostSl, 
                                                        Bot.Resources.UIResources.lblSmartSL);
                                                    // The partial closure is waited on before the flags
                                                    // are set, so the flags record a closure that has
                                                    // already been attempted.
                                                    JobPartialClosure(a.OrderNumberTP2, a, false, null, true).Wait();
                                                    a.SmartSL.SmartSLWasClosed_TP2 = true;
                                                    // The counter restarts at 1, so the next virtual
                                                    // level needs only one SmartSLValue of gain.
                                                    a.SmartSL.SmartSLIteration_TP2 = 1;
                                                }
                                            }
                                            else
                                            {
                                                // Sell side of the same trigger: the price has risen
                                                // to or past the virtual level.
                                                if ((double)a.SmartSL.SmartPartialSL_TP2 - currentPrice <= 0)
                                                {
                                                    var riskDescriptionGhostSl = a.Description();
                                                    var actionTypeGhostSl = a.ActionType;
                                                    var symbolGhostSl = a.Symbol;
                                                    var msgGhostSl = $"{Bot.Resources.UIResources.lblGhostSLHitPartialClotureOf} {SettingsManager.Options.PartialClosureTP2}!   {Bot.Resources.UIResources.lblfor}      { Bot.Resources.UIResources.lblSmartSL}";
                                                    LogTrade(riskDescriptionGhostSl, 
                                                        actionTypeGhostSl, symbolGhostSl, 
                                                        msgGhostSl, 
                                                        Bot.Resources.UIResources.lblSmartSL);
                                                    JobPartialClosure(a.OrderNumberTP2, a, false, null, true).Wait();
                                                    a.SmartSL.SmartSLWasClosed_TP2 = true;

                                                    a.SmartSL.SmartSLIteration_TP2 = 1;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region SmartTPMultiple
                    // Smart TP Multiple acts only when its activation setting is zero, TP1 has
                    // finished and was not cancelled, and Smart Launch is off. It makes one
                    // attempt to move the TP2 stop.
                    if (SettingsManager.Options.UseSmartTPMultiple)
                    {
                        if (SettingsManager.Options.SmartTPMultipleActivation == 0)
                        {
                            if (a.TP1Finish)
                                if (!a.SmartTP1WasSetForTP2)
                                {
                                    if (!a.TP1Canceled)
                                    {
                                        if (!SettingsManager.Options.UseSmartLaunch)
                                        {
                                            var newSl = MoneyManager.GetNewSlFromTP(a, SLType.NewSL, tp2Order);
                                            if (MoneyManager.UniqueBreakevenAllowModification(a, tp2Order.OpenPrice, 
                                                (double)newSl, tp2Order.StopLoss))
                                            {
                                                var riskDescriptionTpMultiple = a.Description();
                                                var actionTypeTpMultiple = a.ActionType;
                                                var symbolTpMultiple = a.Symbol;
                                                var msgTpMultiple = $"{Bot.Resources.UIResources.lblSlMovedAt}    {newSl}   {Bot.Resources.UIResources.lblfor}      {Bot.Resources.UIResources.lblSmartTpMultiple}";
                                                LogTrade(riskDescriptionTpMultiple, 
                                                    actionTypeTpMultiple, symbolTpMultiple, msgTpMultiple, 
                                                    Bot.Resources.UIResources.lblSmartTpMultiple);

                                                var modifyResultMultiple = ModifyTradeWithDynamicBreakeven(
                                                    a.OrderNumberTP2,
                                                    (double)newSl,
                                                    currentPrice,
                                                    tp2Order.TakeProfit,
                                                    tp2Order.Expiration,
                                                    a,
                                                    true, false, 0);
                                                if (!modifyResultMultiple.Success)
                                                {
                                                    if (!string.IsNullOrEmpty(modifyResultMultiple.ErrorMessage))
                                                        TelegramClientManager.SendCustomMessage(modifyResultMultiple
                                                            .ErrorMessage);
                                                }

                                                // The flag is set after the attempt whatever its
                                                // outcome, so a failed modification is not retried
                                                // by this section.
                                                a.SmartTP1WasSetForTP2 = true;
                                                if (!a.TP2ModificationFailed && !modifyResultMultiple.Success)
                                                {
                                                    a.TP2ModificationFailed = true;
                                                }
                                                else
                                                {
                                                    a.SLModified = true;
                                                }
                                            }
                                            else if (SettingsManager.Options.UseUniqueBreakeven && !a.TPMultipleSkipLoggedTP2)
                                            {
                                                a.TPMultipleSkipLoggedTP2 = true;
                                                LogTrade(
                                                    a.Description(), a.ActionType, a.Symbol,
                                                    $"{Bot.Resources.UIResources.lblTPMultipleSkippedAlreadyBE}{FmtBreakevenMinPips(a.Symbol)}",
                                                    Bot.Resources.UIResources.lblSmartTpMultiple);
                                            }
                                        }
                                    }
                                }
                        }
                    }
                    #endregion
                    // Both flags below compare the raw pip counts of the current price and of TP1.
                    // Both sides skip the divide-by-ten scaling, so they stay in the same units.
                    // TP1 here may already hold the former TP2 after a promotion.
                    var pipsTp1 = MoneyManager.GetPips(a.Symbol, a.TP1, a.SymbolValue, a.ActionType);
                    // True once the price has reached TP1 and the unique breakeven has not yet
                    // been recorded for it.
                    var smartTpUnique =
                        !(MoneyManager.GetPips(a.Symbol, (decimal)currentPrice, a.SymbolValue,
                            a.ActionType) < pipsTp1) && !a.UniqueTp1WasBE;
                    // True once the price has reached TP1 and the TP1-to-TP2 partial closure has
                    // not yet been recorded.
                    var wasPartialClosure =
                        !(MoneyManager.GetPips(a.Symbol, (decimal)currentPrice, a.SymbolValue,
                            a.ActionType) < pipsTp1) && !a.WasPartialTP1toTP2;
                    if (smartTpUnique)
                    {
                        #region SmartTpUnique
                        // Smart TP Unique moves the stop only when it is enabled, its activation
                        // setting is zero and Smart Launch is off. When it is not enabled, the
                        // flag at the end of the method is still set once TP1 is reached.
                        if (SettingsManager.Options.UseSmartTPUnique)
                        {
                            if (SettingsManager.Options.SmartTPUniqueActivation == 0)
                            {
                                if (!SettingsManager.Options.UseSmartLaunch)
                                {
                                    var newSl = MoneyManager.GetNewSlFromTP(a, SLType.NewSL, tp2Order);
                                    if (MoneyManager.UniqueBreakevenAllowModification(a, tp2Order.OpenPrice, 
                                        (double)newSl, tp2Order.StopLoss))
                                    {
                                        var riskDescriptionTpUnique = a.Description();
                                        var actionTypeTpUnique = a.ActionType;
                                        var symbolTpUnique = a.Symbol;
                                        var msgTpUnique = $"{Bot.Resources.UIResources.lblSlMovedAt}    {newSl}   {Bot.Resources.UIResources.lblfor}      {Bot.Resources.UIResources.lblSmartTpUnique}";
                                        LogTrade(riskDescriptionTpUnique, 
                                            actionTypeTpUnique, symbolTpUnique, msgTpUnique, 
                                            Bot.Resources.UIResources.lblSmartTpUnique);

                                        var modifyResultUnique = ModifyTradeWithDynamicBreakeven(a.OrderNumberTP2,
                                            (double)newSl,
                                            currentPrice,
                                            tp2Order.TakeProfit,
                                            tp2Order.Expiration,
                                            a,
                                            true, false, 0);
                                        if (!modifyResultUnique.Success)
                                        {
                                            if (!string.IsNullOrEmpty(modifyResultUnique.ErrorMessage))
                                                TelegramClientManager.SendCustomMessage(modifyResultUnique.ErrorMessage);
                                        }
                                        // On the first failure, smartTpUnique is cleared so that
                                        // UniqueTp1WasBE stays unset and the move is tried again
                                        // on a later call.
                                        if (!a.TP2ModificationFailed && !modifyResultUnique.Success)
                                        {
                                            smartTpUnique = false;
                                            a.TP2ModificationFailed = true;
                                        }
                                        else
                                        {
                                            a.SLModified = true;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }

                    if (wasPartialClosure)
                    {
                        #region Partial Closure
                        // The partial closure runs only when both UseWhenTpIsHit and
                        // UsePartialClosure are set, and the call is waited on.
                        if (SettingsManager.Options.UseWhenTpIsHit)
                        {
                            if (SettingsManager.Options.UsePartialClosure)
                                JobPartialClosure(a.OrderNumberTP2, a, false, null, true).Wait();
                        }
                        #endregion
                    }
                    #region Flags
                    // The flag is set whether or not a closure ran, so reaching TP1 triggers this
                    // partial closure at most once.
                    if (wasPartialClosure)
                        a.WasPartialTP1toTP2 = true;

                    if (smartTpUnique) a.UniqueTp1WasBE = true;
                    #endregion
            }
            else
            {
                // A missing order is finished only once the history confirms it. Otherwise the
                // method returns null and the lookup is repeated on a later call.
                if (tp2Order is null)
                {
                    if (!IsOrderInHistory(a.OrderNumberTP2))
                        return null;
                    a.TP2Finish = true;
                    // When the order is found only in the history, local time stands in for the
                    // end date, because no close time was read here.
                    a.EndDateTP2 = DateTime.Now;
                    return null;
                } 
                // A closed order with a loss marks TP2 cancelled and, if TP3 is still pending,
                // closes it as well and marks TP3 finished.
                if (tp2Order.Profit < 0)
                {
                    a.TP2Canceled = true;
                    // Any exception from closing TP3 is discarded, so TP2 is still finished below.
                    try
                    {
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
                {
                    // This block runs for every closed order, losing or not, and takes the end
                    // date from the order's close time.
                    a.EndDateTP2 = tp2Order.CloseTime;
                    a.TP2Finish = true;
                }
            }
        }

        // For an open order this is the same snapshot read at the start, so fields such as
        // StopLoss do not show any changes sent during this call.
        return tp2Order;
    }
}
