/*
 * Loads, saves and backs up the program's JSON option and history objects, and works out where
 * these and the log, session and Telegram files live. Paths depend on one switch: either a folder
 * under the machine-wide application data directory or the program's own folder. Every write goes
 * through a temp file that is swapped in, and the previous copy is kept as ".bak" so the loaders
 * can fall back to it. Option saves write at once. History saves are merged into one write shortly
 * after the first request, and again at process exit. Load the options before calling Initialize,
 * and load the history before ClearRunningTradeHistoric, since both use them without null checks.
 */
using WellaVo.Managers;
using WellaVo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using RestClientBotty;

#nullable enable
namespace WellaVo.Settings
{
    public static partial class SettingsManager
    {
        #region Fields

        private static readonly string _historyFileName = "history.json";
        /// <summary>
        /// Default folder name under CommonApplicationData; the static constructor replaces it with
        /// the name of the program's own folder when that folder exists.
        /// </summary>
        private static string _localApplicationSubDirectory = "APP_DATA_SUBDIRECTORY";
        private static readonly string _optionFileName = "option.json";
        private static readonly string _logFileName = "log.txt";
        private static readonly string _logFileTDLibName = "log.tdlib.txt";
        private static readonly string _tlSessionName = "tl_session.session";
        private static readonly string _telegramFolderName = "telegram";

        public static Historical? Historical;
        public static Options? Options;
        private static Action? _onNewSettingsLoaded;

        /// <summary>
        /// Held while a history or option object is serialized and written, and while
        /// LoadHistorical restores from a backup, so two writes never interleave on one file. It is
        /// public, so other code can take the same lock.
        /// </summary>
        public static object objLock = new();
        /// <summary>
        /// JSON last written to disk; starts null, so the first save after start always writes.
        /// </summary>
        private static string? lastSavedHistoricalJson;
        private static string? lastSavedOptionsJson;
        public static object chatForwardsLock = new();
        /// <summary>
        /// Created on the first SaveHistorical call in an unarmed state, then re-armed as a
        /// one-shot by each scheduling call.
        /// </summary>
        private static Timer? pendingHistoricalSaveTimer;
        /// <summary>
        /// 1 while a debounced history save is scheduled and not yet flushed, 0 otherwise; changed
        /// only through Interlocked so the timer thread and callers agree.
        /// </summary>
        private static int userInitiatedHistoricalSavePending;

        #endregion

        #region Properties

        public static string LocalApplicationSubDirectory
        {
            get => _localApplicationSubDirectory;
            private set => _localApplicationSubDirectory = value;
        }

        /// <summary>
        /// even if the settings are not saved into current app data folder,
        /// this will still boradcast through all current running objects
        /// </summary>
        public static event Action OnNewSettingsLoaded
        {
            // The compare-exchange loop retries when another thread replaced the handler chain
            // between the read and the swap, so concurrent subscriptions are not lost and no lock
            // is needed.
            add
            {
                Action? tmpHandler;
                Action? comparandHandler = _onNewSettingsLoaded;
                do
                {
                    tmpHandler = comparandHandler;
                    Action? newHandler = (Action)Delegate.Combine(tmpHandler, value);
                    comparandHandler = Interlocked.CompareExchange(ref _onNewSettingsLoaded, newHandler, tmpHandler);
                } while (tmpHandler != comparandHandler);
            }

            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the chain unchanged.
            remove
            {
                Action? tmpHandler;
                Action? comparandHandler = _onNewSettingsLoaded;
                do
                {
                    tmpHandler = comparandHandler;
                    Action? newHandler = (Action)Delegate.Remove(tmpHandler, value);
                    comparandHandler = Interlocked.CompareExchange(ref _onNewSettingsLoaded, newHandler, tmpHandler);
                } while (tmpHandler != comparandHandler);
            }
        }

        static SettingsManager()
        {
            // When the program folder exists, its folder name becomes the subfolder name used
            // under CommonApplicationData.
            if (Directory.Exists(appDataFolderPath))
            {
                var directoryInfo = new DirectoryInfo(appDataFolderPath);
                var directoryName = directoryInfo?.Name;
                if (directoryName is null)
                {
                    directoryName = LocalApplicationSubDirectory;
                }
                if (!string.IsNullOrEmpty(directoryName) && directoryName != LocalApplicationSubDirectory)
                {
                    LocalApplicationSubDirectory = directoryName;
                }
            }
            // Shared by every load, save and export. Null members are left out of the output.
            // Members missing from a file get their default values when it is read. Indented
            // output keeps the files readable. Auto writes "$type" only where a value's runtime
            // type differs from the declared type, and reading honours it.
            var settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            settings.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver();
            settings.DefaultValueHandling = DefaultValueHandling.Populate;
            settings.Formatting = Formatting.Indented;
            settings.TypeNameHandling = TypeNameHandling.Auto;
            SerializerSettings = settings;
        }

