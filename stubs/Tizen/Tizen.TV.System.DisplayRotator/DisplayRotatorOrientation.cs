// Stand-in for the display rotator's orientations.
using System;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorOrientation
    {
        Normal,
        Portrait,
        Flipped,
    }
}
