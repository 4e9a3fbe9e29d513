// Stand-in for the TV UI framework's root layout: the layout that fills a layer.
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class RootLayout : Layout
    {
        /// <summary>Raised when the screen turns to portrait or landscape; the screen does not turn here.</summary>
        public event global::System.EventHandler<Tizen.NUI.Window.ResizedEventArgs> PortraitHandler;
        public event global::System.EventHandler<Tizen.NUI.Window.ResizedEventArgs> LandscapeHandler;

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

        /// <summary>A rotatable root raises PortraitHandler or LandscapeHandler when the device's rotation
        /// ("sensor/rotation": Degree_0, Degree_90, Degree_180, Degree_270) changes.</summary>
        public RootLayout(Layer layer, LayoutTypes type, bool rotatable) : this(layer, type)
        {
            if (rotatable) DeviceStore.Watch("sensor/rotation", OnRotation);
        }

        private void OnRotation(string key)
        {
            if (Disposed)
            {
                DeviceStore.Unwatch(key, OnRotation);
                return;
            }
            if (!IsOnWindow) return;
            string angle = DeviceStore.GetString(key);
            Size2D size = Window.Instance.WindowSize;
            bool portrait = angle == "Degree_90" || angle == "Degree_270";
            var args = new Window.ResizedEventArgs { WindowSize = portrait ? new Size2D(size.Height, size.Width) : size };
            (portrait ? PortraitHandler : LandscapeHandler)?.Invoke(this, args);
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
