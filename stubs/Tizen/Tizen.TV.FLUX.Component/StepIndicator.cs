// Stand-in for the TV UI framework's step indicator of a guide.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class StepIndicator : Component
    {
        public StepIndicator(string preset = "C_StepIndicator_01")
        {
            Preset = preset;
        }
    }
}
