// Stand-in for the TV UI framework's single-line text tile, with its optional check box.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileSingleLine : Component
    {
        public TextTileSingleLine(string preset = "C_TextTileSingleLine_01", bool checkBox = false)
        {
            Preset = preset;
            Focusable = true;
            CheckBoxVisibility = checkBox;
        }

        public string MainText { get; set; } = "";
        public string SubText1 { get; set; } = "";
        public string MainImageResourceURL { get; set; } = "";
        public UnitSize ComponentAreaUnitSize { get; set; }
        public Padding InfoAreaPadding { get; set; }
        public HorizontalAlignment MainTextHorizontalAlignment { get; set; }
        public bool CheckBoxVisibility { get; set; }
        public bool Checked { get; set; }

        internal override string TreeText => MainText + (CheckBoxVisibility ? (Checked ? " [x]" : " [ ]") : "");
    }
}
