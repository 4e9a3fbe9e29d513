// Stand-in for the TV UI framework's names of a component's visual states.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public static class StateUtility
    {
        public const string Normal = "Normal";
        public const string Focused = "Focused";
        public const string Selected = "Selected";
        public const string Disabled = "Disabled";
    }
}
