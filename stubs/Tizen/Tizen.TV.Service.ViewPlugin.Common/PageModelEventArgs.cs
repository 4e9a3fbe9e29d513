// Stand-in for the view-plug-in framework's page model event: a tile of the model was added, updated or removed.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PageModelEventArgs : PageEventArgs
    {
        public PageModelEventArgs(PageEventType type, Tile parent = null, Tile tile = null) : base(type)
        {
            Parent = parent;
            Tile = tile;
        }

        public Tile Parent { get; }
        public Tile Tile { get; }
    }
}
