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

        /// <summary>
        /// Settable in this stub; in NUI a gesture's state is read-only, filled in by its detector.
        /// </summary>
        public StateType State { get; set; }

        /// <summary>The kind of input a gesture came from, and which button.</summary>
        public enum SourceType
        {
            None,
            Primary,
            Secondary,
            Tertiary,
        }

        public SourceType Source { get; set; }
    }

    public enum GestureSourceType
    {
        Invalid,
        Mouse,
        Touch,
    }

    public class TapGesture : Gesture
    {
        /// <summary>The input the tap came from.</summary>
        public new GestureSourceType SourceType { get; set; }
    }

    public class LongPressGesture : Gesture
    {
    }

    /// <summary>Gesture settings; kept.</summary>
    public class GestureOptions
    {
        public static GestureOptions Instance { get; } = new GestureOptions();

        public int LongPressMinimumHoldingTime { get; private set; }

        /// <summary>
        /// Only stored here; in NUI it sets the long-press holding time.
        /// </summary>
        public void SetLongPressMinimumHoldingTime(int time) => LongPressMinimumHoldingTime = time;
    }

    public class PanGesture : Gesture
    {
        public Vector2 ScreenDisplacement { get; set; } = new Vector2(0, 0);
        public Vector2 Displacement { get; set; } = new Vector2(0, 0);
        public Vector2 ScreenPosition { get; set; } = new Vector2(0, 0);
        public Vector2 ScreenVelocity { get; set; } = new Vector2(0, 0);
    }
}
