// Stand-in for the TV's display rotator (rotating screens): supported when the device store says
// "systeminfo/display_rotator=true"; no rotation data arrives here.
using System;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorStatus
    {
        Unknown = 0,
        TableDisplay,
        FaceDownRight,
        FaceDownLeft,
        Normal,
        Stable,
    }

    public enum DisplayRotatorOrientation
    {
        None = 0,
        WindowIsLeft,
        WindowIsRight,
        WindowIsTop,
        WindowIsBottom,
        Landscape,
        Portrait,
        LandscapeInverted,
        PortraitInverted,
        Normal,
        Flipped,
    }

    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public float Angle { get; set; }
        public DisplayRotatorStatus Status { get; set; }
        public DisplayRotatorOrientation Orientation { get; set; }
    }

    public class DisplayRotator
    {
        public static bool IsSupported => DeviceStore.GetBool("systeminfo/display_rotator");

        private EventHandler<DisplayRotatorDataUpdatedEventArgs> dataUpdated;

        /// <summary>Raised when the device store's "systeminfo/display_rotator_orientation" is written (a
        /// DisplayRotatorOrientation name), which is then the Orientation.</summary>
        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated
        {
            add
            {
                if (dataUpdated == null) DeviceStore.Watch("systeminfo/display_rotator_orientation", OnStore);
                dataUpdated += value;
            }
            remove
            {
                dataUpdated -= value;
                if (dataUpdated == null) DeviceStore.Unwatch("systeminfo/display_rotator_orientation", OnStore);
            }
        }

        private void OnStore(string key)
        {
            if (Enum.TryParse(DeviceStore.GetString(key), out DisplayRotatorOrientation orientation)) Orientation = orientation;
            dataUpdated?.Invoke(this, new DisplayRotatorDataUpdatedEventArgs { Status = Status, Orientation = Orientation });
        }

        public DisplayRotatorStatus Status { get; internal set; } = DisplayRotatorStatus.Normal;
        public DisplayRotatorOrientation Orientation { get; internal set; } = DisplayRotatorOrientation.WindowIsBottom;
    }
}
