// Stand-in for the TV UI framework's input device manager: whether the focus effect (remote control input) is on.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class InputDeviceManager
    {
        public static InputDeviceManager Instance { get; } = new InputDeviceManager();

        public bool FocusEffectEnabled { get; set; } = true;
    }
}
