using System;

namespace Tizen.TV.System.DisplayRotator
{
//> Stand-in for the display rotator's orientations.
    public enum DisplayRotatorOrientation
    {
        Normal,
        Portrait,
        Flipped,
    }

//> Stand-in for the display rotator's data update.
    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public DisplayRotatorOrientation Orientation { get; set; }
    }

//> Stand-in for the display rotator: the orientation from the device store ("display/orientation").
    public class DisplayRotator
    {
        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated;

        public DisplayRotatorOrientation Orientation => (DisplayRotatorOrientation)Tizen.DeviceStore.GetInt("display/orientation");
    }
}
