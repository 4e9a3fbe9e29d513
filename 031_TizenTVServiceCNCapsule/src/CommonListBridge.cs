/*
 * Feeds a FLUX list from nested component lists, where the outer list holds the groups and each
 * inner list holds that group's items. Group and item counts are read straight from the stored
 * lists. Item views are the stored group-0 components themselves, handed out in order by a
 * counter. Binding copies text from the stored TextTileSingleLine at the same index in group 0.
 * The add and remove methods change the stored lists and then call the matching Notify method so
 * the list follows. ResetData swaps in all-new data and restarts the counter.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    public class CommonListBridge : Bridge
    {
        /// <summary>
        /// The outer index is the groupIndex that GetItemCount, AddData and RemoveData take; the
        /// single-list constructor wraps its list as group 0.
        /// </summary>
        private List<List<Tizen.TV.FLUX.Component.Component>> mDatas = null;
        /// <summary>
        /// Next group-0 position that OnCreateItemView returns; it starts at 0 and is set back to 0
        /// only by ResetData.
        /// </summary>
        private int index;
        /// <summary>
        /// 初始化
        /// </summary>
        public CommonListBridge(List<List<Tizen.TV.FLUX.Component.Component>> datas)
        {
            mDatas = datas;
        }

        public CommonListBridge(List<Tizen.TV.FLUX.Component.Component> datas)
        {
            Logger.Log("CommonListBridge ");
            mDatas = new List<List<Tizen.TV.FLUX.Component.Component>>() { datas };
        }


        public void ResetData(List<List<Tizen.TV.FLUX.Component.Component>> datas)
        {
            Logger.Log("Reset List Data");
            // Empties the previous list in place before the swap, so any other holder of that list
            // sees it cleared; the same list passed again is kept.
            if (!ReferenceEquals(mDatas, datas))
            {
                mDatas.Clear();
            }
            mDatas = datas;
            index = 0;
            NotifyDataReset();
        }

        public void AddData(int groupIndex, Tizen.TV.FLUX.Component.Component data)
        {
            mDatas[groupIndex].Add(data);
            // The notification carries the group and the number of items added, so the list can
            // account for the appended rows.
            NotifyDataAdded(groupIndex, 1);
        }
        public void AddData(int groupIndex, List<Tizen.TV.FLUX.Component.Component> datas)
        {
            mDatas[groupIndex].AddRange(datas);
            NotifyDataAdded(groupIndex, datas.Count);
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            return false;
        }

        public void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            try
            {
                Logger.Log($"groupIndex : {groupIndex}, fromIndex : {fromIndex}, removeNum : {removeNum}");
                // Out-of-range requests are dropped silently. For example, a group of 5 items with
                // fromIndex 3 and removeNum 3 gives 6 > 5, so nothing is removed and no
                // notification is sent. A negative removeNum or a bad groupIndex throws instead,
                // and the catch below only logs it.
                if (fromIndex < 0 || fromIndex + removeNum > GetItemCount(groupIndex))
                {

                    return;
                }
                mDatas[groupIndex].RemoveRange(fromIndex, removeNum);
                NotifyDataRemoved(groupIndex, fromIndex, removeNum);
            }
            catch (Exception e)
            {
                Logger.Log("error:" + e.Message);
            }
        }

        public object GetComponent(int index)
        {
            Logger.Log("GetComponent ");
            // Reads only group 0, whatever the number of groups.
            return mDatas[0][index];
        }
        public override Tizen.TV.FLUX.Component.Component OnCreateItemView(string viewType)
        {
            Logger.Log("OnCreateViewHolder... viewType: " + viewType);
            // Ignores viewType and hands out the stored group-0 components in order, one per call.
            // The counter starts again only at ResetData, so calls past the group-0 count throw.
            return mDatas[0][index++];
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // Every item gets the same unit size, -1 wide and 10 high, whatever its group, index
            // or state.
            return new UnitSize(-1, 10);
        }

        public override void OnBindItemView(Tizen.TV.FLUX.Component.Component itemView, int groupIndex, int itemIndex)
        {
            Logger.Log($"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex}");
            var tile = itemView as TextTileSingleLine;
            if (tile != null)
            {
                // Both texts come from group 0 at itemIndex, whatever groupIndex is. The cast
                // throws if the stored item there is not a TextTileSingleLine.
                tile.MainText = ((TextTileSingleLine)mDatas[0][itemIndex]).MainText;
                tile.Name = ((TextTileSingleLine)mDatas[0][itemIndex]).Name;
            }
        }

        public override void OnDestroyItemView(Tizen.TV.FLUX.Component.Component tile)
        {
            Log.Fatal("TV.FLUX.Example", $"OnDestroyViewHolder... viewID: {tile?.ID}");
            // The tile handed out by OnCreateItemView is the stored component itself, so stored
            // components are not disposed here.
            if (((BaseHandle)tile) != null && !mDatas.Exists(group => group.Contains(tile)))
            {
                ((BaseHandle)tile).Dispose();
            }
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }
    }
}
