// Stand-in for the view-plug-in framework's list view model: groups of tile view models built from the page model.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ListViewModel : PageViewModelBase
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

        /// <summary>The page model the list is built from.</summary>
        protected NewPageModel refModel;
        /// <summary>The root tile, its visible group tiles and each group's item tiles.</summary>
        protected Tile root;
        protected List<TileViewModel> groups = new List<TileViewModel>();
        protected List<List<TileViewModel>> items = new List<List<TileViewModel>>();

        /// <summary>Groups with no visible item are kept.</summary>
        protected bool KeepEmptyGroups { get; set; }
        /// <summary>Moves are made by the list bridge.</summary>
        protected bool UseBridgeMove { get; set; } = true;

        public ListViewModel()
        {
        }

        public ListViewModel(NewPageModel model)
        {
            refModel = model;
        }

        public void SetRoot(Tile tile)
        {
            root = tile;
            OnDataChanged();
        }

        public Tile GetRoot() => root;

        public IReadOnlyList<TileViewModel> GetGroupList() => groups;

        public IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList() => items;

        public TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            if (groupIndex < 0 || groupIndex >= items.Count || itemIndex < 0 || itemIndex >= items[groupIndex].Count)
            {
                return null;
            }
            return items[groupIndex][itemIndex];
        }

        public int GetTotalCount()
        {
            int count = 0;
            foreach (var row in items)
            {
                count += row.Count;
            }
            return count;
        }

        public int FindGroupIndex(Tile tile) => groups.FindIndex(tvm => tvm.Tile == tile);

        public Position GetPosition(Tile tile) => FindChildPosition(tile);

        public virtual Position FindChildPosition(Tile tile)
        {
            for (int i = 0; i < items.Count; i++)
            {
                int j = items[i].FindIndex(tvm => tvm.Tile == tile);
                if (j >= 0)
                {
                    return new Position(i, j);
                }
            }
            return null;
        }

        /// <summary>The item was clicked: its entity is told with its element.</summary>
        public void OnItemClick(int groupIndex, int itemIndex)
        {
            var tvm = GetTileViewModel(groupIndex, itemIndex);
            tvm?.Tile?.ViewPluginEntity?.OnSelected(tvm.CurrentElement?.Element);
        }

        /// <summary>Forgets the root and the built groups and items.</summary>
        public void Clear()
        {
            root = null;
            groups.Clear();
            items.Clear();
        }

        public override void OnNotify(PageModelEventArgs args)
        {
            if (root != null)
            {
                OnDataChanged();
            }
        }

        protected virtual void OnDataChanged()
        {
            UpdateAndNotifyViewChange();
        }

        /// <summary>Builds the groups and items again and tells the views.</summary>
        protected void UpdateAndNotifyViewChange()
        {
            var data = GenerateGroupsAndItems();
            groups = data.groups;
            items = data.items;
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ChangeDataList));
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ResetAll));
        }

        /// <summary>The root's visible children are the groups, each group's visible children its items.</summary>
        protected virtual (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems()
        {
            var newGroups = new List<TileViewModel>();
            var newItems = new List<List<TileViewModel>>();
            foreach (var group in GetVisibleChildren(root))
            {
                var children = GetVisibleChildren(group.Tile);
                if (children.Count > 0 || KeepEmptyGroups)
                {
                    newGroups.Add(group);
                    newItems.Add(children);
                }
            }
            return (newGroups, newItems);
        }

        /// <summary>Adds the visible children of each group as one item list.</summary>
        protected void GenerateItems(string groupId, List<TileViewModel> groupTiles, ref List<List<TileViewModel>> newItems)
        {
            var row = new List<TileViewModel>();
            foreach (var group in groupTiles)
            {
                row.AddRange(GetVisibleChildren(group.Tile));
            }
            newItems.Add(row);
        }

        /// <summary>The visible children of a tile; with dummies, those made by view models too.</summary>
        protected List<TileViewModel> GetVisibleChildren(Tile tile, bool withDummy = false)
        {
            var result = new List<TileViewModel>();
            if (tile == null || refModel == null)
            {
                return result;
            }
            foreach (var child in refModel.GetChildren(tile))
            {
                if (child.IsVisible() && (withDummy || !child.Dummy))
                {
                    result.Add(new TileViewModel(child));
                }
            }
            return result;
        }

        protected int CountVisibleChildren(Tile tile) => GetVisibleChildren(tile).Count;

        /// <summary>The given place kept inside the built list, or null when the list is empty.</summary>
        protected Position GetMaxBoundPosition(int groupIndex, int itemIndex)
        {
            if (items.Count == 0)
            {
                return null;
            }
            int group = Math.Clamp(groupIndex, 0, items.Count - 1);
            int item = Math.Clamp(itemIndex, 0, Math.Max(items[group].Count - 1, 0));
            return new Position(group, item);
        }
    }
}
