/*
 * Stamps each message with the current date and time, hands it to any OnLog subscribers on the
 * caller's thread, and appends it to the log file when file logging is enabled. File writes go
 * through Log_, which serializes them with a shared lock. After every append, Log_ trims the file
 * once it has grown to 4 MB or more.
 */
using WellaVo.Settings;
using System;
using System.IO;
using System.Threading.Tasks;

namespace WellaVo.Managers
{
	public static class Logger
	{
		/// <summary>
		/// Held by Log_ around both the append and the trim, so concurrent background writes never
		/// touch the file at the same time.
		/// </summary>
		public static object lockObject = new object();
		public static event Action<string> OnLog;
		/// <summary>
		/// Returns before the file write, which runs in a thread-pool task; the timestamp is taken
		/// again inside the task, so it can differ from the one sent to OnLog.
		/// </summary>
		public static void Log(string log)
		{
			if (OnLog != null)
			{
				OnLog(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + log);
			}
			Task.Run(delegate
			{
				Log_(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + log);
			});
		}
		/// <summary>
		/// Writes the file on the caller's thread, so the line is appended (and the file possibly
		/// trimmed) before this returns.
		/// </summary>
		public static void LogSynchrone(string log)
		{
			if (OnLog != null)
			{
				OnLog(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + log);
			}
			string t = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + log;
			Log_(t);
		}
		private static decimal GetMBFromByte(decimal a)
		{
			// Divides by 1024 twice, so 4194304 bytes gives 4.
			return a / 1024 / 1024;
		}
		/// <summary>
		/// Copies the log to a .temp file, counts its lines, then rewrites the log from the copy
		/// without its leading quarter; any exception is swallowed.
		/// </summary>
		public static void AjustLogFileSize()
		{
			try
			{
				string path = SettingsManager.LogFilePath;
				if (!File.Exists(path))
				{
					return;
				}
				using (StreamReader streamReader4 = new StreamReader(path))
				{
					if (GetMBFromByte(streamReader4.BaseStream.Length) < 4m)
					{
						return;
					}
				}
				string tempFileName = path + ".temp";
				File.Copy(path, path + ".temp", overwrite: true);
				using StreamReader streamReader = new StreamReader(tempFileName);
				int lines = 0;
				while (streamReader.ReadLine() != null)
				{
					lines++;
				}
				lines /= 4;
				// The reader has buffered the whole file, so the buffer must be discarded before
				// the rewind or ReadLine would continue from stale data.
				streamReader.DiscardBufferedData();
				streamReader.BaseStream.Seek(0L, SeekOrigin.Begin);
				File.WriteAllText(path, string.Empty);
				using StreamWriter streamWriter = new StreamWriter(path);
				string content;
				while ((content = streamReader.ReadLine()) != null)
				{
					lines--;
					if (lines <= 0)
					{
						streamWriter.WriteLine(content);
					}
				}
				streamWriter.Close();
				streamWriter.Dispose();
				streamReader.Close();
				streamReader.Dispose();
				File.Delete(tempFileName);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// The loop reassigns ex, but the outer exception is kept for the task, so its ToString,
		/// which includes the inner exceptions, reaches the file.
		/// </summary>
		public static void Log(Exception ex)
		{
			Exception outer = ex;
			if (OnLog != null)
			{
				OnLog(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + ex.Message);
			}
			if (OnLog != null)
			{
				OnLog(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + ex.StackTrace);
			}
			// Each level of the inner-exception chain raises two OnLog events, one for its message
			// and one for its stack trace.
			while (ex.InnerException != null)
			{
				ex = ex.InnerException;
				if (OnLog != null)
				{
					OnLog(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + ex.Message);
				}
				if (OnLog != null)
				{
					OnLog(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + ex.StackTrace);
				}
			}
			Task.Run(delegate
			{
				try
				{
					Log_(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + outer?.ToString());
				}
				catch
				{
					// If ToString throws, only the outer message is written.
					Log_(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " " + outer.Message);
				}
			});
		}
		private static void Log_(string a)
		{
			if (SettingsManager.Options.LogToFileEnabled)
			{
				lock (lockObject)
				{
					// Each piece separated by the U+001A control character is written as its own
					// line.
					string[] array = a.Split('\u001a');
					using (StreamWriter streamWriter = new StreamWriter(SettingsManager.LogFilePath, append: true))
					{
						string[] array2 = array;
						foreach (string value in array2)
						{
							streamWriter.WriteLine(value);
						}
					}
					// Trimming runs inside the lock, so no other append can slip in between the
					// copy and the rewrite.
					AjustLogFileSize();
				}
			}
		}
	}
}
