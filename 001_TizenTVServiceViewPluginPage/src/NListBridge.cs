/*
 * Exposes a two-level collection (groups, each holding items of type D) to the FLUX list bridge
 * base class. Items are stored as lists of objects, alongside optional per-group header tiles.
 * Public mutators (Reset, Move, Update, InsertItem, Remove, UpdateGroup) change the stored lists
 * first and then call the matching Notify method, so the list sees the new state when it queries
 * back. The list drives the bridge through the overrides: GetGroupCount and GetItemCount give
 * sizes, GetItemViewType picks a view type, and OnCreateItemView, OnBindItemView and
 * OnDestroyItemView manage item views. Subclasses supply view creation, type lookup, binding,
 * disposal and focus handling through the abstract methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// D must be a reference type so stored objects can be cast back with `as D`, giving null on
    /// mismatch; V is the view type that item views are cast to before BindData and DisposeItem.
    /// </summary>
    public abstract class NListBridge<D, V> : Tizen.TV.FLUX.Component.Extension.NListBridge where D : class where V : View
    {
        /// <summary>
        /// Outer list has one entry per group and inner lists hold the items boxed as object; null
        /// after Clear, which GetGroupCount reports as zero groups.
        /// </summary>
        private List<List<object>> mDatas;
        /// <summary>
        /// Holds one GroupTile per group when Reset received groups, otherwise null, in which case
        /// group-tile getters fall back to defaults and setters do nothing.
        /// </summary>
        private List<GroupTile> groupList = null;
        internal bool GroupDividerEnabled { get; set; } = true;
        internal bool ItemDividerEnabled { get; set; } = false;

        public NListBridge(IReadOnlyList<IReadOnlyList<D>> objects, IReadOnlyList<D> groups = null)
        {
            // Runs the full Reset, so construction throws when groups and objects differ in length
            // and already sends a data-reset notification.
            Reset(objects, groups);
        }

        /// <summary>
        /// When first focus of group is false, home will display to last focused item of group.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="firstFocus"></param>
        protected void SetFirstFocusOnGroup(int groupIndex, bool firstFocus)
        {
            // The range check uses the item sublist count, not groupList, which Reset keeps the
            // same length when groups are given.
            int groupCnt = GetGroupCount();
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                FSLogger.Error($"Group index (group={groupIndex} should be non-negative and less than groupCount={groupCnt}");
                return;
            }
            // Without group tiles the flag is dropped silently.
            if (groupList != null)
                groupList[groupIndex].FirstFocus = firstFocus;
        }

        protected bool GetFirstFocusOnGroup(int groupIndex)
        {
            int groupCnt = GetGroupCount();
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                FSLogger.Error($"Group index (group={groupIndex} should be non-negative and less than groupCount={groupCnt}");
                return false;
            }
            // With no group tiles every group reports true, the same as a fresh GroupTile.
            return groupList?[groupIndex].FirstFocus ?? true;
        }

        protected void ResetFirstFocusOnGroup()
        {
            // Returns every group tile to its initial state; does nothing if there are no group
            // tiles.
            groupList?.ForEach(group => group.FirstFocus = true);
        }

        public D GetGroupItem(int groupIndex)
        {
            int groupCnt = GetGroupCount();
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                FSLogger.Error($"Group index (group={groupIndex} should be non-negative and less than groupCount={groupCnt}");
                return default(D);
            }
            // Yields null when no groups were supplied to Reset, as well as for the out-of-range
            // case above.
            return groupList?[groupIndex].Tile;
        }

        #region DataSource Interface

        /// <summary>
        /// Data Source와 동기화 되지 않은 View들을 모두 제거된다.
        /// </summary>
        public void Clear()
        {
            // Empties the lists without NotifyDataReset, then nulls mDatas so GetGroupCount
            // returns 0 and GetObjects returns an empty list.
            ClearData(false);
            mDatas = null;
        }

        private static List<List<object>> ConvertObjects(IReadOnlyList<IReadOnlyList<D>> objects)
        {
            // ToList builds new lists, so later Insert/Remove/Move on the bridge never alter the
            // caller's sublists; the item references themselves are shared.
            return objects.Select(list => list.Select(data => (object)data).ToList()).ToList();
        }

        
        private static IReadOnlyList<IReadOnlyList<D>> ConvertObjects(List<List<object>> objects)
        {
            // Returns freshly built lists, so a caller's result is a snapshot that bridge edits do
            // not change and that cannot be used to edit the bridge.
            return objects.Select(list => list.Select(data => (D)data).ToList()).ToList();
        }
        

        public IReadOnlyList<IReadOnlyList<D>> GetObjects()
        {
            // After Clear this yields an empty list rather than null.
            return mDatas != null ? ConvertObjects(mDatas) : new List<IReadOnlyList<D>>();
        }

        /// <summary>
        /// Renew NListBridge instance include group and objects. 
        /// Bridge Data Set을 변경하고 Data Source와 동기화 되지 않은 View들을 모두 제거한다.
        /// </summary>
        /// <param name="objects">Instance of IReadOnlyList<IReadOnlyList<D>></param>
        /// <param name="groups">Instance of IReadOnlyList<D></param>
        public void Reset(IReadOnlyList<IReadOnlyList<D>> objects, IReadOnlyList<D> groups = null)
        {
            if (groups != null && objects.Count != groups.Count)
            {
                throw new Exception($"Number of groups (={groups.Count}) should be same as number of sublists in list of objects (={objects.Count})");
            }

            // Replacing the group tiles discards any FirstFocus flags; every new group starts with
            // FirstFocus true.
            groupList?.Clear();
            groupList = groups != null ? groups.Select(group => new GroupTile(group)).ToList() : null;
            mDatas?.Clear();
            mDatas = ConvertObjects(objects);
            // Runs before the notification so an empty data set is already nulled out when the
            // list queries counts.
            ResetBase();
            NotifyDataReset(true);
        }


        /// <summary>
        /// Renew NListBridge instance include group and objects. 
        /// Bridge Data Set을 변경하고 Data Source와 동기화 되지 않은 View들을 모두 제거한다.
        /// </summary>
        /// <param name="groupIndex">Instance of int</param>
        /// <param name="itemIndex">Instance of int</param>
        /// <param name="offset">Instance of int</param>
        /// <param name="objects">Instance of IReadOnlyList<IReadOnlyList<D>></param>
        /// <param name="groups">Instance of IReadOnlyList<D></param>
        public void Reset(int groupIndex, int itemIndex, int offset, IReadOnlyList<IReadOnlyList<D>> objects, IReadOnlyList<D> groups = null)
        {
            // Follows the same validation, replacement and notification sequence as the
            // two-argument overload.
            if (groups != null && objects.Count != groups.Count)
            {
                throw new Exception($"Number of groups (={groups.Count}) should be same as number of sublists in list of objects (={objects.Count})");
            }

            groupList?.Clear();
            groupList = groups != null ? groups.Select(group => new GroupTile(group)).ToList() : null;
            mDatas?.Clear();
            mDatas = ConvertObjects(objects);
            ResetBase();
            NotifyDataReset(true);
        }


        private void ResetBase()
        {
            // An empty outer list clears the bridge (mDatas becomes null, group count 0), but [[
            // ]] keeps one group with zero items.
            if (mDatas.Count == 0)
            {
                Clear();
            }
        }
        #endregion DataSource Interface

        #region Bridge Interface

        public override Component OnCreateItemView(string viewType)
        {
            // The returned TileView is the component the list later hands to OnBindItemView and
            // OnDestroyItemView.
            TileView itemView = CreateViewForType(viewType);
            return itemView;
        }

        public override void OnDestroyItemView(Component tile)
        {
            // Null or non-V views are reported through FSLogger.Exception rather than thrown, so
            // teardown continues; only V views reach DisposeItem.
            if (tile == null)
            {
                FSLogger.Exception(new Exception("itemView can't become null"));
            }
            else if ((tile as V) == null)
            {
                FSLogger.Exception(new Exception("itemView must be TileView"));
            }
            else
            {
                DisposeItem(tile as V);
            }
        }

        public override int GetGroupCount()
        {
            // Counts item sublists; groupList plays no part in the group count.
            return mDatas != null ? mDatas.Count : 0;
        }

        public override int GetItemCount(int groupIndex)
        {
            // An invalid group yields 0 instead of throwing, which IsValidItemIndex relies on.
            return IsValidGroupIndex(groupIndex) ? mDatas[groupIndex].Count : 0;
        }

        /// <summary>
        /// Sealed, so subclasses customise binding only through BindData.
        /// </summary>
        public sealed override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Debug($"BindBridge.UpdateItem group={groupIndex} item={itemIndex} view={itemView?.Name}");
            if (itemView == null)
            {
                FSLogger.Error("Do not update empty view, maybe deleted!");
                return;
            }

            // Null here means out-of-range indexes or a stored object that is not a D, both
            // handled by the else branch.
            D data = GetDataItem(groupIndex, itemIndex);
            if (data != null)
            {
                itemView.BackgroundColor = Color.Transparent;
                BindData(itemView as V, data);
            }
            else
            {
                FSLogger.Error("Do not update empty view, maybe deleted!");
            }
        }

        #endregion Bridge Interface

        #region Bridge Container Method

        /// <summary>
        /// toIndex is the final position after removal: items [a,b,c,d] with Move(g,0,2) become
        /// [b,c,d] then [b,c,a,d].
        /// </summary>
        public void Move(int groupIndex, int fromIndex, int toIndex)
        {
            int groupCnt = GetGroupCount();
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                throw new ArgumentOutOfRangeException($"Group index (group={groupIndex}, item={fromIndex}) should be non-negative and less than groupCount={groupCnt}");
            }

            int itemCnt = GetItemCount(groupIndex);
            if (fromIndex < 0 || fromIndex >= itemCnt)
            {
                throw new ArgumentOutOfRangeException($"Item index (group={groupIndex}, item={fromIndex}) should be non-negative and less than itemCount={itemCnt}");
            }

            if (toIndex < 0 || toIndex >= itemCnt)
            {
                throw new ArgumentOutOfRangeException($"Item index (group={groupIndex}, item={toIndex}) should be non-negative and less than itemCount={itemCnt}");
            }

            object item = mDatas[groupIndex][fromIndex];
            mDatas[groupIndex].RemoveAt(fromIndex);
            mDatas[groupIndex].Insert(toIndex, item);

            // Notified after the lists change, so the list's follow-up queries see the new order.
            NotifyDataMoved(groupIndex, fromIndex, toIndex);
        }

        public override void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
            // Called by the base bridge when the list itself moves an item; there are no range
            // checks and no notification, and bad indexes throw from List.
            object item = mDatas[groupIndex][fromIndex];
            mDatas[groupIndex].RemoveAt(fromIndex);
            mDatas[groupIndex].Insert(toIndex, item);
        }
        /// <summary>
        /// Find the Grou Index and Item Index using Title
        /// </summary>
        /// <param name="TileId">Tile Title which should match with TileViewModel ToString()</param>
        /// <param name="gIndex">OutParam. Group Index which matched with Tile Title</param>
        /// <param name="iIndex">OutParam. Item Index which matched with Tile Title</param>
        /// <returns>true if found, Group Index and Item Index otherwise false</returns>
        public bool FindIndexFromTileID(string TileId, out int gIndex, out int iIndex)
        {
            FSLogger.Debug($"TileId = {TileId}");
            // On failure the out values are not reset: with any groups they end at the last group
            // and its last item, so callers must check the return value.
            gIndex = iIndex = -1;
            foreach (var group in mDatas ?? new List<List<object>>())
            {
                ++gIndex;
                // Restarted per group so iIndex is the position within the current group.
                iIndex = -1;
                foreach (var data in group)
                {
                    ++iIndex;
                    // Items that are not TileViewModel are skipped but still counted, keeping
                    // iIndex aligned with storage positions.
                    var tile = data as TileViewModel;
                    if (tile != null)
                    {
                        FSLogger.Debug($"Tile Name = {tile.ToString()}");
                        if (tile.ToString() == TileId)
                        {
                            FSLogger.Debug($"gIndex = {gIndex}, iIndex = {iIndex}");
                            return true;
                        }
                    }
                }
            }            
            return false;
        }

        /// <summary>
        /// With notify false several items can be replaced and the caller notifies afterwards;
        /// until then bound views show the old data.
        /// </summary>
        public void Update(int groupIndex, int itemIndex, D itemDataBase, bool notify = true)
        {
            int groupCnt = GetGroupCount();
            FSLogger.Debug($"groupCount = {groupCnt}");
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                throw new ArgumentOutOfRangeException($"Group index (group={groupIndex}, item={itemIndex}) should be non-negative and less than groupCount={groupCnt}");
            }

            int itemCnt = GetItemCount(groupIndex);
            if (itemIndex < 0 || itemIndex >= itemCnt)
            {
                throw new ArgumentOutOfRangeException($"Item index (group={groupIndex}, item={itemIndex}) should be non-negative and less than itemCount={itemCnt}");
            }

            mDatas[groupIndex][itemIndex] = itemDataBase;
            if (notify)
            {
                NotifyDataChanged(groupIndex, itemIndex, 1);
            }
        }

        public D GetDataItem(int groupIndex, int itemIndex)
        {
            // Logs and returns null instead of throwing, so OnBindItemView and GetItemViewType can
            // call it with stale indexes during view callbacks.
            int groupCnt = GetGroupCount();
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                FSLogger.Error($"Group index (group={groupIndex}, item={itemIndex}) should be non-negative and less than groupCount={groupCnt}");
                return default(D);
            }

            int itemCnt = GetItemCount(groupIndex);
            if (itemIndex < 0 || itemIndex >= itemCnt)
            {
                FSLogger.Error($"Item index (group={groupIndex}, item={itemIndex}) should be non-negative and less than itemCount={itemCnt}");
                return default(D);
            }

            // Gives null if the stored object is not a D.
            return mDatas[groupIndex][itemIndex] as D;
        }

        public void UpdateGroup(int groupIndex, D group)
        {
            // Does nothing when there are no group tiles or the index is past the end; FirstFocus
            // is kept, only the header data changes.
            if (groupList != null && groupList.Count > groupIndex)
            {
                groupList[groupIndex].Tile = group;
                FSLogger.Info("");
                // Asks the list to refresh that group's header from the new tile.
                NotifyTitleChanged(groupIndex);
            }
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            // For invalid indexes GetItemType receives null, so subclasses must accept a null
            // argument.
            var viewType = GetItemType(GetDataItem(groupIndex, itemIndex));
            FSLogger.Debug($"GetItemViewType {viewType}");
            return viewType;
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            return (groupIndex >= 0 && groupIndex < GetGroupCount()) ? true : false;
        }

        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            // An invalid group gives an item count of 0, so every item index is then reported
            // invalid.
            return (itemIndex >= 0 && itemIndex < GetItemCount(groupIndex)) ? true : false;
        }

        public void InsertItem(int groupIndex, int itemIndex, D data, bool isPrecreation = false)
        {
            int groupCnt = GetGroupCount();
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                throw new ArgumentOutOfRangeException($"Group index (group={groupIndex}, item={itemIndex}) should be non-negative and less than groupCount={groupCnt}");
            }

            int itemCnt = GetItemCount(groupIndex);
            // Unlike the other mutators, itemIndex may equal the count to append: with 3 items, 0
            // to 3 are accepted.
            if (itemIndex < 0 || itemIndex > itemCnt)
            {
                throw new ArgumentOutOfRangeException($"Item index (group={groupIndex}, item={itemIndex}) should be non-negative and less than itemCount={itemCnt}");
            }

            mDatas[groupIndex].Insert(itemIndex, data);
            // isPrecreation is passed straight through to the base notification.
            NotifyDataInserted(groupIndex, itemIndex, 1, isPrecreation);
        }

        public void Remove(int groupIndex, int itemIndex, bool notify = true, bool motionEnable = false)
        {
            int groupCnt = GetGroupCount();
            if (groupIndex < 0 || groupIndex >= groupCnt)
            {
                throw new ArgumentOutOfRangeException($"Group index (group={groupIndex}, item={itemIndex}) should be non-negative and less than groupCount={groupCnt}");
            }

            int itemCnt = GetItemCount(groupIndex);
            if (itemIndex < 0 || itemIndex >= itemCnt)
            {
                throw new ArgumentOutOfRangeException($"Item index (group={groupIndex}, item={itemIndex}) should be non-negative and less than itemCount={itemCnt}");
            }

            // With notify false the list is not told, and stays out of sync until the caller
            // notifies; motionEnable is only forwarded.
            mDatas[groupIndex].RemoveAt(itemIndex);
            if (notify)
            {
                NotifyDataRemoved(groupIndex, itemIndex, 1, motionEnable);
            }
        }

        /// <summary>
        /// Data Source와 동기화 되지 않은 View들을 모두 제거한다.
        /// </summary>
        internal void ClearData()
        {
            // Unlike Clear, this notifies the list and leaves mDatas as an empty list rather than
            // null.
            ClearData(true);
        }

        private void ClearData(bool notify)
        {
            if (mDatas == null)
                return;

            // Sublists are emptied before the outer list; snapshots from GetObjects are separate
            // lists and are unaffected.
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();

            if (notify)
                NotifyDataReset();
        }

        /// <summary>
        /// Implement the methods to create, bind data and destroy view for item's type.
        /// </summary>
        /// <param name="type">Type of creating item</param>
        /// <returns>Created instance</returns>
        protected abstract TileView CreateViewForType(string type);

        /// <summary>
        /// Response how to get item view type for the item.
        /// </summary>
        /// <param name="data">Instance of Data</param>
        /// <returns>View Type for the Item</returns>
        protected abstract string GetItemType(D data);

        /// <summary>
        /// Request View be bound with data
        /// </summary>
        /// <param name="view">Instance of View</param>
        /// <param name="data">Instance of Data</param>
        protected abstract void BindData(V view, D data);

        /// <summary>
        /// Request View do dispose by self
        /// </summary>
        /// <param name="view">Instance of View</param>
        public abstract void DisposeItem(V view);

        /// <summary>
        /// Subclasses implement handling for a tile losing focus; the signature matches
        /// EventHandler so it can be attached to tile focus events.
        /// </summary>
        protected abstract void Tile_FocusLost(object sender, EventArgs e);

        /// <summary>
        /// Counterpart of Tile_FocusLost for a tile gaining focus.
        /// </summary>
        protected abstract void Tile_FocusGained(object sender, EventArgs e);

        /// <summary>
        /// Pairs a group's header data with its first-focus flag; new instances start with
        /// FirstFocus true.
        /// </summary>
        private class GroupTile
        {
            public D Tile { get; set; } = default(D);
            public bool FirstFocus { get; set; } = true;
            public GroupTile(D tile)
            {
                this.Tile = tile;
            }
        }

        #endregion Bridge Container Method

        public string GroupTitle;
    }
}
