// Stand-in for the thumbnail service's image orientation.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum Orientation
    {
        ORIENTATION_0,
    }
}
