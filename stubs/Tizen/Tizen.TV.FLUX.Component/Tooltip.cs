// Stand-in for the TV UI framework's tooltip: a label attached to a component.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Tooltip : Component
    {
        public enum ArrowImagePosition
        {
            TOP,
            BOTTOM,
            LEFT,
            RIGHT,
        }

        public Tooltip(string presetName = null, string name = null)
        {
            Preset = presetName;
            if (name != null) Name = name;
        }

        public string Label { get; set; } = "";
        public int MultiLineMaxWidth { get; set; }

        internal override string TreeText => Label;
    }
}
