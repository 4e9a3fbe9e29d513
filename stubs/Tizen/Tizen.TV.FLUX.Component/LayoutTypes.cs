// Stand-in for the TV UI framework's layout enums.
namespace Tizen.TV.FLUX.Component
{
    public enum LayoutTypes
    {
        LinearLayout,
        FixedLayout,
        RelativeLayout,
        GridLayout,
    }

    public enum ResizePolicyTypes
    {
        Fixed,
        FillToParent,
        FitToChildren,
        Layout,
    }

    public enum Aligns
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        CenterCenter,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        Fill,
    }

    public enum RearrangeRules
    {
        None,
        KeepItemSize,
    }
}
