/*
 * Helpers of the settings view model that push license, account, Telegram and bot state into its
 * bindable properties. Most of them wrap their assignments in UIManager.ExecuteOnMainThread or
 * ThreadManager.InvokeOnMainThread so they can be called from background work. The license helpers
 * read the app and license ids from the credential store, ask the server, and then reset the
 * static LicenseManager flags. The view model's own properties are then refreshed by SetLicenseUI
 * and GetMyAccount.
 */
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.Telegram;
using WellaVo.Utils;
using MahApps.Metro.Controls.Dialogs;
using RestClientBotty;
using RestClientBotty.Model;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using TelegramWrapper.Model;
using Result = RestClientBotty.Result;
using LicenseManager = WellaVo.Managers.LicenseManager;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {

        #region AccountUpdate
        /// <summary>
        /// Hands disconnection to TelegramClientManager and changes no view-model state itself.
        /// </summary>
        private async Task DisconnectTelegramAccount()
        {
            await TelegramClientManager.DisconnectTelegramAccount();
        }
        #endregion

        #region License

        /// <summary>
        /// Both ids must be in the credential store; if either is missing, the method returns and
        /// nothing changes.
        /// </summary>
        private async Task UnregisterLicense()
        {
            if(!CredentialManager.TryGetPassword(Const.APP_ID, out var appId)) return;
            if(!CredentialManager.TryGetPassword(Const.LICENSE_ID, out var licenseId)) return;

            var request = new LicenseModel
            {
                AppID = appId,
                Email = SettingsManager.Options.UserIdentity?.Email,
                License = licenseId,
                Username = SettingsManager.Options.UserIdentity?.Username
            };

            // Blocks on the server call's task, then reads the status out of the response.
            var registration = RequestServerManager.IsRegistered(request).Result.Result;
            // Registered, AlreadyRegistered, Premium and Trial all count as registered, so the
            // license is unregistered on the server before the flags are cleared.
            if(registration is Result.Registered or Result.AlreadyRegistered or Result.Premium or Result.Trial)
            {
                var isSuccess = await RequestServerManager.UnregisterLicense(request);
                // If the server reports Error, the flags stay set and the registration window is
                // not shown.
                if(isSuccess.Result == Result.Error) return;

                LicenseManager.IsPremium = false;
                LicenseManager.IsDalnoVel = false;
                LicenseManager.IsRegistered = false;
                UIManager.ShowRegistrationWindowsModal();
                return;
            }

            // Any other status clears the flags locally, with no server call and no registration
            // window.
            if(registration == Result.Error) return;

            LicenseManager.IsPremium = false;
            LicenseManager.IsDalnoVel = false;
            LicenseManager.IsRegistered = false;
        }

        #region UI
        /// <summary>
        /// Runs on a pool thread and blocks there on the request. Only a Success result touches the
        /// UI, and it does so on the main thread; any other result leaves the visibility and the
        /// expiration date as they were.
        /// </summary>
        private Task GetMyAccount(string key)
        {
            return Task.Run(() =>
            {
                var r = RequestServerManager.GetMyAccount(new LicenseModel { License = key }).Result;

                if (r.Result == Result.Success)
                {
                    ThreadManager.InvokeOnMainThread(() =>
                    {
                        if (string.IsNullOrEmpty(r.Data.CustomerPortalLink))
                            MyAccountVisibility = Visibility.Collapsed;
                        else
                        {
                            MyAccountVisibility = Visibility.Visible;
                            staticText = r.Data.CustomerPortalLink; //Toujours conserver la dernière valeur non null/empty.
                        }

                        // Formatted with the current culture's short date pattern.
                        ExpirationDate = r.Data.ExpirationDate.ToShortDateString();
                    });
                }
            });
        }

        #endregion

        #endregion

        private void SetStartTargetBalance(double amount)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                SettingsManager.Options.StartTargetBalance = amount;
            });
        }

        /// <summary>
        /// A string that names no AccountCurrency member leaves the current currency in place.
        /// </summary>
        private void SetAccountCurrencyAndAmount(string currency, int amount)
        {
            UIManager.ExecuteOnMainThread(() =>
            {
                if (Enum.TryParse<AccountCurrency>(currency, out _))
                    AccountCurrency = currency;

                // While OverridePrice is true the amount is not replaced. Invariant formatting
                // turns 1500 into "1500", with no group separator.
                if (!OverridePrice)
                    AccountAmount = amount.ToString(CultureInfo.InvariantCulture);
            });
        }

        #region Telegram

        #region Connection Status
        /// <summary>
        /// Success and failure both end the connecting state by hiding the connecting indicator.
        /// </summary>
        private void SetTelegramConnectionUI(bool isSuccess)
        {
            UIManager.ExecuteOnMainThread(() =>
            {
                ConnectionTelegramStatus = isSuccess ? UIResources.lblConnected : UIResources.lblDisconnected;
                TelegramConnectedVisibility = isSuccess ? Visibility.Visible: Visibility.Collapsed;
                TelegramConnectingVisibility = Visibility.Collapsed;
            });

        }
        /// <summary>
        /// Being async void, it returns at the first await, and the caller cannot await it or
        /// observe its exceptions.
        /// </summary>
        private async void SetTelegramConnectionUIAsync(bool isSuccess)
        {
            await ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                ConnectionTelegramStatus = isSuccess ? UIResources.lblConnected : UIResources.lblDisconnected;
                TelegramConnectedVisibility = isSuccess ? Visibility.Visible : Visibility.Collapsed;
                TelegramConnectingVisibility = Visibility.Collapsed;
            });

        }

        /// <summary>
        /// Unlike the Telegram setters, this one has no connecting indicator to hide.
        /// </summary>
        private void SetBotConnectionUI(bool isSuccess)
        {
            UIManager.ExecuteOnMainThread(() =>
            {
                ConnectionBotStatus = isSuccess ? UIResources.lblConnected : UIResources.lblDisconnected;
                TelegramBotConnectedVisibility = isSuccess ? Visibility.Visible : Visibility.Collapsed;
            });

        }
        #endregion

        /// <summary>
        /// Each call appends one new item on the main thread, with this view model passed to it as
        /// its parent.
        /// </summary>
        private void SetTelegramChatLinksUI(IChatLink chat, string hash, PremiumLinksV2 premiumLinks)
        {

            UIManager.ExecuteOnMainThread(() =>
            {
                ChatLinks.Add(new TelegramChatLinkViewModel(chat, hash, this, premiumLinks));
            });

        }

        #endregion

        private void SetIsBotNotBusy(bool val)
        {
            UIManager.ExecuteOnMainThread(() =>
            {
                IsBotGenerationNotBusy = val;
            });

        }

        #region License

        private void SetLicenseUI(bool isSuccess)
        {
            UIManager.ExecuteOnMainThread(() =>
            {
                // On failure the shown license id is cleared rather than kept.
                License = isSuccess ? LicenseManager.LicenseId : string.Empty;
                LicenseStatus = isSuccess ? UIResources.lblRegistered : UIResources.lblUnregistered;

                // On failure IsDalnoVel keeps its last value.
                if(isSuccess) IsDalnoVel = LicenseManager.IsDalnoVel;

                // The premium panel follows the premium flag, not the outcome passed in.
                SetPremiumVisibility(LicenseManager.IsPremium);

                UnregisterLicenseVisibility = isSuccess ? Visibility.Visible : Visibility.Collapsed;
                // Always hidden here; GetMyAccount shows it again when the server returns a portal
                // link.
                MyAccountVisibility = Visibility.Collapsed;
                LicenseStateColor = isSuccess ? Brushes.LightGreen : Brushes.Red;
                // Reads the LicenseManager flag directly, so on failure it can differ from the
                // IsDalnoVel property, which keeps its old value.
                IsNotPassionTrading = !LicenseManager.IsDalnoVel ? Visibility.Visible : Visibility.Collapsed;

            });

        }

        /// <summary>
        /// Success reuses the Telegram connection setter. Any other result shows its enum name, for
        /// example "Error", and is assigned on the calling thread.
        /// </summary>
        private void ShowResult(Result result)
        {
            if(result == Result.Success)
                SetTelegramConnectionUI(true);
            else
                ConnectionTelegramStatus = result.ToString();
        }
        private void ShowErrorRegisterLicense(WellaVo.Model.Result result)
        {
            UIManager.ExecuteOnMainThread(() =>
            {
                // Success refreshes the bot status text; failure shows the server's error message
                // instead.
                if (result.Success)
                    UpdateConnectionBotStatus();
                else
                    ConnectionBotStatus = result.ErrorMessage;

                // Bot generation is re-enabled whatever the outcome.
                IsBotGenerationNotBusy = true;
            });
        }

        #endregion

    }

}
