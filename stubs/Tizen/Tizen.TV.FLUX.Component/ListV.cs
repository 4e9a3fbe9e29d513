// Stand-in for the TV UI framework's vertical list: Up/Down move between its items.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ListV : ListBase
    {
        public ListBase.ClippingArea ExpandingClippingArea { get; set; }

        public ListV(string preset = "P_ListV_01")
        {
            Preset = preset;
        }

        protected override bool Vertical => true;

        public bool AutoEditModeEnabled { get; set; }
        public bool AutoFocusEnabled { get; set; }
        public bool BounceBackWithFocusMovementEnabled { get; set; }
        public int EditModeFocusedItemGap { get; set; }
        public int EditModeIndicatorGap { get; set; }
        public bool EnableScrollBarTouchable { get; set; }
        public bool PressFeedbackEnabled { get; set; }
        public int ScrollbarGap { get; set; }

        public void EditModeExit(bool apply)
        {
        }
    }
}
