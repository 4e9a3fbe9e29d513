// Stand-in for the TV UI framework's list data bridge: the list asks it for groups, items and the
// item views; NotifyDataSetChanged makes the list build its item views again.
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class Bridge
    {
        internal event Action DataSetChanged;

        public virtual Component OnCreateItemView(string viewType) => null;

        public virtual void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
        }

        public virtual void OnDestroyItemView(Component itemView)
        {
        }

        public virtual void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
        }

        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => null;

        public virtual int GetGroupCount() => 0;

        public virtual int GetItemCount(int groupIndex) => 0;

        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
        }

        public virtual bool IsNeedGroupDivider(int groupIndex) => false;

        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;

        public virtual void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
        }

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();

        public void NotifyDataReset() => NotifyDataSetChanged();

        public void NotifyDataChanged(int groupIndex, int itemIndex, int count) => NotifyDataSetChanged();

        public void NotifyDataAdded(int groupIndex, int count) => NotifyDataSetChanged();

        public void NotifyDataInserted(int groupIndex, int itemIndex, bool focus) => NotifyDataSetChanged();

        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count) => NotifyDataSetChanged();

        protected void ClearData(bool notify)
        {
            if (notify) NotifyDataSetChanged();
        }
// Stand-in for the TV UI framework's list bridge: the list asks it for item counts and item views,
// and it tells its list when the data is reset or changed.
namespace Tizen.TV.FLUX.Component
{
    public abstract class Bridge
    {
        internal ListBase list;

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        public abstract Component OnCreateItemView(string viewType);

        public abstract void OnBindItemView(Component itemView, int groupIndex, int itemIndex);

        public abstract void OnDestroyItemView(Component itemView);

        public void NotifyDataReset(bool resetPosition) => list?.Rebuild();

        public void NotifyDataChanged(int groupIndex, int itemIndex, int count) => list?.Rebind(groupIndex, itemIndex, count);
    }
}
