/*
 * Immutable holder for three version numbers, set once through the constructor and exposed as
 * get-only properties.
 */
namespace Quavilor.Tizen.Mcf
{
    public class Version
    {
        // Properties
        public long AppVersion { get; }
        public long CoreVersion { get; }
        public int PlatformVersion { get; }

        public Version(long appVersion, long coreVersion, int platformVersion)
        {
            AppVersion = appVersion;
            CoreVersion = coreVersion;
            PlatformVersion = platformVersion;
        }
    }
}
