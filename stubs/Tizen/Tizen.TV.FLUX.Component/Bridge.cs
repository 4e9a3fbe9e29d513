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

        public virtual void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
        }

        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => null;

        public virtual void GetTitleTextProperty(int groupIndex, global::System.Collections.Generic.Dictionary<string, object> propertyMap)
        {
        }

        public virtual bool IsNeedGroupDivider(int groupIndex) => false;

        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;

        public virtual void GetItemDividerProperty(int groupIndex, int itemIndex, global::System.Collections.Generic.Dictionary<string, object> propertyMap)
        {
        }

        public void NotifyDataReset(bool resetPosition = false) => list?.Rebuild();

        public void NotifyDataAdded(int groupIndex, int count) => list?.Rebuild();

        public void NotifyDataInserted(int groupIndex, int itemIndex, bool focus) => list?.Rebuild();

        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count) => list?.Rebuild();

        protected void ClearData(bool notify)
        {
            if (notify) list?.Rebuild();
        }


        public void NotifyDataChanged(int groupIndex, int itemIndex, int count) => list?.Rebind(groupIndex, itemIndex, count);
    }
}
