// Stand-in for the TV UI framework's pointer behaviours and corner radius sizes (kept; nothing is drawn).
namespace Tizen.TV.FLUX.Component
{
    public enum PointingBehaviorMode
    {
        PointingIsFocus,
        ExecuteIsFocus,
        FocusAndScale,
        Top,
    }

    public enum UnitCornerRadiusSizeTypes
    {
        Size_12,
        Size_16,
        Size_20,
        Size_24,
        BadgeDP12,
        TileWithGap12,
        EDGE_8,
        Vga,
        Hd,
        Medium,
        All,
    }
}
