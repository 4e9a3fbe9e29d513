// Stand-in for the TV UI framework's on/off switch: shows its state; the component that holds it
// (a tile) takes the focus and turns it over.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Switch : Component
    {
        public Switch(string preset = "C_Switch_01")
        {
            Preset = preset;
        }

        public bool Checked { get; set; }

        internal override string TreeText => Checked ? "on" : "off";
    }
}
