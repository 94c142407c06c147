/*
 * Settings-screen actions: Telegram disconnect and status refresh, bot creation, loading the
 * account balance and wallet symbol from MetaTrader, and opening the edit, support and tutorial
 * dialogs through UIManager. Work that queries Telegram or MetaTrader runs in the calling context,
 * and its results are handed to the main thread before the view is touched. LoadWalletSymbolAsync
 * saves settings only after that main-thread update finishes.
 */
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region Private Events
        /// <summary>
        /// The status refresh starts only after the disconnect completes, so it reports the state
        /// after disconnecting.
        /// </summary>
        private async Task DisconnectTelegramAccountAsync()
        {
            await TelegramClientManager.DisconnectTelegramAccount();
            await UpdateConnectionTelegram();
        }

        /// <summary>
        /// Being async void, callers cannot await this, and an exception from the refresh does not
        /// reach them.
        /// </summary>
        private async void RefreshTelegramStatus()
        {
            await UpdateConnectionTelegram();
        }

        private async Task CreateBotAsync()
        {
            Result result = await BotFatherManager.TryCreateBot();

            // The result is passed on whether or not creation succeeded; ShowErrorRegisterLicense
            // decides what to display.
            await ThreadManager.InvokeOnMainThreadAsync(() => ShowErrorRegisterLicense(result));
        }

        private async Task LoadWalletSymbolAsync()
        {
            // The cast drops the fraction, e.g. 1234.56 becomes 1234, so any balance below 1
            // counts as zero and ends the load without saving.
            int balance = (int)MetatraderApi.MetaTraderManager.GetAccountBalance();

            if (balance == 0)
                return;

            string walletSymbol = MetatraderApi.MetaTraderManager.GetWalletSymbol();

            if (string.IsNullOrEmpty(walletSymbol))
                return;

            // The view update runs on the main thread; SaveCurrentSettings runs only after it has
            // completed, so it sees the loaded balance and symbol.
            await ThreadManager.InvokeOnMainThreadAsync(() => SetAccountCurrencyAndAmount(walletSymbol, balance));

            SaveCurrentSettings();
        }
        #endregion

        #region Private Methods

        private static void ShowSupportMessage() => UIManager.ShowSendMessageToSupport(null);

        private static void ShowEditStopLoss() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.SetStopLoss);

        private static void ShowEditTakeProfit() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.SetTakeProfit);

        private static void ShowEditLotSize() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.LotSize);

        private static void ShowEditBreakEven() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.SetBreakeven);

        private static void ShowEditTrailingStop() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.TrailingStop);

        private static void ShowEditEntry() => UIManager.ShowEditSmartBottyModificationType(SmartBottyModificationType.Entry);

        private static void ShowFirstTutorialStep() => UIManager.ShowTutorialModal(TutorialSteps.Start);

        /// <summary>
        /// Unboxing the Tag throws if it is null or holds a type other than TargetDateType.
        /// </summary>
        private static bool IsSelectedTargetDateType(ComboBoxItem item) => (TargetDateType)item.Tag == SettingsManager.Options.TargetDateType;

        private static WeekDayTradingModel GetWeekDayModel(WeekDayItemViewModel item) => item.Model;

        private static BrokerAliasItem[] UpdateAliasSymbols() => MetaTraderManager.UpdateAliasSymbols(true);

        private void LoadInitialBalance()
        {
            // Without a MetaTrader connection the starting target balance falls back to 1000.
            var balanceInitial = MetatraderApi.MetaTraderManager.IsConnected ? MetatraderApi.MetaTraderManager.GetAccountBalance() : 1000;

            ThreadManager.InvokeOnMainThread(() => SetStartTargetBalance(balanceInitial));
        }

        #endregion
    }
}
