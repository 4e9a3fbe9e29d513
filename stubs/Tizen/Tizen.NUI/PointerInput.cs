// Stand-in for NUI's pointer input records: wheel, mouse in/out, relative motion and pointer
// constraints, as a window or view event carries them.
namespace Tizen.NUI
{
    public class Wheel
    {
        public int Direction { get; set; }
        /// <summary>0 for a mouse wheel, else a hardware wheel.</summary>
        public int Type { get; set; }
        public int Z { get; set; }
    }

    public class MouseInOut
    {
        public enum StateType
        {
            None,
            In,
            Out,
        }

        public StateType State { get; set; }
        public Vector2 Point { get; set; } = new Vector2(0, 0);
    }

    public class MouseRelative
    {
        public enum StateType
        {
            None,
            Motion,
        }

        public StateType State { get; set; }
        public Vector2 DiffPosition { get; set; }
        public Vector2 UnaccelatedPosition { get; set; }
    }

    public class PointerConstraints
    {
        public bool Locked { get; set; }
        public Position2D Position { get; set; } = new Position2D(0, 0);
    }
}
