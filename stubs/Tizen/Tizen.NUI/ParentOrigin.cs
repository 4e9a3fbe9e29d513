// Stand-in for NUI's parent origins.
using System;

namespace Tizen.NUI
{
    public static class ParentOrigin
    {
        public static Position TopLeft => new Position(0, 0);
        public static Position Center => new Position(0.5f, 0.5f);
    }
}
