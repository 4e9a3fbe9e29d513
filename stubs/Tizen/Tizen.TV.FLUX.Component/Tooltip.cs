// Stand-in for the TV UI framework's tooltip: its text shows in the printed tree.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Tooltip : Component
    {
        public Tooltip(string preset = "C_TooltipSingleLine_01", string text = "")
        {
            Preset = preset;
            Text = text;
        }

        public enum ArrowImagePosition
        {
            LEFT,
            RIGHT,
            Left = LEFT,
            Right = RIGHT,
        }

        public string Text { get; set; } = "";

        internal override string TreeText => Text;
    }
}
