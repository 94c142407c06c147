using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using WellaVo.Model;
using RestClientBotty;
using WellaVo.Managers;

namespace WellaVo.Settings
{
	public static class SettingsManager
	{
		private static readonly string defaultSettingFileName = "Options.json";
		private static readonly string defaultHistoricalFileName = "Historical.json";
		private static readonly string defautLogFileName = "Log.txt";
		private static readonly string defautLogFileNameTDLib = "LogTDLib.txt";
		private static readonly string defautTelegramCacheFileName = "TelegramCache.txt";

		//Mono.Cecil verifies some piece of code accessing public fields in a wrong way!. Avoid fields!.
		public static Historical Historical;
		public static Options Options;

		public static object objLock = new object();
		public static object chatForwardsLock = new object();

		//Note this has an specific break line pattern!. Do not touch!.
		public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
		{
			Formatting = Formatting.Indented,
			TypeNameHandling = TypeNameHandling.Auto,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string LocalApplicationSubDirectory { get; private set; }

		//This is for updating components when settings is reloaded.
		public static event Action OnNewSettingsLoaded;

		public static string HistoryFilePath
		{
			get
			{
				string fileSettingPath;
				if (!UseLocalAppFolder)
				{
					fileSettingPath = Path.Combine(exeAssemblyCurrentDirectoryProvider, defaultHistoricalFileName);
				}
				else
				{
					fileSettingPath = Path.Combine(LocalAppFolderProvider, defaultHistoricalFileName);
				}

				return fileSettingPath;
			}
		}

		private static string CreateTemporalFolder()
		{
			string tempDir;
			tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

			if (!Directory.Exists(tempDir))
				Directory.CreateDirectory(tempDir);

			return tempDir;
		}

		public static string TempFolderPath
		{
			get
			{
				string path;
				if (!UseLocalAppFolder)
				{
					// Outside the local app folder mode, each read creates a new randomly named
					// ".sbl" folder beside the executable, so callers should keep the returned
					// path rather than read the property again.
					path = Path.Combine(exeAssemblyCurrentDirectoryProvider, Path.GetRandomFileName() + ".sbl");

					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
				}
				else
				{
					// Each read creates a new randomly named folder under the system temp path.
					path = CreateTemporalFolder();
				}

				return path;
			}
		}

		public static string OptionFilePath
		{
			get
			{
				string fileSettingPath;
				if (!UseLocalAppFolder)
				{
					fileSettingPath = Path.Combine(exeAssemblyCurrentDirectoryProvider, defaultSettingFileName);
				}
				else
				{
					fileSettingPath = Path.Combine(LocalAppFolderProvider, defaultSettingFileName);
				}

				return fileSettingPath;
			}
		}

		public static string LogFilePath
		{
			get
			{
				string fileSettingPath;
				if (!UseLocalAppFolder)
				{
					fileSettingPath = Path.Combine(exeAssemblyCurrentDirectoryProvider, defautLogFileName);
				}
				else
				{
					fileSettingPath = Path.Combine(LocalAppFolderProvider, defautLogFileName);
				}

				return fileSettingPath;
			}
		}

		public static string LogFileTDLibPath
		{
			get
			{
				string fileSettingPath;
				if (!UseLocalAppFolder)
				{
					fileSettingPath = Path.Combine(exeAssemblyCurrentDirectoryProvider, defautLogFileNameTDLib);
				}
				else
				{
					fileSettingPath = Path.Combine(LocalAppFolderProvider, defautLogFileNameTDLib);
				}

				return fileSettingPath;
			}
		}

		public static string TelegramFilePath
		{
			get
			{
				string fileSettingPath;
				if (!UseLocalAppFolder)
				{
					fileSettingPath = Path.Combine(exeAssemblyCurrentDirectoryProvider, defautTelegramCacheFileName);
				}
				else
				{
					fileSettingPath = Path.Combine(LocalAppFolderProvider, defautTelegramCacheFileName);
				}

				return fileSettingPath;
			}
		}

		private static string exeAssemblyCurrentDirectoryProvider
		{
			get
			{
				string currentBottyLocation;
				try
				{
					// MainModule can throw (for example on access denial); the working directory
					// is the fallback, and it may differ from the executable's folder.
					currentBottyLocation = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
				}
				catch (Exception ex)
				{
					Logger.Log(ex);
					currentBottyLocation = Directory.GetCurrentDirectory();
				}

				return currentBottyLocation;
			}
		}

		/// <summary>
		/// Design mode keeps every file beside the executable; all other runs use the per-user
		/// local application data folder.
		/// </summary>
		private static bool UseLocalAppFolder => !GlobalConstant.IsDesignMode;

		private static string LocalAppFolderProvider
		{
			get
			{
				string localAppPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				// LocalApplicationSubDirectory is only set inside this class through its private
				// setter; Path.Combine throws if it is still null when this runs.
				var s = Path.Combine(localAppPath, LocalApplicationSubDirectory);
				if (!Directory.Exists(s))
				{
					Directory.CreateDirectory(s);
				}
				return s;
			}
		}

		/// <summary>
		/// Read historical
		/// </summary>
		public static void LoadHistorical()
		{
			try
			{
				Historical = JsonConvert.DeserializeObject<Historical>(File.ReadAllText(HistoryFilePath), SerializerSettings);

				// DeserializeObject returns null for an empty or "null" file rather than throwing,
				// so this turns that case into the recovery path.
				if (Historical == null)
					throw new Exception();
			}
			catch (Exception ex)
			{
				// Taken so that a concurrent SaveHistorical cannot overwrite the .bck while it is
				// being read and copied back.
				lock (objLock)
				{
					bool backupExists = File.Exists(HistoryFilePath + ".bck");

					if (backupExists)
					{
						try
						{
							Historical = JsonConvert.DeserializeObject<Historical>(File.ReadAllText(HistoryFilePath + ".bck"), SerializerSettings);

							if (Historical == null)
								throw new Exception();

							// Restores the main file from the backup so the next load reads good
							// data without taking this recovery path again.
							File.Copy(HistoryFilePath + ".bck", HistoryFilePath, true);
							return;
						}
						catch
						{
							//Don't mind, create a new historical if backup also failed.
						}
					}
				}

				Logger.Log(ex);

				// Reached when both the main file and its backup failed; saving here writes a
				// fresh empty history and replaces the backup with it.
				Historical = new Historical();

				SaveHistorical();
			}
		}


		/// <summary>
		/// Read settings file.
		/// </summary>
		public static void LoadSettings()
		{
			try
			{
				Options = JsonConvert.DeserializeObject<Options>(File.ReadAllText(OptionFilePath), SerializerSettings);

				// Same null check as for the history: an empty options file falls back to
				// defaults, which are then written back to disk.
				if (Options == null)
					throw new Exception();
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
				Options = new Options();
				SaveSettings();
			}
		}

		/// <summary>
		/// Save historical file.
		/// </summary>
		public static void SaveHistorical()
		{
			lock (objLock)
			{
				var settingToStr = JsonConvert.SerializeObject(Historical, SerializerSettings);
				File.WriteAllText(HistoryFilePath, settingToStr);

				// The backup is refreshed only after the main file is fully written, so a crash
				// part-way through the write leaves the previous .bck intact for LoadHistorical to
				// recover from.
				File.Copy(HistoryFilePath, HistoryFilePath + ".bck", true);
			}
		}

		/// <summary>
		/// Save Options
		/// </summary>
		public static void SaveSettings()
		{
			lock (objLock)
			{
				var settingToStr = JsonConvert.SerializeObject(Options, SerializerSettings);
				var settingFilePath = OptionFilePath;
				File.WriteAllText(settingFilePath, settingToStr);
			}
		}

		/// <summary>
		///Define a default list of Pairmodel
		/// </summary>
		public static void Initialize()
		{
			//If the user has not saved anything yet, all instruments that MetaTrader has will be used.
			if (Options.PairModelList.Length == 0)
			{
				List<PairModel> pairList = new();

				foreach (var pair in SymbolsManager.SymbolDictionary)
				{
					// Every symbol gets the same defaults; the arguments must match the ones used
					// for newly added symbols further down.
					pairList.Add(new PairModel(pair.Key, pair.Value, true, 0.1, false, ActionType.GoLeft, 5, 10, false));
				}

				Options.PairModelList = pairList.ToArray();
				SaveSettings();
				return;
			}


			//This is an edge case, when mt5.ActiveSymbols is zero for any reason, so the pairList is overwritten with a default list of 0 pairs
			//Doing this, the user cannot Trade or see current Prices. So, force to re-load the default pair list
			if (Options.PairModelList.Length != SymbolsManager.SymbolDictionary.Count)
			{
				List<PairModel> addedPairModel = new();
				List<PairModel> newList = new();

				//Adding after checking is not preventing an exception: Collecion was changed. Need a temporal copy.
				foreach (var pair in Options.PairModelList)
				{
					//First check if the pair exist in current SymbonDictionary, so we can delete the one that does not exist
					bool pairModelExistInDictionary = SymbolsManager.SymbolDictionary.ContainsKey(pair.Symbol);
					// Collects configured pairs whose symbol the terminal no longer offers; they
					// are removed from the copy below, not from the array being iterated.
					if (!pairModelExistInDictionary)
						newList.Add(pair);
				}

				//Adding new Symbol
				foreach (var pair in SymbolsManager.SymbolDictionary)
				{
					//Check if exists into configured Pair list
					bool pairModelAlreadyConfigured = Options.PairModelList.FirstOrDefault(x => x.Symbol == pair.Key) == null;
					if (pairModelAlreadyConfigured)
					{
						addedPairModel.Add(new PairModel(pair.Key, pair.Value, true, 0.1, false, ActionType.GoLeft, 5, 10, false));
					}
				}

				//Remove invalid Pair Model from settings
				var tmpList = Options.PairModelList.ToList();

				//Remove
				foreach (var pairToRemove in newList)
				{
					tmpList.Remove(pairToRemove);
				}

				// Existing pairs keep their saved settings and order; new symbols are appended at
				// the end.
				tmpList.AddRange(addedPairModel);

				Options.PairModelList = tmpList.ToArray();
				SaveSettings();
			}
		}

		/// <summary>
		///  Clear Running trades
		/// </summary>
		public static void ClearRunningTradeHistoric()
		{
			//Move running trades to the historical transactions
			Historical.HistoricalForexTradeTransaction.AddRange(Historical.RunningsTradeList);

			//Clear running trade list
			Historical.RunningsTradeList.Clear();

			//Clear pending orders
			Historical.PendingTradeList.Clear();

			//Save historical
			SaveHistorical();
		}
	}
}
