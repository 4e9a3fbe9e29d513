// Stand-in for NUI's gestures: a pan's state and displacement.
namespace Tizen.NUI
{
    public class Gesture
    {
        public enum StateType
        {
            Clear,
            Started,
            Continuing,
            Finished,
            Cancelled,
            Possible,
        }

        public StateType State { get; set; }
    }

    public class PanGesture : Gesture
    {
        public Vector2 ScreenDisplacement { get; set; } = new Vector2(0, 0);
        public Vector2 Displacement { get; set; } = new Vector2(0, 0);
        public Vector2 ScreenPosition { get; set; } = new Vector2(0, 0);
        public Vector2 Position { get; set; } = new Vector2(0, 0);
    }
}
