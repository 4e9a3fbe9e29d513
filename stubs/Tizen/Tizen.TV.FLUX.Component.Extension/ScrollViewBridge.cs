// Stand-in for the TV UI framework's typed scroll-view adapter: groups of data items of type D shown in item
// views of type V; the list asks it for counts, views and bindings.
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
    public abstract class ScrollViewBridge<D, V> : Tizen.TV.FLUX.Component.ScrollViewBridge where D : class where V : ComponentBase
    {
        private List<List<D>> datas;

        public ScrollViewBridge(IReadOnlyList<IReadOnlyList<D>> objects)
        {
            datas = Copy(objects);
        }

        private static List<List<D>> Copy(IReadOnlyList<IReadOnlyList<D>> objects)
        {
            if (objects == null) return null;
            var copy = new List<List<D>>();
            foreach (var group in objects) copy.Add(group == null ? new List<D>() : new List<D>(group));
            return copy;
        }

        /// <summary>Takes new data and rebuilds the list.</summary>
        public void Reset(IReadOnlyList<IReadOnlyList<D>> objects)
        {
            datas = Copy(objects);
            NotifyDataReset();
        }

        /// <summary>Drops all data and rebuilds the (empty) list.</summary>
        public void Clear()
        {
            datas = new List<List<D>>();
            NotifyDataReset();
        }

        public int GetTotalCount()
        {
            int count = 0;
            if (datas != null) foreach (var group in datas) count += group.Count;
            return count;
        }

        /// <summary>Puts a data item in at the place (a missing group is added); notify rebuilds the list.</summary>
        public void InsertItem(int groupIndex, int itemIndex, D data, bool notify)
        {
            datas ??= new List<List<D>>();
            while (datas.Count <= groupIndex) datas.Add(new List<D>());
            var group = datas[groupIndex];
            group.Insert(global::System.Math.Clamp(itemIndex, 0, group.Count), data);
            if (notify) NotifyDataInserted(groupIndex, itemIndex, 1);
        }

        /// <summary>Takes the data item out; an emptied group goes too when asked; notify rebuilds the list.</summary>
        public void Remove(int groupIndex, int itemIndex, bool notify, bool removeEmptyGroup)
        {
            if (itemIndex < 0 || itemIndex >= GetItemCount(groupIndex)) return;
            datas[groupIndex].RemoveAt(itemIndex);
            if (removeEmptyGroup && datas[groupIndex].Count == 0) datas.RemoveAt(groupIndex);
            if (notify) NotifyDataRemoved(groupIndex, itemIndex, 1);
        }

        /// <summary>Replaces the data item at the place; notify rebinds it.</summary>
        public void Update(int groupIndex, int itemIndex, D data, bool notify)
        {
            if (itemIndex < 0 || itemIndex >= GetItemCount(groupIndex)) return;
            datas[groupIndex][itemIndex] = data;
            if (notify) NotifyDataChanged(groupIndex, itemIndex, 1);
        }

        public override int GetGroupCount() => datas?.Count ?? 0;

        public override int GetItemCount(int groupIndex) =>
            datas != null && groupIndex >= 0 && groupIndex < datas.Count ? datas[groupIndex]?.Count ?? 0 : 0;

        public D GetDataItem(int groupIndex, int itemIndex) =>
            itemIndex >= 0 && itemIndex < GetItemCount(groupIndex) ? datas[groupIndex][itemIndex] : null;

        public override ComponentBase OnCreateItem(string viewType) => CreateViewForType(viewType);
        public override void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex) => BindData(itemView as V, GetDataItem(groupIndex, itemIndex), groupIndex, itemIndex);
        public override void OnDestroyItem(ComponentBase itemView) => DisposeItem(itemView as V);
        public override string GetItemViewType(int groupIndex, int itemIndex) => GetItemType(GetDataItem(groupIndex, itemIndex));

        protected virtual V CreateViewForType(string type) => default;
        protected virtual string GetItemType(D data) => "";
        protected virtual void BindData(V view, D data, int groupIndex, int itemIndex) { }
        public virtual ItemFlags GetItemFlagsAt(int groupIndex, int itemIndex) => ItemFlags.None;
        public virtual int GetTabGroupIndex(int groupIndex) => -1;
        public virtual void DisposeItem(V view) { }
        public virtual void GetItemVisibleRectUnitOffset(int groupIndex, int itemIndex, out int itemStartUnitOffset, out int itemEndUnitOffset)
        {
            itemStartUnitOffset = 0;
            itemEndUnitOffset = 0;
        }
        protected virtual void Tile_FocusGained(object sender, global::System.EventArgs e) { }
        protected virtual void Tile_FocusLost(object sender, global::System.EventArgs e) { }
    }
}
