// Stand-in for the TV UI framework's two-line text tile (main and sub text).
namespace Tizen.TV.FLUX.Component
{
    public class TextTileDoubleLine : TextTileBase
    {
        public bool MainImageStrokeEnabled { get; set; }

        public TextTileDoubleLine(string preset = "C_TextTileDoubleLine_01")
        {
            Preset = preset;
        }

        public string MainText { get; set; } = "";
        public string SubText { get; set; } = "";

        internal override string TreeText => MainText;
    }
}