        /// <summary>
        /// Like the other path properties below, each read chooses between the machine-wide folder
        /// and the program folder, so a change in BottyEnvironment.DotNetMode takes effect on the
        /// next read.
        /// </summary>
        public static string? HistoryFilePath => BottyNonRoaming ? Path.Combine(LocalApplicationFolderPath, _historyFileName) : Path.Combine(appDataFolderPath, _historyFileName);
        private static string CreateTempFolder()
        {
            var tempFolderPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempFolderPath);
            return tempFolderPath;
        }

        /// <summary>
        /// Every read creates and returns a new randomly named folder, so two reads give two
        /// different folders. Read it once and keep the result.
        /// </summary>
        public static string? TempFolderPath
        {
            get
            {
                if (BottyNonRoaming)
                {
                    return CreateTempFolder();
                }
                var path = Path.Combine(appDataFolderPath, Path.GetRandomFileName() + "_temp");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string? OptionFilePath => BottyNonRoaming ? Path.Combine(LocalApplicationFolderPath, _optionFileName) : Path.Combine(appDataFolderPath, _optionFileName);
        public static string? LogFilePath => BottyNonRoaming ? Path.Combine(LocalApplicationFolderPath, _logFileName) : Path.Combine(appDataFolderPath, _logFileName);
        public static string? LogFileTDLibPath => BottyNonRoaming ? Path.Combine(LocalApplicationFolderPath, _logFileTDLibName) : Path.Combine(appDataFolderPath, _logFileTDLibName);
        public static string? TelegramSessionPath => BottyNonRoaming ? Path.Combine(LocalApplicationFolderPath, _tlSessionName) : Path.Combine(appDataFolderPath, _tlSessionName);
        /// <summary>
        /// The folder of the Telegram client's files, the same as TelegramFolderPath.
        /// </summary>
        public static string? TelegramFilePath => TelegramFolderPath;
        public static string? TelegramFolderPath
        {
            get
            {
                // Reading this creates the folder if needed, so callers may write into it
                // directly.
                var path = BottyNonRoaming ? Path.Combine(LocalApplicationFolderPath, _telegramFolderName) : Path.Combine(appDataFolderPath, _telegramFolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        private static string? appDataFolderPath
        {
            get
            {
                // If reading the base directory throws, the error is logged and the current
                // working directory is used instead.
                try
                {
                    // The program's own folder; the process's main module is the .NET host when the
                    // program runs as "dotnet WellaVo.dll".
                    return AppContext.BaseDirectory;
                }
                catch (Exception ex2)
                {
                    Logger.Log(ex2);
                }

                return Directory.GetCurrentDirectory();
            }
        }

        private static bool BottyNonRoaming => BottyEnvironment.DotNetMode;

        private static string LocalApplicationFolderPath
        {
            get
            {
                // Created on demand on every read, so the paths built from it point into an
                // existing folder.
                var localApplicationData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), LocalApplicationSubDirectory);
                if (!Directory.Exists(localApplicationData))
                {
                    Directory.CreateDirectory(localApplicationData);
                }

                return localApplicationData;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// The main file is tried first, then its ".bak" copy. A null result, for example from an
        /// empty file, is treated like a parse error. When the backup loads, it is copied back over
        /// the main file. When both fail, the broken main file gets a timestamped copy, and an
        /// empty history is scheduled to be saved.
        /// </summary>
        public static void LoadHistorical()
        {
            try
            {
                Historical = JsonConvert.DeserializeObject<Historical>(File.ReadAllText(HistoryFilePath), SerializerSettings);
                if (Historical == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception ex)
            {
                // Holding objLock here keeps a scheduled history save from replacing the main file
                // or its ".bak" while the backup is read and copied back.
                lock (objLock)
                {
                    if (File.Exists(HistoryFilePath + ".bak"))
                    {
                        try
                        {
                            Historical = JsonConvert.DeserializeObject<Historical>(File.ReadAllText(HistoryFilePath + ".bak"), SerializerSettings);
                            if (Historical == null)
                            {
                                throw new Exception();
                            }

                            // The backup is copied over the main file only after it has parsed to
                            // a non-null object.
                            File.Copy(HistoryFilePath + ".bak", HistoryFilePath, overwrite: true);
                            return;
                        }
                        catch
                        {
                        }
                    }
                }
                Logger.Log(ex);
                // Reached when there is no backup or the backup also fails; an error while reading
                // the backup is dropped, and only the first error is logged.
                Historical = new Historical();
                CreateSettingsBackupFile(HistoryFilePath);
                // This only schedules the write about 35 ms later; it does not write before
                // returning.
                SaveHistorical();
            }
        }

        /// <summary>
        /// Same fallback order as LoadHistorical, except that a good backup is only loaded into
        /// memory. The main file is rewritten at the next SaveSettings, which always writes at
        /// least once because lastSavedOptionsJson starts null.
        /// </summary>
        public static void LoadSettings()
        {
            try
            {
                Options = JsonConvert.DeserializeObject<Options>(File.ReadAllText(OptionFilePath), SerializerSettings);
                if (Options == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                if (File.Exists(OptionFilePath + ".bak"))
                {
                    try
                    {
                        Options = JsonConvert.DeserializeObject<Options>(File.ReadAllText(OptionFilePath + ".bak"), SerializerSettings);
                        if (Options != null)
                        {
                            Logger.Log($"Settings file was overwritten from backup file.");
                            return;
                        }
                    }
                    catch (Exception ex2)
                    {
                        Logger.Log(ex2);
                    }
                }
                // The unreadable file is copied before SaveSettings replaces it, so its contents
                // are kept.
                CreateSettingsBackupFile(OptionFilePath);
                Options = new Options();
                SaveSettings();
            }
        }

        private static void CreateSettingsBackupFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // The name carries the time to the second, so two backups of the same file
                    // within one second overwrite each other.
                    File.Copy(filePath, filePath + $".BackupBeforeCurrentDate_{DateTime.Now:dd_MM_yyyy_HH_mm_ss}", overwrite: true);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        private static void SaveSettingsToFile(string filePath, string json)
        {
            var text = filePath + ".tmp";
            using (var stream = new FileStream(text, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var streamWriter = new StreamWriter(stream))
            {
                streamWriter.Write(json);
                stream.Flush(flushToDisk: true);
                streamWriter.Flush();
            }

            if (File.Exists(filePath))
            {
                File.Replace(text, filePath, filePath + ".bak", ignoreMetadataErrors: true);
                return;
            }

            File.Move(text, filePath);
        }

        /// <summary>
        /// Debounces history writes. Example: three calls within 10 ms. The first sets the flag to
        /// 1 and arms the timer for 35 ms. The other two see 1 and return. When the timer fires,
        /// FlushHistorical clears the flag and writes once.
        /// </summary>
        public static void SaveHistorical()
        {
            if (Interlocked.Exchange(ref userInitiatedHistoricalSavePending, 1) == 1)
            {
                return;
            }

            lock (objLock)
            {
                if (pendingHistoricalSaveTimer == null)
                {
                    // Due time and period of -1 mean the timer is created unarmed. The exit hook
                    // is added once alongside it, so a save still pending when the process ends is
                    // still written.
                    pendingHistoricalSaveTimer = new Timer(delegate { FlushHistorical(); }, null, -1, -1);
                    AppDomain.CurrentDomain.ProcessExit += delegate { FlushHistorical(); };
                }
            }

            // The -1 period makes this a single firing 35 ms after the first request in a burst.
            pendingHistoricalSaveTimer.Change(35, -1);
        }

        public static void FlushHistorical()
        {
            // Clearing the flag with Exchange lets only one of the timer callback and the exit
            // hook do the write. Because it is cleared before writing, a SaveHistorical call made
            // during the write schedules a new save.
            if (Interlocked.Exchange(ref userInitiatedHistoricalSavePending, 0) != 0)
            {
                try
                {
                    SaveHistoricalNow();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// Writes straight away, skipping the debounce. Serialization happens inside the lock, so
        /// the JSON matches the object at write time. If the text equals the last written text, the
        /// file is left alone.
        /// </summary>
        public static void SaveHistoricalNow()
        {
            lock (objLock)
            {
                var json = Serialize(Historical);
                if (json == lastSavedHistoricalJson)
                {
                    return;
                }
                SaveSettingsToFile(HistoryFilePath, json);
                lastSavedHistoricalJson = json;
            }
        }

        private static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, SerializerSettings);
        }

        /// <summary>
        /// Same as SaveHistoricalNow but for the options, and it is not debounced; every call that
        /// changes the JSON writes at once.
        /// </summary>
        public static void SaveSettings()
        {
            lock (objLock)
            {
                var json = Serialize(Options);
                if (json == lastSavedOptionsJson)
                {
                    return;
                }
                SaveSettingsToFile(OptionFilePath, json);
                lastSavedOptionsJson = json;
            }
        }

        /// <summary>
        /// Brings the pair list in line with SymbolsManager.SymbolDictionary. An empty list gets
        /// one default pair per symbol. Otherwise the list is changed only when the counts differ.
        /// Example: pairs A,B,C and symbols B,C,D,E give counts 3 and 4. A is dropped and D and E
        /// are added, giving B,C,D,E with the kept pairs in their old order. When the counts match
        /// but the symbols differ, nothing changes.
        /// </summary>
        public static void Initialize()
        {
            if (Options.PairModelList.Length == 0)
            {
                var list = new List<PairModel>();
                foreach (var current in SymbolsManager.SymbolDictionary)
                {
                    list.Add(new PairModel(current.Key, current.Value, true, 0.01d, false, ActionType.Buy, 100, 50, false));
                }
                Options.PairModelList = list.ToArray();
                SaveSettings();
                return;
            }
            if (Options.PairModelList.Length != SymbolsManager.SymbolDictionary.Count)
            {
                var list2 = new List<PairModel>();
                foreach (PairModel pairModel in Options.PairModelList)
                {
                    if (!SymbolsManager.SymbolDictionary.ContainsKey(pairModel.Symbol))
                    {
                        list2.Add(pairModel);
                    }
                }
                var list3 = new List<PairModel>();
                foreach (var symbol in SymbolsManager.SymbolDictionary)
                {
                    // Pairs are matched to symbols only by the Symbol value.
                    if (Options.PairModelList.FirstOrDefault((PairModel pair) => pair.Symbol == symbol.Key) == null)
                    {
                        list3.Add(new PairModel(symbol.Key, symbol.Value, true, 0.01d, false, ActionType.Buy, 100, 50, false));
                    }
                }

                var pairModelList2 = Options.PairModelList.ToList();
                foreach (PairModel item in list2)
                {
                    pairModelList2.Remove(item);
                }

                pairModelList2.AddRange(list3);
                Options.PairModelList = pairModelList2.ToArray();
                SaveSettings();
            }
        }

        /// <summary>
        /// Reads a chosen JSON file into the options, raises OnNewSettingsLoaded so open views pick
        /// them up, and then writes the options to the option file. ShowDialog returns a nullable
        /// bool, and only an explicit true goes on. Any error is only logged; if reading or parsing
        /// throws, the current options stay in place.
        /// </summary>
        public static void ImportSettings()
        {
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = false,
                CheckPathExists = true,
                CheckFileExists = true,
                DefaultExt = ".json",
                Filter = "Json (.json)|*.json"
            };
            var value = openFileDialog.ShowDialog();
            if (value != null && value.Value)
            {
                string fileName = openFileDialog.FileName;
                try
                {
                    var serializer = JsonSerializer.Create(SerializerSettings);
                    // Unlike the normal load path, which uses Auto, type names in the imported
                    // file are not used to choose which types get created.
                    serializer.TypeNameHandling = TypeNameHandling.None;
                    using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(fileName))))
                    {
                        Options = serializer.Deserialize<Options>(reader);
                    }
                    // Handlers run before the save, on the calling thread.
                    _onNewSettingsLoaded?.Invoke();
                    SaveSettings();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// Writes the current options straight to the chosen file, without the temp-file swap or a
        /// ".bak" copy, using the same type-name setting as the normal save.
        /// </summary>
        public static void ExportSettings()
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = "export_settings_for_pair",
                DefaultExt = ".json",
                CheckPathExists = true,
                Filter = "Json (.json)|*.json"
            };
            var value = saveFileDialog.ShowDialog();
            if (value != null && value.Value)
            {
                string fileName = saveFileDialog.FileName;
                try
                {
                    var contents = JsonConvert.SerializeObject(Options, SerializerSettings);
                    File.WriteAllText(fileName, contents);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// Running trades are appended to the transaction history and the running list is cleared.
        /// Pending trades are cleared without being archived. The write is debounced through
        /// SaveHistorical.
        /// </summary>
        public static void ClearRunningTradeHistoric()
        {
            Historical.HistoricalForexTradeTransaction.AddRange(Historical.RunningsTradeList);
            Historical.RunningsTradeList.Clear();
            Historical.PendingTradeList.Clear();
            SaveHistorical();
        }

        public static readonly JsonSerializerSettings SerializerSettings;

        /// <summary>
        /// Refresh delays the running-trades list can be set to, in milliseconds.
        /// </summary>
        public const int delay_5m = 5 * 60 * 1000;
        /// <summary>
        /// For example, 15 × 60 × 1000 gives 900,000 ms.
        /// </summary>
        public const int delay_15m = 15 * 60 * 1000;
        public const int delay_30m = 30 * 60 * 1000;
        public const int delay_1h = 60 * 60 * 1000;
        #endregion
    }
}
