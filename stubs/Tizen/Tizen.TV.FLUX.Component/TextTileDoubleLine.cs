// Stand-in for the TV UI framework's two-line text tile (main and sub text, a check box and a progress bar).
namespace Tizen.TV.FLUX.Component
{
    public class TextTileDoubleLine : TextTileBase
    {
        public bool MainImageStrokeEnabled { get; set; }

        public TextTileDoubleLine(string preset = "C_TextTileDoubleLine_01")
        {
            Preset = preset;
        }

        public TextTileDoubleLine(string preset, bool showCheckBox) : this(preset)
        {
            CheckBoxVisibility = showCheckBox;
        }

        public string MainText { get; set; } = "";
        public string SubText1 { get; set; } = "";
        public bool CheckBoxVisibility { get; set; }
        public bool ProgressBarVisibility { get; set; }
        public int ProgressBarMinValue { get; set; }
        public int ProgressBarMaxValue { get; set; } = 100;
        public int ProgressBarCurrentValue { get; set; }

        internal override string TreeText => string.IsNullOrEmpty(SubText1) ? MainText : MainText + " / " + SubText1;
    }
}
