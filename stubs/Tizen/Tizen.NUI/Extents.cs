// Stand-in for NUI's Extents (start, end, top, bottom).
namespace Tizen.NUI
{
    public class Extents
    {
        /// <summary>The same value on every side.</summary>
        public static explicit operator Extents(ushort value) => new Extents(value, value, value, value);

        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
            Start = start;
            End = end;
            Top = top;
            Bottom = bottom;
        }

        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }
    }
}
