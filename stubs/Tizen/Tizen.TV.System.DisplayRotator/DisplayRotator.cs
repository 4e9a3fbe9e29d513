// Stand-in for the display rotator: the orientation from the device store ("display/orientation").
using System;

namespace Tizen.TV.System.DisplayRotator
{
    public class DisplayRotator
    {
        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated;

        public DisplayRotatorOrientation Orientation => (DisplayRotatorOrientation)Tizen.DeviceStore.GetInt("display/orientation");
    }
}
