// Stand-in for NUI's clipping mode.
namespace Tizen.NUI
{
    public enum ClippingModeType
    {
        Disabled,
        ClipChildren,
        ClipToBoundingBox,
    }
}
