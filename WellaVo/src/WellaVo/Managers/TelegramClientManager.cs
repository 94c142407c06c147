/*
 * Keeps one shared Telegram client in static state and drives its login and connection lifecycle.
 * IsConnected is worked out on each read from the client's logged-in user.
 * InvokeOnConnectionChanged saves the phone to settings, re-attaches the update handlers and then
 * notifies listeners. DoLogin is a step-by-step state machine: the caller passes the current
 * AuthorizationStateBotty and calls it again with each returned state until it gets Ready. Every
 * secret (code or password) is pulled from the OnCodeNeeded handler. The first step waits on the
 * shared tcsMessage, which must already be assigned when it starts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaVo.Libs.WTelegramStuff;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.Telegram;
using MetatraderApi.Sockets.Common;
using RestClientBotty;
using WTelegram;
using TL;
using TelegramWrapper.Model;
using File = System.IO.File;

namespace WellaVo.Managers
{
    public static partial class TelegramClientManager
    {
        // Public static fields
        public static Client TelegramClientApi;
        
        // Private fields
        private static readonly object senderLock = new object();
        private static readonly TimeSpan TypingDuration = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan ReplyDelay = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan HighLatencyThreshold = TimeSpan.FromSeconds(5);
        private const int MaxAutoReconnectAttempts = 3;
        private static System.Timers.Timer? hangDetectionTimer;
        private static DateTime lastActivityTime;
        private static int queuedMessageCount;
        private static int activeProcessingTasks;
        
        // TaskCompletionSource for managing authentication
        public static TaskCompletionSource<bool>? tcsMessage;
        
        // Lists and collections
        public static readonly List<ChannelUpdate> ChannelUpdate = new List<ChannelUpdate>();
        
        // More private fields
        private static readonly object LogoutLock = new object();
        
        // Task-related fields
        public static Task? OpenChannelTask;
        public static Task? MessageCatchUpTask;
        public static bool FirstLoadingFinished = false;
        
        // Telegram user data
        private static ChatBase[]? _chats;
        private static bool _wasDisconnectedByApi;
        private static readonly HashSet<long> _channelsToDontSkip = new HashSet<long>();
        
        // Constants
        public static readonly string TEST_MESSAGE = "This is a message for test";

        // Public delegate events
        public static event Action<string>? OnBottyCustomMessage;
        public static event Action<IMessage, bool>? OnClientReceivedMessage;
        
        // More static public fields
        public static string Phone = "";
        
        // Private static fields for caching
        private static bool _cachedIsConnected;
        private static int _cachedIsTelegramSetup;
        private static DateTime _lastConnectionCheck = DateTime.MinValue;
        private static int _consecutiveNotConnected;
        
        public static event Action<bool>? OnConnectionChanged;

        /// <summary>
        /// Recomputed on every read rather than cached: a null client or a client without a user
        /// gives false, and any exception is logged and also reported as false.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                try
                {
                    var client = TelegramClientApi;
                    return client?.User != null; // User is populated only after successful Login/Connect
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Invokes connection changed event
        /// </summary>
        public static void InvokeOnConnectionChanged(bool connected)
        {
            // The true path reads TelegramClientApi.User.phone, so it expects a logged-in client;
            // the false path skips saving settings and only raises the event.
            if (connected)
            {
                SettingsManager.Options.TelegramSetup = true;
                SettingsManager.Options.TelegramPhone = TelegramClientApi.User.phone;

                SettingsManager.SaveSettings();

                Phone = TelegramClientApi.User.phone;
                
                // Re-subscribe to updates
                TelegramClientApi.OnUpdates -= Client_OnUpdates;
                // Removing before adding keeps exactly one subscription per handler even when the
                // connected notification fires several times, because removing a handler that is
                // not attached does nothing.
                TelegramClientApi.OnUpdates += Client_OnUpdates;
                TelegramClientApi.OnOther -= Client_OnOther;
                TelegramClientApi.OnOther += Client_OnOther;

                HandleConnected();
            }
            
            // Raised for both connected and disconnected transitions, after settings have been
            // saved for the connected case.
            OnConnectionChanged?.Invoke(connected);
        }

        // Delegate for code request
        public static event Func<string>? OnCodeNeeded;

        /// <summary>
        /// Performs login sequence to Telegram
        /// </summary>
        public static async Task<(AuthorizationStateBotty authorizationState, string newStatus)> DoLogin(string phoneNumber, AuthorizationStateBotty currentState)
        {
            // Every branch gets its code or password from this handler, so it is checked once up
            // front.
            if (OnCodeNeeded == null)
                throw new Exception("OnCodeNeeded event handler is not subscribed.");

            switch (currentState)
            {
                case AuthorizationStateBotty.None:
                    Phone = phoneNumber;
                    // Fire-and-forget: the connect runs in the background, and its failures reach
                    // the waiting code below only through tcsMessage.TrySetException.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            // Initiate login using our wrapper which manages the session
                            await TelegramClient.Connect(onCodeNeeded: (_) => Task.Run(() => OnCodeNeeded.Invoke())); 
                        }
                        catch (WTelegram.WTException ex) when (ex.Message == "Client already logged in") 
                        {
                             // If we connect but are already logged in, just verify current status
                             try
                             {
                                 // Reconnects without a code callback and then checks the existing
                                 // session instead of starting a new login.
                                 await TelegramClient.Connect(); 
                                 await VerifyTelegramClient();
                             }
                             catch (Exception verifyEx)
                             {
                                 Log.Info("[TelegramClientManager] Verification error: " + verifyEx.ToString());
                                 // TrySetException does not throw if tcsMessage has already
                                 // completed, so a late failure cannot crash this background task.
                                 tcsMessage?.TrySetException(verifyEx);
                             }
                        }
                        catch (Exception ex)
                        {
                            // Log critical startup failure
                            Log.Info("[TelegramClientManager] Critical startup error: " + ex.ToString());
                            Log.Info("[TelegramClientManager] Inner Exception: " + ex.InnerException?.ToString());
                            
                            await SimpleLog.LogAsync("[TelegramClientManager] Critical startup error: " + ex.ToString());
                            
                            // Errors from this extra log write are swallowed so that the
                            // TrySetException below still runs.
                            try {
                                await SimpleLog.WriteAsyncNow("WTelegram Critical Error: " + ex.ToString() + "\nInner: " + ex.InnerException?.ToString());
                            } catch { }
                            
                            tcsMessage?.TrySetException(ex);
                        }
                    });

                    try
                    {
                        // Success depends on tcsMessage being completed somewhere else; its bool
                        // result is not read, so completing it with false still returns Ready,
                        // while a stored exception is logged and rethrown to the caller.
                        await tcsMessage.Task;
                        return (AuthorizationStateBotty.Ready, "OK");
                    }
                    catch (Exception ex)
                    {
                        Log.Info("[TelegramClientManager] TCS Wait Exception: " + ex.ToString());
                        throw;
                    }

                case AuthorizationStateBotty.WaitPhoneCode:

                    // If the client has no username, Phone falls back to the number saved in
                    // settings.
                    if (string.IsNullOrWhiteSpace(TelegramClientApi.Username))
                        Phone = SettingsManager.Options.TelegramPhone;

                    try
                    {
                        // Use the code provided by UI
                        var scode = OnCodeNeeded.Invoke();
                        
                        await TelegramClient.Login(phone: null, code: scode);
                        
                        await VerifyTelegramClient();
                        return (AuthorizationStateBotty.Ready, "OK");
                    }
                    catch (WTelegram.WTException wt)
                    {
                         // Check if it's the 2FA required exception
                         if (wt.Message.Contains("2FA") || wt.Message.Contains("UserPasswordHash") || wt is WTelegram.WTException wte && wte.Message.Contains("SESSION_PASSWORD_NEEDED")) 
                         {
                             // 2FA is required. Proceed to next state.
                             return (AuthorizationStateBotty.WaitOtherDeviceConfirmation, "WAIT");
                         }
                         throw;
                    }
                    catch (Exception ex)
                    {
                         // The same password-needed check for exceptions that are not WTException,
                         // so both exception types lead to the 2FA step.
                         if (ex.Message.Contains("SESSION_PASSWORD_NEEDED"))
                         {
                             return (AuthorizationStateBotty.WaitOtherDeviceConfirmation, "WAIT");
                         }
                         Log.Info("[TelegramClientManager] Wati Login Exception: " + ex.ToString());
                         throw;
                    }

                case AuthorizationStateBotty.WaitOtherDeviceConfirmation:
                    
                    try 
                    { 
                        // The same handler that supplied the phone code now supplies the 2FA
                        // password, which is passed through the code parameter.
                        var password = OnCodeNeeded?.Invoke();

                        await TelegramClient.Login(phone: null, code: password);
                        await VerifyTelegramClient();
                        return (AuthorizationStateBotty.Ready, "OK");
                    }
                    catch (Exception ex) 
                    {
                        Log.Info("[TelegramClientManager] 2FA Login Exception: " + ex.ToString());
                        throw;
                    }
            }

            // Reached only for states other than the three handled above; it returns the state
            // unchanged with an empty status.
            return (currentState, string.Empty);
        }
    }
}
