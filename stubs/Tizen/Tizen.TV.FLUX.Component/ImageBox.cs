// Stand-in for the TV UI framework's image box: loads nothing; its URL shows in the printed tree.
namespace Tizen.TV.FLUX.Component
{
    public class ImageBox : Component
    {
        public ImageBuffer ImageBuffer { get; set; }
        public Tizen.NUI.SizeScalePolicyType SizeScalePolicy { get; set; }
        /// <summary>No image loads, so the natural size is zero.</summary>
        public Tizen.NUI.Size2D NaturalSize => new Tizen.NUI.Size2D(0, 0);

        public event global::System.EventHandler<ResourceReadyEventArgs> ResourceReady;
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

        /// <summary>True while an animated image plays.</summary>
        public bool Playing { get; private set; }

        public void Play() => Playing = true;

        public void Stop() => Playing = false;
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
            FitCenter,
            ScaleInside,
            ScaleToFitByAspectRatio,
            Fill,
            ScaleCrop,
        }
        /// <summary>Upload the image straight to the GPU; kept.</summary>
        public bool DirectImageUpload { get; set; }
        /// <summary>The name a voice command picks the image by.</summary>
        public string VoiceInteractionName { get; set; }
        public bool PressedStateEnabled { get; set; }
        public bool RoundCornerStrokeEnabled { get; set; }
        public bool CornerSquarenessEnabled { get; set; }
        public bool UseOverlayColor { get; set; }
        public string ThemeOverlayColorPreset { get; set; }

        public enum LoadingStatusTypes
        {
            READY,
            FAIL,
            FAILED,
            Error = FAIL,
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
