// Stand-in for the TV UI framework's on/off switch.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Switch : Selection
    {
        public Switch(string presetName = null)
        {
            Preset = presetName;
            Focusable = true;
        }

        public bool Checked
        {
            get => CheckState;
            set => CheckState = value;
        }

        /// <summary>Ends the switch's animation: nothing is animated here.</summary>
        public void Stop(FrameImageBox.EndActions action)
        {
        }
    }
}
