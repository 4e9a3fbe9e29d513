// Stand-in for NUI's Vector3.
namespace Tizen.NUI
{
    public class Vector3
    {
        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 ZAxis => new Vector3(0, 0, 1);

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }
}
