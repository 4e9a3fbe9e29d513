// Stand-in for the TV UI framework's basic image tile: a main image (its URL shows in the printed tree)
// and the loading state of that image.
using System;

namespace Tizen.TV.FLUX.Component
{
    public class ImageTileBasic : Component
    {
        public string SubImageResourceURL { get; set; } = "";
        public global::System.Collections.Generic.List<string> InfoTrayResourceURLList { get; set; }
        public string MainText { get; set; } = "";
        public bool RoundCornerEnabled { get; set; }
        public bool RoundCornerStrokeEnabled { get; set; }
        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }

        public ImageTileBasic(string preset = "C_ImageTileBasic_01")
        {
            Preset = preset;
        }

        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState;

        public string MainImageResourceURL { get; set; } = "";

        internal override string TreeUrl => MainImageResourceURL;
    }
}
