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
        Basic,
        FrameLayout,
        HLayout,
        LAYOUT_H,
        Linear,
        LinearVertical,
        List,
        Relative,
        Type0,
        Type1,
        VLayout,
        VerticalLayout,
        WIDTH,
    }

    public enum ResizePolicyTypes
    {
        Fixed,
        FillToParent,
        FitToChildren,
        Layout,
        AutoFitToItem,
        FILL_TO_PARENT,
        FIT_TO_CHILDREN,
        FIT_TO_PARENT,
        FIT_TO_RESOURCE,
        FIXED,
        Fill,
        FillToParentWithMargin,
        FitToChild,
        FixedInUnits,
        Free,
        MATCH_PARENT,
        MatchParent,
        PreferValue,
        RESIZE_TO_CONTENT,
        SET_AS_FIXED,
        SIZE,
        SizeRelativeToParent,
        USE_ELEMENT,
        USE_PARENT_SIZE,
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
        ALIGN_BOTTOM,
        ALIGN_BOTTOM_RIGHT,
        BOTTOM_LEFT,
        CENTER,
        CENTER_VERTICAL,
        Center,
        CenterTop,
        HCenter,
        HTop,
        HcenterVcenter,
        Left,
        Middle,
        Right,
        Top,
        VBottom,
        VcenterFill,
        Horizontal,
    }

    public enum RearrangeRules
    {
        None,
        KeepItemSize,
        Center,
        FullFill,
        Horizontal,
    }
}
