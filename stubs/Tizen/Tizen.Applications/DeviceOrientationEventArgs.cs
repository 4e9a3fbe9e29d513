// Stand-in for the platform's device orientation change event argument.
using System;

namespace Tizen.Applications
{
    public class DeviceOrientationEventArgs : EventArgs
    {
    }
}
