// Stand-in for NUI's horizontal alignment of a cell.
using System;

namespace Tizen.NUI
{
    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right,
    }
}
