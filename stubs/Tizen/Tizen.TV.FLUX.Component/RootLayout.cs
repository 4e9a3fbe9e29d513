// Stand-in for the TV UI framework's root layout: the layout that fills a layer. Its unit size is
// the window's size on the 8-pixel grid; rotation events fire only when code raises them.
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class RootLayout : Layout
    {
        public RootLayout(Layer layer) : this(layer, LayoutTypes.FixedLayout, false)
        {
        }

        public RootLayout(Layer layer, LayoutTypes type, bool rotatable) : base(type)
        {
            Size2D size = Window.Instance.WindowSize;
            UnitSize = new UnitSize(size.Width / 8, size.Height / 8);
            layer?.Add(this);
        }

        public enum UpdateLayoutFinishedTypes
        {
            UpdateLayout,
            AngleChangeEventHandler,
        }

        public class AngleChangeEventArgs : EventArgs
        {
            public int Angle { get; set; }
            public UnitSize RotatedUnitSize { get; set; }
        }

        public class UpdateLayoutFinishedEventArgs : EventArgs
        {
            public UpdateLayoutFinishedTypes Types { get; set; }
        }

        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;
        public event EventHandler<UpdateLayoutFinishedEventArgs> UpdateLayoutFinished;
        public RootLayout(Layer layer, LayoutTypes type) : base(type)
        {
            layer?.Add(this);
        }
    }
}
