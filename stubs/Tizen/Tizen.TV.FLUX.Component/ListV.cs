// Stand-in for the TV UI framework's vertical list: one item view a data item, made by its Bridge.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ListV : ListBase
    {
        public ListV(string preset = "P_ListV_01")
        {
            Preset = preset;
        }
    }
}
