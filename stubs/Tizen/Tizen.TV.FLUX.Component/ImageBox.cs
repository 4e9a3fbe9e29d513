// Stand-in for the TV UI framework's image box: loads nothing; its URL shows in the printed tree.
namespace Tizen.TV.FLUX.Component
{
    public class ImageBox : Component
    {
        public ImageBox()
        {
        }

        public ImageBox(string preset)
        {
            Preset = preset;
        }

        public enum ScaleTypes
        {
            Fit,
            Fill,
            Stretch,
        }

        public string ResourceUrl { get; set; } = "";
        public bool AutoTransparencyEnabled { get; set; }
        public Tizen.NUI.Color OverlayColor { get; set; }
        public bool UseOverlayColor { get; set; }
        public ScaleTypes ScaleType { get; set; }

        internal override string TreeUrl => ResourceUrl;
    }
}
