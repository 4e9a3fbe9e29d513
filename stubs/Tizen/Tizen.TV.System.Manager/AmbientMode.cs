// Stand-in for the device manager's ambient modes.
using System;

namespace Tizen.TV.System.Manager
{
    public enum AmbientMode
    {
        Off,
        On,
        NotSupport,
    }
}
