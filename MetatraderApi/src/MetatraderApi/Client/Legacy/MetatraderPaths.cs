/*
 * Bundles three path strings and a flag for one installation, all stored in readonly fields that
 * are set only by the constructor.
 */
namespace MetatraderApi.Client.Legacy;

public class MetatraderPaths
{
    public readonly string MetatraderPath;
    public readonly string MetatraderExecutablePath;
    public readonly string MetatraderAppLocalPath;
    public readonly bool IsMt4;

    /// <summary>
    /// Copies each argument in as given, with no checks, so null or empty paths are kept.
    /// </summary>
    public MetatraderPaths(string metatraderPath, string metatraderExecutablePath, string metatraderAppLocalPath,
        bool isMt4)
    {
        MetatraderPath = metatraderPath;
        MetatraderExecutablePath = metatraderExecutablePath;
        MetatraderAppLocalPath = metatraderAppLocalPath;
        IsMt4 = isMt4;
    }

    
}
