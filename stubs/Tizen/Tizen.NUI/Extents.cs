// Stand-in for NUI's Extents: start, end, top and bottom margins.
using System;

// Stand-in for NUI's Extents (start, end, top, bottom).
namespace Tizen.NUI
{
    public class Extents
    {
        public Extents(int start, int end, int top, int bottom)
        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
            Start = start;
            End = end;
            Top = top;
            Bottom = bottom;
        }

        public int Start { get; set; }
        public int End { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }
    }
}
