// Stand-in for the TV UI framework's loading animation.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Loading : Component
    {
        public Loading(string presetName = null)
        {
            Preset = presetName;
        }
    }
}
