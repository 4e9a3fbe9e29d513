// Stand-in for the TV UI framework's scroll types of a scroll-view item.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public enum ScrollTypes
    {
        Focus,
        Snap,
        Each,
        Partial,
        NoScroll,
        UnitOffset,
        Bottom,
        Fit,
        Magnify,
        Nearest,
        Normal,
        Top,
    }
}
