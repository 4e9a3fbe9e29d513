// Stand-in for the TV UI framework's button base: capsule shapes.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ButtonBase : Component
    {
        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition position)
        {
            tooltip.Hide();
            Add(tooltip);
        }

        public enum CapsuleTypes
        {
            NONE,
            BOTH,
            PAIR,
            Adaptive,
        }
    }
}
