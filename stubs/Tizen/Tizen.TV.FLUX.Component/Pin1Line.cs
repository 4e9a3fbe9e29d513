// Stand-in for the TV UI framework's one-line PIN entry.
namespace Tizen.TV.FLUX.Component
{
    public class Pin1Line : PinBase
    {
        public Pin1Line(string presetName, int pinCount) : base(presetName, pinCount)
        {
        }
    }
}
