// Stand-in for the NUI video-window control: the handle a video canvas shows a player's video through.
namespace Tizen.TV.NUI.VideoWindowControl
{
    public interface IVideoWindowControl
    {
    }

    public enum VideoSyncMode
    {
        Default,
        GVSync,
    }
}
