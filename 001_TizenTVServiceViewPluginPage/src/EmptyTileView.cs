using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The view of a tile whose type no view plug-in draws: it keeps the list's place and shows nothing.
    /// </summary>
    public class EmptyTileView : TileView
    {
        public EmptyTileView(TileViewAttribute attribute) : base(attribute)
        {
            Name = "EmptyTileView";
        }
    }
}
