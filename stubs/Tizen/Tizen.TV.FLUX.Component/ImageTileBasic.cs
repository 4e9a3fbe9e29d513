// Stand-in for the TV UI framework's basic image tile.
namespace Tizen.TV.FLUX.Component
{
    public class ImageTileBasic : Component
    {
        public ImageTileBasic(string preset = "C_ImageTileBasic_01")
        {
            Preset = preset;
        }

        public string MainImageResourceURL { get; set; } = "";

        internal override string TreeUrl => MainImageResourceURL;
    }
}
