/*
 * Keeps the settings screen's status properties in step with bot creation, the Telegram
 * connection, license registration and the account balance. Methods read state from the managers,
 * then push the results into bound properties through ThreadManager.InvokeOnMainThread, so changes
 * that start in background work reach the UI on the main thread. UpdateUi reads the LicenseManager
 * flags and passes that state on to SetPremiumValues, LoadPremium and GetExpirationDate.
 * CheckRegisterLicense changes only the LicenseManager flags and does not refresh the UI itself.
 * Several methods catch exceptions and write them to the debug output instead of rethrowing.
 */
using WellaVo.Managers;
using LicenseManager = WellaVo.Managers.LicenseManager;
using WellaVo.Model;
using WellaVo.Model.Interface;
using WellaVo.Properties;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.Views;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using TelegramWrapper.Model;
using Result = RestClientBotty.Result;

namespace WellaVo.ViewModel
{
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        private bool isDalnoVel;
        private bool isPremiumUser;
        private Visibility freeVisibility;

        /// <summary>
        /// Each setter raises OnPropertyChanged on every assignment, even when the value has not
        /// changed.
        /// </summary>
        public bool IsDalnoVel { get => isDalnoVel; set { isDalnoVel = value; OnPropertyChanged(nameof(IsDalnoVel)); } }
        public bool IsPremiumUser { get => isPremiumUser; set { isPremiumUser = value; OnPropertyChanged(nameof(IsPremiumUser)); } }
        public Visibility FreeVisibility { get => freeVisibility; set { freeVisibility = value; OnPropertyChanged(nameof(FreeVisibility)); } }

