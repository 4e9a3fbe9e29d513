// Stand-in for the view-plug-in framework's list view model: groups of tile view models built from the page model.
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ListViewModel
    {
        /// <summary>A place in the list: group, item and offset.</summary>
        public class Position
        {
            public int Group { get; set; }
            public int Item { get; set; }
            public int Offset { get; set; }

            public Position(int group, int item, int offset = 0)
            {
                Group = group;
                Item = item;
                Offset = offset;
            }
        }

        /// <summary>The root tile, its visible group tiles and each group's item tiles.</summary>
        protected Tile root;
        protected List<TileViewModel> groups = new List<TileViewModel>();
        protected List<List<TileViewModel>> items = new List<List<TileViewModel>>();

        public virtual Position FindChildPosition(Tile tile) => null;
        public virtual void OnNotify(PageModelEventArgs args) { }
        protected virtual void OnDataChanged() { }
        protected virtual (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems() => (new List<TileViewModel>(), new List<List<TileViewModel>>());
    }
}
