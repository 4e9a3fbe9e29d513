// Stand-in for the TV UI framework's layout enums.
namespace Tizen.TV.FLUX.Component
{
    public enum LayoutTypes
    {
        LinearLayout,
        FixedLayout,
        RelativeLayout,
        GridLayout,
        Free,
        Custom,
        Normal,
        Flux,
        VBox,
        AbsoluteLayout,
        Grid,
        LinearHorizontal,
        LINEAR_HORIZONTAL,
    }

    public enum ResizePolicyTypes
    {
        Fixed,
        FillToParent,
        FitToChildren,
        Layout,
        Fill,
        FILL_TO_PARENT,
        UseNaturalSize,
        Original,
        AspectWidth,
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
        Bottom,
        Center,
        CENTER,
        BEGIN,
    }

    public enum RearrangeRules
    {
        None,
        KeepItemSize,
    }
}
