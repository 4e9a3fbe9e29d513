// Stand-in for the TV UI framework's root layout: the layout that fills a layer.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class RootLayout : Layout
    {
        public RootLayout(Layer layer) : base(LayoutTypes.FixedLayout)
        {
            layer?.Add(this);
        }

        public RootLayout(Layer layer, LayoutTypes type) : base(type)
        {
            layer?.Add(this);
        }

        /// <summary>Its unit size is the window's size on the 8-pixel grid; rotation events fire only
        /// when code raises them.</summary>
        public RootLayout(Layer layer, LayoutTypes type, bool rotatable) : this(layer, type)
        {
            Size2D size = Window.Instance.WindowSize;
            UnitSize = new UnitSize(size.Width / 8, size.Height / 8);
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
