/*
 * Adapts a list of groups, each a list of IDATA items, to the FLUX Bridge list protocol: it
 * reports group and item counts, creates COMP tiles and hands each tile its item on bind. The
 * group lists are held by reference, so AddData, InsertData and RemoveData change the caller's
 * lists directly and then announce the change with the matching Notify call. Every index passed in
 * is checked against the current counts first, and a bad index is ignored or yields 0, false or
 * default. Divider and title output depends on the three flags and on the group count.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using CSServiceProvider.Common;

namespace CSServiceProvider.SrcView
{
    internal class ListVBridge<IDATA, COMP> : Bridge
        where IDATA : class
        where COMP : ListVTile<IDATA>, new()
    {
        internal bool GroupDividerEnabled
        {
            get;
            set;
        } = false;
        internal bool ItemDividerEnabled
        {
            get;
            set;
        } = true;
        internal bool CustomDividerEnabled
        {
            get;
            set;
        } = false;
        /// <summary>
        /// Outer list holds the groups and inner lists hold the items; it is null after Clear(),
        /// and the counts then read as 0.
        /// </summary>
        private List<List<IDATA>> mDatas;

        public ListVBridge(List < List<IDATA> > datas)
        {
            mDatas = datas;
        }

        /// <summary>
        /// Wraps the given list as the only group; that list object itself is kept, not copied.
        /// </summary>
        public ListVBridge(List<IDATA> datas)
        {
            SPLog.Err("");
            mDatas = new List<List<IDATA>> { datas };
        }

        /// <summary>
        /// Empties every group in place without notifying, then drops the outer list so
        /// GetGroupCount returns 0 until ResetData supplies new data.
        /// </summary>
        public void Clear()
        {
            ClearData(false);
            mDatas = null;
        }

        public override Component OnCreateItemView(string viewType)
        {
            SPLog.Err("");
            // One COMP tile is created per call whatever the viewType; its content is set later in
            // OnBindItemView.
            var tile = new COMP();
            return tile;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            SPLog.Err($"groupIndex={groupIndex},itemIndex={itemIndex}");
            // Also rejects a bad group index, since GetItemCount returns 0 for it.
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                SPLog.Err("invalid index.");
                return;
            }

            var itemData = mDatas[groupIndex][itemIndex];

            // Views of any other type are left unbound.
            if (itemView is COMP)
            {
                SPLog.Err("call OnBindItemView.");
                (itemView as COMP)?.OnBindItemView(itemData);
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // The same size is reported for every item, whatever the indexes or state.
            return new UnitSize(-1, 11);
        }

        public override int GetGroupCount()
        {
            return mDatas != null ? mDatas.Count : 0;
        }

        /// <summary>
        /// The number of items in all groups.
        /// </summary>
        public int GetTotalCount()
        {
            int total = 0;
            // Sums the per-group counts; for example, groups of 3 and 4 items give 7, and null
            // data gives 0.
            for (int i = 0; i < GetGroupCount(); i++)
            {
                total += GetItemCount(i);
            }
            return total;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (IsValidGroupIndex(groupIndex) == false)
            {
                return 0;
            }

            return mDatas[groupIndex].Count;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, Object> propertyMap)
        {
            // Titles are only filled in when there are at least two groups; null data compares
            // false here, so a single group or none leaves the map untouched. The text uses the
            // zero-based index, so the second group gets "Group1".
            if (mDatas?.Count > 1)
            {
                propertyMap.Add("Text", "Group" + groupIndex.ToString());
                propertyMap.Add("UnitSizeHeight", 6);
                propertyMap.Add("PointSize", Constant.T28);
                propertyMap.Add("ThemeTextColorChip", "CC_Basic170");
                propertyMap.Add("TextWeight", "QuavilorOneUI_500");
            }
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            return GroupDividerEnabled;
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            if (IsValidGroupIndex(groupIndex) == false)
            {
                return false;
            }

            return ItemDividerEnabled;
        }

        public void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, Object> propertyMap)
        {
            // Adds width and colour entries only when CustomDividerEnabled is set; otherwise the
            // map is left as passed in.
            if (CustomDividerEnabled)
            {
                propertyMap.Add("UnitSizeWidth", 40);
                propertyMap.Add("MainColorChip", "CC_Point5100");
                propertyMap.Add("SubColorChip", "CC_Point340");
            }
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex >= 0 && groupIndex < GetGroupCount())
            {
                return true;
            }

            return false;
        }

        public bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            // With 5 items in the group, indexes 0 to 4 pass; 5, -1, or any index in an invalid
            // group fail.
            if (itemIndex >= 0 && itemIndex < GetItemCount(groupIndex))
            {
                return true;
            }

            return false;
        }

        internal IDATA GetData(int groupIndex, int itemIndex)
        {
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                // An out-of-range lookup returns null (IDATA is a class) instead of throwing.
                return default(IDATA);
            }

            return mDatas[groupIndex][itemIndex];
        }

        internal void AddData(int groupIndex, IDATA data)
        {
            // Only appends to an existing group; no new group can be created here.
            if (IsValidGroupIndex(groupIndex) == false)
            {
                return;
            }

            mDatas[groupIndex].Add(data);
            NotifyDataAdded(groupIndex, 1);
        }

        internal void AddData(int groupIndex, List<IDATA> datas)
        {
            if (IsValidGroupIndex(groupIndex) == false)
            {
                return;
            }

            mDatas[groupIndex].AddRange(datas);
            NotifyDataAdded(groupIndex, datas.Count);
        }

        internal void InsertData(int groupIndex, int itemIndex, IDATA data)
        {
            // itemIndex must already hold an item, so this inserts before an existing element and
            // cannot append at the end; AddData does that.
            if (IsValidItemIndex(groupIndex, itemIndex) == false)
            {
                return;
            }

            mDatas[groupIndex].Insert(itemIndex, data);
            NotifyDataInserted(groupIndex, itemIndex, true);
        }

        internal void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // The whole range must fit: with 5 items, fromIndex 3 and removeNum 2 passes (3+2=5),
            // but removeNum 3 is rejected (6>5).
            if (IsValidItemIndex(groupIndex, fromIndex) == false || fromIndex + removeNum > GetItemCount(groupIndex))
            {
                return;
            }

            mDatas[groupIndex].RemoveRange(fromIndex, removeNum);
            NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }

        internal void ResetData(List<List<IDATA>> datas)
        {
            // The old groups are emptied in place before the new outer list is taken over, and the
            // single notification comes after the swap.
            ClearData(false);
            mDatas = datas;
            NotifyDataReset(true);
        }

        internal void ResetData(List<IDATA> datas)
        {
            // A group that is the very list being reset to is taken out first, because ClearData
            // below empties every group in place and would otherwise wipe the new data. Afterwards
            // mDatas holds exactly one group, datas.
            mDatas?.RemoveAll(group => ReferenceEquals(group, datas));
            ClearData(false);
            if (mDatas == null)
            {
                mDatas = new List<List<IDATA>>();
            }
            mDatas.Add(datas);
            NotifyDataReset(true);
        }

        internal void ClearData()
        {
            ClearData(true);
        }

        private void ClearData(bool notify)
        {
            if (mDatas == null)
            {
                return;
            }

            // Each inner list is cleared in place, so lists the caller passed in are emptied as
            // well.
            for (int groupIndex = 0; groupIndex < mDatas.Count; groupIndex++)
            {
                mDatas[groupIndex].Clear();
            }
            mDatas.Clear();

            if (notify)
            {
                NotifyDataReset(true);
            }
        }
    }
}
