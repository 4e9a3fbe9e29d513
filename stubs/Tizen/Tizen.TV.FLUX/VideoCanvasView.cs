// Stand-in for the TV UI framework's video canvas: a view that shows a player's video window. No video is drawn.
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.FLUX
{
    public class VideoCanvasView : View
    {
        public IVideoWindowControl Player { get; private set; }

        public void SetPlayer(IVideoWindowControl player, VideoSyncMode mode = VideoSyncMode.Default)
        {
            Player = player;
        }
    }
}
