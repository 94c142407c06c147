/*
 * Builds one shared Telegram bot client from the saved API key and tracks whether it is connected.
 * Every connect or disconnect attempt raises OnConnectionChanged. Messages are sent through that
 * client, and failures are logged. ConnectTelegramBotClient must succeed once before
 * SendTextMessageAsync sends anything.
 */
using System;
using System.Threading.Tasks;
using WellaVo.Settings;
using Telegram.Bot;
using Telegram.Bot.Types;

namespace WellaVo.Managers {
    public static class TelegramBotManager {
        public static long BotID => botClient?.BotId ?? 0;

        public static event Action<bool> OnConnectionChanged;
        public static bool IsConnected;

        private static TelegramBotClient botClient;

        public static void ConnectTelegramBotClient() {
            try {
                // With an empty or missing key, the method stops here but the finally block still
                // raises the event with false.
                if(string.IsNullOrEmpty(SettingsManager.Options.Bot?.APIKey)) {
                    IsConnected = false;
                    return;
                }
                if(SettingsManager.Options.Bot?.APIKey != null)
                    botClient = new TelegramBotClient(SettingsManager.Options.Bot.APIKey);

                IsConnected = true;
            } catch(Exception ex) {
                IsConnected = false;
                Logger.Log(ex);
            } finally {
                // Runs on success, empty key and exception alike.
                OnConnectionChanged?.Invoke(IsConnected);
            }
        }

        public static void DisconnectTelegramBot() {
            IsConnected = false;
            OnConnectionChanged?.Invoke(IsConnected);
            // Clearing and saving the bot options means the next connect attempt finds no key.
            SettingsManager.Options.Bot = null;
            SettingsManager.SaveSettings();
        }

        public static async Task SendTextMessageAsync(ChatId chatID, string message) {
            // Without a client the call does nothing, and send errors are logged rather than
            // thrown.
            if(botClient == null) return;
            try {
                await botClient.SendTextMessageAsync(chatID, message);
            } catch(Exception ex) {
                Logger.Log(ex);
            }
        }
    }
}
