/*
 * Groups three path strings and a Metatrader version value. All four are set once in the
 * constructor and are readonly afterwards, so an instance can be shared without being changed. No
 * argument is checked, so null or empty paths are kept as given.
 */
using WellaVo.Model.Enums;

namespace WellaVo.Model.MetaTrader
{
    public class MetatraderPaths
    {
        public readonly string MetatraderPath;

        public readonly string MetatraderExecutablePath;

        public readonly string MetatraderAppLocalPath;

        public readonly Metatrader MetatraderVersion;

        public MetatraderPaths(string metatraderPath, string metatraderExecutablePath, string metatraderAppLocalPath, Metatrader metatraderVersion)
        {
            MetatraderPath = metatraderPath;
            MetatraderExecutablePath = metatraderExecutablePath;
            MetatraderAppLocalPath = metatraderAppLocalPath;
            MetatraderVersion = metatraderVersion;
        }
    }
}
