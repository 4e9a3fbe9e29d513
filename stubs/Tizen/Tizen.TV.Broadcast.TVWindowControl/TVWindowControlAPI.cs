// Stand-in for the broadcast TV-window control: the live-TV video a video canvas shows. Nothing is shown.
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Broadcast.TVWindowControl
{
    public class TVWindowControlAPI : IVideoWindowControl
    {
    }
}
