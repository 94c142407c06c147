/*
 * Keeps one Telegram bot client for the program and sends text to chats through it, or through the
 * user's own account when bot use is banned or turned off. ConnectTelegramBotClient builds the
 * client from the saved settings, and Dispose or DisconnectTelegramBot end it; each connect or
 * disconnect reports the new state to OnConnectionChanged subscribers. When no bot is used, each
 * notice sent is also recorded, so IsOwnNotice can recognise its echo in the chat once and skip
 * it.
 */
using WellaVo.Settings;
using Telegram.Bot;
using QRCoder;
using System.Linq;
using System.Collections.Generic;
using WellaVo.Model;
using System.Net.Sockets;
using System.Net.Http;
using System.Security.Cryptography;
using Telegram.Bot.Polling;
using System.Threading;
using Telegram.Bot.Exceptions;
using System;
using System.IO.Compression;
using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types;
using Telegram.Bot.Types.ReplyMarkups;
using Newtonsoft.Json.Linq;
using TelegramWrapper.Model;
using System.Threading.Tasks;

namespace WellaVo.Managers
{
    public static class TelegramBotManager
    {
        static TelegramBotClient Bot;
        static CancellationTokenSource cancellation;
        /// <summary>
        /// Also true in no-bot mode, where no client exists, so it does not mean a client is ready.
        /// </summary>
        public static bool IsConnected;
        
        /// <summary>
        /// Zero whenever no client exists.
        /// </summary>
        public static long BotID => Bot?.BotId ?? 0;
        
        static Action<bool> connectionChanged;
        public static event Action<bool> OnConnectionChanged
        {
            add
            {
                Action<bool> prevHandler;
                Action<bool> newHandler;
                // Retries until the swap happens with no other thread changing the handler in
                // between, so concurrent subscribers are never lost.
                do
                {
                    prevHandler = connectionChanged;
                    newHandler = (Action<bool>)Delegate.Combine(prevHandler, value);
                } while (Interlocked.CompareExchange(ref connectionChanged, newHandler, prevHandler) != prevHandler);
                
            }
            remove
            {
                Action<bool> prevHandler;
                Action<bool> newHandler;
                do
                {
                    prevHandler = connectionChanged;
                    newHandler = (Action<bool>)Delegate.Remove(prevHandler, value);
                } while (Interlocked.CompareExchange(ref connectionChanged, newHandler, prevHandler) != prevHandler);
            }
        }
        /// <summary>
        /// When true, no client is built and sends go through the user's account instead.
        /// </summary>
        private static bool NoBot => SettingsManager.Options.IsBotBan || SettingsManager.Options.NoBotMode;

        // The notices sent through the user's own account (no bot), until they come back from the chat;
        // kept without \r and outer blanks, which Telegram drops.
        static readonly List<string> noticesSent = new List<string>();

        /// <summary>
        /// True for a message the program sent to the bot chat itself: the bot's, or a notice sent without bot.
        /// </summary>
        public static bool IsOwnNotice(IMessage message)
        {
            if (message.FromID == BotID) return true;
            // Remove takes one matching entry, so a notice sent twice must come back twice to be
            // matched both times; null text matches nothing and returns false.
            lock (noticesSent) return noticesSent.Remove(message.Message?.Replace("\r", "").Trim());
        }

        public static void ConnectTelegramBotClient()
        {
            try
            {
                if (NoBot)
                {
                    // No client is made, but callers still see a usable connection.
                    IsConnected = true;
                    return;
                }

                if (string.IsNullOrEmpty(SettingsManager.Options.Bot?.APIKey))
                {
                    IsConnected = false;
                    return;
                }

                if (SettingsManager.Options.Bot?.APIKey is not null)
                {
                    cancellation = new CancellationTokenSource();
                    // The token lets Dispose cancel requests still running on this client.
                    Bot = new TelegramBotClient(new TelegramBotClientOptions(SettingsManager.Options.Bot.APIKey, SettingsManager.Options.TelegramBotApiUrl, useTestEnvironment: false), cancellationToken: cancellation.Token);
                }
                IsConnected = true;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                IsConnected = false;
            }
            finally
            {
                // Runs on every path, including the no-bot and missing-key returns, so subscribers
                // always get the final state.
                connectionChanged?.Invoke(IsConnected);
            }
        }

        public static void DisconnectTelegramBot()
        {
            IsConnected = false;
            connectionChanged?.Invoke(IsConnected);
            // Clearing the stored bot and saving means a later connect finds no key and stays
            // disconnected.
            SettingsManager.Options.Bot = null;
            SettingsManager.SaveSettings();
        }
      
        public static async Task SendTextMessageAsync(long chatID, string message)
        {
            // Makes the method return to its caller before any sending starts.
            await Task.Delay(1);

            if (NoBot)
            {
                // Recorded before the send, so an echo arriving before the send completes can
                // still be matched.
                lock (noticesSent) noticesSent.Add(message.Replace("\r", "").Trim());
                await TelegramClientManager.SendMessageAsync(message, chatID);
            }

            // A positive ID is negated, so 12345 becomes -12345; IDs that are already negative are
            // left as they are.
            if (chatID > 0)
                chatID = -chatID;

            if (Bot is null)
                return;

            try
            {
                await Bot.SendMessage(chatID, message);
            }
            catch (global::Telegram.Bot.Exceptions.ApiRequestException msgError)
            {
                // Only "chat not found" failures are relayed, to the conversation alone (a send to
                // the same chat would fail again); other API errors are dropped without logging.
                if (msgError.Message.Contains("chat not found"))
                {
                    TelegramClientManager.SendCustomMessage($"❌ Send message to bot {chatID} error:\r\nError: {msgError.Message}", false);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        public static void Dispose()
        {
            // Cancels the requests still running and drops the client.
            cancellation?.Cancel();
            // Unlike DisconnectTelegramBot, this raises no connection event and leaves the
            // settings untouched; later sends return before reaching the bot.
            Bot = null;
            IsConnected = false;
        }
    }
}
