/*
 * Holds settings-view helpers that refresh the premium view and the trade-stopper menu, start or
 * end the MetaTrader link, and clear stored trade history. They share the persisted
 * SettingsManager.Options and the bound visibility properties.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.Views;
using Bot.Resources;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using MetatraderApi;
using RestClientBotty;
using Task = System.Threading.Tasks.Task;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        private void ReloadPremiumView()
        {
            // mIsInitialized is false only while SetPremiumVisibility runs and is always true afterwards,
            // whatever it held before.
            mIsInitialized = false;
            SetPremiumVisibility(true);
            mIsInitialized = true;
        }

        /// <summary>
        /// The task is not awaited, so the caller returns at once while the connection attempt runs
        /// on a pool thread.
        /// </summary>
        private void RunUpdateMetatraderClients() => Task.Run(() => Managers.MetaTraderManager.ConnectMetatraderIfReady());

        private void ResetUseBeforeStopperMenu()
        {
            // The menu shows if any of the three flags is set; for example, only
            // UseLowBeforeStopper true gives Visible.
            if (!UseHighBeforeStopper && !UseLowBeforeStopper && !UseMediumBeforeStopper)
            {
                TradeStopperVisibility = Visibility.Collapsed;

                return;
            }

            TradeStopperVisibility = Visibility.Visible;
        }

        private void ReloadRunningTradeHistoric() => RefreshTradeHistory();

        private void ChangeTelegramConnectingVisibility() => TelegramConnectingVisibility = Visibility.Visible;

        private void KillMetatrader()
        {
            // Server and user are blanked before SaveSettings, so the saved options keep no
            // connection target.
            SettingsManager.Options.MetatraderServer = string.Empty;
            MetatraderApi.MetaTraderManager.DisconnectClient();
            SettingsManager.Options.MetatraderUser = 0;
            SettingsManager.SaveSettings();
            MetatraderApi.MetaTraderManager.DisconnectedbyUser = true;
            // The password is overwritten with an empty string.
            CredentialManager.TryStorePassword(Const.METATRADER_PASS, string.Empty);

            // The disconnecting flag is cleared through ThreadManager.InvokeOnMainThread.
            ThreadManager.InvokeOnMainThread(() =>
            {
                MetatraderDisconnecting = false;
            });
        }

        private void ConfirmClearRunningTradeHistoric()
        {
            var result = dialogCoordinator.ShowMessageAsync(this, UIResources.lblWarning, UIResources.MsgBottyWillClearRunningTrade,
                MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings
                {
                    AffirmativeButtonText = UIResources.butOK,
                    NegativeButtonText = UIResources.lblCancel
                });

            // Reading Result waits for the user's choice; any answer but the affirmative one
            // leaves the history unchanged.
            if (result.Result != MessageDialogResult.Affirmative) return;

            SettingsManager.ClearRunningTradeHistoric();
        }
    }
}
