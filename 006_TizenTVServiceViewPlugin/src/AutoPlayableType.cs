/*
 * The kind of source IAutoPlayable.Type reports: an app or a video.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    internal enum AutoPlayableType
    {
        App,
        Video,
    }
}
