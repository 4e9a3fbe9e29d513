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

        public string ResourceUrl { get; set; } = "";
        public ScaleTypes ScaleType { get; set; }
        public string AlphaMaskUrl { get; set; }
        public bool CropToMask { get; set; }

        public enum ScaleTypes
        {
            FitXY,
            CenterInside,
            CenterCrop,
            FitCenterCrop,
            Stretch,
            Fit,
        }
        public bool UseOverlayColor { get; set; }
        public string ThemeOverlayColorPreset { get; set; }

        public bool AutoTransparencyEnabled { get; set; }
        public Tizen.NUI.Color OverlayColor { get; set; }

        internal override string TreeUrl => ResourceUrl;
    }
}
