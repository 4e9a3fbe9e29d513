// Stand-in for NUI's Extents: start, end, top and bottom margins.
namespace Tizen.NUI
{
    public class Extents
    {
        /// <summary>The same value on every side.</summary>
        public static implicit operator Extents(ushort value) => new Extents(value, value, value, value);

        public Extents(int start, int end, int top, int bottom)
        {
            Start = start;
            End = end;
            Top = top;
            Bottom = bottom;
        }

        public Extents(ushort all) : this(all, all, all, all)
        {
        }


        public int Start { get; set; }
        public int End { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}
