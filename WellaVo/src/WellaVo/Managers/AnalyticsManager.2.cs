/*
 * Builds a multi-line status report covering the license, the MetaTrader and Telegram connections,
 * EULA acceptance and the number of forwarded chats, and decides whether trading may go ahead.
 * Both the report and the trade check read the wallet balance through one property. When
 * MetaTrader is connected and the stored amount is zero, that property fetches the broker balance
 * and writes it back into the shared settings options.
 */
using Bot.Resources;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using MetatraderApi;
using System.Reflection;
using System.Text;

namespace WellaVo.Managers
{
    public static partial class AnalyticsManager
    {
        public static string GenerateBotTest()
        {
            var builder = new StringBuilder();

            var license = LicenseManager.IsRegistered ? "--" : "OFF";
            var mt = MetaTraderManager.IsConnected ? "--" : "OFF";
            var bot = TelegramClientManager.IsConnected ? "--" : "OFF";
            var tg = TelegramBotManager.IsConnected ? "--" : "OFF";
            var eula = IsEulaAccepted ? "--" : "OFF";
            // A null ForwardChats list shows "[ERROR]". A null or empty list gets the
            // not-following notice instead of a newline, so three chats give "3\n".
            var tcs = SettingsManager.Options.ForwardChats?.Length.ToString() ?? "[ERROR]";
            var tcsResult = tcs + ((SettingsManager.Options.ForwardChats?.Length ?? 0) != 0 ? "\n" : "((--))" + UIResources.gbYourAreNotFollowingAnyChannel);

            var accountMTState = string.Empty;
            if (MetaTraderManager.IsConnected)
            {
                var message = MetaTraderManager.IsConnected ? "--" : "OFF" + UIResources.msgCommonError;
                // Reading HasWalletBalance here may query the broker and update the stored account
                // amount.
                var isEmpty = HasWalletBalance ? "--" : "OFF" + UIResources.lblYourAccountWalletIsEmpty + "\n" + UIResources.lblHelpYourAccountWalletIsEmpty;
                accountMTState = $"```{UIResources.lblAccountCurrency}" +
                    $"\n{isEmpty}" +
                    $"\n[{UIResources.gbBrokerAccountConnected}" +
                    $"\n{message}";
            }

            // The version is cut to three parts, such as 1.2.3, and is left blank when there is no
            // entry assembly.
            builder = new StringBuilder($"{TelegramClientManager.TEST_MESSAGE}" +
                $"\n\n{UIResources.lblSendHelpToGetAnalytics}" +
                $"\n\n```{Assembly.GetEntryAssembly()?.GetName().Version.ToString(3)}" +
                $"\n[{UIResources.lblLicenseStatus}\n{license}" +
                $"\n[{UIResources.gbMetatrader}]\n\t\t{SettingsManager.Options.MetaTraderChoice} / {SettingsManager.Options.BrokerName}" +
                $"\n\t{UIResources.lblConnectionStatus}]\n[{UIResources.gbMetatrader}\n\t\t{mt}" +
                $"\n[{UIResources.lblTelegram}\n\t\t{bot}" +
                $"\n[{UIResources.gbTelegramBot}\n\t\t{tg}" +
                $"\n\t{UIResources.gbGeneralTests}" +
                $"\n[{UIResources.gbNumberOfChannelsToTrack}\n{tcsResult}" +
                $"]\n\t{eula}" +
                $"\n\n{accountMTState}");


            return builder.ToString();
        }

        /// <summary>
        /// Returns false with the no-TP message until the EULA is accepted, false with the
        /// empty-wallet message when there is no balance, and otherwise true with an empty message.
        /// </summary>
        public static (bool, string) IsValid()
        {
            (bool canBeTrade, string errorMessage) = (false, UIResources.lblNoneTpAvailable);
            if (IsEulaAccepted)
            {
                if (!HasWalletBalance)
                    (canBeTrade, errorMessage) = (false, UIResources.lblYourAccountWalletIsEmpty);
                else
                    (canBeTrade, errorMessage) = (true, string.Empty);
            }

            return (canBeTrade, errorMessage);
        }

        #region HELPER_METHODS

        private static bool HasWalletBalance
        {
            get
            {
                if (MetaTraderManager.IsConnected && SettingsManager.Options.AccountAmount == 0)
                {
                    // The cast drops fractions, so a balance of 0.75 is stored as 0 and fetched
                    // again on the next read.
                    SettingsManager.Options.AccountAmount = (int)MetaTraderManager.GetAccountBalance();
                }

                return SettingsManager.Options.AccountAmount != 0;
            }
        }

        #endregion
    }
}
