// Stand-in for NUI's vertical alignment of a cell.
using System;

namespace Tizen.NUI
{
    public enum VerticalAlignmentType
    {
        Top,
        Center,
        Bottom,
    }
}
