// Stand-in for NUI's small enums of view placement and pointer input.
namespace Tizen.NUI
{
    public enum MouseButton
    {
        Invalid = -1,
        Primary = 1,
        Secondary = 3,
        Tertiary = 2,
    }

    public enum DrawModeType
    {
        Normal,
        Overlay2D,
    }

    public enum DeviceSubClassType
    {
        None,
    }

    public enum PointerBoundary
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
    }
}
