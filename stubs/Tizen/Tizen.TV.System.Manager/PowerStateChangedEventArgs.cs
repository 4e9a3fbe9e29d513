// Stand-in for the device manager's power state change.
using System;

namespace Tizen.TV.System.Manager
{
    public class PowerStateChangedEventArgs : EventArgs
    {
        public string State { get; set; }
    }
}
