// Stand-in for the shared system configuration keys.

namespace Tizen.TV.System.Config
{
    public enum SystemInfoKeyShare
    {
        FW_360VR_SUPPORT = 1000,
    }
}
