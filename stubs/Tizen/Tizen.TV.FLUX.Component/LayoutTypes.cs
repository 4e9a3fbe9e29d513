// Stand-in for the TV UI framework's layout enums.
namespace Tizen.TV.FLUX.Component
{
    public enum LayoutTypes
    {
        LinearLayout,
        FixedLayout,
        RelativeLayout,
        GridLayout,
        AbsoluteLayout,
        BorderLayout,
        FLEX_BOX,
        FlowLayout,
        FluxLayout,
        Horizontal,
        HorizontalLayout,
        LINEAR_HORIZONTAL,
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
        AUTO_FIT,
        FIXED,
        Fill,
        KEEP_ASPECT_RATIO,
        LIST,
        MatchParent,
        MinResizeToItems,
        ResizeToChildMaximum,
        UseNaturalSize,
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
        BOTTOMCENTER,
        BOTTOM_CENTER,
        Bottom,
        Center,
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
