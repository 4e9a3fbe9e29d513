// Stand-in for the view-plug-in framework's view model event: what changed in the groups and items a view shows.
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PageViewModelEventArgs : PageEventArgs
    {
        public PageViewModelEventArgs(PageEventType type) : this(type, null, null, null, null, null, -1, -1)
        {
        }

        public PageViewModelEventArgs(PageEventType type, TileViewModel parent, TileViewModel tile, TileViewModel previous,
            IReadOnlyList<TileViewModel> groups, IReadOnlyList<IReadOnlyList<TileViewModel>> items, int groupIndex, int itemIndex) : base(type)
        {
            Parent = parent;
            Tile = tile;
            Previous = previous;
            Groups = groups;
            Items = items;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
        }

        public TileViewModel Parent { get; }
        public TileViewModel Tile { get; }
        public TileViewModel Previous { get; }
        public IReadOnlyList<TileViewModel> Groups { get; }
        public IReadOnlyList<IReadOnlyList<TileViewModel>> Items { get; }
        public int GroupIndex { get; }
        public int ItemIndex { get; }
    }
}
