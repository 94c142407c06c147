/*
 * Fills the settings view model from the stored options in SettingsManager.Options and keeps
 * connection and licence text current. LoadOptions copies booleans straight across, turns numbers
 * into strings for the text fields, turns enums into sets of selection flags, and builds one
 * week-day item per stored entry. OnConnectionStateChanged and LoadOptions both write
 * ConnectionStatus, and a switch to Connected also starts LoadWalletSymbolAsync. CheckLicenseInfo
 * and StartAccountRefresh push their slower work onto thread-pool tasks, and any property writes
 * from those tasks go back through the main thread.
 */
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.ViewModel.Views;
using RestClientIxtario;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static MetatraderApi.MetaTraderManager;
using WellaVo.Utils;
using Bot.Resources;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Copies every stored option into the bound properties in one pass. isStartup only decides
        /// whether mIsInitialized is true when the method ends: it is true only after a call with
        /// false.
        /// </summary>
        private void LoadOptions(bool isStartup = true)
        {
            // Cleared before any property is assigned, so mIsInitialized reads false for the whole
            // load, whatever isStartup is.
            mIsInitialized = false;

            // Options
            UseSmartEntry = SettingsManager.Options.UseSmartEntry;
            UseSmartSecure = SettingsManager.Options.UseSmartSecurise;
            UseSmartTpUnique = SettingsManager.Options.UseSmartTPUnique;
            UseSmartSL = SettingsManager.Options.UseSmartSL;
            UseSmartPips = SettingsManager.Options.UseSmartPips;
            UseSmartTpMultiple = SettingsManager.Options.UseSmartTPMultiple;
            UseSmartShift = SettingsManager.Options.UseSmartShift;
            UseMaximalTradeCount = SettingsManager.Options.UseMaxTradeCount;
            UseMinSLSize = SettingsManager.Options.UseMinSLSize;
            UseMaxSLSize = SettingsManager.Options.UseMaxSLSize;
            UsePartialClosure = SettingsManager.Options.UsePartialClosure;
            UseLowImpact = SettingsManager.Options.UseLowImpact;
            UseHighImpact = SettingsManager.Options.UseHighImpact;
            UseMediumImpact = SettingsManager.Options.UseMediumImpact;
            UseHighBefore = SettingsManager.Options.UseHighBefore;
            UseLowBefore = SettingsManager.Options.UseLowBefore;
            UseMediumBefore = SettingsManager.Options.UseMediumBefore;
            UseHighAfter = SettingsManager.Options.UseHighAfter;
            UseLowAfter = SettingsManager.Options.UseLowAfter;
            UseMediumAfter = SettingsManager.Options.UseMediumAfter;
            UseHighBeforeStopper = SettingsManager.Options.UseHighBeforeStopper;
            UseLowBeforeStopper = SettingsManager.Options.UseLowBeforeStopper;
            UseMediumBeforeStopper = SettingsManager.Options.UseMediumBeforeStopper;
            UseSmartLaunch = SettingsManager.Options.UseSmartLaunch;
            UseUniqueTradePerPair = SettingsManager.Options.UseUniqueTradePerPair;
            UseStopTradingWithTarget = SettingsManager.Options.UseStopTradingWithTarget;
            UseSmartPartialSmartSecure = SettingsManager.Options.UsePartialClosureSmartSecure;
            UseSmartPartialSmartPips = SettingsManager.Options.UsePartialClosureSmartPips;
            UseSmartPartialSmartEntry = SettingsManager.Options.UsePartialClosureSmartEntry;
            UseSmartNotification = SettingsManager.Options.UseSmartNotification;
            UseSmartCloseHalf = SettingsManager.Options.UseSmartCloseHalf;
            UseSmartTrailingStop = SettingsManager.Options.UseSmartTrailingStop;
            DuplicateProtection = SettingsManager.Options.DuplicateProtection;
            UseOverrideTPPips = SettingsManager.Options.OverrideTPPips;
            UseOverrideSLPips = SettingsManager.Options.OverrideSLPips;
            UseDuplicateTrade = SettingsManager.Options.DuplicateTrade;
            UseSmartRiskyTrade= SettingsManager.Options.UseSmartRiskyTrade;
            UseSmartBreakeven = SettingsManager.Options.UseSmartBreakeven;
            UseSmartClose = SettingsManager.Options.UserSmartClose;
            UseSmartPendingOrders = SettingsManager.Options.SmartPendingOrders;
            UseOneClickingMode = SettingsManager.Options.OneClickingMode;

            UseWhenTpIsHit = SettingsManager.Options.UseWhenTpIsHit;
            UniqueBreakEven = SettingsManager.Options.UseUniqueBreakeven;

            // Both flags come from the one enum value, so at most one of them is true, and a value
            // that is neither Percentage nor Pips leaves both false.
            SmartEntryInPercentage = SettingsManager.Options.SmartEntryType == SmartEntryType.Percentage;
            SmartEntryInPips = SettingsManager.Options.SmartEntryType == SmartEntryType.Pips;

            AllowModifySL = SettingsManager.Options.AllowModifySL;
            AllowModifyTP = SettingsManager.Options.AllowModifyTP;
            AllowSmartEdit = SettingsManager.Options.AllowSmartEdit;
            ReversePriceAction = SettingsManager.Options.ReversePriceAction;

            // The stored number gets a percent sign so it matches the text shown in the selection,
            // e.g. a stored 50 becomes "50%".
            SelectedPartialClosureTP1 = SettingsManager.Options.PartialClosureTP1 + "%";
            SelectedPartialClosureTP2 = SettingsManager.Options.PartialClosureTP2 + "%";
            SelectedPartialClosureTP3 = SettingsManager.Options.PartialClosureTP3 + "%";

            AlwaysTakeLastTp = SettingsManager.Options.AlwaysTakeLastTP;
            TakeTpOpen = SettingsManager.Options.TakeTpOpen;
            TakeSlOpen = SettingsManager.Options.TakeSLOpen;

            Autosubmit = SettingsManager.Options.Autosubmit;
            SkipValidation = SettingsManager.Options.SkipValidation;
            OverridePrice = SettingsManager.Options.OverrideBalance;
            NotInsertComment = SettingsManager.Options.NotInsertComment;

            // Unset schedule times fall back to a whole UTC day, 00:00 for the starts and 23:59
            // for the ends. startTime2 holds start 2 and endTime1 holds end 1, as assigned below.
            var startTime1 = SettingsManager.Options.StartCustomTime1 ?? new DateTime(2023, 09, 01, 00, 00, 00, DateTimeKind.Utc);
            var startTime2 = SettingsManager.Options.StartCustomTime2 ?? new DateTime(2023, 09, 01, 00, 00, 00, DateTimeKind.Utc);
            var endTime1 = SettingsManager.Options.EndCustomTime1 ?? new DateTime(2023, 09, 01, 23, 59, 00, DateTimeKind.Utc);
            var endTime2 = SettingsManager.Options.EndCustomTime2 ?? new DateTime(2023, 09, 01, 23, 59, 00, DateTimeKind.Utc);

            // SmartPips and the few other values formatted without a culture use the current
            // culture's rules, unlike the InvariantCulture lines around them.
            SmartPips = SettingsManager.Options.SmartPips.ToString();
            // InvariantCulture keeps a dot as the decimal separator whatever the UI culture is,
            // e.g. 1.5 becomes "1.5" and never "1,5".
            SmartShift = SettingsManager.Options.SmartShiftValue.ToString(CultureInfo.InvariantCulture);
            HighBeforeMin = SettingsManager.Options.BeforeEconomicMinHigh.ToString(CultureInfo.InvariantCulture);
            MediumBeforeMin = SettingsManager.Options.BeforeEconomicMinMedium.ToString(CultureInfo.InvariantCulture);
            LowBeforeMin = SettingsManager.Options.BeforeEconomicMinLow.ToString(CultureInfo.InvariantCulture);
            HighBeforeMinStopper = SettingsManager.Options.BeforeEconomicMinHighStopper.ToString(CultureInfo.InvariantCulture);
            MediumBeforeMinStopper = SettingsManager.Options.BeforeEconomicMinMediumStopper.ToString(CultureInfo.InvariantCulture);
            LowBeforeMinStopper = SettingsManager.Options.BeforeEconomicMinLowStopper.ToString(CultureInfo.InvariantCulture);
            HighAfterMin = SettingsManager.Options.AfterEconomicMinHigh.ToString(CultureInfo.InvariantCulture);
            MediumAfterMin = SettingsManager.Options.AfterEconomicMinMedium.ToString(CultureInfo.InvariantCulture);
            LowAfterMin = SettingsManager.Options.AfterEconomicMinLow.ToString(CultureInfo.InvariantCulture);
            SmartSLValue = SettingsManager.Options.SmartSLValue.ToString(CultureInfo.InvariantCulture);
            OverrideSLPipsValue = SettingsManager.Options.OverrideSLPipsValue.ToString();
            SmartEntry = SettingsManager.Options.SmartEntry.ToString(CultureInfo.InvariantCulture);
            SmartTrailingStop = SettingsManager.Options.SmartTrailingStopValue.ToString(CultureInfo.InvariantCulture);
            OverrideTPPipsValue = SettingsManager.Options.OverrideTPPipsValue.ToString();

            RiskPercentage = SettingsManager.Options.RiskPercentage.ToString(CultureInfo.InvariantCulture);
            RiskPercentageLots = SettingsManager.Options.RiskPercentageLots.ToString(CultureInfo.InvariantCulture);
            RiskyTradePercentageRisk = SettingsManager.Options.RiskyTradePercentageRisk.ToString(CultureInfo.InvariantCulture);
            DivideLotByTpCount = SettingsManager.Options.DivideLotByTpCount;
            DividePercentageByTpCount = SettingsManager.Options.DividePercentageByTpCount;

            DuplicateTradeValue = SettingsManager.Options.DuplicateTradeValue.ToString();
            SmartLaunchPercentage = SettingsManager.Options.SmartLaunchPercentage.ToString(CultureInfo.InvariantCulture);
            MaximalTradeCount = SettingsManager.Options.MaxTradeCount.ToString();
            AdaptBrokerSpread = SettingsManager.Options.AdaptBrokerSpread;

            SendTP1 = SettingsManager.Options.SendTP1;
            SendTP2 = SettingsManager.Options.SendTP2;
            SendTP3 = SettingsManager.Options.SendTP3;
            ReplaceTP3ByLast = SettingsManager.Options.ReplaceTP3ByLast;

            // The four schedule times come from the locals above, so an unset option shows the
            // whole-day default rather than null.
            StartCustomTime1 = startTime1;
            StartCustomTime2 = startTime2;
            EndCustomTime1 = endTime1;
            EndCustomTime2 = endTime2;

            Localization = SettingsManager.Options.LocalizationLanguage.ToString();
            GabPipsPendingOrder = SettingsManager.Options.GabPipsPendingOrder.ToString(CultureInfo.InvariantCulture);
            PendingOrderExpirationDays = SettingsManager.Options.PendingOrderExpirationDays.ToString();
            PendingOrderExpirationHours = SettingsManager.Options.PendingOrderExpirationHours.ToString();
            PendingOrderExpirationMinuts = SettingsManager.Options.PendingOrderExpirationMinuts.ToString();

            AccountAmount = SettingsManager.Options.AccountAmount.ToString();
            AccountCurrency = SettingsManager.Options.AccountCurrency.ToString();
            TargetGainPercentage = SettingsManager.Options.TargetWinPercentage.ToString(CultureInfo.InvariantCulture);
            TargetLoosePercentage = SettingsManager.Options.TargetLoosePercentage.ToString(CultureInfo.InvariantCulture);

            MaxSLSize = SettingsManager.Options.MaxSLSize.ToString(CultureInfo.InvariantCulture);
            MinSLSize = SettingsManager.Options.MinSLSize.ToString(CultureInfo.InvariantCulture);

            Slippage = SettingsManager.Options.Slippage.ToString();

            UseCustomSchedule1 = SettingsManager.Options.UseCustomSchedule1;
            UseCustomSchedule2 = SettingsManager.Options.UseCustomSchedule2;

            // Matches the combo item whose Content text equals the enum's integer value, e.g. a
            // TargetDateType stored as 2 selects the item with Content "2". If no item matches,
            // the selection is null.
            SelectedTargetDateType = TargetDateTypeList.FirstOrDefault(target => target.Content?.ToString() == ((int)SettingsManager.Options.TargetDateType).ToString());

            // Starts the load with the busy state cleared, so bot generation is shown as not busy.
            IsBotGenerationNotBusy = true;

            // Only the flag for the stored action is set to true and the other two are left
            // untouched. An action not listed here sets none of them.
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

            // Runs after the stop-action flags above are set.
            UpdateTradeStopperVisibility();

            // Same pattern as the stop action: exactly one risk-mode flag is set to true for a
            // listed mode, and an unlisted mode sets none.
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

            //Día hábil
            AllowTradingByWeekDay = SettingsManager.Options.AllowTradingByWeekDay;
            AllowTradingBySchedule = SettingsManager.Options.AllowTradingBySchedule;
            AllowTradingFuture = SettingsManager.Options.AllowTradingFuture;

            // Builds one week-day item per stored entry and appends it to WeekOfDayViewModel, in
            // the stored order.
            foreach (var item in SettingsManager.Options.WeekdayTradingArray)
            {
                var weekDay = new WeekDayItemViewModel(item);
                // Removing the handler before adding it keeps SaveCurrentSettings attached only
                // once to the item, so a change to any day saves the settings a single time.
                weekDay.OnItemChanged -= SaveCurrentSettings;
                weekDay.OnItemChanged += SaveCurrentSettings;
                WeekOfDayViewModel.Add(weekDay);
            }

            // Sets the starting text from the current connection state. Later changes arrive
            // through OnConnectionStateChanged.
            ConnectionStatus = MetaTraderManager.IsConnected ? UIResources.lblConnected : UIResources.lblDisconnected;

            // A startup load returns here, so mIsInitialized stays false after it.
            if (isStartup)
                return;

            mIsInitialized = true;
        }

        /// <summary>
        /// Maps a connection state to the status text. A state not listed keeps the previous text,
        /// but the two notifications below are still raised for every call.
        /// </summary>
        private void OnConnectionStateChanged(MetatraderApi.MetatraderConnectionState state)
        {
            switch (state)
            {
                case MetatraderApi.MetatraderConnectionState.Connected:
                    ConnectionStatus = UIResources.lblConnected;
                    // Loading the wallet symbols runs on the thread pool and is not awaited, so
                    // this handler returns at once.
                    Task.Run(LoadWalletSymbolAsync);
                    break;

                case MetatraderApi.MetatraderConnectionState.Disconnected:
                case MetatraderApi.MetatraderConnectionState.Error:
                    ConnectionStatus = UIResources.lblDisconnected;
                    break;
            }

            // Notifies MetatraderIsConnected and ShowLegacy so that bindings read them again after
            // any state change.
            OnPropertyChanged(nameof(MetatraderIsConnected));
            OnPropertyChanged(nameof(ShowLegacy));
        }

        /// <summary>
        /// Hides the account section first. It leaves it hidden and exits at once when no licence
        /// credential is stored.
        /// </summary>
        private void CheckLicenseInfo()
        {
            // -- Check license and profile information
            MyAccountVisibility = Visibility.Collapsed;

            // loginInfo is the stored password for the licence ID and is captured by the task
            // below.
            var hasLicense = (CredentialManager.TryGetPassword(Const.LICENSE_ID, out var loginInfo));

            if (!hasLicense)
                return;

            // The check and text building run on the thread pool, and CheckLicenseInfo returns
            // before they finish.
            Task.Run(() =>
            {
                // A stored licence with a non-empty password ends the task here. Only an empty
                // password replaces the licence status and key with the no-edition text.
                if (!string.IsNullOrWhiteSpace(loginInfo))
                    return;

                // Two localized lines joined with the platform's line break, upper-cased when
                // assigned below.
                var messagePlan = UIResources.lblNoEditionSelected + Environment.NewLine +
                                  UIResources.lblActivateAfterTry;

                // The task runs off the UI thread, so both bound properties are set through the
                // main thread.
                ThreadManager.InvokeOnMainThread(() =>
                {
                    LicenseStatus = messagePlan.ToUpper();
                    License = "N/A";
                });
            });
        }

        /// <summary>
        /// Starts LoadMyAccount on the thread pool without waiting for it. The caller gets no
        /// result or exception from it.
        /// </summary>
        private void StartAccountRefresh()
        {
            Task.Run(LoadMyAccount);
        }

    }
}
