// Stand-in for the TV UI framework's text box: its text shows in the printed tree.
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class TextBox : Component
    {
        public static class Overflow
        {
            public const int END = OverflowOptionType.Ellipsis;
            public const int END_ELLIPSIS = OverflowOptionType.Ellipsis;
        }

        /// <summary>Values of OverflowOption.</summary>
        public static class OverflowMode
        {
            public const int MARQUEE = OverflowOptionType.Marquee;
        }

        public TextBox(string preset = "C_TextBoxSingleLine_01")
        {
            Preset = preset;
        }

        public event global::System.EventHandler Relayout;

        public string Text { get; set; } = "";
        public float PointSize { get; set; }
        public string ThemeTextColorChip { get; set; }
        public string ThemeTextColorPreset { get; set; }
        public HorizontalAlignment HorizontalAlign { get; set; }
        public VerticalAlignment VerticalAlign { get; set; }
        public int OverflowOption { get; set; }

        /// <summary>Values of OverflowOption.</summary>
        public static class OverFlowOptions
        {
            public const int NONE = 0;
        }
        public string TextWeight { get; set; }
        public bool MultiLine { get; set; }
        public int OutStrokeWidth { get; set; }
        public Color TextColor { get; set; }
        public bool EnableMarkup { get; set; }

        /// <summary>The text's own size in pixels: nothing is measured, so 0 x 0.</summary>
        public Size2D NaturalSize { get; } = new Size2D(0, 0);

        public static class OverflowOptionTypes
        {
            public const int ELLIPSIS = OverflowOptionType.Ellipsis;
        }

        /// <summary>Text focus (the cursor and marquee): nothing to draw here.</summary>
        public void SetFocus()
        {
        }

        public void KillFocus()
        {
        }

        /// <summary>The values OverflowOption takes.</summary>
        public static class TextBoxOverflowOption
        {
            public const int Clipping = 0;
        }

        /// <summary>The values OverflowOption takes.</summary>
        public static class OverflowOptions
        {
            public const int Ellipsis = 1;
            public const int ClipDynamically = 2;
            public const int Marquee = OverflowOptionType.Marquee;
            public const int Ellipsize = Ellipsis;
        }

        /// <summary>The values OverflowOption takes.</summary>
        public static class TextBoxOverflowTypes
        {
            public const int Non = 0;
            public const int WrapOut = OverflowOptionType.WrapWord;
        }

        /// <summary>The values OverflowOption takes: text shrinks to fit (kept; nothing is measured).</summary>
        public static class LabelOverflow
        {
            public const int Shrink = 4;
            public const int ShrinkTail = 5;
            public const int ShrinkSketchOT = 6;
        }

        /// <summary>Marquee scrolling of a long text and its pause between loops in seconds; kept.</summary>
        public bool EnableAutoScroll { get; set; }
        public float AutoScrollLoopDelay { get; set; }

        public event EventHandler EnlargeChangedEvent;

        /// <summary>Nothing is laid out: one line of text, however long.</summary>
        public int LineCount => 1;

        public float GetHeightForWidth(float width) => PointSize;

        internal override string TreeText => Text;
    }
}
