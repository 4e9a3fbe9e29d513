// Stand-in for NUI's Position.
namespace Tizen.NUI
{
    public class Position
    {
        public Position()
        {
        }

        public Position(float x, float y, float z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Position PivotPointBottomCenter => new Position(0.5f, 1f);

        public static Position operator +(Position a, Position b) => new Position(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }
}
