// Stand-in for NUI's Extents (start, end, top, bottom).
namespace Tizen.NUI
{
    public class Extents
    {
        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
            Start = start;
            End = end;
            Top = top;
            Bottom = bottom;
        }

        public Extents(ushort all) : this(all, all, all, all)
        {
        }

        public static implicit operator Extents(ushort all) => new Extents(all);

        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }
    }
}
