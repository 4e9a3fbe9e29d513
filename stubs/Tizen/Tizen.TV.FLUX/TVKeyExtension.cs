// Stand-in for the TV UI framework's key helpers: which keys come from a remote's wheel (WheelUp, WheelDown).
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static class TVKeyExtension
    {
        public static bool IsWheelEvent(Key key) => key?.KeyPressedName == "WheelUp" || key?.KeyPressedName == "WheelDown";
    }
}
