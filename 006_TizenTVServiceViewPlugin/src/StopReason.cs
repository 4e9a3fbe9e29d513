/*
 * Reasons given to IAutoPlayable.Stop for ending an item's playback.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    internal enum StopReason
    {
        FocusLost,
        ShowThumbnail,
        SourceStateChange,
        AutoTune,
    }
}
