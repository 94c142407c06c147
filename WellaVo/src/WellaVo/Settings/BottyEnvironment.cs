using System;
using System.IO;

namespace WellaVo.Settings
{
    internal static class BottyEnvironment
    {
        /// <summary>
        /// True when the program's folder can't be written (installed read-only); its files then
        /// go to the common application data folder. Checked once, at first use.
        /// </summary>
        public static bool DotNetMode { get; } = !IsWritable(AppContext.BaseDirectory);

        private static bool IsWritable(string folder)
        {
            try
            {
                var probe = Path.Combine(folder, Path.GetRandomFileName());
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
