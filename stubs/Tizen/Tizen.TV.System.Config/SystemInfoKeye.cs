// Stand-in for the system configuration keys.

namespace Tizen.TV.System.Config
{
    public enum SystemInfoKeye
    {
        TV_SW_VERSION,
        LIVETV_SUPPORTED_DTV_SYSTEM,
        TCL_SYSTEM_INFO_KEY_PLATFORM_FEATURE_LOCAL_SET,
    }
}
