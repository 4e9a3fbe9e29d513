// Stand-in for the multimedia framework's player types: states, sources, the display a player shows on and
// its rotation. No media is decoded or shown.
namespace Tizen.Multimedia
{
    public enum PlayerState
    {
        Idle,
        Ready,
        Playing,
        Paused,
    }

    public enum Rotation
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270,
    }

    public abstract class MediaSource
    {
    }

    public class MediaUriSource : MediaSource
    {
        public MediaUriSource(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }

    public class Display
    {
        public Display(Tizen.NUI.Window window)
        {
            Window = window;
        }

        public Tizen.NUI.Window Window { get; }
    }
}
