// Stand-in for the TV UI framework's image box: loads nothing; its URL shows in the printed tree.
// No image loads, so ResourceReady is not raised and LoadingStatus stays Preparing.
namespace Tizen.TV.FLUX.Component
{
    public class ImageBox : ComponentBase
    {
        public bool UseOverlayColor { get; set; }
        public ImageBuffer ImageBuffer { get; set; }
        public Tizen.NUI.ResizePolicyType WidthResizePolicy { get; set; }
        public Tizen.NUI.ResizePolicyType HeightResizePolicy { get; set; }
        public Tizen.NUI.SizeScalePolicyType SizeScalePolicy { get; set; }
        /// <summary>No image loads, so the natural size is zero.</summary>
        public Tizen.NUI.Size2D NaturalSize => new Tizen.NUI.Size2D(0, 0);

        public ImageBox()
        {
        }

        public ImageBox(string preset)
        {
            Preset = preset;
        }

        public class ResourceReadyEventArgs : global::System.EventArgs
        {
        }

        public event global::System.EventHandler<ResourceReadyEventArgs> ResourceReady;

        public LoadingStatusTypes LoadingStatus { get; } = LoadingStatusTypes.Preparing;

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
            FitCenter,
            ScaleInside,
            ScaleToFitByAspectRatio,
        }

        internal override string TreeUrl => ResourceUrl;
    }
}
