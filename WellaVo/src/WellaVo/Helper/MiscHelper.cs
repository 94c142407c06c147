/*
 * Checks for a working internet connection through a chain of fallback probes, and exports trades
 * to a CSV file. Connectivity tries a ping first, then two HTTP reads, returning as soon as one
 * succeeds. The dialog-based export only picks a path and hands it to the path-based overload,
 * which does the writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using WellaVo.Model;

namespace WellaVo.Helper
{
    public static class MiscHelper
    {
        /// <summary>
        /// Each probe's exception is swallowed so the next probe runs, and false is returned only
        /// when the ping and both URLs fail.
        /// </summary>
        public static bool IsInternetConnected()
        {
            var pingReply = default(PingReply);
            var hasInternet = false;
            var pinger = new Ping();
            var stopWatch = default(DateTime);
            
            try
            {
                // Only the seconds field is printed, before and after the ping, as a rough timing
                // trace.
                stopWatch = DateTime.Now;
                Console.WriteLine(stopWatch.Second);
                var googleIpAddress = "8.8.8.8";
                pingReply = pinger.Send(googleIpAddress, 2000);

                // A non-success status, such as a timeout after 2000 ms, falls through to the web
                // checks rather than returning false.
                if (pingReply != null && pingReply.Status == IPStatus.Success)
                {
                    stopWatch = DateTime.Now;
                    Console.WriteLine(stopWatch.Second);
                    hasInternet = true;
                    return hasInternet;
                }
            }
            catch
            {
                // Dummy catch.
            }

            // Try the forced connection if ping failed
            try
            {
                using var webClient = new WebClient();
                // Opening the response stream is the whole test; nothing is read before it is
                // disposed.
                using (var _ = webClient.OpenRead("https://www.google.com"))
                {
                    hasInternet = true;
                    return hasInternet;
                }
            }
            catch
            {
                // Dummy catch.
            }

            // Try the forced connection if google URL failed
            try
            {
                using var webClient2 = new WebClient();
                using (var _ = webClient2.OpenRead("https://www.lannetia.com"))
                {
                    hasInternet = true;
                    return hasInternet;
                }
            }
            catch
            {
                // Dummy catch.
            }

            hasInternet = false;

            return hasInternet;
        }

        /// <summary>
        /// Asks where to save and writes the trades there as CSV; nothing is written when the
        /// dialog is cancelled.
        /// </summary>
        public static void ExportHistoricToCSV(IEnumerable<ForexItem> items)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { FileName = "history.csv", DefaultExt = ".csv", Filter = "CSV (*.csv)|*.csv" };
            // ShowDialog returns bool?, so both false and null count as cancelled.
            if (dialog.ShowDialog() == true)
                ExportHistoricToCSV(items, dialog.FileName);
        }

        /// <summary>
        /// One ForexItem.ToCSV row per trade.
        /// </summary>
        public static void ExportHistoricToCSV(IEnumerable<ForexItem> items, string fileName)
        {
            // Creates or overwrites the file with no header row, and an empty sequence gives an
            // empty file.
            File.WriteAllLines(fileName, items.Select(item => item.ToCSV()));
        }
    }
}
