namespace FENRIREX
{
    /// <summary>
    /// Where the icon sets are found and which set to start with.
    /// </summary>
    public class IconPlatformSettings
    {
        public string dataResourcesPath;
        public FENRIREXIconPlatformTypes targetPlatform;
    }
}
