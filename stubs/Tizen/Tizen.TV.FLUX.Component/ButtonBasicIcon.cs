// Stand-in for the TV UI framework's icon button: its icon URL shows in the printed tree.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ButtonBasicIcon : ButtonBase
    {
        public ButtonBasicIcon(string presetName = "C_ButtonBasicIcon_01", string name = null)
        {
            Preset = presetName;
            if (name != null) Name = name;
            Focusable = true;
        }

        public string IconResourceURL { get; set; } = "";

        internal override string TreeUrl => IconResourceURL;
    }
}
