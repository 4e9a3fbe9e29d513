// Stand-in for NUI's anchor constants: where in the parent (ParentOrigin) and in the view
// (PivotPoint) a position is taken from.
namespace Tizen.NUI
{
    public static class ParentOrigin
    {
        public static Position TopLeft => new Position(0f, 0f);
        public static Position TopCenter => new Position(0.5f, 0f);
        public static Position Center => new Position(0.5f, 0.5f);
        public static Position CenterLeft => new Position(0f, 0.5f);
        public static Position CenterRight => new Position(1f, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1f);
    }

    public static class PivotPoint
    {
        public static Position TopLeft => new Position(0f, 0f);
        public static Position TopCenter => new Position(0.5f, 0f);
        public static Position Center => new Position(0.5f, 0.5f);
        public static Position CenterLeft => new Position(0f, 0.5f);
        public static Position CenterRight => new Position(1f, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1f);
    }
}
