// Stand-in for the device manager's ambient mode types.
using System;

namespace Tizen.TV.System.Manager
{
    public enum AmbientModeType
    {
        None,
        Ambient,
        ArtStoreDrm,
    }
}
