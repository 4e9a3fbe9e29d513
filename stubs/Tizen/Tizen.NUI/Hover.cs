// Stand-in for NUI's Hover: the points of a hover (pointer) event.
namespace Tizen.NUI
{
    public class Hover
    {
        private readonly PointStateType[] states;

        public Hover(params PointStateType[] states)
        {
            this.states = states;
        }

        public PointStateType GetState(uint point) => point < states.Length ? states[point] : PointStateType.Finished;

        public Vector2 GetScreenPosition(uint point) => new Vector2(0, 0);
    }
}
