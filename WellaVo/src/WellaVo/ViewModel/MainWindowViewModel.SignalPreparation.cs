/*
 * Turns one chat message into a fully priced and sized ForexItem, or into an error result that
 * says why it was refused. ExecuteTradeAsync runs a fixed pipeline: author, risk and weekday
 * checks, server parsing, symbol and calendar checks, broker alias, smart pending conversion, TP
 * and SL overrides and clamps, terminal lookups, and a server lot request. It then splits the lots
 * over TP1 to TP3 by risk mode and derives the money values from them. An edit of a message that
 * matches a running trade is applied to that trade's orders under HistoricalLock, and its outcome
 * always comes back as an error result. ApplyTpOverridePips is its helper for the TP2 and TP3 pip
 * overrides, and every log line goes into the caller's taskQueue as an unstarted task.
 */
using Bot.Resources;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.IconPacks;
using Microsoft.Win32;
using Newtonsoft.Json;
using QRCoder;
using RestClientBotty;
using RestClientBotty.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telegram.Bot.Types;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using LicenseManager = WellaVo.Managers.LicenseManager;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The backend's error text for a message that is not a trade signal.
        /// </summary>
        internal const string msgActionTypeIsANormalMessage = "ActionTypeIsANormalMessage";

        /// <summary>
        /// Moves TP2 or TP3 to the given distance in pips from the entry, the way the TP1
        /// override does; an override of 0 leaves the target as it is.
        /// </summary>
        private void ApplyTpOverridePips(ForexItem item, int tpNumber, int overridePips, List<Task> taskQueue)
        {
            // Only zero is filtered out; a negative override goes on to the pip conversion and
            // GetTpWithPipsValue like any other value.
            if (overridePips == 0)
                return;
            // Whole-pip settings are scaled the same way as the TP1 override: an override of 15 on
            // a symbol that ShouldAjustPips reports becomes 150 in the symbol's own unit.
            int pips = MoneyManager.ShouldAjustPips(item.Symbol) ? overridePips * 10 : overridePips;
            // The new target is measured from item.SymbolValue, the entry at this point, so TP2
            // and TP3 overrides are distances from entry and not from TP1.
            decimal newTP = MoneyManager.GetTpWithPipsValue(item.SymbolValue, item.Symbol, pips, item.ActionType);
            // The previous price is read before it is replaced so the log line can show both; any
            // tpNumber other than 2 reads and writes TP3.
            decimal oldTP = tpNumber == 2 ? item.TP2 : item.TP3;
            if (tpNumber == 2)
                item.TP2 = newTP;
            else
                item.TP3 = newTP;
            // oldTP and newTP are locals captured by the lambda, so later changes to the item do
            // not alter the logged text when the task finally runs.
            taskQueue.Add(new Task(() => Logger.Log($"{UIResources.lblOverrideTPPipsApplied} {UIResources.lblPipsAppliedTo}: TP{tpNumber} from {oldTP} to {newTP}")));
        }

        /// <summary>
        /// Parses one signal through the server, rejects it on any risk, weekday, symbol, calendar
        /// or validation rule, then adjusts entry, SL and TPs and sizes each TP. For a modified
        /// message that matches a running trade, it edits that trade instead. Log lines go into
        /// taskQueue as unstarted tasks; this method never starts them.
        /// </summary>
        private async Task<ForexItemResult> ExecuteTradeAsync(
            string originalMessage,
            string pMessage,
            bool isModifiedMessage,
            long messageID,
            TelegramChat trader,
            bool isTicket,
            string ticket,
            List<Task> taskQueue,
            string traderName,
            bool isTest = false)
        {
            // The first author whose name occurs inside traderName decides. A disabled match
            // rejects the signal, and no match lets it through.
            if (!string.IsNullOrEmpty(traderName) && trader is { TakeTradeByTraderName: true } && trader.Authors.Count > 0)
            {
                // string.Contains is ordinal and case-sensitive, so an author named "Alpha"
                // matches a traderName of "Alpha Signals" but not "alpha"; authors with an empty
                // name never match.
                var matchingAuthor = trader.Authors.FirstOrDefault(e =>
                    !string.IsNullOrEmpty(e.AuthorName) && traderName.Contains(e.AuthorName));

                // An enabled match and no match both continue; when TakeTradeByTraderName is off
                // or the chat lists no authors, the whole check is skipped.
                if (matchingAuthor != null && !matchingAuthor.IsEnabled)
                {
                    // Nothing has been built yet, so the error carries only its text.
                    return ForexItemResult.FromError(UIResources.lblthisTraderAllowedThisTrader);
                }
            }
            
            // MessageID is kept as the decimal text of messageID; the modification checks near the
            // end compare it by equality with the MessageID values in the history, pending and
            // running lists.
            var lForexItem = new ForexItem
            {
                MessageID = messageID.ToString(),
                ChannelID = trader.ChatID
            };

            // Null and empty text are both refused before any risk or server work.
            if (string.IsNullOrEmpty(pMessage))
                return ForexItemResult.FromError(UIResources.lblMessageIsEmpty);
            // EachChannel mode takes its risk from the chat, so without a chat the signal is
            // refused here.
            if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel && trader == null)
                return ForexItemResult.FromError(UIResources.lblChatNotFound);
            // A ticket text that is not a valid long is stored as 0, and that value is what the
            // ticket-based history and running-trade lookups then compare against.
            if (isTicket)
                lForexItem.TicketID = long.TryParse(ticket, out var ticketId) ? ticketId : 0;
            // A channel with its own risk must have at least one non-zero lot or percentage for
            // its mode.
            if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel && ((trader.RiskChannel != ChannelTradeRisk.EachTP &&
                                                                  trader.RiskPercentage == 0 &&
                                                                  Math.Abs(trader.RiskLot) <= 0)
                                                                 || (trader.RiskChannel == ChannelTradeRisk.EachTP &&
                                                                     trader.TpRisk.TradeRiskType == TPTradeRisk.Lots &&
                                                                     trader.TpRisk.RiskLotsTP1 == 0 &&
                                                                     trader.TpRisk.RiskLotsTP2 == 0 &&
                                                                     trader.TpRisk.RiskLotsTP3 == 0)
                                                                 || (trader.RiskChannel == ChannelTradeRisk.EachTP &&
                                                                     trader.TpRisk.TradeRiskType !=
                                                                     TPTradeRisk.Lots &&
                                                                     trader.TpRisk.RiskPercentageTP1 == 0 &&
                                                                     trader.TpRisk.RiskPercentageTP2 == 0 &&
                                                                     trader.TpRisk.RiskPercentageTP3 == 0)))
                return ForexItemResult.FromError(UIResources.lblTheRiskIsNoSetForThisChannel);

            // In plain Percentage mode a global risk of zero leaves nothing to size with, so the
            // signal is refused.
            if (SettingsManager.Options.TradeRisk == MainTradeRisk.Percentage &&
                SettingsManager.Options.RiskPercentage == 0)
                return ForexItemResult.FromError(UIResources.lblErrorThePercentageRiskIsNotSet);
            // EachTP risk is checked per mode: lots need one non-zero TP lot, percentages one
            // non-zero TP percentage.
            if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachTP &&
                SettingsManager.Options.TradeRiskTP == TPTradeRisk.Lots &&
                SettingsManager.Options.RiskLotsTP1 == 0 &&
                SettingsManager.Options.RiskLotsTP2 == 0 &&
                SettingsManager.Options.RiskLotsTP3 == 0)
                return ForexItemResult.FromError(UIResources.lblErrorTheRiskIsNotSetForEachTP);
            // Any TradeRiskTP other than Lots counts as percentages here, which is the same
            // fallback GetRiskType uses.
            if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachTP)
            {
                if (SettingsManager.Options.TradeRiskTP != TPTradeRisk.Lots &&
                    SettingsManager.Options.RiskPercentageTP1 == 0 &&
                    SettingsManager.Options.RiskPercentageTP2 == 0 &&
                    SettingsManager.Options.RiskPercentageTP3 == 0)
                {
                    // The lots and percentage cases return the same message.
                    return ForexItemResult.FromError(UIResources.lblErrorTheRiskIsNotSetForEachTP);
                }
            }

            // With the weekday option off, every day is allowed and the weekday array is not read.
            if (SettingsManager.Options.AllowTradingByWeekDay)
            {
                // Only the first day flagged as current is checked. If none is flagged, trading is
                // allowed.
                WeekDayTradingModel modelOfDayWeek = SettingsManager.Options.WeekdayTradingArray
                    .FirstOrDefault(e => e.IsCurrentDay);
                // The day's Name fills the placeholder of the localized message, so the user sees
                // which day is disabled.
                if (modelOfDayWeek != null && !modelOfDayWeek.IsEnabled)
                    return ForexItemResult.FromError(string.Format(UIResources.lblErrorYouHaveDisabledThisDayOfWeek, modelOfDayWeek.Name));
            }
            // A chat's message loses its header line before parsing. Test input (the bot chat's) is sent unchanged.
            var forexItemParsedAsync = await RequestServerManager.GetForexItemParsedAsync(isTest ? pMessage : StringHelper.RemoveFirstLines(pMessage, 1), trader);
            // Result carries the server's verdict; Data holds the parsed fields and, on failure,
            // the server's error text.
            InfoDataEntity<ForexItemModel> forexItemModelServerResult = forexItemParsedAsync;
            // Each failure kind maps to its own message. Only SlNotFound and TpNotFound hand back
            // the partly filled item; the others return text alone.
            if (forexItemModelServerResult.Result != RestClientBotty.Result.Success)
            {
                // License problems stop the signal before any symbol or price work.
                if (forexItemModelServerResult.Result == RestClientBotty.Result.LicenseExpired)
                {
                    return ForexItemResult.FromError(UIResources.lblLicenseExpired);
                }
                else if (forexItemModelServerResult.Result == RestClientBotty.Result.LicenseLock)
                {
                    return ForexItemResult.FromError(UIResources.lblLicenseLock);
                }
                else if (forexItemModelServerResult.Result == RestClientBotty.Result.InvalidLicense)
                {
                    return ForexItemResult.FromError(UIResources.lblLicenseInvalid);
                }
                else if (forexItemModelServerResult.Result == RestClientBotty.Result.InvalidProduct)
                {
                    return ForexItemResult.FromError(UIResources.lblInvalidProduct);
                }
                else if (forexItemModelServerResult.Result == RestClientBotty.Result.ServerInMaintenance)
                {
                    return ForexItemResult.FromError(UIResources.lblInvalidProduct);
                }
                else if (forexItemModelServerResult.Result == RestClientBotty.Result.SlNotFound ||
                         forexItemModelServerResult.Result == RestClientBotty.Result.TpNotFound)
                {
                    // A missing TP or SL still returns the parsed symbol and action, so the caller
                    // can act on them.
                    lForexItem.Symbol = forexItemModelServerResult.Data.Symbol;
                    // Only the symbol and action type are copied; entry, stop loss and targets
                    // keep their defaults on the returned item.
                    lForexItem.ActionType = forexItemModelServerResult.Data.ExecutionType;
                    // The text is the server's message, then " - ", then the not-found label.
                    return ForexItemResult.FromErrorTpOrSlNotFound(forexItemModelServerResult.Data?.ErrorMessage + " - " +
                                                                   UIResources.lblNotFound, lForexItem);
                }
                else
                {
                    // Server errors naming an invalid signal are shown as is, without the
                    // not-found suffix.
                    if (forexItemModelServerResult.Data.ErrorMessage.ToLower().Contains("invalid signal"))
                    {
                        // The test lowercases the server text first, so "Invalid Signal" in any
                        // casing takes this branch.
                        return ForexItemResult.FromError(forexItemModelServerResult.Data?.ErrorMessage);
                    }

                    // Other errors get the not-found suffix, and an error equal to
                    // msgActionTypeIsANormalMessage gets a second line from
                    // lblActionTypeIsANormalMessage.
                    return ForexItemResult.FromError(forexItemModelServerResult.Data?.ErrorMessage + " - " +
                                                     UIResources.lblNotFound + (forexItemModelServerResult.Data
                                                         ?.ErrorMessage ==
                                                     MainWindowViewModel.msgActionTypeIsANormalMessage
                                                         ? "\n" + UIResources.lblActionTypeIsANormalMessage
                                                         : string.Empty));
                }
            }
            else
            {
                // On success every parsed price is copied onto the item; later steps may still
                // replace SymbolValue, StopLoss and the targets.
                lForexItem.Symbol = forexItemModelServerResult.Data.Symbol;
                lForexItem.ActionType = forexItemModelServerResult.Data.ExecutionType;
                lForexItem.StopLoss = forexItemModelServerResult.Data.StopLoss;
                lForexItem.TP1 = forexItemModelServerResult.Data.TP1;
                lForexItem.TP2 = forexItemModelServerResult.Data.TP2;
                lForexItem.TP3 = forexItemModelServerResult.Data.TP3;
                // SymbolValue is the entry taken from the signal. For BuyLimit and SellLimit it is
                // replaced below by the live price and may later be restored from this value.
                lForexItem.SymbolValue = forexItemModelServerResult.Data.SymbolValue;
                // The open flags mark targets that the server parsed as open; the TakeTpOpen step
                // and the smart modification both read them.
                lForexItem.IsTP1Open = forexItemModelServerResult.Data.IsTP1Open;
                lForexItem.IsTP2Open = forexItemModelServerResult.Data.IsTP2Open;
                lForexItem.IsTP3Open = forexItemModelServerResult.Data.IsTP3Open;
                // IsSLOpen on an edited signal blocks every stop-loss move during smart
                // modification.
                lForexItem.IsSLOpen = forexItemModelServerResult.Data.IsSLOpen;
                // Base and quote feed both the server lot request and the EachPair lookup in
                // PairModelList.
                lForexItem.SymbolBase = forexItemModelServerResult.Data.SymbolBase;
                lForexItem.SymbolQuote = forexItemModelServerResult.Data.SymbolQuote;
                // SetPriceRange receives the whole parsed model after the core prices are in
                // place.
                MoneyManager.SetPriceRange(lForexItem, forexItemModelServerResult.Data);
            }
            // The symbol checks use the parsed symbol, not a broker alias, because the alias is
            // resolved further down.
            if (!SymbolsManager.IsEnabled(lForexItem.Symbol))
            {
                return ForexItemResult.FromError(UIResources.lblThisPairIsDisabled);
            }
            else if (!SymbolsManager.IsActionTypeEnabled(lForexItem.Symbol, lForexItem.ActionType))
            {
                // A symbol can be enabled while one of its action types is disabled; the type
                // checked is the parsed one, before any pending order conversion.
                return ForexItemResult.FromError(UIResources.lblYouHaveDisabledThisactionTypeForThisPair);
            }

            // Either out array may be null or empty; each non-empty one adds its own section to
            // the message.
            if (EconomicCalendarScheduleManager.EconomicCalendarIsBlocked(lForexItem,
                    out EconomicCalendarModel[] economicBefore, out EconomicCalendarModel[] economicAfter))
            {
                // Empty defaults mean a missing list adds nothing to the message.
                string economicBeforeString = string.Empty;
                string economicAfterString = string.Empty;

                if (economicBefore != null && economicBefore.Length > 0)
                {
                    // Aggregate starts from an empty string and puts a newline before each event,
                    // so events A and B give a newline, the before label, a newline, then A and B
                    // each on their own line.
                    economicBeforeString = "\n" + UIResources.lblBefore + "\n" + economicBefore
                        .Aggregate(string.Empty, (current, calendarPair) => current + ("\n" + calendarPair.Event));
                }

                if (economicAfter != null && economicAfter.Length > 0)
                {
                    // The after section is built the same way under the after label.
                    economicAfterString = "\n" + UIResources.lblAfter + "\n" + economicAfter
                        .Aggregate(string.Empty, (current, calendarPair) => current + ("\n" + calendarPair.Event));
                }

                // The current UTC time is appended as hh:mm.
                economicAfterString +=
                    "\n" + UIResources.lblCurrentUTC + DateTime.UtcNow.TimeOfDay.ToString(@"hh\:mm");

                // The returned text is the calendar label, then the before and after sections,
                // then the current UTC time.
                return ForexItemResult.FromError(UIResources.lblEconomicCalendarBlocked + economicBeforeString +
                                                 economicAfterString);
            }
            else if (EconomicCalendarScheduleManager.CustomScheduleIsBlocked(out string economicCustomScheduleString))
            {
                // The custom schedule is checked only when the economic calendar did not block,
                // and its own text is returned unchanged.
                return ForexItemResult.FromError(economicCustomScheduleString);
            }

            // A TP marked open that the user sends is dropped when TakeTpOpen is off. If it cannot
            // be dropped, the signal is rejected.
            if ((lForexItem.IsTP1Open && SettingsManager.Options.SendTP1) ||
                (lForexItem.IsTP2Open && SettingsManager.Options.SendTP2) ||
                (lForexItem.IsTP3Open && SettingsManager.Options.SendTP3))
            {
                // With TakeTpOpen on, no removal is tried and the open target is kept.
                // TryRemoveTpOpen also receives the server's TPNotFound data.
                if (!SettingsManager.Options.TakeTpOpen && !MoneyManager.TryRemoveTpOpen(lForexItem, forexItemModelServerResult.Data.TPNotFound))
                {
                    return ForexItemResult.FromError(UIResources.lblTakeTpOpenIsDisabled);
                }
            }

            // An explicit broker alias wins. The built-in pair alias table is used only when no
            // alias was set.
            foreach (BrokerAliasItem brokerAlias in SettingsManager.Options.BrokerPairAliasList)
            {
                // Equals is an exact, case-sensitive match, and break keeps the first matching
                // alias in the list.
                if (brokerAlias.Pair.Equals(lForexItem.Symbol))
                {
                    lForexItem.Alias = brokerAlias.Alias;
                    break;
                }
            }

            // The built-in table is used only for symbols that IsSymbolWhoNeedAlias reports and
            // only while mappingOrderDict exists.
            if (SymbolsManager.IsSymbolWhoNeedAlias(lForexItem.Symbol) && mappingOrderDict != null)
            {
                string? pairAlias;
                // An alias set from the broker list blocks this lookup; a symbol missing from the
                // table keeps its empty alias.
                if (string.IsNullOrEmpty(lForexItem.Alias) && mappingOrderDict.TryGetValue(lForexItem.Symbol, out pairAlias))
                {
                    lForexItem.Alias = pairAlias;
                }
            }

            // A true result only queues a warning about an SL or TP set close to the current
            // price; the check itself lives in SetAdaptTradeInPips.
            if (MoneyManager.SetAdaptTradeInPips(lForexItem))
            {
                taskQueue.Add(new Task(
                    () => { Logger.Log(UIResources.lblTryToEnteraSLorTPCloseToTheActualPriceOfTheSymbol); }));
            }

            // Only the two limit types reach the live-price step; every other action type keeps
            // the entry parsed from the signal.
            if (lForexItem.ActionType == RestClientBotty.ActionType.BuyLimit ||
                lForexItem.ActionType == RestClientBotty.ActionType.SellLimit)
            {
                // This stays 0 when smart pending orders are off, and a 0 here skips the gap
                // comparison entirely.
                decimal dPreviousSymbolValue = 0;
                // With smart pending orders, the price from the signal is kept before SymbolValue
                // is overwritten with the live price. A zero signal price only logs a warning, and
                // no conversion happens.
                if (SettingsManager.Options.SmartPendingOrders)
                {
                    // The value is saved before the live lookup overwrites SymbolValue.
                    dPreviousSymbolValue = lForexItem.SymbolValue;
                    if (dPreviousSymbolValue == 0)
                    {
                        taskQueue.Add(new Task(() => { Logger.Log(UIResources.lblErrorPreviousSymbolValueNotSet); }));
                    }
                }

                // The alias is tried first because the terminal knows the symbol under the
                // broker's name.
                if (!string.IsNullOrEmpty(lForexItem.Alias))
                {
                    // GetSymbolValue wraps a synchronous terminal call in an already completed
                    // task, so this await does not yield.
                    lForexItem.SymbolValue = await GetSymbolValue(lForexItem.Alias, lForexItem.ActionType);
                }
                else
                {
                    lForexItem.SymbolValue = await GetSymbolValue(lForexItem.Symbol, lForexItem.ActionType);
                }

                // A zero live price aborts, since every pip distance below is measured from it.
                if (lForexItem.SymbolValue == 0)
                {
                    // The log keeps the symbol and the whole item text, while the returned error
                    // leaves out the symbol.
                    Logger.Log(UIResources.lblUnableToFindTheValueOfTheSymbol + lForexItem.Symbol + "\n" +
                               lForexItem);
                    return ForexItemResult.FromError(UIResources.lblUnableToFindTheValueOfTheSymbol);
                }

                if (SettingsManager.Options.SmartPendingOrders)
                {
                    // With no signal price, the live price stays as the entry and the order type
                    // is unchanged.
                    if (dPreviousSymbolValue != 0)
                    {
                        // gabPips is the distance between the live price and the signal's price,
                        // and its sign decides which of the two tests can match. If neither test
                        // matches, the order stays a limit order and SymbolValue keeps the live
                        // price fetched above.
                        decimal gabPips =
                            MoneyManager.GetPips(lForexItem.Symbol, lForexItem.SymbolValue, dPreviousSymbolValue,
                                lForexItem.ActionType);
                        if (MoneyManager.ShouldAjustPips(lForexItem.Symbol))
                        {
                            // Symbols that use adjusted pips report ten times the unit the
                            // threshold is set in. A gap of 150 is compared as 15.
                            if (gabPips != 0)
                                gabPips = gabPips / 10;
                        }

                        // The smart pending order rule compares the signal's price with the live
                        // terminal price against GabPipsPendingOrder in both directions. Each
                        // branch first converts a BuyLimit, and the SellLimit test that follows
                        // then no longer matches it, so at most one conversion happens per branch.
                        if (gabPips <= -SettingsManager.Options.GabPipsPendingOrder)
                        {
                            if (lForexItem.ActionType == RestClientBotty.ActionType.BuyLimit)
                            {
                                taskQueue.Add(new Task(() =>
                                {
                                    Logger.Log(
                                        UIResources
                                            .lblSinceTheCurrentPriceIsGreaterThanTheLimitPriceOnBuyLimit);
                                }));
                                lForexItem.ActionType = RestClientBotty.ActionType.Buy;
                                lForexItem.IsSmartPendingOrderTrade = true;
                            }

                            if (lForexItem.ActionType == RestClientBotty.ActionType.SellLimit)
                            {
                                taskQueue.Add(new Task(() =>
                                {
                                    Logger.Log(
                                        UIResources
                                            .lblSinceTheCurrentPriceIsGreaterThanTheLimitPriceOnSellLimit);
                                }));
                                lForexItem.ActionType = RestClientBotty.ActionType.Sell;
                                lForexItem.IsSmartPendingOrderTrade = true;
                            }

                            // After a conversion the entry goes back to the price quoted in the
                            // signal, not the live price fetched above.
                            lForexItem.SymbolValue = dPreviousSymbolValue;
                        }

                        // With GabPipsPendingOrder at 0, one of the two tests always holds, so
                        // every limit signal with a known signal price becomes a market order. At
                        // a gap of exactly 0 both blocks run, and the second finds nothing left to
                        // convert.
                        if (gabPips >= SettingsManager.Options.GabPipsPendingOrder)
                        {
                            if (lForexItem.ActionType == RestClientBotty.ActionType.BuyLimit)
                            {
                                taskQueue.Add(new Task(() =>
                                {
                                    Logger.Log(
                                        UIResources
                                            .lblSinceTheCurrentPriceIsSmallerThanTheLimitPriceOnBuyLimit);
                                }));
                                lForexItem.ActionType = RestClientBotty.ActionType.Buy;
                                lForexItem.IsSmartPendingOrderTrade = true;
                            }

                            if (lForexItem.ActionType == RestClientBotty.ActionType.SellLimit)
                            {
                                taskQueue.Add(new Task(() =>
                                {
                                    Logger.Log(
                                        UIResources
                                            .lblSinceTheCurrentPriceIsSmallerThanTheLimitPriceOnSellLimit);
                                }));
                                lForexItem.ActionType = RestClientBotty.ActionType.Sell;
                                lForexItem.IsSmartPendingOrderTrade = true;
                            }

                            lForexItem.SymbolValue = dPreviousSymbolValue;
                        }
                    }
                }
            }

            // lForexItem is passed by ref, so the method may replace the item itself; everything
            // below uses whatever it leaves in the variable. It runs once the entry price is
            // final.
            this.AppplyHomeCurrencyValue(ref lForexItem, false);
            if (SettingsManager.Options.OverrideTPPips)
            {
                // Only a non-zero value applies. TP2 and TP3 overrides are reached only through
                // this branch, so they do nothing while the TP1 override is 0.
                if (SettingsManager.Options.OverrideTPPipsValue != 0)
                {
                    // The pip settings are entered in whole pips and multiplied by 10 for symbols
                    // that need adjusting. An override of 20 becomes 200 in the symbol's own unit.
                    // The SL override and the min and max SL sizes below follow the same rule.
                    int tpPips = MoneyManager.ShouldAjustPips(lForexItem.Symbol)
                        ? (SettingsManager.Options.OverrideTPPipsValue * 10)
                        : SettingsManager.Options.OverrideTPPipsValue;

                    // TP1 is measured from SymbolValue, which after a smart pending conversion is
                    // the signal's price again.
                    decimal newTP1 = MoneyManager.GetTpWithPipsValue(lForexItem.SymbolValue, lForexItem.Symbol, tpPips,
                        lForexItem.ActionType);
                    decimal oldTP1 = lForexItem.TP1;
                    taskQueue.Add(new Task(() =>
                    {
                        Logger.Log(
                            $"{UIResources.lblOverrideTPPipsApplied} {UIResources.lblPipsAppliedTo}: TP1 from {oldTP1} to {newTP1}");
                    }));
                    // TP2 and TP3 availability is read before TP1 is replaced. Targets missing
                    // from the signal are filled with the new TP1, so all three hold a price, and
                    // the per-TP overrides for TP2 and TP3 are applied after that.
                    bool tp2Availability = lForexItem.TP2IsAvailable();
                    bool tp3Availability = lForexItem.TP3IsAvailable();
                    lForexItem.TP1 = newTP1;
                    lForexItem.TP2 = tp2Availability ? lForexItem.TP2 : newTP1;
                    lForexItem.TP3 = tp3Availability ? lForexItem.TP3 : newTP1;

                    // Example: for a signal with only TP1, a TP1 override of 20 and a TP3 override
                    // of 60 end with TP1 and TP2 at 20 pips from entry and TP3 at 60 pips, each
                    // scaled by 10 where the symbol needs it.
                    this.ApplyTpOverridePips(lForexItem, 2, SettingsManager.Options.OverrideTP2PipsValue, taskQueue);
                    this.ApplyTpOverridePips(lForexItem, 3, SettingsManager.Options.OverrideTP3PipsValue, taskQueue);
                }
            }

            // SL overrides run before the min and max clamps, so a clamp can still move an
            // overridden stop loss.
            if (SettingsManager.Options.OverrideSLPips)
            {
                // A zero SL override is ignored, just like a zero TP override.
                if (SettingsManager.Options.OverrideSLPipsValue != 0)
                {
                    int slPips = MoneyManager.ShouldAjustPips(lForexItem.Symbol)
                        ? (SettingsManager.Options.OverrideSLPipsValue * 10)
                        : SettingsManager.Options.OverrideSLPipsValue;

                    // The new SL is built from SymbolValue and the pip distance alone; the
                    // signal's SL plays no part in it.
                    decimal newSL = MoneyManager.GetNewSlWithPipsUnder(lForexItem.SymbolValue, lForexItem.Symbol, slPips,
                        lForexItem.ActionType);
                    decimal oldSL = lForexItem.StopLoss;

                    taskQueue.Add(new Task(() =>
                    {
                        Logger.Log(
                            $"{UIResources.lblOverrideSLPipsApplied} {UIResources.lblPipsAppliedTo}: SL from {oldSL} to {newSL}"
                        );
                    }));
                    lForexItem.StopLoss = newSL;
                }
            } 

            // The max clamp measures the SL as it stands now, which may already be the overridden
            // one.
            if (SettingsManager.Options.UseMaxSLSize)
            {
                if (SettingsManager.Options.MaxSLSize != 0)
                {
                    decimal slPips = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.SymbolValue, lForexItem.StopLoss,
                        lForexItem.ActionType);
                    // Example: MaxSLSize 30 on a symbol that needs adjusting becomes 300; an SL
                    // measured at 450 is moved to 300 from the entry, and one at 250 is kept.
                    int maxSLSize = MoneyManager.ShouldAjustPips(lForexItem.Symbol)
                        ? (SettingsManager.Options.MaxSLSize * 10)
                        : SettingsManager.Options.MaxSLSize;
                    if (slPips > maxSLSize)
                    {
                        decimal oldSL = lForexItem.StopLoss;
                        decimal newSL = MoneyManager.GetNewSlWithPipsUnder(lForexItem.SymbolValue, lForexItem.Symbol,
                            maxSLSize,
                            lForexItem.ActionType);
                        taskQueue.Add(new Task(() =>
                        {
                            Logger.Log(UIResources.lblStopLossLimiterSlFrom + oldSL +
                                       UIResources.lblSlTo + newSL);
                        }));
                        lForexItem.StopLoss = newSL;
                    }
                }
            }

            // The min clamp runs on the SL the max clamp left, so if MinSLSize is larger than
            // MaxSLSize the SL ends at the minimum distance.
            if (SettingsManager.Options.UseMinSLSize)
            {
                if (SettingsManager.Options.MinSLSize != 0)
                {
                    decimal slPips = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.SymbolValue, lForexItem.StopLoss,
                        lForexItem.ActionType);
                    int minSLSize = MoneyManager.ShouldAjustPips(lForexItem.Symbol)
                        ? (SettingsManager.Options.MinSLSize * 10)
                        : SettingsManager.Options.MinSLSize;
                    // Example: MinSLSize 10 on an unadjusted symbol with an SL 6 pips away moves
                    // the SL to 10 pips; a negative GetPips result is below any positive minimum
                    // and is moved too.
                    if (slPips < minSLSize)
                    {
                        decimal oldSL = lForexItem.StopLoss;
                        decimal newSL = MoneyManager.GetNewSlWithPipsUnder(lForexItem.SymbolValue, lForexItem.Symbol,
                            minSLSize,
                            lForexItem.ActionType);
                        taskQueue.Add(new Task(() =>
                        {
                            Logger.Log(UIResources.lblStopLossLimiterSlFrom + oldSL +
                                       UIResources.lblSlTo + newSL);
                        }));
                        lForexItem.StopLoss = newSL;
                    }
                }
            }

            // The spread message is logged only when SetBrokerSpread reports true, and any spread
            // change to the item happens inside that call.
            if (MoneyManager.SetBrokerSpread(lForexItem, out string strSpreadMessage))
            {
                taskQueue.Add(new Task(() => { Logger.Log(strSpreadMessage); }));
            }

            // A symbol the broker lacks has no digits (-1) and only placeholder lots: it stops here.
            if ((await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.GetDigitCount(lForexItem.SymbolOrAlias), true)).Result < 0)
            {
                // The error names SymbolOrAlias, which is the name actually asked of the terminal.
                return ForexItemResult.FromError(UIResources.lblUnableToFindTheValueOfTheSymbol + lForexItem.SymbolOrAlias);
            }

            // Minimum lot and lot step are read before sizing because the lot splits below snap to
            // them.
            lForexItem.MinLot = (await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.GetMinLot(lForexItem.SymbolOrAlias), true)).Result;
            // Both values are taken from Execute(...).Result after the await, and the lot splits
            // and the server request reuse them.
            lForexItem.LotStep = (await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.GetBrokerPairLotStep(lForexItem.SymbolOrAlias), true)).Result;

            // SetTradeOpen gets the chat and the server's TP and SL not-found data only after the
            // alias and every SL change are done.
            MoneyManager.SetTradeOpen(lForexItem, pAuthorTelegram: trader, forexTPNotFound: forexItemModelServerResult.Data.TPNotFound, forexSLNotFound: forexItemModelServerResult.Data.SLNotFound);

            // SetTpOrder, SetReverseActionPrice and SetSmartLaunch run in this order on the final
            // prices.
            MoneyManager.SetTpOrder(lForexItem);
            MoneyManager.SetReverseActionPrice(lForexItem);
            // Only a true result logs that smart launch splits the risk over the TPs.
            if (MoneyManager.SetSmartLaunch(lForexItem))
            {
                taskQueue.Add((new Task(() =>
                {
                    Logger.Log(UIResources.lblInformationSmartLaunchIsEnabledRiskSplittedOnTP);
                })));
            }

            // The risky check reads pMessage as received, header line included, not the trimmed
            // text sent to the parser.
            lForexItem.IsRiskyTrade = MoneyManager.IsSmartRiskyTrade(pMessage);
            if (lForexItem.IsRiskyTrade)
            {
                // The amount checked follows the same IsDalnoVel choice as the sizing below:
                // MontanteLots when it is set, RiskyTradePercentageRisk otherwise.
                if ((LicenseManager.IsDalnoVel ? SettingsManager.Options.MontanteLots : SettingsManager.Options.RiskyTradePercentageRisk) == 0)
                {
                    return ForexItemResult.FromError(UIResources.lblErrorThePercentageOfSmartRiskyRiskIsNotSet);
                }
            }
            // SlPips is fixed here from the final entry and stop loss. Every money value below
            // divides by it, and it is not recomputed after CorrectPendingOrder.
            lForexItem.SlPips = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.SymbolValue,
                lForexItem.StopLoss, lForexItem.ActionType);
            // ValidateTrade runs on the computed SlPips and prices, and its error text is appended
            // to the returned message.
            var validateResult = MoneyManager.ValidateTrade(lForexItem, out string stValidationError);
            if (!validateResult)
            {
                // With SkipValidation on, a failed validation is ignored and the trade goes on
                // with the same item.
                if (!SettingsManager.Options.SkipValidation)
                {
                    return ForexItemResult.FromError(UIResources.lblTheActionTypeDoesntWork
                                                     + "\n"
                                                     + stValidationError);
                }
            }

            // CorrectPendingOrder returns a pair. Item1 false means the order could not stay
            // pending, and Item2 holds the text logged below. The trade continues in both cases.
            var pendingCorrection = await MoneyManager.CorrectPendingOrder(lForexItem);
            string strMessageBelowEntry = pendingCorrection.Item2;
            if (!pendingCorrection.Item1)
            {
                taskQueue.Add(new Task(() =>
                {
                    Logger.Log(UIResources.lblPendingOrderIsNotPossibleActionTypeChangedToRegularOrder + " " + strMessageBelowEntry);
                }));
            }

            // SlPips must be positive: the win values below divide by it, and a zero distance
            // makes lot sizing meaningless.
            if (lForexItem.SlPips <= 0)
            {
                // The log keeps symbol, entry, SL, action type and the item, while the returned
                // error is only the generic label.
                Logger.Log(
                    lForexItem.Symbol + " " + UIResources.lblValue + ": " + lForexItem.SymbolValue + " " + UIResources.lblStopLoss + ": " +
                    lForexItem.StopLoss + " " + UIResources.lblActionType + ": " + lForexItem.ActionType + "\n" +
                    UIResources.lblUnableToCalculateThePipsOrTheLots + "\n" + lForexItem);
                return ForexItemResult.FromError(UIResources.lblUnableToCalculateThePipsOrTheLots);
            }

            // The mode is read through Execute like the other terminal lookups and is compared
            // with 2 just below.
            var contractCalculationMode = (await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.GetProfitCalculationMode(lForexItem.SymbolOrAlias), true)).Result;
            // A calculation mode of 2 is what this method treats as futures. Only then are tick
            // size and tick value read from the terminal; otherwise both are sent as 0.
            bool isFutureCalculationMode = contractCalculationMode == 2;
            if (isFutureCalculationMode)
            {
                // Futures are refused unless AllowTradingFuture is on, and this happens before any
                // lot request.
                if (!SettingsManager.Options.AllowTradingFuture)
                {
                    return ForexItemResult.FromError(UIResources.lblTradingFutureIsNotEnabled);
                }
            }
            // The request model gathers what the server needs to size the trade: SL distance,
            // prices, account, broker lot limits and risk.
            var mainForexCalcul = new ForexItemLotModel();
            // Pips is the final SlPips, so the overrides and clamps above change the suggested
            // lots.
            mainForexCalcul.Pips = lForexItem.SlPips;
            mainForexCalcul.Symbol = lForexItem.Symbol;
            mainForexCalcul.SymbolBase = lForexItem.SymbolBase;
            mainForexCalcul.SymbolQuote = lForexItem.SymbolQuote;
            mainForexCalcul.SymbolValue = lForexItem.SymbolValue;
            // Risky trades override the normal risk. Passion trading licences use MontanteLots as
            // a money amount, others use RiskyTradePercentageRisk as a percentage. RisqueType
            // below and tradeRiskMethod further down must pick the same pair.
            mainForexCalcul.RiskPercentageDouble = lForexItem.IsRiskyTrade
                ? (LicenseManager.IsDalnoVel
                    ? SettingsManager.Options.MontanteLots
                    : SettingsManager.Options.RiskyTradePercentageRisk)
                : GetRiskPercentage(trader);
            mainForexCalcul.QuoteHomeCurrencyValue = lForexItem.QuoteHomeCurrencyValue;
            // CloseSubOpen is stop loss minus entry, sign-flipped for buys below, so the server
            // always gets the distance as a positive number. Example: a buy at 1.1000 with SL
            // 1.0950 gives -0.0050, flipped to 0.0050. A sell at 1.1000 with SL 1.1050 gives
            // 0.0050 unchanged.
            mainForexCalcul.CloseSubOpen = (double)lForexItem.StopLoss - (double)lForexItem.SymbolValue;
            // Account size and currency come from the settings, not from the terminal.
            mainForexCalcul.AccountAmount = SettingsManager.Options.AccountAmount;
            mainForexCalcul.AccountCurrency = SettingsManager.Options.AccountCurrency.ToString();
            mainForexCalcul.MinLot = lForexItem.MinLot;
            mainForexCalcul.LotStep = lForexItem.LotStep;
            mainForexCalcul.RisqueType = lForexItem.IsRiskyTrade
                ? (LicenseManager.IsDalnoVel
                    ? RestClientBotty.Enums.RiskType.RiskMoney
                    : RestClientBotty.Enums.RiskType.Percentage)
                : GetRiskType(trader);
            // The contract size is read directly from the terminal, not through Execute like the
            // calls around it.
            mainForexCalcul.ContractSize = MetatraderApi.MetaTraderManager.GetContractSize(lForexItem.SymbolOrAlias);
            mainForexCalcul.IsFutureCalculationMode = isFutureCalculationMode;
            // LotMax is read for every symbol, while TickSize and TickValue are read only for
            // futures.
            mainForexCalcul.LotMax = (await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.GetMaximumLot(lForexItem.SymbolOrAlias), true)).Result;
            mainForexCalcul.TickSize = isFutureCalculationMode
                ? (await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.GetTickSize(lForexItem.SymbolOrAlias), true)).Result
                : 0;
            // TickValue depends on direction, so the buy flag from IsBuyAction is passed along.
            mainForexCalcul.TickValue = isFutureCalculationMode
                ? (await WellaVo.Managers.MetaTraderManager.Execute(() => MetaTraderManager.GetTickValue(lForexItem.SymbolOrAlias, WellaVo.Managers.MetaTraderManager.IsBuyAction(lForexItem.ActionType)), true)).Result
                : 0;
            mainForexCalcul.EnforceMinimumLotSize = SettingsManager.Options.EnforceMinimumLotSize;
            if (WellaVo.Managers.MetaTraderManager.IsBuyAction(lForexItem.ActionType))
            {
                mainForexCalcul.CloseSubOpen = -mainForexCalcul.CloseSubOpen;
            }

            // The server turns the SL distance and risk into suggested lots and the money at risk.
            var forexItemLotModelServerResult = await RequestServerManager.GetForexItemLotsAsync(mainForexCalcul);
            // A failed lot request returns the server's error text with the not-found suffix, and
            // nothing is sized.
            if (forexItemLotModelServerResult.Result != RestClientBotty.Result.Success)
            {
                return ForexItemResult.FromError(forexItemLotModelServerResult?.ErrorMessage + " - " +
                                                 UIResources.lblNotFound);
            }
            // pipsLotInUSD is the server's money at risk per lot. Example: 40 at risk for 0.20
            // lots gives 200 per lot, so a user lot of 0.05 risks 10. It stays 1 when the server
            // returns 0 lots.
            decimal pipsLotInUSD = 1m;
            // This is cleared whenever TP1 gets a placeholder lot, and TP1's lots are zeroed only
            // after the money values are computed.
            bool TP1EnableByUser = true;

            // A risky trade chooses its sizing branch from the licence, not from the TradeRisk
            // setting.
            MainTradeRisk tradeRiskMethod = lForexItem.IsRiskyTrade
                ? (LicenseManager.IsDalnoVel ? MainTradeRisk.Lots : MainTradeRisk.Percentage)
                : SettingsManager.Options.TradeRisk;

            // Each case sets the item's lots. Where the user fixes the lots, the case also
            // rescales MicroLotValueUSDResult to those lots through pipsLotInUSD.
            switch (tradeRiskMethod)
            {
                case MainTradeRisk.EachChannel:
                    // For fixed channel lots, the server's money per lot is kept, but the lot size
                    // is the chat's RiskLot.
                    if (trader.RiskChannel == ChannelTradeRisk.Lots)
                    {
                        if (forexItemLotModelServerResult.Data.MicroLotResult != 0)
                            pipsLotInUSD = forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                           forexItemLotModelServerResult.Data.MicroLotResult;
                        lForexItem.Lots = (decimal)trader.RiskLot;
                        // The stop-loss value is rescaled from LotsTP1, so it depends on how
                        // ForexItem maps Lots onto the per-TP lots.
                        forexItemLotModelServerResult.Data.MicroLotValueUSDResult = pipsLotInUSD * lForexItem.LotsTP1;
                    }
                    else if (trader.RiskChannel == ChannelTradeRisk.Percentage)
                    {
                        // Percentage channels take both the server's lots and its money figure
                        // unchanged.
                        lForexItem.Lots = forexItemLotModelServerResult.Data.MicroLotResult;
                    }
                    else if (trader.RiskChannel == ChannelTradeRisk.EachTP)
                    {
                        // The money per lot is taken from the server result before TP1's lots are
                        // replaced.
                        if (forexItemLotModelServerResult.Data.MicroLotResult != 0)
                            pipsLotInUSD = forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                           forexItemLotModelServerResult.Data.MicroLotResult;

                        if (trader.TpRisk.TradeRiskType == TPTradeRisk.Lots)
                        {
                            //LOTS
                            if (trader.TpRisk.RiskLotsTP1 == 0)
                            {
                                TP1EnableByUser = false;
                                // A TP1 risk of zero still gets a 0.01 placeholder lot. The
                                // LotsTP1 == 0 rejection below would otherwise fire, and the
                                // TP2/TP3 money values divide by LotsTP1. TP1EnableByUser is
                                // cleared, so TP1's lots are set back to zero only after those
                                // values are computed.
                                lForexItem.LotsTP1 = 0.01m;
                            }
                            else
                            {
                                // Non-zero TP1 lots come straight from the chat, with no lot-step
                                // snapping.
                                lForexItem.LotsTP1 = (decimal)trader.TpRisk.RiskLotsTP1;
                            }

                            // TP2 and TP3 lots are used as set; a zero leaves that target unsized,
                            // and the sentinel check refuses the trade if that target holds a
                            // price.
                            lForexItem.LotsTP2 = (decimal)trader.TpRisk.RiskLotsTP2;
                            lForexItem.LotsTP3 = (decimal)trader.TpRisk.RiskLotsTP3;
                            forexItemLotModelServerResult.Data.MicroLotValueUSDResult = pipsLotInUSD * lForexItem.LotsTP1;
                        }
                        else
                        {
                            //PERCENTAGE
                            lForexItem.LotsTP1 = forexItemLotModelServerResult.Data.MicroLotResult;
                            decimal totalPercentageTP;
                            // This divisor is the first non-zero percentage, not the sum of the
                            // three. Example: TP1 50, TP2 30, TP3 20 with 0.30 server lots on TP1
                            // gives TP2 = 0.30*30/50 = 0.18 and TP3 = 0.30*20/50 = 0.12. With TP1
                            // at 0, TP2 40 and TP3 20, TP2 gets the full server lots and TP3 half.
                            if (trader.TpRisk.RiskPercentageTP1 != 0)
                                totalPercentageTP = (decimal)trader.TpRisk.RiskPercentageTP1;
                            else if (trader.TpRisk.RiskPercentageTP2 != 0)
                                totalPercentageTP = (decimal)trader.TpRisk.RiskPercentageTP2;
                            else
                                totalPercentageTP = (decimal)trader.TpRisk.RiskPercentageTP3;

                            // A zero TP1 share keeps the server lots on TP1 for the ratios below,
                            // and TP1EnableByUser zeroes them at the end.
                            if (trader.TpRisk.RiskPercentageTP1 == 0)
                            {
                                TP1EnableByUser = false;
                            }

                            if (trader.TpRisk.RiskPercentageTP2 != 0)
                            {

                                // The split is rounded to 3 decimals for three-digit synthetics
                                // and 2 otherwise, then snapped to the symbol's lot step. This can
                                // round a small share down to zero lots, which the sentinel check
                                // then rejects.
                                var toLotsTP2 = Math.Round(
                                    lForexItem.LotsTP1 * (decimal)trader.TpRisk.RiskPercentageTP2 / totalPercentageTP,
                                    MoneyManager.IsSyntheticAndTreeDigit(lForexItem) ? 3 : 2);
                                // AjustWithLotStep snaps the rounded share to the symbol's step.
                                lForexItem.LotsTP2 =
                                    MoneyManager.AjustWithLotStep(toLotsTP2, (decimal)lForexItem.LotStep);
                            }
                            else
                            {
                                // A zero share gives zero lots; the sentinel check refuses the
                                // trade only if TP2 still holds a price.
                                lForexItem.LotsTP2 = 0;
                            }

                            if (trader.TpRisk.RiskPercentageTP3 != 0)
                            {
                                var toLotsTP3 = Math.Round(
                                    lForexItem.LotsTP1 * (decimal)trader.TpRisk.RiskPercentageTP3 / totalPercentageTP,
                                    MoneyManager.IsSyntheticAndTreeDigit(lForexItem) ? 3 : 2);
                                lForexItem.LotsTP3 =
                                    MoneyManager.AjustWithLotStep(toLotsTP3, (decimal)lForexItem.LotStep);
                            }
                            else
                            {
                                // TP3 follows the same rule as TP2.
                                lForexItem.LotsTP3 = 0;
                            }
                        }
                    }

                    // The channel percentage paths leave MicroLotValueUSDResult as the server
                    // returned it; only the two channel lot paths rescale it.
                    break;
                case MainTradeRisk.Percentage:
                    // The money per lot is read from the server result before any lots change.
                    if (forexItemLotModelServerResult.Data.MicroLotResult != 0)
                        pipsLotInUSD = forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                       forexItemLotModelServerResult.Data.MicroLotResult;

                    // Percentage risk is split across TPs only when dividing is on and
                    // AlwaysTakeLastTP is off. Otherwise one total lot size is used.
                    if (SettingsManager.Options.DividePercentageByTpCount)
                    {
                        if (!SettingsManager.Options.AlwaysTakeLastTP)
                        {
                            // The server returns -1 lots when the risk cannot be split across the
                            // TPs. That value passes through untouched so the sentinel check can
                            // reject the trade.
                            if (forexItemLotModelServerResult.Data.MicroLotResult == -1)
                            {
                                //Calcul is not possible on the multi TP.
                                lForexItem.Lots = forexItemLotModelServerResult.Data.MicroLotResult;
                            }
                            else
                            {
                                // GetLotsDividedByTP splits the server's total over the TPs, and
                                // each share is then snapped to the lot step.
                                MoneyManager.GetLotsDividedByTP(lForexItem,
                                    (double)forexItemLotModelServerResult.Data.MicroLotResult, out decimal finalLots1,
                                    out decimal finalLots2, out decimal finalLots3);
                                if (finalLots1 != 0)
                                {
                                    lForexItem.LotsTP1 = MoneyManager.AjustWithLotStep(finalLots1, (decimal)lForexItem.LotStep);
                                }
                                else
                                {
                                    // A TP1 share of zero gets a 0.01 placeholder instead of the
                                    // server lots, and TP1EnableByUser clears it later.
                                    lForexItem.LotsTP1 = 0.01m;
                                    TP1EnableByUser = false;
                                }

                                // TP2 and TP3 shares are snapped the same way; a share that snaps
                                // to zero on a TP holding a price trips the sentinel check.
                                lForexItem.LotsTP2 = MoneyManager.AjustWithLotStep(finalLots2, (decimal)lForexItem.LotStep);
                                lForexItem.LotsTP3 = MoneyManager.AjustWithLotStep(finalLots3, (decimal)lForexItem.LotStep);
                                // If TP1 snaps to zero under the lot step, the trade is flagged
                                // with -1.
                                if (lForexItem.LotsTP1 == 0)
                                {
                                    lForexItem.Lots = -1;
                                }
                            }
                        }
                        else
                        {
                            // With AlwaysTakeLastTP on, the server lots are used as one total and
                            // are not split.
                            lForexItem.Lots = forexItemLotModelServerResult.Data.MicroLotResult;
                        }
                    }
                    else
                    {
                        lForexItem.Lots = forexItemLotModelServerResult.Data.MicroLotResult;
                    }

                    // The money at risk is rescaled to TP1's lots, so the win values below
                    // describe TP1's size.
                    forexItemLotModelServerResult.Data.MicroLotValueUSDResult = pipsLotInUSD * lForexItem.LotsTP1;

                    break;
                case MainTradeRisk.Lots:
                    if (forexItemLotModelServerResult.Data.MicroLotResult != 0)
                        pipsLotInUSD = forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                       forexItemLotModelServerResult.Data.MicroLotResult;

                    if (SettingsManager.Options.DivideLotByTpCount)
                    {
                        if (!SettingsManager.Options.AlwaysTakeLastTP)
                        {
                            // Here the split input is RiskPercentageLots, the user's total lots,
                            // and not a server figure.
                            MoneyManager.GetLotsDividedByTP(lForexItem, SettingsManager.Options.RiskPercentageLots,
                                out decimal finalLots1, out decimal finalLots2, out decimal finalLots3);
                            if (finalLots1 != 0)
                            {
                                // Unlike the percentage split, these shares are used without
                                // lot-step snapping.
                                lForexItem.LotsTP1 = finalLots1;
                            }
                            else
                            {
                                // TP1 disabled by the split still gets the whole configured lot
                                // size as a placeholder, and TP1EnableByUser zeroes it later.
                                lForexItem.LotsTP1 = MoneyManager.AjustWithLotStep(
                                    (decimal)SettingsManager.Options.RiskPercentageLots,
                                    (decimal)lForexItem.LotStep);
                                TP1EnableByUser = false;
                            }

                            lForexItem.LotsTP2 = finalLots2;
                            lForexItem.LotsTP3 = finalLots3;
                        }
                        else
                        {
                            // With AlwaysTakeLastTP on, risky trades use MontanteLots under
                            // IsDalnoVel and RiskPercentageLots otherwise, while normal trades use
                            // RiskPercentageLots.
                            if (lForexItem.IsRiskyTrade)
                            {
                                if (LicenseManager.IsDalnoVel)
                                    lForexItem.Lots = (decimal)SettingsManager.Options.MontanteLots;
                                else
                                    lForexItem.Lots = (decimal)SettingsManager.Options.RiskPercentageLots;
                            }
                            else
                                lForexItem.Lots = (decimal)SettingsManager.Options.RiskPercentageLots;
                        }
                    }
                    else
                    {
                        // Without dividing, the same lot choice applies as one total.
                        if (lForexItem.IsRiskyTrade)
                        {
                            if (LicenseManager.IsDalnoVel)
                                lForexItem.Lots = (decimal)SettingsManager.Options.MontanteLots;
                            else
                                lForexItem.Lots = (decimal)SettingsManager.Options.RiskPercentageLots;
                        }
                        else
                            lForexItem.Lots = (decimal)SettingsManager.Options.RiskPercentageLots;
                    }

                    // The money is rescaled to TP1's lots, as in the other fixed-lot paths.
                    forexItemLotModelServerResult.Data.MicroLotValueUSDResult = pipsLotInUSD * lForexItem.LotsTP1;

                    break;
                case MainTradeRisk.EachPair:
                    if (forexItemLotModelServerResult.Data.MicroLotResult != 0)
                        pipsLotInUSD = forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                       forexItemLotModelServerResult.Data.MicroLotResult;

                    // The first PairModel whose IsPair matches this quote and base is used.
                    PairModel? pairItem =
                        SettingsManager.Options.PairModelList.FirstOrDefault(e => e.IsPair(lForexItem.SymbolQuote, lForexItem.SymbolBase));
                    // The pair's lots are looked up by quote and base. A missing pair or zero lots
                    // rejects the signal.
                    double dLotOfPair = pairItem?.Lots ?? 0;

                    if (dLotOfPair == 0)
                    {
                        return ForexItemResult.FromError(UIResources.lblTheLotOfThisPairIsEqualsToZero);
                    }

                    // The pair's lots are one total for the whole trade.
                    lForexItem.Lots = (decimal)dLotOfPair;
                    forexItemLotModelServerResult.Data.MicroLotValueUSDResult = pipsLotInUSD * lForexItem.LotsTP1;
                    break;
                case MainTradeRisk.EachTP:
                    // In EachTP lot mode the user's TP lots are used exactly as set, with no
                    // snapping.
                    if (SettingsManager.Options.TradeRiskTP == TPTradeRisk.Lots)
                    {
                        //LOT
                        if (forexItemLotModelServerResult.Data.MicroLotResult != 0)
                            pipsLotInUSD = forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                           forexItemLotModelServerResult.Data.MicroLotResult;
                        lForexItem.LotsTP1 = (decimal)SettingsManager.Options.RiskLotsTP1;
                        lForexItem.LotsTP2 = (decimal)SettingsManager.Options.RiskLotsTP2;
                        lForexItem.LotsTP3 = (decimal)SettingsManager.Options.RiskLotsTP3;
                        forexItemLotModelServerResult.Data.MicroLotValueUSDResult = pipsLotInUSD * lForexItem.LotsTP1;
                    }
                    else if (SettingsManager.Options.TradeRiskTP != TPTradeRisk.Lots)
                    {
                        //PERCENTAGE
                        lForexItem.LotsTP1 = forexItemLotModelServerResult.Data.MicroLotResult;
                        // The divisor here is the overall channel or global risk percentage. A
                        // zero divisor gives zero lots for TP2 and TP3, and the sentinel check
                        // then rejects any TP among them that holds a price.
                        decimal totalPercentageTP = (decimal)GetRiskPercentage(trader);
                        // A zero TP1 percentage keeps the server lots on TP1 for the ratios below,
                        // and they are cleared at the end.
                        if (SettingsManager.Options.RiskPercentageTP1 == 0)
                        {
                            TP1EnableByUser = false;
                        }

                        // Example: an overall risk of 2 with TP2 at 1 and 0.40 server lots gives
                        // 0.40*1/2 = 0.20 lots for TP2 before snapping.
                        var toLotsTP2 = totalPercentageTP == 0 ? 0 : Math.Round(
                            lForexItem.LotsTP1 * (decimal)SettingsManager.Options.RiskPercentageTP2 / totalPercentageTP,
                            MoneyManager.IsSyntheticAndTreeDigit(lForexItem) ? 3 : 2);
                        lForexItem.LotsTP2 =
                            MoneyManager.AjustWithLotStep(toLotsTP2, (decimal)lForexItem.LotStep);
                        // TP3 uses the same ratio with RiskPercentageTP3; in this percentage mode
                        // MicroLotValueUSDResult is left as the server returned it.
                        var toLotsTP3 = totalPercentageTP == 0 ? 0 : Math.Round(
                            lForexItem.LotsTP1 * (decimal)SettingsManager.Options.RiskPercentageTP3 / totalPercentageTP,
                            MoneyManager.IsSyntheticAndTreeDigit(lForexItem) ? 3 : 2);
                        lForexItem.LotsTP3 =
                            MoneyManager.AjustWithLotStep(toLotsTP3, (decimal)lForexItem.LotStep);
                    }

                    break;
            }

            // The stop-loss money shown is the rescaled value, rounded to cents.
            lForexItem.StopLossValue =
                Math.Round(forexItemLotModelServerResult.Data.MicroLotValueUSDResult, 2);

            // Zero lots on TP1 end the trade here with the full item in the log; a -1 flag is
            // handled by the next test instead.
            if ((lForexItem.SlPips == 0) || (lForexItem.LotsTP1 == 0))
            {
                Logger.Log(lForexItem.SlPips + " " + UIResources.lblPipsOrTheLots + " " + lForexItem.LotsTP1 + " " + UIResources.lblLots + " " +
                           lForexItem.Symbol + " " + UIResources.lblValue + ": " + lForexItem.SymbolValue + " " + UIResources.lblStopLoss + ": " +
                           lForexItem.StopLoss + " " + UIResources.lblActionType + ": " + lForexItem.ActionType + "\n" +
                           UIResources.lblUnableToCalculateThePipsOrTheLots + "\n" + lForexItem);
                return ForexItemResult.FromError(UIResources.lblUnableToCalculateThePipsOrTheLots);
            }
            else if (!(lForexItem.LotsTP1 == -1 || (lForexItem.TP2IsAvailable() && lForexItem.LotsTP2 == 0) ||
                                                   (lForexItem.TP3IsAvailable() && lForexItem.LotsTP3 == 0)))
            {
                // This is reached only when TP1 is not -1 and every available TP2 or TP3 has lots;
                // otherwise the trade ends with the too-many-pips message further down.
                decimal valueWithPipValueOfTP1 = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.TP1,
                    lForexItem.SymbolValue, lForexItem.ActionType);
                // The TP1 win value scales the stop-loss money by the ratio of TP distance to SL
                // distance. Example: SL 20 pips risking 40 and TP1 30 pips away gives 30*40/20 =
                // 60. SlPips was already checked to be positive above.
                lForexItem.TP1WinValue =
                    Math.Round(
                        valueWithPipValueOfTP1 * forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                        lForexItem.SlPips, 2);

                // The TP2 distance is chosen below, and its entry depends on smart launch.
                decimal valueWithPipValueOfTP2;
                // With smart launch on, TP2 and TP3 distances are measured from their own launch
                // entries instead of the signal entry.
                if (SettingsManager.Options.UseSmartLaunch && SettingsManager.Options.SmartLaunchPercentage > 0)
                {
                    valueWithPipValueOfTP2 = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.TP2,
                        lForexItem.SymbolValueSmartLaunchTP2, lForexItem.ActionType);
                }
                else
                {
                    // Without smart launch TP2 is measured from the signal entry, even when it
                    // equals TP1 after an override fill.
                    valueWithPipValueOfTP2 = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.TP2,
                        lForexItem.SymbolValue, lForexItem.ActionType);
                }

                // Risky trades skip the lot-ratio scaling and use the TP1 money figure directly.
                if (!lForexItem.IsRiskyTrade)
                {
                    // In the per-TP lot modes the TP2 money is first scaled by LotsTP2/LotsTP1,
                    // because MicroLotValueUSDResult describes TP1's lots only. Example: TP1 0.30
                    // lots risking 60 and TP2 0.18 lots gives 36 before the pip ratio.
                    if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachTP || SettingsManager.Options.TradeRisk == MainTradeRisk.Lots && SettingsManager.Options.DivideLotByTpCount
                                                                             || SettingsManager.Options.TradeRisk 
                                                                             == MainTradeRisk.Percentage && SettingsManager.Options.DividePercentageByTpCount || SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel && trader.RiskChannel == ChannelTradeRisk.EachTP)
                    {
                        decimal tp2USD = lForexItem.LotsTP2 * forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                     lForexItem.LotsTP1;
                        lForexItem.TP2WinValue =
                            Math.Round(valueWithPipValueOfTP2 * tp2USD / lForexItem.SlPips, 2);
                        // StopLossValueTP2 scales StopLossValueTP1 by the same lot ratio; the
                        // other branches do not set it here.
                        lForexItem.StopLossValueTP2 = Math.Round(lForexItem.StopLossValueTP1 * lForexItem.LotsTP2 / lForexItem.LotsTP1, 2);
                    }
                    else
                    {
                        // In the modes with no per-TP split, TP2 is valued with TP1's money
                        // figure, with no lot ratio.
                        lForexItem.TP2WinValue =
                            Math.Round(
                                valueWithPipValueOfTP2 * forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                lForexItem.SlPips, 2);
                    }
                }
                else
                {
                    lForexItem.TP2WinValue =
                        Math.Round(
                            valueWithPipValueOfTP2 * forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                            lForexItem.SlPips, 2);
                }

                decimal valueWithPipValueOfTP3;
                if (SettingsManager.Options.UseSmartLaunch && SettingsManager.Options.SmartLaunchPercentage > 0)
                {
                    valueWithPipValueOfTP3 = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.TP3,
                        lForexItem.SymbolValueSmartLaunchTP3, lForexItem.ActionType);
                }
                else
                {
                    valueWithPipValueOfTP3 = MoneyManager.GetPips(lForexItem.Symbol, lForexItem.TP3,
                        lForexItem.SymbolValue, lForexItem.ActionType);
                }

                if (!lForexItem.IsRiskyTrade)
                {
                    // This is the same per-TP lot scaling as for TP2, applied to TP3's lots.
                    if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachTP || SettingsManager.Options.TradeRisk == MainTradeRisk.Lots && SettingsManager.Options.DivideLotByTpCount
                                                                             || SettingsManager.Options.TradeRisk 
                                                                             == MainTradeRisk.Percentage && SettingsManager.Options.DividePercentageByTpCount || SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel && trader.RiskChannel == ChannelTradeRisk.EachTP)
                    {
                        var tp3Usd = lForexItem.LotsTP3 * forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                     lForexItem.LotsTP1;
                        lForexItem.TP3WinValue =
                            Math.Round(valueWithPipValueOfTP3 * tp3Usd / lForexItem.SlPips, 2);
                        // The same lot ratio is applied to TP3's stop-loss money.
                        lForexItem.StopLossValueTP3 = Math.Round(lForexItem.StopLossValueTP1 * lForexItem.LotsTP3 / lForexItem.LotsTP1, 2);
                    }
                    else
                    {
                        // As for TP2, the modes with no split value TP3 with TP1's money figure.
                        lForexItem.TP3WinValue =
                            Math.Round(
                                valueWithPipValueOfTP3 * forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                                lForexItem.SlPips, 2);
                    }
                }
                else
                {
                    lForexItem.TP3WinValue =
                        Math.Round(
                            valueWithPipValueOfTP3 * forexItemLotModelServerResult.Data.MicroLotValueUSDResult /
                            lForexItem.SlPips, 2);
                }

                // TP1's placeholder lot is removed only now, after every win value that divides by
                // LotsTP1 has been computed.
                if (!TP1EnableByUser)
                {
                    // Win values already computed for TP1 are kept, even though its lots are now
                    // zero.
                    lForexItem.LotsTP1 = 0m;
                }

                // At least one TP must remain available after TP1 lots may have been cleared.
                if (!lForexItem.TP1IsAvailable() && !lForexItem.TP2IsAvailable() && !lForexItem.TP3IsAvailable())
                {
                    // With no target available, the signal is refused before any history lookup.
                    return ForexItemResult.FromError(UIResources.lblNoneTpAvailable);
                }

                // Modified messages are resolved in this order. A trade already in history is
                // finished, a trade still pending has nothing to modify, and a ticket with no
                // running trade is finished. Only a running trade reaches smart modification.
                // Unmodified messages skip all of this and become new orders.
                if ((isModifiedMessage && SettingsManager.Historical.HistoricalForexTradeTransaction.FirstOrDefault(e =>
                        lForexItem.MessageID == e.MessageID) != null)
                    || (isModifiedMessage && isTicket && SettingsManager.Historical.HistoricalForexTradeTransaction.FirstOrDefault(e =>
                        lForexItem.TicketID == e.TicketID) != null))
                {
                    // History entries are matched by MessageID, and for ticket messages also by
                    // TicketID.
                    return ForexItemResult.FromError(UIResources.lblSmartModifyTradeAlreadyFinished);
                }

                if ((isModifiedMessage && SettingsManager.Historical.PendingTradeList.FirstOrDefault(e =>
                        lForexItem.MessageID == e.MessageID) != null)
                    || (isModifiedMessage && isTicket && SettingsManager.Historical.PendingTradeList.FirstOrDefault(e =>
                        lForexItem.TicketID == e.TicketID) != null))
                {
                    // An edit of a signal whose order is still pending is refused, and the pending
                    // order is left untouched.
                    return ForexItemResult.FromError(UIResources.lblNothingToModify);
                }

                if (isModifiedMessage && isTicket && SettingsManager.Historical.RunningsTradeList.FirstOrDefault(e =>
                        lForexItem.TicketID == e.TicketID) == null)
                {
                    // A ticket edit with no running trade under that ticket counts as finished,
                    // even if a running trade shares the message ID.
                    return ForexItemResult.FromError(UIResources.lblSmartModifyTradeAlreadyFinished);
                }

                // Running trades are matched by MessageID, or also by TicketID when the message
                // carries a ticket.
                if ((isModifiedMessage && SettingsManager.Historical.RunningsTradeList.FirstOrDefault(e =>
                        lForexItem.MessageID == e.MessageID) != null)
                    || (isModifiedMessage && isTicket && SettingsManager.Historical.RunningsTradeList.FirstOrDefault(e =>
                        lForexItem.TicketID == e.TicketID) != null))
                {
                    //Smart Modification
                    lock (HistoricalLock)
                    {
                        // The trade is looked up again inside HistoricalLock; with a ticket the
                        // TicketID decides, otherwise the MessageID does. The moves below wait on
                        // SetNewStopLossPrice with .Result, since C# allows no await inside a lock
                        // block.
                        ForexItem forexItemToModif = isTicket
                            ? SettingsManager.Historical.RunningsTradeList.FirstOrDefault(e =>
                                e.TicketID == lForexItem.TicketID)
                            : SettingsManager.Historical.RunningsTradeList.FirstOrDefault(e =>
                                e.MessageID == lForexItem.MessageID);

                        // An edit whose text matches the stored message changes nothing.
                        if (forexItemToModif.OriginalMessage == originalMessage)
                        {
                            // Identical text ends the edit before anything is changed or saved.
                            return ForexItemResult.FromError(UIResources.lblNothingToModify);
                        }

                        //Ajout du texte principale.
                        forexItemToModif.OriginalMessage = originalMessage;
                        // Any successful move sets this, and it decides which message is returned.
                        var dtModificationModificationChanged = false;
                        // TP2 and TP3 keep the entry they were launched at (smart launch), the others the signal's.
                        var priceTP2 = (double)(forexItemToModif.SymbolValueSmartLaunchTP2 > 0 ? forexItemToModif.SymbolValueSmartLaunchTP2 : forexItemToModif.SymbolValue);
                        var priceTP3 = (double)(forexItemToModif.SymbolValueSmartLaunchTP3 > 0 ? forexItemToModif.SymbolValueSmartLaunchTP3 : forexItemToModif.SymbolValue);
                        // Each successful move appends a line tagged with its target, such as
                        // SLTP2.
                        string stModificationResultMessage = string.Empty;

                        // Stop losses move only when the SL override is off, the target is not
                        // finished, the trade's SL was not already modified, and the edited
                        // signal's SL is not open. A successful move writes the new SL back to
                        // forexItemToModif, so the TP moves below resend it.
                        if (!SettingsManager.Options.OverrideSLPips)
                        {
                            // Stop losses move only when the edited signal's SL differs from the
                            // trade's stored SL.
                            if (forexItemToModif.StopLoss != lForexItem.StopLoss)
                            {
                                // Each target is checked on its own: it must be available on the
                                // stored trade and not yet finished.
                                if (forexItemToModif.TP1IsAvailable())
                                {
                                    if (forexItemToModif.TP1Finish == false)
                                    {
                                        // SLModified belongs to the trade, so once it is set no
                                        // edit moves any of the trade's stop losses.
                                        if (forexItemToModif.SLModified == false)
                                        {
                                            // An open SL in the edited signal leaves all stop
                                            // losses as they are.
                                            if (!lForexItem.IsSLOpen)
                                            {
                                                // The arguments are the order number, the new SL,
                                                // the entry, the unchanged TP, DateTime.MaxValue and
                                                // the trade; both trailing flags are true in every
                                                // move in this block.
                                                if (this.SetNewStopLossPrice(forexItemToModif.OrderNumberTP1,
                                                            (double)lForexItem.StopLoss, (double)forexItemToModif.SymbolValue,
                                                            (double)forexItemToModif.TP1, DateTime.MaxValue, forexItemToModif, true, true)
                                                        .Result
                                                        .Success)
                                                {
                                                    // The message records the SL from the edited signal.
                                                    stModificationResultMessage += Environment.NewLine + "SLTP1" + UIResources.lblSlMovedAt + lForexItem.StopLoss;
                                                    dtModificationModificationChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (forexItemToModif.TP2IsAvailable())
                                {
                                    if (forexItemToModif.TP2Finish == false)
                                    {
                                        if (forexItemToModif.SLModified == false)
                                        {
                                            if (!lForexItem.IsSLOpen)
                                            {
                                                // TP2's order is moved using the launch entry
                                                // priceTP2 and its current target.
                                                if (this.SetNewStopLossPrice(forexItemToModif.OrderNumberTP2,
                                                            (double)lForexItem.StopLoss, priceTP2,
                                                            (double)forexItemToModif.TP2, DateTime.MaxValue, forexItemToModif, true, true)
                                                        .Result
                                                        .Success)
                                                {
                                                    stModificationResultMessage += Environment.NewLine + "SLTP2" + UIResources.lblSlMovedAt + lForexItem.StopLoss;
                                                    dtModificationModificationChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (forexItemToModif.TP3IsAvailable())
                                {
                                    if (forexItemToModif.TP3Finish == false)
                                    {
                                        if (forexItemToModif.SLModified == false)
                                        {
                                            if (!lForexItem.IsSLOpen)
                                            {
                                                // TP3 follows the same rule, using priceTP3.
                                                if (this.SetNewStopLossPrice(forexItemToModif.OrderNumberTP3,
                                                            (double)lForexItem.StopLoss, priceTP3,
                                                            (double)forexItemToModif.TP3, DateTime.MaxValue, forexItemToModif, true, true)
                                                        .Result
                                                        .Success)
                                                {
                                                    stModificationResultMessage += Environment.NewLine + "SLTP3" + UIResources.lblSlMovedAt + lForexItem.StopLoss;
                                                    dtModificationModificationChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Only TP1 also checks TP1Modified. TP2 and TP3 are re-sent whenever their
                        // price differs.
                        if (!SettingsManager.Options.OverrideTPPips)
                        {
                            // TP1 moves only when both the edit and the trade have a TP1, the
                            // trade's TP1 is not modified or finished, and the prices differ.
                            if (lForexItem.TP1IsAvailable())
                            {
                                if (forexItemToModif.TP1IsAvailable())
                                {
                                    if (forexItemToModif.TP1Modified == false)
                                    {
                                        if (forexItemToModif.TP1Finish == false)
                                        {
                                            if (lForexItem.TP1 != forexItemToModif.TP1)
                                            {
                                                if (!lForexItem.IsTP1Open)
                                                {
                                                    // The move passes the trade's stored StopLoss
                                                    // together with the new target from the edit.
                                                    if (this.SetNewStopLossPrice(forexItemToModif.OrderNumberTP1,
                                                                (double)forexItemToModif.StopLoss, (double)forexItemToModif.SymbolValue,
                                                                (double)lForexItem.TP1, DateTime.MaxValue, forexItemToModif, true, true)
                                                            .Result
                                                            .Success)
                                                    {
                                                        // The stored TP is updated only after a successful
                                                        // move, so a failed move leaves the old value for
                                                        // the next comparison.
                                                        forexItemToModif.TP1 = lForexItem.TP1;
                                                        stModificationResultMessage += Environment.NewLine + "SLTP1" + UIResources.lblTPMoved + ": " + lForexItem.TP1;
                                                        dtModificationModificationChanged = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // TP2 may be edited when the TP override is off or has no positive TP2
                        // override. Otherwise the override price stays.
                        if (!SettingsManager.Options.OverrideTPPips || SettingsManager.Options.OverrideTP2PipsValue <= 0)
                        {
                            if (lForexItem.TP2IsAvailable())
                            {
                                if (forexItemToModif.TP2IsAvailable())
                                {
                                    if (forexItemToModif.TP2Finish == false)
                                    {
                                        if (lForexItem.TP2 != forexItemToModif.TP2)
                                        {
                                            if (!lForexItem.IsTP2Open)
                                            {
                                                // TP2 moves with priceTP2, the entry its order was
                                                // launched at.
                                                if (this.SetNewStopLossPrice(forexItemToModif.OrderNumberTP2,
                                                            (double)forexItemToModif.StopLoss, priceTP2,
                                                            (double)lForexItem.TP2, DateTime.MaxValue, forexItemToModif, true, true)
                                                        .Result
                                                        .Success)
                                                {
                                                    // The new TP2 is stored only on success, as for TP1.
                                                    forexItemToModif.TP2 = lForexItem.TP2;
                                                    stModificationResultMessage += Environment.NewLine + "SLTP2" + UIResources.lblTPMoved + ": " + lForexItem.TP2;
                                                    dtModificationModificationChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // TP3 follows the TP2 rule, using OverrideTP3PipsValue.
                        if (!SettingsManager.Options.OverrideTPPips || SettingsManager.Options.OverrideTP3PipsValue <= 0)
                        {
                            if (lForexItem.TP3IsAvailable())
                            {
                                if (forexItemToModif.TP3IsAvailable())
                                {
                                    if (forexItemToModif.TP3Finish == false)
                                    {
                                        if (lForexItem.TP3 != forexItemToModif.TP3)
                                        {
                                            if (!lForexItem.IsTP3Open)
                                            {
                                                if (this.SetNewStopLossPrice(forexItemToModif.OrderNumberTP3,
                                                            (double)forexItemToModif.StopLoss, priceTP3,
                                                            (double)lForexItem.TP3, DateTime.MaxValue, forexItemToModif, true, true)
                                                        .Result
                                                        .Success)
                                                {
                                                    forexItemToModif.TP3 = lForexItem.TP3;
                                                    stModificationResultMessage += Environment.NewLine + "SLTP3" + UIResources.lblTPMoved + ": " + lForexItem.TP3;
                                                    dtModificationModificationChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // History is saved whether or not anything changed, because
                        // OriginalMessage was updated above.
                        SettingsManager.SaveHistorical();

                        if (dtModificationModificationChanged)
                        {
                            // Both outcomes come back through FromError, so a matched edit never
                            // reaches the order-building code below.
                            return ForexItemResult.FromError(UIResources.lblSmartModificationApplied +
                                                             stModificationResultMessage);
                        }
                        else
                        {
                            // When every move was skipped or failed, the edit still counts as
                            // saved text but is reported as nothing to modify.
                            return ForexItemResult.FromError(UIResources.lblNothingToModify);
                        }
                    }
                }
            }
            else
            {
                // This is reached when TP1 is flagged -1 or an available TP2 or TP3 got zero lots.
                return ForexItemResult.FromError(UIResources.lblTooManyPipsForTheSlMonneyManagementIsNotPossibleIncreaseYourPortfolioAndYourRisPercentage);
            }

            // The martingale adjustment runs after the lots are final, and decimal trimming runs
            // last, so neither is undone by the sizing above.
            string martigalStrategyResult = MoneyManager.ApplyMartigalStrategy(lForexItem);
            // Only a non-empty result from the martingale step is logged.
            if (!string.IsNullOrEmpty(martigalStrategyResult))
            {
                taskQueue.Add(new Task(() => { Logger.Log(UIResources.lblTradeMonneyManageApplied + " " + martigalStrategyResult); }));
            }

            // The item returned is the one AjustDecimals leaves.
            MoneyManager.AjustDecimals(lForexItem);

            // Success returns the sized item, and the queued log tasks are still unstarted and
            // left to the caller.
            return ForexItemResult.FromSuccess(lForexItem);
        }
    }
}
