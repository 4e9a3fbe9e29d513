// Stand-in for the TV UI framework's icon button: focusable; its icon shows in the printed tree.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ButtonBasicIcon : Component
    {
        /// <summary>A button of that style with extra style data (kept).</summary>
        public ButtonBasicIcon(string style, object styleData) : this(style)
        {
            StyleData = styleData;
        }

        public object StyleData { get; }

        public void DettachTooltip(Tooltip tooltip)
        {
            if (tooltip != null && tooltip.GetParent() == this) Remove(tooltip);
        }

        public ButtonBasicIcon(string style = "C_ButtonBasicIcon_01")
        {
            Preset = style;
            Focusable = true;
        }

        public ButtonBasicIcon(string style, string name) : this(style)
        {
            if (name != null) Name = name;
        }

        public UnitSize IconSize { get; set; }
        public string IconResourceURL { get; set; } = "";

        /// <summary>The tooltip shown with the button: a child of it in the tree.</summary>
        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition position)
        {
            if (tooltip == null) return;
            tooltip.ArrowPosition = position;
            Add(tooltip);
        }

        internal override string TreeUrl => IconResourceURL;

        internal override string TreeText => Disabled ? "(disabled)" : null;
    }
}
