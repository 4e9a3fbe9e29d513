// Stand-in for NUI's TextLabel: its text shows in the printed tree.
namespace Tizen.NUI.BaseComponents
{
    public class TextLabel : View
    {
        public TextLabel()
        {
        }

        public bool PositionUsesPivotPoint { get; set; }

        public TextLabel(string text)
        {
            Text = text;
        }

        public string Text { get; set; } = "";
        public float PointSize { get; set; }
        public Color TextColor { get; set; }
        public bool MultiLine { get; set; }
        public string FontFamily { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        internal override string TreeText => Text;
    }
}
