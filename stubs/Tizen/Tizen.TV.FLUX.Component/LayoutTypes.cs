// Stand-in for the TV UI framework's layout enums.
namespace Tizen.TV.FLUX.Component
{
    public enum LayoutTypes
    {
        LinearLayout,
        FixedLayout,
        RelativeLayout,
        GridLayout,
        ABSOLUTE,
        Absolute,
        Border,
        Flex,
        FlexLayout,
        FlowLayout,
        FrameLayout,
        Horizontal,
        HorizontalLayout,
        Linear,
        LinearHorizontal,
        None,
        ROW,
        StackLayout,
    }

    public enum ResizePolicyTypes
    {
        Fixed,
        FillToParent,
        FitToChildren,
        Layout,
        ExtendToPadding,
        FILL_TO_PARENT,
        FIT_TO_CHILDREN,
        Fill,
        FillByFillRatio,
        FillToParentConstraint,
        FillToParentRatio,
        FitToChildrenPlusPadding,
        FitToContents,
        FixedToParent,
        OriginalSize,
        ResizeToChildren,
        ResizeToParent,
        SameToSibling,
        SizeRelativeToParent,
        USE_NATURAL_SIZE_AND_KEEP_ASPECT_RATIO,
        UnitSize,
        UseNaturalSize,
        UseOwn,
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
        BOTTOM,
        BOTTOM_LEFT,
        Bottom,
        Center,
        CenterHorizontal,
        HCenter,
        HorizontalCenter,
        LeadingTop,
        Left,
        MiddleCenter,
        MiddleLeft,
        MiddleOfBottom,
        MiddleOfTop,
        MiddleRight,
        Right,
        TOP,
        Top,
        VCENTER,
        VCenter,
        VerticalCenter,
    }

    public enum RearrangeRules
    {
        None,
        KeepItemSize,
        Horizontal,
        LeftRight,
        LeftToRight,
        REASSIGN_SIZE,
        Vertical,
    }
}
