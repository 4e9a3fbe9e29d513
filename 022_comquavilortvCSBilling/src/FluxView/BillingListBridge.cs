/*
 * Adapts one list of view-model items to the FLUX Bridge so a list component can create, size and
 * bind tiles of type COMP. Items are stored as a list of groups, but only group 0 is ever read,
 * and any other group index reports zero items. Each mutator changes group 0 and then calls the
 * matching Notify method so the list redraws. Binding hands each tile its item and a divider flag,
 * then raises ItemLoadedEvent with the index.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// COMP needs a parameterless constructor because OnCreateItemView builds tiles with new
    /// COMP(), and VM is a class so GetData can return null for a bad index.
    /// </summary>
    internal class BillingListBridge<VM, COMP> : Bridge
        where COMP : BillingListTile<VM>, new() where VM : class
    {
        /// <summary>
        /// Raised with the item index after every bind that passes the range check, even when the
        /// view is not a COMP.
        /// </summary>
        public event EventHandler<int> ItemLoadedEvent;
        /// <summary>
        /// The constructor and ResetData each leave exactly one group in this outer list.
        /// </summary>
        private readonly List<List<VM>> mDatas;
        private readonly int itemW;
        private readonly int itemH;
        /// <summary>
        /// The caller's list is wrapped, not copied, so later changes the caller makes to it are
        /// seen here. A null list throws ArgumentNullException, and w and h become the fixed size
        /// of every item.
        /// </summary>
        public BillingListBridge(List<VM> datas, int w, int h)
        {
            if (datas is not null)
            {
                this.mDatas = new List<List<VM>>() { datas };
            }
            else
            {
                throw new ArgumentNullException();
            }

            itemW = w;
            itemH = h;
            BillingLogger.Info($"itemW: {itemW}, itemH: {itemH}");
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(this.itemW, this.itemH);
        }

        public void UpdateData(int index, VM data)
        {
            // Out-of-range indices are ignored without notifying, so with 3 items index 3 returns
            // unchanged.
            if(index < 0 || index >= GetItemCount(0))
            {
                return;
            }
            mDatas[0][index] = data;
            NotifyDataChanged(0, index, 1);
        }

        /// <summary>
        /// Replaces group 0 outright and asks the view to rebuild from scratch.
        /// </summary>
        public void ResetData(List<VM> datas)
        {
            mDatas.Clear();
            mDatas.Add(datas);
            NotifyDataReset();
        }

        public void RemoveData(int index)
        {
            mDatas[0]?.RemoveAt(index);
            NotifyDataRemoved(0, index, 1);
        }

        public override Component OnCreateItemView(string viewType)
        {
            BillingLogger.Start();
            return new COMP();
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            BillingLogger.Start();
            // Skips any group other than 0 and stale indices beyond the current item count.
            if (groupIndex != 0 || itemIndex >= mDatas[groupIndex].Count)
            {
                BillingLogger.Info("groupIndex != 0 || itemIndex >= mDatas[groupIndex].Count");
                return;
            }

            VM data = mDatas[groupIndex][itemIndex];
            // Every item except the last gets a divider: with 4 items, indices 0 to 2 get true and
            // index 3 gets false.
            bool isNeedDivider = !((mDatas[groupIndex].Count == itemIndex + 1));

            if (itemView is COMP tile)
            {
                // The name records group and index, for example BillingItemView0-2.
                tile.Name = $"BillingItemView{groupIndex}-{itemIndex}";
                tile.OnBindItemView(data, isNeedDivider);
            }

            ItemLoadedEvent?.Invoke(this, itemIndex);
        }
        public override void OnDestroyItemView(Component tile)
        {
            BillingLogger.Info($"OnDestroyViewHolder... viewID: {tile?.ID}");
            tile?.Dispose();
        }
        public override int GetGroupCount()
        {
            return mDatas.Count;
        }


        public override int GetItemCount(int groupIndex)
        {
            if (groupIndex != 0)
            {
                return 0;
            }
            return mDatas[groupIndex].Count;
        }

        public VM GetData(int itemIndex)
        {
            BillingLogger.Start();
            // Returns null rather than throwing for an index outside group 0.
            if (itemIndex < 0 || itemIndex >= mDatas[0].Count)
            {
                return null;
            }

            return mDatas[0][itemIndex];
        }

        /// <summary>
        /// Framework dividers stay off, and separation between items is left to the isNeedDivider
        /// flag passed in OnBindItemView.
        /// </summary>
        public override bool IsNeedGroupDivider(int groupIndex)
        {
            BillingLogger.Start();
            return false;
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            BillingLogger.Start();
            return false;
        }
    }
}
