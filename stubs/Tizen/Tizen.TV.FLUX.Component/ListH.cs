// Stand-in for the TV UI framework's horizontal list.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ListH : ListBase
    {
        public ListH(string presetName = null) : base(presetName)
        {
        public ListH(string preset = "P_ListH_01")
        {
            Preset = preset;
        }
    }
}
