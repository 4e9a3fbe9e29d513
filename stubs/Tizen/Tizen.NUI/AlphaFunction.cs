// Stand-in for NUI's AlphaFunction (an animation curve): kept, not evaluated.
namespace Tizen.NUI
{
    public class AlphaFunction : BaseHandle
    {
        public enum BuiltinFunctions
        {
            Default,
            Linear,
            EaseIn,
            EaseOut,
            EaseInOut,
            EaseInSine,
            EaseOutSine,
            EaseInOutSine,
            EaseOutBack,
        }

        public AlphaFunction(BuiltinFunctions function)
        {
            Function = function;
        }

        public BuiltinFunctions Function { get; }

        public AlphaFunction(Vector2 controlPoint0, Vector2 controlPoint1)
        {
            ControlPoint0 = controlPoint0;
            ControlPoint1 = controlPoint1;
        }

        public Vector2 ControlPoint0 { get; }
        public Vector2 ControlPoint1 { get; }
    }
}
