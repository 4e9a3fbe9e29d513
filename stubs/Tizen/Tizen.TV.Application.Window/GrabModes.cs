// Stand-in for the TV application window's key grab modes.
namespace Tizen.TV.Application.Window
{
    public enum GrabModes
    {
        TOPMOST,
        SHARED,
        OR_EXCLUSIVE,
        EXCLUSIVE,
        NON_EXCLUSIVE,
    }
}
