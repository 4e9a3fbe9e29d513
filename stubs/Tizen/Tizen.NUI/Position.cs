// Stand-in for NUI's Position and the named anchor points (ParentOrigin, PivotPoint): a view's
// ParentOrigin and PivotPoint are kept, nothing is laid out.
namespace Tizen.NUI
{
    public class Position
    {
        public Position()
        {
        }

        public static PivotPoint PivotPointBottomCenter => PivotPoint.BottomCenter;

        public static Position operator +(Position a, Position b) => new Position(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static ParentOrigin ParentOriginCenter => new ParentOrigin(0.5f, 0.5f, 0.5f);
        public static PivotPoint PivotPointCenter => new PivotPoint(0.5f, 0.5f, 0.5f);

        public Position(float x, float y, float z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public static explicit operator Position2D(Position p) => new Position2D((int)p.X, (int)p.Y);
    }

    public class ParentOrigin : Position
    {
        public ParentOrigin(float x, float y, float z = 0) : base(x, y, z)
        {
        }

        /// <summary>
        /// These anchors have z 0 here, while NUI's anchor points sit at z 0.5, as
        /// ParentOriginCenter above does.
        /// </summary>
        public static ParentOrigin TopLeft => new ParentOrigin(0, 0);
        public static ParentOrigin TopCenter => new ParentOrigin(0.5f, 0);
        public static ParentOrigin TopRight => new ParentOrigin(1, 0);
        public static ParentOrigin Center => new ParentOrigin(0.5f, 0.5f);
        public static ParentOrigin BottomLeft => new ParentOrigin(0, 1);
        public static ParentOrigin BottomCenter => new ParentOrigin(0.5f, 1);
        public static ParentOrigin BottomRight => new ParentOrigin(1, 1);
    }

    public class PivotPoint : Position
    {
        public PivotPoint(float x, float y, float z = 0) : base(x, y, z)
        {
        }

        /// <summary>
        /// The same holds here: z is 0, where NUI's pivot points use z 0.5.
        /// </summary>
        public static PivotPoint TopLeft => new PivotPoint(0, 0);
        public static PivotPoint TopCenter => new PivotPoint(0.5f, 0);
        public static PivotPoint TopRight => new PivotPoint(1, 0);
        public static PivotPoint Center => new PivotPoint(0.5f, 0.5f);
        public static PivotPoint BottomLeft => new PivotPoint(0, 1);
        public static PivotPoint CenterLeft => new PivotPoint(0, 0.5f);
        public static PivotPoint BottomCenter => new PivotPoint(0.5f, 1);
    }
}
