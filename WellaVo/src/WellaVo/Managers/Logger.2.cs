/*
 * Timestamps log text, passes it to OnLog listeners and, when file logging is enabled in the
 * options, appends it to SettingsManager.LogFilePath. Log queues the file write on the thread
 * pool, LogSynchrone writes on the caller's thread, and the exception overload sends the message
 * and stack trace of every nested exception to listeners. Every append holds lockObject and is
 * followed by AjustLogFileSize. Once the file reaches 2 MiB, that method keeps only its later half
 * of lines.
 */
using WellaVo.Settings;
using System;
using System.IO;
using System.Threading.Tasks;

namespace WellaVo.Managers
{
    public static class Logger
    {
        public static event Action<string> OnLog;

        public static void Log(string log)
        {
            // The handler is copied to a local first, so a handler removed after the null check is
            // not called as null.
            var action = OnLog;
            if (action != null)
                action($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {log}");
            // The write is not awaited, so a failure inside it never reaches the caller.
            Task.Run(() => WriteInLog($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {log}"));
        }

        public static void LogSynchrone(string log)
        {
            var action = OnLog;
            if (action != null)
                action($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {log}");
            // Because this runs on the calling thread, the line is already in the file when the
            // method returns.
            WriteInLog($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {log}");
        }

        static decimal ConvertFromBytes(decimal a)
        {
            // Example: 3,145,728 bytes / 1024 / 1024 = 3.
            return a / 1024 / 1024;
        }

        /// <summary>
        /// Serializes appends and trimming, so a trim never runs while another append is under way.
        /// </summary>
        public static object lockObject = new object();

        public static void AjustLogFileSize()
        {
            // Any failure, such as a file held open elsewhere, is swallowed, and the file is left
            // untrimmed until the next write.
            try
            {
                var pathFile = SettingsManager.LogFilePath;

                if (!File.Exists(pathFile))
                    return;

                using (var sr = new StreamReader(pathFile))
                {
                    var _bytes = sr.BaseStream.Length;
                    var size = ConvertFromBytes(_bytes);
                    // The threshold is 2 MiB, which is 2,097,152 bytes.
                    var isBig = size >= 2;

                    if (isBig)
                    {
                        sr.Dispose();
                        sr.Close();

                        // The copy is read while the original is truncated and rewritten, and it
                        // is deleted afterwards.
                        var tempFile = $"{pathFile}.haha";
                        File.Copy(pathFile, $"{pathFile}.haha", true);
                        using (var temp = new StreamReader(tempFile))
                        {
                            var idx = 0;
                            while (temp.ReadLine() != null)
                            {
                                idx++;
                            }

                            // Example: 1001 lines gives idx 500, so the first 500 lines are
                            // dropped and the last 501 are kept.
                            idx = idx / 2;
                            // Rewinding and discarding the reader's buffer make ReadLine start
                            // again from the first line.
                            temp.BaseStream.Seek(0, SeekOrigin.Begin);
                            temp.DiscardBufferedData();

                            File.WriteAllText(pathFile, string.Empty);

                            using (var file = new StreamWriter(pathFile))
                            {
                                string line = null;

                                while ((line = temp.ReadLine()) != null)
                                {
                                    var skipCharacter = idx > 0;
                                    idx--;
                                    if (!skipCharacter)
                                    {
                                        file.WriteLine(line);
                                    }
                                }
                                file.Close();
                            }
                            temp.Close();
                            temp.Dispose();
                            File.Delete(tempFile);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Log(Exception ex)
        {
            var outer = ex;
            var action = OnLog;
            if (action != null)
                action($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {ex.Message}");
            var action2 = OnLog;
            if (action2 != null)
                action2($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {ex.StackTrace}");

            // Walks the InnerException chain so every nested message and stack trace reaches
            // listeners; the outer exception, whose ToString holds the inner ones, is written to the
            // file.
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;

                var act3 = OnLog;
                if(act3 != null)
                    act3($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {ex.Message}");


                var act4 = OnLog;
                if(act4 != null)
                    act4($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {ex.StackTrace}");
            }

            Task.Run(() => WriteInLog(outer));
        }

        static void WriteInLog(string a)
        {
            if (SettingsManager.Options.LogToFileEnabled)
            {
                lock (lockObject)
                {
                    // Each '\r'-separated piece becomes its own line, and empty pieces are
                    // skipped.
                    var val = a.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    using (var sw = new StreamWriter(SettingsManager.LogFilePath, true))
                    {
                        foreach (var inside in val)
                        {
                            sw.WriteLine(inside);
                        }
                    }

                    // Called while the lock is held, so each append is checked for size before the
                    // next one starts.
                    AjustLogFileSize(); 
                }
            }
        }

        private static void WriteInLog(Exception a)
        {
            try
            {
                // Exception.ToString includes the type, stack trace and inner exceptions. If this
                // fails, the write is retried with only Message.
                WriteInLog($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {a}");
            }
            catch
            {
                WriteInLog($"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToLongTimeString()} {a.Message}");
            }
        }
    }
}
