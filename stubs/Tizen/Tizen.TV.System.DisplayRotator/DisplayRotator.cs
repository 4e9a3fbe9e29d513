// Stand-in for the TV's display rotator: rotation is supported when the device store's
// "rotator/supported" is true; the orientation is "rotator/orientation" (a DisplayRotatorOrientation
// name), and a write of it raises DataUpdated.
// Stand-in for the TV's display rotator (rotating screens): supported when the device store says
// "systeminfo/display_rotator=true"; no rotation data arrives here.
using System;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorOrientation
    {
        Landscape,
        Portrait,
        LandscapeInverted,
        PortraitInverted,
    public enum DisplayRotatorStatus
    {
        Unknown = 0,
        TableDisplay,
        FaceDownRight,
        FaceDownLeft,
        Normal,
    }

    public enum DisplayRotatorOrientation
    {
        None = 0,
        WindowIsLeft,
        WindowIsRight,
        WindowIsTop,
        WindowIsBottom,
    }

    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public int Status { get; set; }
        public DisplayRotatorOrientation Orientation { get; set; }
        public int Angle { get; set; }
        public float Angle { get; set; }
        public DisplayRotatorStatus Status { get; set; }
        public DisplayRotatorOrientation Orientation { get; set; }
    }

    public class DisplayRotator
    {
        private const string OrientationKey = "rotator/orientation";
        private EventHandler<DisplayRotatorDataUpdatedEventArgs> dataUpdated;

        public static bool IsSupported => DeviceStore.GetBool("rotator/supported");

        public DisplayRotatorOrientation Orientation =>
            Enum.TryParse(DeviceStore.GetString(OrientationKey), out DisplayRotatorOrientation o) ? o : DisplayRotatorOrientation.Landscape;

        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated
        {
            add
            {
                if (dataUpdated == null) DeviceStore.Watch(OrientationKey, OnChanged);
                dataUpdated += value;
            }
            remove
            {
                dataUpdated -= value;
                if (dataUpdated == null) DeviceStore.Unwatch(OrientationKey, OnChanged);
            }
        }

        private void OnChanged(string key)
        {
            var o = Orientation;
            int angle = o == DisplayRotatorOrientation.Portrait ? 90 : o == DisplayRotatorOrientation.LandscapeInverted ? 180 : o == DisplayRotatorOrientation.PortraitInverted ? 270 : 0;
            dataUpdated?.Invoke(this, new DisplayRotatorDataUpdatedEventArgs { Orientation = o, Angle = angle });
        }
        public static bool IsSupported => DeviceStore.GetBool("systeminfo/display_rotator");

        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated;

        public DisplayRotatorStatus Status { get; internal set; } = DisplayRotatorStatus.Normal;
        public DisplayRotatorOrientation Orientation { get; internal set; } = DisplayRotatorOrientation.WindowIsBottom;
    }
}
