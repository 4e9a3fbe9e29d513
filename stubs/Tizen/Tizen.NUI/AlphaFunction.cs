// Stand-in for NUI's animation easing function.
namespace Tizen.NUI
{
    public class AlphaFunction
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
    }
}
