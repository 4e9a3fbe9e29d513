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

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }
}
