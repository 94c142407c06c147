/*
 * Bundles three path strings and a flag into readonly fields set once by the constructor, so an
 * instance never changes after creation.
 */
namespace MetatraderApi.Client.Legacy;

public class MetatraderPaths
{
    public readonly string MetatraderPath;
    public readonly string MetatraderExecutablePath;
    public readonly string MetatraderAppLocalPath;
    public readonly bool IsMt4;

    /// <summary>
    /// Arguments are stored as given, with no null, empty or existence checks.
    /// </summary>
    public MetatraderPaths(string metatraderPath, string metatraderExecutablePath, string metatraderAppLocalPath, bool isMt4)
    {
        MetatraderPath = metatraderPath;
        MetatraderExecutablePath = metatraderExecutablePath;
        MetatraderAppLocalPath = metatraderAppLocalPath;
        IsMt4 = isMt4;
    }
}
