// Stand-in for the TV UI framework's divider line.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Divider : Component
    {
        public Divider(string presetName = null)
        {
            Preset = presetName;
        }
    }
}
