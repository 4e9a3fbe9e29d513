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

        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated;

        public DisplayRotatorStatus Status { get; internal set; } = DisplayRotatorStatus.Normal;
        public DisplayRotatorOrientation Orientation { get; internal set; } = DisplayRotatorOrientation.WindowIsBottom;
    }
}
