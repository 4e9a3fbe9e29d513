// Stand-in for NUI's color modes of a view.
using System;

namespace Tizen.NUI
{
    public enum ColorMode
    {
        UseOwnColor,
        UseParentColor,
        LinearWhenUsingSkia,
    }
}
