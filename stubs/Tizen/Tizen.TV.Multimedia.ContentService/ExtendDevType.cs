// Stand-in for the thumbnail service's device types.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ExtendDevType
    {
        DEVICE_USB,
    }
}
