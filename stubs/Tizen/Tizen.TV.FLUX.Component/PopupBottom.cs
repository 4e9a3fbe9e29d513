// Stand-in for the TV UI framework's bottom popup.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBottom : PopupBase
    {
        public PopupBottom(string presetName = null)
        {
            Preset = presetName;
        public PopupBottom(string preset = "P_PopupBasicBottom_01") : base(preset)
        {
        }
    }
}
