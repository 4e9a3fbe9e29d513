// Stand-in for the TV UI framework's tooltip: its text shows in the printed tree.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Tooltip : Component
    {

        public Tooltip(string style = "C_Tooltip_01")
        {
            Preset = style;
        }

        public Tooltip(string style, string text) : this(style)
        {
            Text = text;
        }

        /// <summary>The tooltip's text under its other name.</summary>
        public string Label
        {
            get => Text;
            set => Text = value;
        }

        public int MultiLineMaxWidth { get; set; }

        public enum ArrowImagePosition
        {
            PositionUp,
            PositionDown,
            PositionLeft,
            PositionRight,
            Right,
            ArrowImageDYPositionBottom,
            ArrowImageDXPositionRight,
            ArrowImageDXPositionLeft,
            TOP,
            BOTTOM,
            LEFT,
            RIGHT,
            Left = LEFT,
        }

        public string Text { get; set; } = "";
        public ArrowImagePosition ArrowPosition { get; set; }

        internal override string TreeText => Text;
    }
}
