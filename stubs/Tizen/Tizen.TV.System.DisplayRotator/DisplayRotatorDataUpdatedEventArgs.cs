// Stand-in for the display rotator's data update.
using System;

namespace Tizen.TV.System.DisplayRotator
{
    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public DisplayRotatorStatus Status { get; set; }
        public DisplayRotatorOrientation Orientation { get; set; }
    }
}
