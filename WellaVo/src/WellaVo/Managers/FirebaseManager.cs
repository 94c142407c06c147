using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using Google.Cloud.Firestore;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace WellaVo.Managers
{
    /// <summary>
    /// Manages Firebase integration for real-time message notifications.
    /// Listens to Firestore database for new messages and executes corresponding trading actions.
    /// </summary>
    public static class FirebaseManager
    {
        #region CONSTANTS

        private const string COLLECTION_GOLD = "Gold";
        private const string COLLECTION_CRYPTO = "Crypto";
        private const string COLLECTION_FOREX = "Forex";
        private const string COLLECTION_INDICES = "Indices";
        private const string TELEGRAM_BROKER_LAGUENAME = "Montante";
        private const string COLLECTION_USERS = "Users";
        private const string COLLECTION_MESSAGES = "Messages";

        #endregion CONSTANTS

        #region STATICS VARIABLES

        /// <summary>
        /// Listener for main message collection (Gold/Crypto/Forex/Indices).
        /// Monitors for new trade signals from external sources.
        /// </summary>
        private static FirestoreChangeListener _firebaseListener;

        /// <summary>
        /// Collection of active "Reply" listeners for individual messages.
        /// Monitors replies/confirmations for processed messages.
        /// </summary>
        private static readonly List<FirestoreChangeListener> _firebaseListenersReply = new List<FirestoreChangeListener>();

        /// <summary>
        /// Flag set once the first snapshot received on app startup has been ignored.
        /// Prevents executing old messages that were already present.
        /// </summary>
        private static bool _firstSnapshotIgnored = false;

        /// <summary>
        /// Flag indicating whether Firebase has been successfully initialized.
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// Synchronization lock for thread-safe access to shared state.
        /// Used in Firebase callback methods to prevent race conditions.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Messages of the user's conversation waiting to be written, and the lock that sends them one at a time.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentQueue<(string UserName, string Message)> _messageQueue = new();
        private static readonly SemaphoreSlim _queueSemaphore = new SemaphoreSlim(1, 1);

        #endregion STATICS VARIABLES

        #region DELEGATE FUNCTION

        /// <summary>
        /// Delegate invoked when a new message is received from Firebase.
        /// Callback to process and execute the trading message.
        /// Parameters: (messageContent, messageId, replyToMessageId, documentId)
        /// </summary>
        public static Action<string, long, long, string> OnNewMessage = null;

        #endregion DELEGATE FUNCTION

        #region FIREBASE MANAGER

        /// <summary>
        /// Firestore database instance for reading message collections.
        /// </summary>
        private static FirestoreDb _db;

        /// <summary>
        /// Semaphore to prevent concurrent Firebase initialization attempts.
        /// Ensures only one initialization process runs at a given time.
        /// </summary>
        private static SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        public static TelegramChat FIREBASE_CHAT = new TelegramChat(-1, "Firebase", "", ChannelTradeRisk.NoSet, 0, 0, null, false, null, NotFoundAction.None);

        #endregion FIREBASE MANAGER

        #region PUBLIC METHODS

        /// <summary>
        /// Initializes the Firebase Firestore services.
        /// Loads credentials from a temp JSON file and creates Firestore client.
        /// When disabled, stops every listener and resets the state.
        /// </summary>
        /// <param name="enabled">True to enable Firebase, false to disable</param>
        /// <returns>Task representing the asynchronous initialization operation</returns>
        public static async Task Init(bool enabled)
        {
            // Serialises Init calls. The permit is released in finally, so a failed start does not
            // block later calls.
            await _semaphoreSlim.WaitAsync();
            try
            {
                // Stop all listeners and reset the state if disabled
                if (!enabled)
                {
                    if (_firebaseListener != null) await _firebaseListener.StopAsync();
                    foreach (var listener in _firebaseListenersReply)
                    {
                        await listener.StopAsync();
                    }
                    // Stopped reply listeners are dropped so a later disable does not stop them
                    // again.
                    _firebaseListenersReply.Clear();
                    _db = null;
                    // Reset so the next enable skips the startup snapshot again.
                    _firstSnapshotIgnored = false;
                    _initialized = false;
                    return;
                }

                // Skip if already initialized
                if (_initialized) return;

                // Read appsettings.json into a string
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WellaVo.Assets.Firebase.appsettings.json"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Read content from file
                    var credentialsFile = reader.ReadToEnd();

                    // Create a named temp file and write the content
                    var tempPath = Path.GetTempFileName();
                    File.WriteAllText(tempPath, credentialsFile);
                    // FirestoreDb.CreateAsync is given no explicit credentials and falls back to
                    // the file named by this variable.
                    Environment.SetEnvironmentVariable("GOOGLE_APPLICATION_CREDENTIALS", tempPath);
                }

                // Create Firebase Firestore client using Environment variable credentials
                _db = await FirestoreDb.CreateAsync("your-firebase-project-id", null);

                // Get collection of messages waiting to be read
                var colref = _db.Collection(COLLECTION_GOLD);

                // Listen for new messages added to the collection
                _firebaseListener = colref.Listen((snapshot) =>
                {
                    // Serialises callbacks so the first-snapshot flag is read and set by one
                    // callback at a time.
                    lock (_lock)
                    {
                        // Ignore the first snapshot
                        if (!_firstSnapshotIgnored)
                        {
                            _firstSnapshotIgnored = true;
                            return;
                        }

                        // Read all changes
                        foreach (var change in snapshot.Changes)
                        {
                            switch (change.ChangeType)
                            {
                                case DocumentChange.Type.Added:
                                    // Get message content from document as dictionary
                                    Logger.Log($"New document from {nameof(_firebaseListener)} listener FirebaseManager : " + change.Document.Id);
                                    var dictChange = change.Document.ToDictionary();
                                    // Documents without Infos are skipped. Break leaves the inner
                                    // switch only, so the next change is still read.
                                    if (!dictChange.ContainsKey("Infos")) break;
                                    var account = dictChange["Account"].ToString();
                                    // Account values not listed here go through without any
                                    // settings check.
                                    switch (account)
                                    {
                                        case COLLECTION_CRYPTO:
                                            if (!SettingsManager.Options.PassionTradingCrypto) continue; // Source disabled in settings
                                            break;

                                        case COLLECTION_FOREX:
                                            if (!SettingsManager.Options.PassionTradingForex) continue; // Source disabled in settings
                                            break;

                                        case COLLECTION_GOLD:
                                            if (!SettingsManager.Options.PassionTradingGold) continue; // Source disabled in settings
                                            break;

                                        case COLLECTION_INDICES:
                                            if (!SettingsManager.Options.PassionTradingIndices) continue; // Source disabled in settings
                                            break;
                                    }
                                    var isMontante = false;
                                    // A missing or non-boolean isMontante counts as false.
                                    if (dictChange.ContainsKey("isMontante")) isMontante = dictChange["isMontante"] as bool? ?? false;
                                    if (isMontante)
                                    {
                                        if (!SettingsManager.Options.PassionTradingMontante) continue; // Source disabled in settings
                                        // Relabelled so the broker alias line is appended further
                                        // down.
                                        account = TELEGRAM_BROKER_LAGUENAME;
                                    }
                                    var message = dictChange["OpenedTrade"]?.ToString() + Environment.NewLine;
                                    foreach (var pair in dictChange["Infos"] as Dictionary<string, object>)
                                    {
                                        // Case-sensitive replacements anywhere in the key. For
                                        // example, key "tp2" with value 1950.5 becomes "TP2 =>
                                        // 1950.5", and "stoploss" becomes "SL".
                                        message += pair.Key.Replace("entry", "Entry").Replace("takeprofits", "TP").Replace("tp", "TP").Replace("stoploss", "SL").Replace("stoplose", "SL").Replace("sl", "SL").Replace("trend", "Trend") + " => " + pair.Value?.ToString() + Environment.NewLine;
                                    }
                                    if (account == TELEGRAM_BROKER_LAGUENAME) message += TelegramManager.BROKER_ALIAS_CHARACTER + Environment.NewLine;
                                    InitReply(change.Document.Id);
                                    // A reply-to id of 0 marks a top-level signal. The reply
                                    // listener is registered before the signal is forwarded.
                                    OnNewMessage.Invoke(message, SHA256(change.Document.Id), 0, change.Document.Id);
                                    break;

                                case DocumentChange.Type.Modified:
                                    // Handle updates
                                    Logger.Log($"New modification from {nameof(_firebaseListener)} listener FirebaseManager : " + change.Document.Id);
                                    break;

                                case DocumentChange.Type.Removed:
                                    // Handle delete
                                    Logger.Log($"New suppression from {nameof(_firebaseListener)} listener FirebaseManager : " + change.Document.Id);
                                    break;
                            }
                        }
                    }
                });
                // Set only once the listener exists. After an exception it stays false, so the
                // next Init(true) tries again.
                _initialized = true;
            }
            catch (Exception exception)
            {
                Logger.Log($"Erreur lors de l'initialisation de Firebase {exception}");
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Queues a message of the user's conversation for the user's document, then sends what is queued.
        /// A null message sends only what is queued.
        /// </summary>
        public static async Task AddMessageAsync(string userName, string message)
        {
            if (string.IsNullOrEmpty(userName)) return;
            if (message != null) _messageQueue.Enqueue((userName, message));
            await InitializeMessageQueue();
        }

        /// <summary>
        /// Sends the queued messages, oldest first, once Firebase is initialized; until then they stay queued.
        /// </summary>
        public static async Task InitializeMessageQueue()
        {
            await _queueSemaphore.WaitAsync();
            try
            {
                while (_db != null && _messageQueue.TryPeek(out var item))
                {
                    await _db.Collection(COLLECTION_USERS).Document(item.UserName).Collection(COLLECTION_MESSAGES)
                        .AddAsync(new Dictionary<string, object> { ["Message"] = item.Message, ["Date"] = Timestamp.GetCurrentTimestamp() });
                    _messageQueue.TryDequeue(out _);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
            finally
            {
                _queueSemaphore.Release();
            }
        }

        /// <summary>
        /// Writes the user's document, with the time the bot was last opened when asked; nothing while Firebase is off.
        /// </summary>
        public static async Task UpdateUserAsync(string userName, bool useBotLastOpenedTime = false)
        {
            if (string.IsNullOrEmpty(userName) || _db == null) return;
            var fields = new Dictionary<string, object> { ["Name"] = userName };
            if (useBotLastOpenedTime) fields["BotLastOpenedTime"] = Timestamp.GetCurrentTimestamp();
            try
            {
                await _db.Collection(COLLECTION_USERS).Document(userName).SetAsync(fields, SetOptions.MergeAll);
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
        }

        #endregion PUBLIC METHODS

        #region LISTENER

        /// <summary>
        /// Initializes a listener for a specific message's reply.
        /// Called after processing a new message to monitor confirmation from external source.
        /// Only accepts replies launched during the current minute.
        /// </summary>
        /// <param name="id">The document ID of the message to monitor for replies</param>
        public static void InitReply(string id)
        {
            // A null or empty id gets no reply listener.
            if (string.IsNullOrEmpty(id)) return;

            // Get the message document
            var collection_msg = _db.Collection($"/{id}_Detailed_Message/");

            // Create reply listener for this specific message
            var listener = collection_msg.Listen((snapshot) =>
            {
                // Assign new change
                foreach (var change in snapshot.Changes)
                {
                    // Only newly added reply documents are forwarded. Documents already in the
                    // collection when the listener starts arrive here too, which is why the minute
                    // check follows.
                    if (change.ChangeType != DocumentChange.Type.Added) continue;

                    // Log the new reply
                    Logger.Log("New reply from picked account document : " + change.Document.Id);
                    var dictChange = change.Document.ToDictionary();

                    // Extract reply content
                    var message = dictChange["Status"]?.ToString() + "\n";
                    // A value that is not a Timestamp becomes null, and the reply is then never
                    // forwarded.
                    var launchedAt = dictChange["LaunchedAt"] as Timestamp?;

                    // Since detailed message is initialized before the picked message, ignore all detailed message not launched now
                    if (launchedAt.HasValue)
                    {
                        var launchedAtUtc = launchedAt.Value.ToDateTime();
                        // Normalised to UTC so its fields line up with DateTime.UtcNow below.
                        if (launchedAtUtc.Kind != DateTimeKind.Utc) launchedAtUtc = launchedAtUtc.ToUniversalTime();
                        var now = DateTime.UtcNow;

                        // Accept only if launched in the current minute
                        if (launchedAtUtc.Year == now.Year && launchedAtUtc.Month == now.Month && launchedAtUtc.Day == now.Day && launchedAtUtc.Hour == now.Hour && launchedAtUtc.Minute == now.Minute)
                        {
                            // The message id is the hash of the reply document and the reply-to id
                            // is the hash of the parent id. That reply-to id equals the message id
                            // sent for the parent signal, so the receiver can link the two.
                            OnNewMessage.Invoke(message, SHA256(change.Document.Id), SHA256(id), change.Document.Id);
                        }
                    }
                }
            });
            // Kept so Init(false) can stop them. The list grows by one for every forwarded signal.
            _firebaseListenersReply.Add(listener);
        }

        #endregion LISTENER

        #region PRIVATE METHODS

        /// <summary>
        /// Calculates a numeric hash from a string for message ID tracking.
        /// Used to create consistent IDs for messages across the application.
        /// </summary>
        /// <param name="value">The string to hash</param>
        /// <returns>A 64-bit integer hash of the string</returns>
        private static long SHA256(string value)
        {
            using (SHA256 hash = System.Security.Cryptography.SHA256.Create())
            {
                // Only the first 8 bytes of the 32-byte digest are kept, read in machine byte
                // order. The same string always gives the same long, which lets a reply be tied to
                // its parent by hashing the parent's document id again.
                return BitConverter.ToInt64(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value)), 0);
            }
        }

        #endregion PRIVATE METHODS
    }
}
