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
        BorderLayout,
        FLEX_BOX,
        FlowLayout,
        FluxLayout,
        Horizontal,
        HorizontalLayout,
        LayerLayout,
        LayoutLinear,
        LinearVertical,
        Relative,
        TableLayout,
        UplusLayout,
        Vertical,
        VerticalLayout,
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
        AUTO_FIT,
        FIXED,
        KEEP_ASPECT_RATIO,
        LIST,
        MatchParent,
        MinResizeToItems,
        ResizeToChildMaximum,
        WRAP_CONTENT,
        WrapContent,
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
        BOTTOMCENTER,
        BOTTOM_CENTER,
        CenterV,
        HCenter,
        Left,
        MIDDLE_START,
        Right,
        TOPCENTER,
        Top,
        TopStart,
        VCENTER,
        VCenter,
        VERTICAL_CENTER,
    }

    public enum RearrangeRules
    {
        None,
        KeepItemSize,
    }
}
