/*
 * Private helpers of the settings view model that run UI work on the main thread: one updates the
 * Telegram connecting display before pre-connecting, the other opens a non-modal EULA window.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using WellaVo.Managers;
using WellaVo.Model.Interface;
using WellaVo.Windows;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        #region METODOS

        private async Task PrepareTelegramConnection()
        {
            // Awaited first, so the connecting display changes before the pre-connection call
            // starts.
            await ThreadManager.InvokeOnMainThreadAsync(ChangeTelegramConnectingVisibility);
            await TelegramClientManager.PreConnectionTelegram();
        }

        private async void ShowEULA(bool topmost)
        {
            await ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                // Built inside the main-thread callback, along with setting Topmost and Show.
                var viewGenericEULA = new GenericEULAWindow(Bot.Resources.UIResources.lblEULAUpdate, Bot.Resources.UIResources.EULAAutomaticSubmitTrade);
                viewGenericEULA.Topmost = topmost;
                viewGenericEULA.Show();
            });
        }

        #endregion
    }
}
