/*
 * Builds a plain-text diagnostic report of license, MetaTrader and Telegram connection state, the
 * tracked chat count and the take-profit and balance settings, and checks whether the trading
 * settings are usable. GenerateBotTest and IsValid both read SettingsManager.Options through the
 * two private properties at the end. The balance property can also write AccountAmount, so calling
 * either method may query the broker and change stored settings.
 */
using Bot.Resources;
using WellaVo.Settings;
using MetatraderApi;
using System.Reflection;

namespace WellaVo.Managers
{
    public static class AnalyticsManager
    {
        /// <summary>
        /// Each status becomes the localized yes or red no text. The assembly version line is empty
        /// when there is no entry assembly or version, because the null-conditional chain yields
        /// null inside the interpolation.
        /// </summary>
        public static string GenerateBotTest()
        {
            var isPassion = LicenseManager.IsDalnoVel;
            bool isRegistered = LicenseManager.IsRegistered ? true : false;
            string register = isRegistered ? UIResources.gbYes : UIResources.gbNoRed;

            bool isMetatraderConnected = MetatraderApi.MetaTraderManager.IsConnected;
            string metatrader = isMetatraderConnected ? UIResources.gbYes : UIResources.gbNoRed;

            string telegramUser = string.Empty;
            string telegramClient = string.Empty;
            // When IsDalnoVel is set, the Telegram lines and the channel count stay blank.
            if (!isPassion)
            {
                telegramUser = TelegramClientManager.IsConnected ? UIResources.gbYes : UIResources.gbNoRed;
                telegramClient = TelegramBotManager.IsConnected ? UIResources.gbYes : UIResources.gbNoRed;
            }

            string telegramChannelsToTrack = SendingAnyTp ? UIResources.gbYes : UIResources.gbNoRed;

            string chats = string.Empty;
            if (!isPassion)
                chats = SettingsManager.Options.ForwardChats?.Length.ToString() ?? "0";

            if (!isPassion)
                chats = $"{chats}" + (SettingsManager.Options.ForwardChats?.Length > 0 ? string.Empty : UIResources.gbYourAreNotFollowingAnyChannel);

            string accountBalanceError = string.Empty;
            // The balance and broker lines appear only while MetaTrader is connected; otherwise
            // the report ends with an empty line.
            if (MetatraderApi.MetaTraderManager.IsConnected)
            {
                var error = MetatraderApi.MetaTraderManager.IsConnected ? UIResources.gbYes : $" {UIResources.msgCommonError}";
                var noBalance = IsAccountBalanceEnough ? UIResources.gbYes : $" {UIResources.lblYourAccountWalletIsEmpty}\n{UIResources.lblHelpYourAccountWalletIsEmpty}";

                accountBalanceError = $"   {UIResources.lblAccountCurrency} {noBalance}\n   {UIResources.gbBrokerAccountConnected} {error}";
            }

            return $"{TelegramClientManager.TEST_MESSAGE}\n" +
                $"\n" +
                $"{UIResources.lblSendHelpToGetAnalytics}\n" +
                $"{Assembly.GetEntryAssembly()?.GetName().Version?.ToString()}\n" +
                $"   {UIResources.lblLicenseStatus} {register}\n" +
                $"   {UIResources.gbMetatrader} {SettingsManager.Options.MetaTraderChoice} {SettingsManager.Options.BrokerName}\n" +
                $"\n" +
                $"{UIResources.lblConnectionStatus}\n" +
                $"   {UIResources.gbMetatrader} {metatrader}\n" +
                $"   {UIResources.lblTelegram} {telegramUser}\n" +
                $"   {UIResources.gbTelegramBot} {telegramClient}\n" +
                $"\n" +
                $"{UIResources.gbGeneralTests}\n" +
                $"   {UIResources.gbNumberOfChannelsToTrack} {chats}\n" +
                $"   {telegramChannelsToTrack}\n" +
                $"\n" +
                $"{accountBalanceError}";
        }
        /// <summary>
        /// Checks run in a fixed order and return the first failure, so a missing take-profit
        /// choice is reported even when the balance is also zero.
        /// </summary>
        public static (bool IsValid, string Error) IsValid()
        {
            if (!SendingAnyTp)
                return (false, UIResources.lblNoneTpAvailable);

            if (!IsAccountBalanceEnough)
                return (false, UIResources.lblYourAccountWalletIsEmpty);

            return (true, string.Empty);
        }

        private static bool SendingAnyTp
        {
            get
            {
                return SettingsManager.Options.SendTP1 || SettingsManager.Options.SendTP2 || SettingsManager.Options.SendTP3 ||
                        SettingsManager.Options.AlwaysTakeLastTP;
            }
        }

        /// <summary>
        /// When connected and the stored amount is 0, the broker balance is fetched and saved. The
        /// int cast drops the fraction: a balance of 0.75 stores 0, so the check stays false. A
        /// nonzero stored amount is never refreshed here.
        /// </summary>
        private static bool IsAccountBalanceEnough
        {
            get
            {
                if (MetatraderApi.MetaTraderManager.IsConnected)
                {
                    if (SettingsManager.Options.AccountAmount == 0)
                        SettingsManager.Options.AccountAmount = (int)MetatraderApi.MetaTraderManager.GetAccountBalance();
                }

                return SettingsManager.Options.AccountAmount != 0;
            }
        }
    }
}
