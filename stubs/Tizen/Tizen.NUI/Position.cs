// Stand-in for NUI's Position and the ParentOrigin/PivotPoint constants.
namespace Tizen.NUI
{
    public class Position
    {
        public Position(float x, float y, float z = 0)
        {
            X = x; Y = y; Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public class ParentOrigin : Position
    {
        public ParentOrigin(float x, float y, float z) : base(x, y, z)
        {
        }

        public static ParentOrigin TopLeft => new ParentOrigin(0, 0, 0.5f);
        public static ParentOrigin TopCenter => new ParentOrigin(0.5f, 0, 0.5f);
        public static ParentOrigin Center => new ParentOrigin(0.5f, 0.5f, 0.5f);
        public static ParentOrigin BottomLeft => new ParentOrigin(0, 1, 0.5f);
    }
}
