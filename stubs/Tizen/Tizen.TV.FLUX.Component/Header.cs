// Stand-in for the TV UI framework's screen header: its text shows in the printed tree.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Header : Component
    {
        public Header(string preset = "C_Header_01")
        {
            Preset = preset;
            ComponentArea = new Layout { Name = "ComponentArea" };
            Add(ComponentArea);
        }

        public string Text { get; set; } = "";
        public bool ExpandBgWidthToUIArea { get; set; }

        /// <summary>The header's area for a caller's components.</summary>
        public Layout ComponentArea { get; private set; }

        internal override string TreeText => Text;
    }
}
