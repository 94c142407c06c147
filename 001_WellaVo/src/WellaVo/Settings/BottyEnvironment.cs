using System;
using System.IO;

namespace WellaVo.Settings
{
    internal static class BottyEnvironment
    {
        /// <summary>
        /// True when the program runs through the .NET host ("dotnet WellaVo.dll") rather than its
        /// own executable; its files then go to the common application data folder.
        /// </summary>
        public static bool DotNetMode => string.Equals(Path.GetFileNameWithoutExtension(Environment.ProcessPath), "dotnet", StringComparison.OrdinalIgnoreCase);
    }
}
