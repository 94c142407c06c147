using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace RestClientIxtario
{
    /// <summary>
    /// Gives access to the program's settings file, appsettings.json beside the program (another file can be set in its place).
    /// </summary>
    public static class Controller
    {
        public static AppSettings Settings { get; set; } = new AppSettings(Path.Combine(AppContext.BaseDirectory, "appsettings.json"));
    }

    /// <summary>
    /// Reads top-level string values of a JSON settings file, e.g. "Server_Url"; a missing file or
    /// key gives null.
    /// </summary>
    public class AppSettings
    {
        private readonly JObject _values;

        public AppSettings(string path)
        {
            _values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public string GetAppSetting(string key)
        {
            return (string)_values[key];
        }
    }
}
