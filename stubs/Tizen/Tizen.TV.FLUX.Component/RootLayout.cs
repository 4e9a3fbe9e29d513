// Stand-in for the TV UI framework's root layout: the layout that fills a layer.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class RootLayout : Layout
    {
        /// <summary>Raised once the resources of the root are loaded (nothing is loaded here; never raised).</summary>
        public event global::System.EventHandler ResourcesLoaded;

        public RootLayout(Layer layer) : this(layer, LayoutTypes.FixedLayout)
        {
        }

        /// <summary>It fills the layer: its unit size is the window's size on the 8-pixel grid.</summary>
        public RootLayout(Layer layer, LayoutTypes type) : base(type)
        {
            layer?.Add(this);
            Size2D windowSize = Window.Instance.WindowSize;
            UnitSize = new UnitSize(windowSize.Width / 8, windowSize.Height / 8);
        }

        /// <summary>Rotation events fire only when code raises them.</summary>
        public RootLayout(Layer layer, LayoutTypes type, bool rotatable) : this(layer, type)
        {
        }

        public enum UpdateLayoutFinishedTypes
        {
            UpdateLayout,
            AngleChangeEventHandler,
        }

        public class AngleChangeEventArgs : global::System.EventArgs
        {
            public int Angle { get; set; }
            public UnitSize RotatedUnitSize { get; set; }
        }

        public class UpdateLayoutFinishedEventArgs : global::System.EventArgs
        {
            public UpdateLayoutFinishedTypes Types { get; set; }
        }

        public event global::System.EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;
        public event global::System.EventHandler<UpdateLayoutFinishedEventArgs> UpdateLayoutFinished;
    }
}
