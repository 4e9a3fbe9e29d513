// Stand-in for the TV UI framework's bottom popup: title, text and buttons.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBottom : PopupBase
    {
        public PopupBottom(string preset = "P_PopupSmallBottom_01")
        {
            Preset = preset;
        }
    }
}
