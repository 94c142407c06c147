/*
 * Private helpers for the settings view model: they refresh display state from the current options
 * (the autosubmit label and colour, premium and stopper visibility, the trade-count warning),
 * start background work for loading the account, clearing running trades and saving history, and
 * take down the trading-platform connection. Background work goes through Task.Run, and the
 * disconnect path returns to the main thread before it raises property notifications.
 */
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace WellaVo.ViewModel;
public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
{
    private void LoadMyAccount()
    {
        MyAccountVisibility = Visibility.Hidden;
        // With no stored license id the account panel simply stays hidden and no lookup is
        // started.
        if (!CredentialManager.TryGetPassword(Utils.Const.LICENSE_ID, out var licenseId))
        {
            return;
        }

        System.Threading.Tasks.Task.Run(() => GetMyAccount(licenseId));
    }

    private void ClearRunningTrades()
    {
        System.Threading.Tasks.Task.Run(ConfirmClearRunningTrades);
    }

    private void SetAutosubmitStatus(bool enabled)
    {
        AutosubmitStatus = $"{UIResources.lblAutoSubmitTrade} = {(enabled ? UIResources.butYes : UIResources.butNo)}";
        AutosubmitStatusColor = (enabled ? Brushes.LightGreen : Brushes.Red);
    }

    private void SetPremiumVisibility(bool enabled)
    {
        // Premium is shown only when it is enabled and the Telegram client is connected; if it is
        // enabled but the client is disconnected, it stays hidden.
        if (enabled && TelegramClientManager.IsConnected)
        {
            BottyPremiumVisibility = Visibility.Visible;
            LoadPremium();
        }
        else
        {
            BottyPremiumVisibility = Visibility.Hidden;
        }
    }

    private void ReloadSettings()
    {
        // isInitialized is false only while ChargeSettings runs.
        isInitialized = false;
        ChargeSettings(true);
        isInitialized = true;
    }

    /// <summary>
    /// Counts the trades one signal opens. With TP1 and TP3 sent, AlwaysTakeLastTp off and
    /// duplicate value "2", the count is 2 × 3 = 6. With AlwaysTakeLastTp on, the TP flags are
    /// ignored and the base count is 1.
    /// </summary>
    private void UpdateWarningTp()
    {
        Visibility warningVisibility = Visibility.Hidden;
        int tradeCount = 0;
        if (SendTP1 && !AlwaysTakeLastTp)
        {
            tradeCount += 1;
        }

        if (SendTP2 && !AlwaysTakeLastTp)
        {
            tradeCount += 1;
        }

        if (SendTP3 && !AlwaysTakeLastTp)
        {
            tradeCount += 1;
        }

        if (AlwaysTakeLastTp)
        {
            tradeCount += 1;
        }

        // A duplicate value that does not parse as an integer leaves the count unmultiplied.
        if (UseDuplicateTrade && int.TryParse(DuplicateTradeValue, out var duplicateAmount))
        {
            // Each trade is opened once plus duplicateAmount copies, hence the +1.
            tradeCount *= duplicateAmount + 1;
        }

        // A single trade raises no warning, and the old message text is left in place while
        // hidden.
        if (tradeCount > 1)
        {
            WarningTpMessage = string.Format(UIResources.lblWarningWithTheseParametersXtradesWillBeLaunched, tradeCount);
            warningVisibility = Visibility.Visible;
        }

        WarningTpVisibility = warningVisibility;
    }

    private void RefreshTradeHistory()
    {
        Task.Run(SettingsManager.SaveHistorical);
    }

    private void UpdateTradeStopperVisibility()
    {
        // Visible when any one of the three before-stopper options is on.
        TradeStopperVisibility = ((UseHighBeforeStopper ? 1 : 0) != 0 || (UseLowBeforeStopper ? 1 : 0) != 0 || (UseMediumBeforeStopper ? 1 : 0) != 0)
            ? Visibility.Visible
            : Visibility.Hidden;
    }

    private void RefreshData()
    {
        SaveCurrentSettings();
    }

    public void OnDateChanged()
    {
        RefreshData();
    }

    private void HideLoadingPremium()
    {
        LoadingPremiumVisibility = Visibility.Hidden;
    }

    private void DisconnectMetatrader()
    {
        MetaTraderManager.DisconnectedbyUser = true;
        MetaTraderManager.DisconnectClient();
        // Clears the stored cTrader and MetaTrader connection options and the saved password, then
        // persists the settings.
        Settings.SettingsManager.Options.IsCTrade = false;
        Settings.SettingsManager.Options.IsCTraderReady = false;
        Settings.SettingsManager.Options.CTradeToken = null;
        Settings.SettingsManager.Options.CTraderAccount = null;
        Settings.SettingsManager.Options.MetatraderSetup = false;
        Settings.SettingsManager.Options.MetatraderServer = string.Empty;
        Settings.SettingsManager.Options.MetatraderUser = 0;
        CredentialManager.TryStorePassword(Utils.Const.METATRADER_PASS, string.Empty);
        Settings.SettingsManager.SaveSettings();
        // The completion callback raises property notifications, so it runs on the main thread.
        WellaVo.Managers.ThreadManager.InvokeOnMainThread(OnMetatraderDisconnected);
    }

    private void OnMetatraderDisconnected()
    {
        MetatraderDisconnecting = false;
        OnPropertyChanged(nameof(SettingsViewModel.MetatraderDisconnecting));
        OnPropertyChanged(nameof(SettingsViewModel.isInitialized));
    }

    private void ConfirmClearRunningTrades()
    {
        // Waits on the dialog's Result, which blocks; this is why ClearRunningTrades starts the
        // method with Task.Run. The history is cleared only on the affirmative button, and Cancel
        // leaves it unchanged.
        if (dialogCoordinator.ShowMessageAsync(this, UIResources.lblWarning, UIResources.MsgBottyWillClearRunningTrade, MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings
        {
            AffirmativeButtonText = UIResources.butOK,
            NegativeButtonText = UIResources.lblCancel,
        }).Result == MessageDialogResult.Affirmative)
        {
            SettingsManager.ClearRunningTradeHistoric();
        }
    }
}
