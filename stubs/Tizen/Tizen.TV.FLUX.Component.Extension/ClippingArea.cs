// Stand-in for the TV UI framework's clipping area of a list: kept, nothing is clipped.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class ClippingArea
    {
        public string ExpandingType { get; set; }
        public Extents ClippingUnitArea { get; set; }
    }
}
