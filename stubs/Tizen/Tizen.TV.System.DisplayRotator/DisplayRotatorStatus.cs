// Stand-in for the display rotator's states.
using System;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorStatus
    {
        Rotating,
        Stable,
    }
}