        public async Task UpdateConnectionBots()
        {
            try
            {
                // On success the status shows the literal "Ok"; on failure it shows the
                // ErrorMessage that TryCreateBot returned.
                var r = await BotFatherManager.TryCreateBot();

                if (r.Success)
                {
                    ThreadManager.InvokeOnMainThread(() =>
                    {
                        ConnectionBotStatus = "Ok";
                    });
                }
                else
                {
                    ThreadManager.InvokeOnMainThread(() =>
                    {
                        ConnectionBotStatus = r.ErrorMessage;
                    });
                }

                // This runs after either outcome, but it is neither in a finally nor inside the
                // main-thread call, so an exception from TryCreateBot leaves the busy flag as it
                // was.
                IsBotGenerationNotBusy = true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        public async Task CheckRegisterLicense()
        {
            try
            {
                Result result = default;

                // Both stored credentials must be found; if either is missing, the else branch
                // clears both license flags without contacting the server.
                if (CredentialManager.TryGetPassword(Const.APP_ID, out string appID) && CredentialManager.TryGetPassword(Const.LICENSE_ID, out string licenedId))
                {
                    var licenseModel = new LicenseModel
                    {
                        AppID = appID,
                        Email = SettingsManager.Options.UserIdentity?.Email,
                        License = licenedId,
                        Username = SettingsManager.Options.UserIdentity?.Username,
                    };

                    result = (await RequestServerManager.IsRegistered(licenseModel)).Result;

                    // A license the server reports as registered is unregistered here. The flags
                    // are cleared and the registration window opens only if that unregister call
                    // returns Success; any other reply leaves the flags as they were.
                    if (result == Result.Registered || result == Result.LicenseAlreadyRegistered)
                    {
                        if (await RequestServerManager.UnregisterLicense(licenseModel) is var u && u.Result == Result.Success)
                        {
                            LicenseManager.IsPremium = false;
                            LicenseManager.IsRegistered = false;
                            UIManager.ShowRegistrationWindowsModal();
                        }
                    }
                    else
                    {
                        // Only Trial downgrades the flags; every other outer result leaves
                        // the current state untouched.
                        if (result == Result.Trial)
                        {
                            LicenseManager.IsPremium = false;
                            LicenseManager.IsRegistered = false;
                        }
                    }
                }
                else
                {
                    LicenseManager.IsPremium = false;
                    LicenseManager.IsRegistered = false;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
        }

        public async Task UpdateConnectionTelegram()
        {
            try
            {
                // Task.FromResult wraps a synchronous read of IsConnected, so this await completes
                // at once.
                bool isConnected = await Task.FromResult(TelegramClientManager.IsConnected);

                ThreadManager.InvokeOnMainThread(() =>
                {
                    ConnectionTelegramStatus = isConnected ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected;
                    TelegramConnectedVisibility = isConnected ? Visibility.Visible : Visibility.Hidden;  
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            finally
            {
                // The finally block hides the connecting indicator even when an exception occurs,
                // and it does so on the calling thread rather than through InvokeOnMainThread.
                TelegramConnectingVisibility = Visibility.Hidden;
            }
        }

        void UpdateUi()
        {
            // The flag is read once, before the main-thread call, so every branch below uses the
            // same value.
            bool isRegistered = LicenseManager.IsRegistered;

            ThreadManager.InvokeOnMainThread(() =>
            {
                LicenseStatus = isRegistered ? Bot.Resources.UIResources.lblRegistered : Bot.Resources.UIResources.lblUnregistered;

                if (isRegistered)
                {
                    SetPremiumValues(LicenseManager.IsPremium);
                    LoadPremium();
                    GetExpirationDate();
                }
                else
                {
                    License = string.Empty;
                    SetPremiumValues(false);
                }

                // The account link is hidden here; GetExpirationDate can show it again once its
                // background request succeeds.
                MyAccountVisibility = Visibility.Hidden;
                UnregisterLicenseVisibility = isRegistered ? Visibility.Visible : Visibility.Hidden;
                LicenseStateColor = isRegistered ? Brushes.LightGreen : Brushes.Red; 
            });
        }

        void GetExpirationDate()
        {
            // License is copied before Task.Run so the request uses the value as it was when this
            // method was called.
            string license = License;

            Task.Run(() =>
            {
                // Reading .Result blocks the thread-pool thread, not the UI thread.
                var r = RequestServerManager.GetMyAccount(new LicenseModel
                {
                    License = license
                }).Result;

                // Any result other than Success returns silently, leaving the expiration date and
                // the portal link unchanged.
                if (r.Result != Result.Success)
                {
                    return;
                }

                ThreadManager.InvokeOnMainThread(() =>
                {
                    // An empty or null portal link keeps the account button hidden; any other link
                    // shows it and is stored in staticText.
                    MyAccountVisibility = string.IsNullOrEmpty(r.Data.CustomerPortalLink) ? Visibility.Hidden : Visibility.Visible;
                    // ToShortDateString formats the date in the current culture.
                    ExpirationDate = r.Data.ExpirationDate.ToShortDateString();
                    staticText = r.Data.CustomerPortalLink;
                });
            });
        }

        void SetPremiumValues(bool hasData)
        {
            try
            {
                ThreadManager.InvokeOnMainThread(() =>
                {
                    // With true, the premium panel shows and the free panel hides; false reverses
                    // both, so exactly one of the two is visible.
                    IsPremiumUser = hasData;
                    IxtarioPremiumVisibility = hasData ? Visibility.Visible : Visibility.Hidden;
                    FreeVisibility = hasData ? Visibility.Hidden : Visibility.Visible;
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                UIManager.ShowMessageBox(Bot.Resources.UIResources.msgBoxMessageLicenseRatingPremiumError, Bot.Resources.UIResources.msgBoxTitleConvertingPremiumError); 
            }
        }

        void AddTelegramChatLinks(IEnumerable<(IChatLink, PremiumLinksV2)> chatsLinks)
        {
            var r = chatsLinks;

            foreach (var item in r)
            {
                // Links are matched on ChatId, so repeated calls add only new channels and
                // never remove existing ones.
                var channelLink = ChatLinks.FirstOrDefault(z => z.telegramChatLink.ChatId == item.Item1.ChatId);

                if (channelLink is null)
                {
                    // ChatLinks is searched again on each pass, so two input items with the same
                    // ChatId, for example 5 and 5, add only one view model. Each new entry gets an
                    // empty string as its second argument.
                    ChatLinks.Add(new TelegramChatLinkViewModel(item.Item1, "", this, item.Item2));
                }
            }
        }

        public async Task UpdateStatusConnectionBots()
        {
            // Unlike the other status updates, these assignments run on the calling thread and do
            // not go through InvokeOnMainThread.
            IsBotGenerationNotBusy = true;
            ConnectionBotStatus = Bot.Resources.UIResources.lblBotBusy;
            // The busy label stays until a later status update replaces it.
            await Task.CompletedTask;
        }

        public void UpdateStatusConnectionTelegram(bool isTrue)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                ConnectionTelegramStatus = isTrue ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected;
                TelegramConnectedVisibility = isTrue ? Visibility.Visible : Visibility.Hidden;
                // This also hides the connecting indicator, so an explicit connected or
                // disconnected state always ends the connecting display.
                TelegramConnectingVisibility = Visibility.Hidden;
            });
        }

        public void UpdateConnectionBotsStatus(bool isTrue)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                ConnectionBotStatus = isTrue ? Bot.Resources.UIResources.lblConnected : Bot.Resources.UIResources.lblDisconnected;
                // Unlike the Telegram update above, this does not touch any connecting indicator.
                TelegramBotConnectedVisibility = isTrue ? Visibility.Visible : Visibility.Hidden; 
            });
        }

        public void UpdateAccountCurrency(string accountCurrency, int accountAmount)
        {
            ThreadManager.InvokeOnMainThread(() =>
            {
                // The raw string is stored only if Enum.TryParse accepts it. This parse is
                // case-sensitive and also accepts numeric strings. Text that does not parse leaves
                // the previous currency in place.
                if (Enum.TryParse(accountCurrency, out AccountCurrency asEnum))
                {
                    AccountCurrency = accountCurrency;
                }

                // The balance is copied only when OverridePrice is not true.
                if (OverridePrice != true)
                {
                    // The invariant culture keeps the text culture-independent, so -5 always
                    // becomes "-5" whatever the user's locale.
                    AccountAmount = accountAmount.ToString(CultureInfo.InvariantCulture);
                }
            });
        }
    }
}
