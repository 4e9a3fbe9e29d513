// Stand-in for the TV UI framework's list end behaviour: focus stops, loops or clamps at the ends.
namespace Tizen.TV.FLUX.Component.Extension
{
    public enum LoopMode
    {
        Normal,
        Stop,
        Loop,
        Clamp,
    }
}
