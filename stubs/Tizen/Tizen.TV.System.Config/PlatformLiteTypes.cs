// Stand-in for the TV's platform kinds read from SYS_INFO_KEY_TIZENTV_PLATFORM_SMART_TYPE_INT_VALUE.
namespace Tizen.TV.System.Config
{
    public enum PlatformLiteTypes
    {
        Normal,
        Lite,
    }
}
