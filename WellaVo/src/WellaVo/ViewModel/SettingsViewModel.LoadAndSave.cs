/*
 * Moves the trading options between SettingsManager.Options and the settings screen's bound
 * properties. ChargeSettings copies every stored value into a property, turning numbers into
 * invariant text and enums into radio flags, combo indexes or list selections. SaveCurrentSettings
 * does the reverse: it parses the text back, keeps the stored value when parsing fails, then calls
 * SettingsManager.SaveSettings. The isInitialized field ties the two together, because the save
 * returns early while it is false, so assignments made during a load are not written back.
 * ChargeBySelectedMetatraderConnectionStatus and OnLicenseInfo react to MetaTrader connection and
 * licence events.
 */
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using MetatraderApi;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using System.ComponentModel;
using System.Globalization;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Telegram.Bot.Types.ReplyMarkups;
using System.Linq;
using System;
using Google.Cloud.Firestore;
using WellaVo.Model.Interface;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Only reads from SettingsManager.Options and writes view-model properties; it never calls
        /// SaveSettings itself. Text, flags and indexes are produced in the same forms that
        /// SaveCurrentSettings parses back, so a load followed by a save leaves parseable values
        /// unchanged.
        /// </summary>
        private void ChargeSettings(bool charge = true)
        {
            // isInitialized is cleared for the whole load and set back to true at the end only when charge
            // is false; with the default argument it stays false after loading.
            isInitialized = false;
            UseSmartNotification = SettingsManager.Options.UseSmartNotification;
            // Both flags come from one enum. If SmartEntryType is neither Percentage nor Pips,
            // both stay false and neither option shows as selected.
            SmartEntryInPercentage = SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage;
            SmartEntryInPips = SettingsManager.Options.SmartEntryType == SmartEntryType.Pips;
            AllowSmartEdit = SettingsManager.Options.AllowSmartEdit;
            // InvariantCulture keeps '.' as the decimal separator, so 1.5 shows as "1.5" on every
            // system locale and not as "1,5".
            SmartEntry = SettingsManager.Options.SmartEntry.ToString(CultureInfo.InvariantCulture);
            IntelliSpread = SettingsManager.Options.IntelliSpread;
            // These three values are held as text. SaveCurrentSettings turns them back into int
            // with ToInt, so a stored 3 round-trips as "3".
            SmartShift = SettingsManager.Options.SmartShiftValue.ToString(CultureInfo.InvariantCulture);
            SmartSLValue = SettingsManager.Options.SmartSLValue.ToString(CultureInfo.InvariantCulture);
            SmartTrailingStop = SettingsManager.Options.SmartTrailingStopValue.ToString(CultureInfo.InvariantCulture);
            // Each activation pair is derived from a single TargetType, so at most one of TP1 and
            // TP2 is true; any other target leaves both false.
            SmartTpMultipleWhenTp1Hit = SettingsManager.Options.SmartTPMultipleActivation == SmartTPActivation.WhenTP1Hit;
            SmartTpMultipleWhenTp2Hit = SettingsManager.Options.SmartTPMultipleActivation == SmartTPActivation.WhenTP2Hit;
            SmartTpUniqueWhenTp1Hit = SettingsManager.Options.SmartTPUniqueActivation == SmartTPActivation.WhenTP1Hit;
            SmartTpUniqueWhenTp2Hit = SettingsManager.Options.SmartTPUniqueActivation == SmartTPActivation.WhenTP2Hit;
            ReversePriceAction = SettingsManager.Options.ReversePriceAction;
            SmartPips = SettingsManager.Options.SmartPips.ToString();
            SmartLaunchPercentage = SettingsManager.Options.SmartLaunchPercentage.ToString(CultureInfo.InvariantCulture);
            UseLowBefore = SettingsManager.Options.UseLowBefore;
            UseLowBeforeStopper = SettingsManager.Options.UseLowBeforeStopper;
            UseMediumBefore = SettingsManager.Options.UseMediumBefore;
            UseMediumBeforeStopper = SettingsManager.Options.UseMediumBeforeStopper;
            UseHighBefore = SettingsManager.Options.UseHighBefore;
            UseHighBeforeStopper = SettingsManager.Options.UseHighBeforeStopper;
            UseLowAfter = SettingsManager.Options.UseLowAfter;
            UseMediumAfter = SettingsManager.Options.UseMediumAfter;
            UseHighAfter = SettingsManager.Options.UseHighAfter;
            // The explicit IFormatProvider cast only selects that ToString overload; the output is
            // the same invariant text as the calls above.
            LowBeforeMin = SettingsManager.Options.BeforeEconomicMinLow.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            LowBeforeMinStopper = SettingsManager.Options.BeforeEconomicMinLowStopper.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            MediumBeforeMin = SettingsManager.Options.BeforeEconomicMinMedium.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            MediumBeforeMinStopper = SettingsManager.Options.BeforeEconomicMinMediumStopper.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            HighBeforeMin = SettingsManager.Options.BeforeEconomicMinHigh.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            HighBeforeMinStopper = SettingsManager.Options.BeforeEconomicMinHighStopper.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            LowAfterMin = SettingsManager.Options.AfterEconomicMinLow.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            MediumAfterMin = SettingsManager.Options.AfterEconomicMinMedium.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            HighAfterMin = SettingsManager.Options.AfterEconomicMinHigh.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            UseLowImpact = SettingsManager.Options.UseLowImpact;
            UseMediumImpact = SettingsManager.Options.UseMediumImpact;
            UseHighImpact = SettingsManager.Options.UseHighImpact;
            UseSmartTrailingStop = SettingsManager.Options.UseSmartTrailingStop;
            UseSmartLaunch = SettingsManager.Options.UseSmartLaunch;
            UseUniqueTradePerPair = SettingsManager.Options.UseUniqueTradePerPair;
            UseSmartBreakeven = SettingsManager.Options.UseSmartBreakeven;
            UseSmartTpMultiple = SettingsManager.Options.UseSmartTPMultiple;
            UseSmartTpUnique = SettingsManager.Options.UseSmartTPUnique;
            UseSmartSL = SettingsManager.Options.UseSmartSL;
            UseSmartPips = SettingsManager.Options.UseSmartPips;
            // The stored PriceRangeSelection is shown as label text, and SaveCurrentSettings maps
            // the label back with GetPriceRangeSelectionFromLabel, so these two helpers have to
            // stay inverses of each other.
            SelectedPriceRangeSelection = GetPriceRangeSelectionLabel(SettingsManager.Options.PriceRangeSelection);
            UseSmartEntry = SettingsManager.Options.UseSmartEntry;
            UseSmartShift = SettingsManager.Options.UseSmartShift;
            UseSmartSecure = SettingsManager.Options.UseSmartSecurise;
            UniqueBreakEven = SettingsManager.Options.UseUniqueBreakeven;
            AllowModifySL = SettingsManager.Options.AllowModifySL;
            AllowModifyTP = SettingsManager.Options.AllowModifyTP;
            UsePartialClosure = SettingsManager.Options.UsePartialClosure;
            // The "%" suffix makes the text match the percentage entries offered in the combo box;
            // for example, 50 becomes "50%".
            SelectedPartialClosureTP1 = SettingsManager.Options.PartialClosureTP1.ToString((IFormatProvider)CultureInfo.InvariantCulture) + "%";
            SelectedPartialClosureTP2 = SettingsManager.Options.PartialClosureTP2.ToString((IFormatProvider)CultureInfo.InvariantCulture) + "%";
            SelectedPartialClosureTP3 = SettingsManager.Options.PartialClosureTP3.ToString((IFormatProvider)CultureInfo.InvariantCulture) + "%";
            UseSmartPartialSmartPips = SettingsManager.Options.UsePartialClosureSmartPips;
            UseSmartPartialSmartEntry = SettingsManager.Options.UsePartialClosureSmartEntry;
            UseSmartPartialSmartSecure = SettingsManager.Options.UsePartialClosureSmartSecure;
            UseWhenTpIsHit = SettingsManager.Options.UseWhenTpIsHit;
            UseSmartClose = SettingsManager.Options.UserSmartClose;
            UseSmartCloseHalf = SettingsManager.Options.UseSmartCloseHalf;
            // This produces the same "NN%" form as the partial-closure values, so 25 shows as
            // "25%".
            SelectedSmartCloseHalfPercentage = SettingsManager.Options.SmartCloseHalfPercentage.ToString() + "%";
            DynamicBreakeven = SettingsManager.Options.DynamicBreakeven;
            // Only the flag for the stored action is set to true; the other two are not reset
            // here, and a value outside the three cases sets none of them.
            switch (SettingsManager.Options.StopTradeAction)
            {
                case StopTradeAction.StopPositiveProfit:
                    StopTradeActionBenefit = true;
                    break;
                case StopTradeAction.StopNegativeProfit:
                    StopTradeActionDeficit = true;
                    break;
                case StopTradeAction.AlwaysStop:
                    StopTradeActionBoth = true;
                    break;
            }
            UpdateTradeStopperVisibility();
            NoBotMode = SettingsManager.Options.NoBotMode;
            AllowTradingBySchedule = SettingsManager.Options.AllowTradingBySchedule;
            UseCustomSchedule1 = SettingsManager.Options.UseCustomSchedule1;
            UseCustomSchedule2 = SettingsManager.Options.UseCustomSchedule2;
            // Missing custom start times fall back to midnight UTC on a fixed day. Only the time
            // of day matters to the schedule pickers.
            DateTime defaultStartTime = new DateTime(2025, 8, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime? savedStartTime1 = SettingsManager.Options.StartCustomTime1;
            // A saved time is used exactly as stored, with its own date and kind; only a null
            // value gets the fallback.
            StartCustomTime1 = savedStartTime1.HasValue ? savedStartTime1.Value : defaultStartTime;
            DateTime? savedStartTime2 = SettingsManager.Options.StartCustomTime2;
            StartCustomTime2 = savedStartTime2.HasValue ? savedStartTime2.Value : defaultStartTime;
            // Missing end times fall back to 23:59 UTC, so an unset window covers the whole day
            // except its last minute.
            DateTime defaultEndTime = new DateTime(2025, 8, 1, 23, 59, 0, DateTimeKind.Utc);
            DateTime? savedEndTime1 = SettingsManager.Options.EndCustomTime1;
            EndCustomTime1 = savedEndTime1.HasValue ? savedEndTime1.Value : defaultEndTime;
            DateTime? savedEndTime2 = SettingsManager.Options.EndCustomTime2;
            EndCustomTime2 = savedEndTime2.HasValue ? savedEndTime2.Value : defaultEndTime;
            // This reads the manager's current state once at load time. Later state changes arrive
            // through ChargeBySelectedMetatraderConnectionStatus.
            ConnectionStatus = !MetaTraderManager.IsConnected ? UIResources.lblDisconnected : UIResources.lblConnected;
            UseMinSLSize = SettingsManager.Options.UseMinSLSize;
            MinSLSize = SettingsManager.Options.MinSLSize.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            AllowTradingFuture = SettingsManager.Options.AllowTradingFuture;
            AllowTradingByWeekDay = SettingsManager.Options.AllowTradingByWeekDay;
            UseTrendFilter = SettingsManager.Options.UseTrendFilter;
            // Values outside the combo range are pulled to the nearest end (a stored 7 shows as
            // index 4, a stored -1 as index 0), so the selection never points past the list.
            TrendFilterModeIndex = Math.Clamp(SettingsManager.Options.TrendFilterMode, 0, 4);
            // Array.IndexOf returns -1 when the saved timeframe is not in TrendFilterTimeframes;
            // Math.Max turns that into 0, so an unknown value shows the first timeframe.
            TrendFilterTimeframeIndex = Math.Max(0, Array.IndexOf<int>(TrendFilterTimeframes, SettingsManager.Options.TrendFilterTimeframe));
            // The ADX and MACD values are ints on the save side and return through ToInt, so
            // "14.0" saves as 14, while "14.5" keeps the stored number.
            TrendFilterAdxPeriod = SettingsManager.Options.TrendFilterAdxPeriod.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            TrendFilterAdxLevel = SettingsManager.Options.TrendFilterAdxLevel.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            TrendFilterMacdFast = SettingsManager.Options.TrendFilterMacdFast.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            TrendFilterMacdSlow = SettingsManager.Options.TrendFilterMacdSlow.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            TrendFilterMacdSignal = SettingsManager.Options.TrendFilterMacdSignal.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            // These clamps keep the indexes within 0–1 and 0–9, so a stored condition of 12 shows
            // as index 9 and a stored type of -3 as index 0.
            TrendFilterMacdTypeIndex = Math.Clamp(SettingsManager.Options.TrendFilterMacdType, 0, 1);
            TrendFilterMacdConditionIndex = Math.Clamp(SettingsManager.Options.TrendFilterMacdCondition, 0, 9);
            TrendFilterRequireDi = SettingsManager.Options.TrendFilterRequireDi;
            TrendFilterPendingOrders = SettingsManager.Options.TrendFilterPendingOrders;
            // The mapping is inverted: TrendFilterSkipIfNoData true gives index 0, false gives
            // index 1. Any change to the order of the no-data combo entries has to flip this too.
            TrendFilterNoDataIndex = (SettingsManager.Options.TrendFilterSkipIfNoData ? 1 : 0) == 0 ? 1 : 0;
            DuplicateProtection = SettingsManager.Options.DuplicateProtection;
            UseSmartRiskyTrade = SettingsManager.Options.UseSmartRiskyTrade;
            RiskyTradePercentageRisk = SettingsManager.Options.RiskyTradePercentageRisk.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            MaxSLSize = SettingsManager.Options.MaxSLSize.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            // Defined enum values show as their member name, which SaveCurrentSettings reads back
            // with Enum.TryParse; Localization below works the same way.
            AccountCurrency = SettingsManager.Options.AccountCurrency.ToString();
            RiskPercentage = SettingsManager.Options.RiskPercentage.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            Autosubmit = SettingsManager.Options.Autosubmit;
            Localization = SettingsManager.Options.LocalizationLanguage.ToString();
            // Generation is marked idle on every load, so the bot-generation control starts
            // enabled.
            IsBotGenerationNotBusy = true;
            AccountAmount = SettingsManager.Options.AccountAmount.ToString();
            OverrideSLPipsValue = SettingsManager.Options.OverrideSLPipsValue.ToString();
            UseOverrideTPPips = SettingsManager.Options.OverrideTPPips;
            OverrideTPPipsValue = SettingsManager.Options.OverrideTPPipsValue.ToString();
            OverrideTP2PipsValue = SettingsManager.Options.OverrideTP2PipsValue.ToString();
            OverrideTP3PipsValue = SettingsManager.Options.OverrideTP3PipsValue.ToString();
            TakeSlOpen = SettingsManager.Options.TakeSLOpen;
            MaximalTradeCount = SettingsManager.Options.MaxTradeCount.ToString();
            RiskPercentageLots = SettingsManager.Options.RiskPercentageLots.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            AlwaysTakeLastTp = SettingsManager.Options.AlwaysTakeLastTP;
            UseDuplicateTrade = SettingsManager.Options.DuplicateTrade;
            DuplicateTradeValue = SettingsManager.Options.DuplicateTradeValue.ToString();
            UseOverrideSLPips = SettingsManager.Options.OverrideSLPips;
            // The pending-order expiry is held as three separate texts, each saved back through
            // ToInt on its own, so one entry that fails to parse does not block the other two.
            PendingOrderExpirationDays = SettingsManager.Options.PendingOrderExpirationDays.ToString();
            PendingOrderExpirationHours = SettingsManager.Options.PendingOrderExpirationHours.ToString();
            PendingOrderExpirationMinuts = SettingsManager.Options.PendingOrderExpirationMinuts.ToString();
            DivideLotByTpCount = SettingsManager.Options.DivideLotByTpCount;
            DividePercentageByTpCount = SettingsManager.Options.DividePercentageByTpCount;
            UseMaxSLSize = SettingsManager.Options.UseMaxSLSize;
            Slippage = SettingsManager.Options.Slippage.ToString();
            OverridePrice = SettingsManager.Options.OverrideBalance;
            NotInsertComment = SettingsManager.Options.NotInsertComment;
            UseOneClickingMode = SettingsManager.Options.OneClickingMode;
            SendTP1 = SettingsManager.Options.SendTP1;
            SendTP2 = SettingsManager.Options.SendTP2;
            UseSmartPendingOrders = SettingsManager.Options.SmartPendingOrders;
            GabPipsPendingOrder = SettingsManager.Options.GabPipsPendingOrder.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            TakeTpOpen = SettingsManager.Options.TakeTpOpen;
            AdaptBrokerSpread = SettingsManager.Options.AdaptBrokerSpread;
            AdaptTradeInPips = SettingsManager.Options.AdaptTradeInPips;
            SendTP3 = SettingsManager.Options.SendTP3;
            ReplaceTP3ByLast = SettingsManager.Options.ReplaceTP3ByLast;
            UseMaximalTradeCount = SettingsManager.Options.UseMaxTradeCount;
            // Equals is called on each item's Tag, so every item in TargetDateTypeList needs a
            // non-null Tag. If no tag matches the stored TargetDateType, the selection becomes null.
            SelectedTargetDateType = TargetDateTypeList.FirstOrDefault(s => s.Tag.Equals(SettingsManager.Options.TargetDateType));
            UseStopTradingWithTarget = SettingsManager.Options.UseStopTradingWithTarget;
            TargetGainPercentage = SettingsManager.Options.TargetWinPercentage.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            TargetLoosePercentage = SettingsManager.Options.TargetLoosePercentage.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            UseMartingaleStrategy = SettingsManager.Options.UseMartingaleStrategy;
            // The multiplier is a float; the save side parses it as a double and narrows it back
            // to float.
            SelectedMartingaleMultiplier = SettingsManager.Options.SelectedMartingaleMultiplicator.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            SelectedMaximumMartingaleEntries = SettingsManager.Options.SelectedMaximumMartingaleEntries.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            SkipValidation = SettingsManager.Options.SkipValidation;
            UseSmartCloseAll = SettingsManager.Options.UseSmartCloseAll;
            EnforceMinimumLotSize = SettingsManager.Options.EnforceMinimumLotSize;
            // As with StopTradeAction, only the matching risk flag is set to true and the rest are
            // left as they were; an unlisted TradeRisk value selects no option.
            switch (SettingsManager.Options.TradeRisk)
            {
                case MainTradeRisk.EachChannel:
                    UseTradeRiskChannel = true;
                    break;
                case MainTradeRisk.Percentage:
                    UseTradeRiskPercentage = true;
                    break;
                case MainTradeRisk.Lots:
                    UseTradeRiskLots = true;
                    break;
                case MainTradeRisk.EachTP:
                    UseTradeRiskTP = true;
                    break;
                case MainTradeRisk.EachPair:
                    UseRiskOnEachPair = true;
                    break;
            }
            // WeekdayTradingArray must be non-null here, since its Length is read directly; an
            // empty array leaves WeekOfDayViewModel empty.
            WeekDayTradingModel[] weekdayTradingArray = SettingsManager.Options.WeekdayTradingArray;
            // Cleared first, so loading again (an import) replaces the days instead of adding seven more.
            WeekOfDayViewModel.Clear();
            for (int index = 0; index < weekdayTradingArray.Length; ++index)
            {
                // Each day gets a new item view model wrapping the stored model.
                // SaveCurrentSettings later rebuilds the array from these items through
                // GetWeekDayModel.
                WeekDayItemViewModel model = new WeekDayItemViewModel(weekdayTradingArray[index]);
                // Removing before adding keeps OnWeekDayModified attached at most once to this
                // model.
                model.OnItemChanged -= new Action(SaveCurrentSettings);
                // A change to any day item saves the whole settings set, including the rebuilt
                // weekday array. While isInitialized is false, these calls return without saving.
                model.OnItemChanged += SaveCurrentSettings;
                // Items are appended in array order, and the save rebuilds the array in collection
                // order, so the day order survives a load and save.
                WeekOfDayViewModel.Add(model);
            }
            PassionTradingCrypto = SettingsManager.Options.PassionTradingCrypto;
            PassionTradingForex = SettingsManager.Options.PassionTradingForex;
            PassionTradingIndices = SettingsManager.Options.PassionTradingIndices;
            PassionTradingGold = SettingsManager.Options.PassionTradingGold;
            PassionTradingMontante = SettingsManager.Options.PassionTradingMontante;
            MontanteLots = SettingsManager.Options.MontanteLots.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            // This comes after every assignment, so none of the setters above triggers a save;
            // from here on each edit writes through.
            if (!charge)
                isInitialized = true;
        }

        /// <summary>
        /// The setters' save step: writes the screen's values back into the options and saves
        /// them. Skipped while isInitialized is false, so a load does not write back half-loaded
        /// values. Text that does not parse keeps the stored number.
        /// </summary>
        private void SaveCurrentSettings()
        {
            if (!isInitialized)
                return;
            // Every assignment below goes into this Options object, and a single SaveSettings call
            // at the end persists it, so even a one-field change reassigns every option first.
            Options options = SettingsManager.Options;
            // ToInt strips trailing '%' first, so "50%" gives 50. With NumberStyles.Any and the
            // invariant culture, "1,000" gives 1000 and "12.0" gives 12, while "12.5", an empty
            // string or null fail and keep the current value.
            int ToInt(string text, int current) => int.TryParse(text?.TrimEnd('%'), NumberStyles.Any, CultureInfo.InvariantCulture, out int value) ? value : current;
            double ToDouble(string text, double current) => double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out double value) ? value : current;
            options.UseSmartNotification = UseSmartNotification;
            // When neither radio button is selected, the stored SmartEntryType is kept; when both
            // are set, Percentage wins.
            if (SmartEntryInPercentage || SmartEntryInPips)
                options.SmartEntryType = SmartEntryInPercentage ? SmartEntryType.Percentage : SmartEntryType.Pips;
            options.AllowSmartEdit = AllowSmartEdit;
            // SmartEntry is saved as an int, so "2" or "2.0" saves as 2, while "1.5" fails and the
            // stored entry stays.
            options.SmartEntry = ToInt(SmartEntry, options.SmartEntry);
            options.IntelliSpread = IntelliSpread;
            options.SmartShiftValue = ToInt(SmartShift, options.SmartShiftValue);
            options.SmartSLValue = ToInt(SmartSLValue, options.SmartSLValue);
            options.SmartTrailingStopValue = ToInt(SmartTrailingStop, options.SmartTrailingStopValue);
            // Only the TP2 flag is read: true saves WhenTP2Hit and anything else saves WhenTP1Hit.
            // A stored activation that loaded with both flags false is therefore saved back as
            // WhenTP1Hit; the next line works the same way.
            options.SmartTPMultipleActivation = SmartTpMultipleWhenTp2Hit ? SmartTPActivation.WhenTP2Hit : SmartTPActivation.WhenTP1Hit;
            options.SmartTPUniqueActivation = SmartTpUniqueWhenTp2Hit ? SmartTPActivation.WhenTP2Hit : SmartTPActivation.WhenTP1Hit;
            options.ReversePriceAction = ReversePriceAction;
            options.SmartPips = ToInt(SmartPips, options.SmartPips);
            options.SmartLaunchPercentage = ToInt(SmartLaunchPercentage, options.SmartLaunchPercentage);
            options.UseLowBefore = UseLowBefore;
            options.UseLowBeforeStopper = UseLowBeforeStopper;
            options.UseMediumBefore = UseMediumBefore;
            options.UseMediumBeforeStopper = UseMediumBeforeStopper;
            options.UseHighBefore = UseHighBefore;
            options.UseHighBeforeStopper = UseHighBeforeStopper;
            options.UseLowAfter = UseLowAfter;
            options.UseMediumAfter = UseMediumAfter;
            options.UseHighAfter = UseHighAfter;
            options.BeforeEconomicMinLow = ToInt(LowBeforeMin, options.BeforeEconomicMinLow);
            options.BeforeEconomicMinLowStopper = ToInt(LowBeforeMinStopper, options.BeforeEconomicMinLowStopper);
            options.BeforeEconomicMinMedium = ToInt(MediumBeforeMin, options.BeforeEconomicMinMedium);
            options.BeforeEconomicMinMediumStopper = ToInt(MediumBeforeMinStopper, options.BeforeEconomicMinMediumStopper);
            options.BeforeEconomicMinHigh = ToInt(HighBeforeMin, options.BeforeEconomicMinHigh);
            options.BeforeEconomicMinHighStopper = ToInt(HighBeforeMinStopper, options.BeforeEconomicMinHighStopper);
            options.AfterEconomicMinLow = ToInt(LowAfterMin, options.AfterEconomicMinLow);
            options.AfterEconomicMinMedium = ToInt(MediumAfterMin, options.AfterEconomicMinMedium);
            options.AfterEconomicMinHigh = ToInt(HighAfterMin, options.AfterEconomicMinHigh);
            options.UseLowImpact = UseLowImpact;
            options.UseMediumImpact = UseMediumImpact;
            options.UseHighImpact = UseHighImpact;
            options.UseSmartTrailingStop = UseSmartTrailingStop;
            options.UseSmartLaunch = UseSmartLaunch;
            options.UseUniqueTradePerPair = UseUniqueTradePerPair;
            options.UseSmartBreakeven = UseSmartBreakeven;
            options.UseSmartTPMultiple = UseSmartTpMultiple;
            options.UseSmartTPUnique = UseSmartTpUnique;
            options.UseSmartSL = UseSmartSL;
            options.UseSmartPips = UseSmartPips;
            // Whatever GetPriceRangeSelectionFromLabel returns for an unrecognised label is what
            // gets saved.
            options.PriceRangeSelection = GetPriceRangeSelectionFromLabel(SelectedPriceRangeSelection);
            options.UseSmartEntry = UseSmartEntry;
            options.UseSmartShift = UseSmartShift;
            options.UseSmartSecurise = UseSmartSecure;
            options.UseUniqueBreakeven = UniqueBreakEven;
            options.AllowModifySL = AllowModifySL;
            options.AllowModifyTP = AllowModifyTP;
            options.UsePartialClosure = UsePartialClosure;
            // The combo text carries the "%" suffix added on load, and ToInt trims it, so "75%"
            // saves as 75.
            options.PartialClosureTP1 = ToInt(SelectedPartialClosureTP1, options.PartialClosureTP1);
            options.PartialClosureTP2 = ToInt(SelectedPartialClosureTP2, options.PartialClosureTP2);
            options.PartialClosureTP3 = ToInt(SelectedPartialClosureTP3, options.PartialClosureTP3);
            options.UsePartialClosureSmartPips = UseSmartPartialSmartPips;
            options.UsePartialClosureSmartEntry = UseSmartPartialSmartEntry;
            options.UsePartialClosureSmartSecure = UseSmartPartialSmartSecure;
            options.UseWhenTpIsHit = UseWhenTpIsHit;
            options.UserSmartClose = UseSmartClose;
            options.UseSmartCloseHalf = UseSmartCloseHalf;
            options.SmartCloseHalfPercentage = ToInt(SelectedSmartCloseHalfPercentage, options.SmartCloseHalfPercentage);
            options.DynamicBreakeven = DynamicBreakeven;
            options.StopTradeAction = GetSelectedStopTradeBehavior();
            options.NoBotMode = NoBotMode;
            options.AllowTradingBySchedule = AllowTradingBySchedule;
            options.UseCustomSchedule1 = UseCustomSchedule1;
            options.UseCustomSchedule2 = UseCustomSchedule2;
            // The schedule times are copied as whole DateTime values, including the fixed fallback
            // date set on load when nothing was stored.
            options.StartCustomTime1 = StartCustomTime1;
            options.StartCustomTime2 = StartCustomTime2;
            options.EndCustomTime1 = EndCustomTime1;
            options.EndCustomTime2 = EndCustomTime2;
            options.UseMinSLSize = UseMinSLSize;
            options.MinSLSize = ToInt(MinSLSize, options.MinSLSize);
            options.AllowTradingFuture = AllowTradingFuture;
            options.AllowTradingByWeekDay = AllowTradingByWeekDay;
            options.UseTrendFilter = UseTrendFilter;
            // The mode index is written without clamping; ChargeSettings clamps it to 0–4 when
            // reading it back.
            options.TrendFilterMode = TrendFilterModeIndex;
            // The index is clamped into the array before the lookup, so index 9 on a four-entry
            // array saves the last timeframe. TrendFilterTimeframes must not be empty, because
            // Math.Clamp throws when its maximum, Length - 1, is below 0.
            options.TrendFilterTimeframe = TrendFilterTimeframes[Math.Clamp(TrendFilterTimeframeIndex, 0, TrendFilterTimeframes.Length - 1)];
            options.TrendFilterAdxPeriod = ToInt(TrendFilterAdxPeriod, options.TrendFilterAdxPeriod);
            options.TrendFilterAdxLevel = ToInt(TrendFilterAdxLevel, options.TrendFilterAdxLevel);
            options.TrendFilterMacdFast = ToInt(TrendFilterMacdFast, options.TrendFilterMacdFast);
            options.TrendFilterMacdSlow = ToInt(TrendFilterMacdSlow, options.TrendFilterMacdSlow);
            options.TrendFilterMacdSignal = ToInt(TrendFilterMacdSignal, options.TrendFilterMacdSignal);
            options.TrendFilterMacdType = TrendFilterMacdTypeIndex;
            options.TrendFilterMacdCondition = TrendFilterMacdConditionIndex;
            options.TrendFilterRequireDi = TrendFilterRequireDi;
            options.TrendFilterPendingOrders = TrendFilterPendingOrders;
            // Index 0 saves true and index 1 saves false, the reverse of the conversion in
            // ChargeSettings.
            options.TrendFilterSkipIfNoData = TrendFilterNoDataIndex == 0;
            options.DuplicateProtection = DuplicateProtection;
            options.UseSmartRiskyTrade = UseSmartRiskyTrade;
            options.RiskyTradePercentageRisk = ToDouble(RiskyTradePercentageRisk, options.RiskyTradePercentageRisk);
            options.MaxSLSize = ToInt(MaxSLSize, options.MaxSLSize);
            // Text that names no member of the enum fails TryParse and the stored currency stays;
            // this overload matches names case-sensitively.
            if (Enum.TryParse(AccountCurrency, out Model.AccountCurrency currency))
                options.AccountCurrency = currency;
            options.RiskPercentage = ToDouble(RiskPercentage, options.RiskPercentage);
            options.Autosubmit = Autosubmit;
            if (Enum.TryParse(Localization, out Language language))
                options.LocalizationLanguage = language;
            options.AccountAmount = ToInt(AccountAmount, options.AccountAmount);
            options.OverrideSLPipsValue = ToInt(OverrideSLPipsValue, options.OverrideSLPipsValue);
            options.OverrideTPPips = UseOverrideTPPips;
            options.OverrideTPPipsValue = ToInt(OverrideTPPipsValue, options.OverrideTPPipsValue);
            options.OverrideTP2PipsValue = ToInt(OverrideTP2PipsValue, options.OverrideTP2PipsValue);
            options.OverrideTP3PipsValue = ToInt(OverrideTP3PipsValue, options.OverrideTP3PipsValue);
            options.TakeSLOpen = TakeSlOpen;
            options.MaxTradeCount = ToInt(MaximalTradeCount, options.MaxTradeCount);
            options.RiskPercentageLots = ToDouble(RiskPercentageLots, options.RiskPercentageLots);
            options.AlwaysTakeLastTP = AlwaysTakeLastTp;
            options.DuplicateTrade = UseDuplicateTrade;
            options.DuplicateTradeValue = ToInt(DuplicateTradeValue, options.DuplicateTradeValue);
            options.OverrideSLPips = UseOverrideSLPips;
            options.PendingOrderExpirationDays = ToInt(PendingOrderExpirationDays, options.PendingOrderExpirationDays);
            options.PendingOrderExpirationHours = ToInt(PendingOrderExpirationHours, options.PendingOrderExpirationHours);
            options.PendingOrderExpirationMinuts = ToInt(PendingOrderExpirationMinuts, options.PendingOrderExpirationMinuts);
            options.DivideLotByTpCount = DivideLotByTpCount;
            options.DividePercentageByTpCount = DividePercentageByTpCount;
            options.UseMaxSLSize = UseMaxSLSize;
            options.Slippage = ToInt(Slippage, options.Slippage);
            options.OverrideBalance = OverridePrice;
            options.NotInsertComment = NotInsertComment;
            options.OneClickingMode = UseOneClickingMode;
            options.SendTP1 = SendTP1;
            options.SendTP2 = SendTP2;
            options.SmartPendingOrders = UseSmartPendingOrders;
            options.GabPipsPendingOrder = ToInt(GabPipsPendingOrder, options.GabPipsPendingOrder);
            options.TakeTpOpen = TakeTpOpen;
            options.AdaptBrokerSpread = AdaptBrokerSpread;
            options.AdaptTradeInPips = AdaptTradeInPips;
            options.SendTP3 = SendTP3;
            options.ReplaceTP3ByLast = ReplaceTP3ByLast;
            options.UseMaxTradeCount = UseMaximalTradeCount;
            // A null selection, or a Tag that is not a TargetDateType, leaves the stored value in
            // place.
            if (SelectedTargetDateType?.Tag is TargetDateType targetDateType)
                options.TargetDateType = targetDateType;
            options.UseStopTradingWithTarget = UseStopTradingWithTarget;
            options.TargetWinPercentage = ToDouble(TargetGainPercentage, options.TargetWinPercentage);
            options.TargetLoosePercentage = ToDouble(TargetLoosePercentage, options.TargetLoosePercentage);
            options.UseMartingaleStrategy = UseMartingaleStrategy;
            options.SelectedMartingaleMultiplicator = (float)ToDouble(SelectedMartingaleMultiplier, options.SelectedMartingaleMultiplicator);
            options.SelectedMaximumMartingaleEntries = ToInt(SelectedMaximumMartingaleEntries, options.SelectedMaximumMartingaleEntries);
            options.SkipValidation = SkipValidation;
            options.UseSmartCloseAll = UseSmartCloseAll;
            options.EnforceMinimumLotSize = EnforceMinimumLotSize;
            // TradeRisk comes from the mainTradeRisk field, not from the UseTradeRisk flags that
            // ChargeSettings sets, so those flags change the saved value only through whatever
            // updates that field.
            options.TradeRisk = mainTradeRisk;
            // The weekday array is rebuilt from the item view models in collection order, one
            // model per item through GetWeekDayModel.
            options.WeekdayTradingArray = WeekOfDayViewModel.Select(GetWeekDayModel).ToArray();
            options.PassionTradingCrypto = PassionTradingCrypto;
            options.PassionTradingForex = PassionTradingForex;
            options.PassionTradingIndices = PassionTradingIndices;
            options.PassionTradingGold = PassionTradingGold;
            options.PassionTradingMontante = PassionTradingMontante;
            options.MontanteLots = ToDouble(MontanteLots, options.MontanteLots);
            SettingsManager.SaveSettings();
        }

        /// <summary>
        /// Runs when the licence state changes. SetLicenseUI changes the bound licence properties
        /// on the UI side.
        /// </summary>
        private void OnLicenseInfo(
          bool isServiceActivated)
        {
            SetLicenseUI(isServiceActivated);
        }

        /// <summary>
        /// CONNECTED also triggers account validation. DISCONNECTED and FAILED only change the
        /// label. Any other state leaves ConnectionStatus as it was, but both notifications below
        /// are still raised.
        /// </summary>
        private void ChargeBySelectedMetatraderConnectionStatus(
          MetatraderConnectionState status)
        {
            // The label follows the event's state alone; MetaTraderManager.IsConnected is not read
            // here.
            switch (status)
            {
                case MetatraderConnectionState.CONNECTED:
                    ConnectionStatus = UIResources.lblConnected;
                    // LoadWalletSymbolAsync runs on the thread pool and is not awaited, so the
                    // handler returns at once, and an exception from that task does not reach this
                    // method.
                    Task.Run(LoadWalletSymbolAsync);
                    break;
                case MetatraderConnectionState.DISCONNECTED:
                case MetatraderConnectionState.FAILED:
                    ConnectionStatus = UIResources.lblDisconnected;
                    break;
            }
            OnPropertyChanged(global::a.e.ciz(24072));
            OnPropertyChanged(global::a.e.ciz(24102));
        }
    }
}
