// Stand-in for NUI's pivot points.
using System;

namespace Tizen.NUI
{
    public static class PivotPoint
    {
        public static Position TopLeft => new Position(0, 0);
        public static Position Center => new Position(0.5f, 0.5f);
    }
}
