/*
 * Play states an auto-playable item reports through IAutoPlayable.GetPlayState.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    internal enum AutoPlayableItemState
    {
        StopWithoutFocus,
        StopWithFocus,
        PrePlay,
        Playing,
    }
}
