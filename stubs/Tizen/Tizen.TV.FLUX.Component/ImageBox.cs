// Stand-in for the TV UI framework's image box: loads nothing; its URL shows in the printed tree.
namespace Tizen.TV.FLUX.Component
{
    public class ImageBox : Component
    {
        public event global::System.EventHandler<ResourceReadyEventArgs> ResourceReady;
        public bool RoundCornerEnabled { get; set; }
        public bool SynchronousLoading { get; set; }
        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }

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
            CENTER_CROP,
        }
        public bool UseOverlayColor { get; set; }
        public string ThemeOverlayColorPreset { get; set; }

        public enum LoadingStatusTypes
        {
            READY,
            FAIL,
            FAILED,
        }

        public class ResourceReadyEventArgs : global::System.EventArgs
        {
        }

        public LoadingStatusTypes LoadingStatus { get; set; }

        public bool AutoTransparencyEnabled { get; set; }
        public Tizen.NUI.Color OverlayColor { get; set; }

        internal override string TreeUrl => ResourceUrl;
    }
}
