// Stand-in for the TV UI framework's animation: the NUI animation stand-in.
namespace Tizen.TV.FLUX
{
    public class FluxAnimation : Tizen.NUI.Animation
    {
        public FluxAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }
    }
}
