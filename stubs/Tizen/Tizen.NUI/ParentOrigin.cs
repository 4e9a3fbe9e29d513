// Stand-in for NUI's ParentOrigin: named points of a parent, as fractions of its size.
namespace Tizen.NUI
{
    public static class ParentOrigin
    {
        public static Position TopLeft => new Position(0, 0, 0.5f);
        public static Position Center => new Position(0.5f, 0.5f, 0.5f);
    }
}
