// Stand-in for the TV UI framework's image tile with its text below the image.
namespace Tizen.TV.FLUX.Component
{
    public class ImageTileBottom : Component
    {
        public string SubText1 { get; set; } = "";

        public ImageTileBottom(string preset = "C_ImageTileBottom_01")
        {
            Preset = preset;
            Focusable = true;
        }

        public string MainText { get; set; } = "";
        public string MainImageResourceURL { get; set; } = "";

        internal override string TreeText => MainText;
        internal override string TreeUrl => MainImageResourceURL;
    }
}
