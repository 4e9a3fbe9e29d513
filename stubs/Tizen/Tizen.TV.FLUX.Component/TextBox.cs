// Stand-in for the TV UI framework's text box: its text shows in the printed tree.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class TextBox : ComponentBase
    {
        public TextBox(string preset = "C_TextBoxSingleLine_01")
        {
            Preset = preset;
        }

        public string Text { get; set; } = "";
        public float PointSize { get; set; }
        public string ThemeTextColorChip { get; set; }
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

        internal override string TreeText => Text;
    }
}
