// Stand-in for NUI's Touch: the points of a touch event.
namespace Tizen.NUI
{
    public enum PointStateType
    {
        Started = 0,
        Down = Started,
        Finished = 1,
        Up = Finished,
        Motion = 2,
        Leave = 3,
        Stationary = 4,
        Interrupted = 5,
    }

    public class Touch
    {

        private readonly PointStateType[] states;

        public Touch(params PointStateType[] states)
        {
            this.states = states;
        }

        public MouseButton GetMouseButton(uint point) => MouseButton.Primary;

        public Vector2 GetScreenPosition(uint point) => new Vector2(0, 0);

        public PointStateType GetState(uint point) => point < states.Length ? states[point] : PointStateType.Finished;

        /// <summary>Nothing is laid out, so every point is at the view's origin.</summary>
        public Vector2 GetLocalPosition(uint point) => new Vector2(0, 0);
    }
}
