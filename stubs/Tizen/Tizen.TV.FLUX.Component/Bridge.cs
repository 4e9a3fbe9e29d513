// Stand-in for the TV UI framework's list bridge: the list asks it for groups, items, their view
// types and views, and it tells its list when the data is reset, changed, inserted or removed.
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public abstract class Bridge
    {
        internal ListBase list;
        internal Action Changed;
        /// <summary>Told, in place of Changed, when items are inserted (group, index, count).</summary>
        internal Action<int, int, int> Inserted;

        /// <summary>Told when an item view changed its size after binding.</summary>
        public Action<ComponentBase> SizeChanged;

        /// <summary>How the list keeps focus while it scrolls.</summary>
        public class ListInformation
        {
            public bool FixedFocus { get; set; }
            public bool PushBackEnabled { get; set; }
            /// <summary>The list lays out again when its data changes.</summary>
            public bool NeedUpdate { get; set; } = true;
            public bool EnableAsynchronousBinding { get; set; }
            /// <summary>The item the list starts at.</summary>
            public int InitGroupIndex { get; set; }
            public int InitItemIndex { get; set; }
            /// <summary>Item views are kept for reuse by the list itself, so many.</summary>
            public bool UseLocalRecycler { get; set; }
            public int LocalRecyclerCacheSize { get; set; }
        }

        public ListInformation ListInfo { get; } = new ListInformation();

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        public abstract Component OnCreateItemView(string viewType);

        public abstract void OnBindItemView(Component itemView, int groupIndex, int itemIndex);

        public abstract void OnDestroyItemView(Component itemView);

        public virtual string GetItemViewType(int groupIndex, int itemIndex) => "";

        public virtual void OnUnBindItemView(string itemViewType, Component itemView)
        {
        }

        public virtual Component OnCreateGroupTitle(string titleType) => null;

        public void NotifyDataInserted(int groupIndex, int itemIndex, bool resetPosition) => NotifyDataInserted(groupIndex, itemIndex, 1);

        public virtual void OnBindGroupTitle(Component titleView, int groupIndex)
        {
        }

        public virtual void OnDestroyGroupTitle(Component titleView)
        {
        }

        public virtual string GetTitleText(int groupIndex) => "";

        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
        }

        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => new UnitSize(0, 0);

        public virtual void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
        }

        public virtual bool IsNeedGroupDivider(int groupIndex) => false;

        public virtual void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
        }


        public virtual UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) => new UnitSize(0, 0);

        public virtual int GetExpectedWidth(int groupIndex, int itemIndex) => 0;

        public void NotifyDataReset(bool focus = false)
        {
            list?.Rebuild();
            Changed?.Invoke();
        }

        public void NotifyDataChanged(int groupIndex, int itemIndex, int count)
        {
            list?.Rebind(groupIndex, itemIndex, count);
            Changed?.Invoke();
        }

        public void NotifyDataInserted(int groupIndex, int itemIndex, int count, bool a = false, bool b = false)
        {
            list?.Insert(itemIndex, count);
            if (Inserted != null) Inserted(groupIndex, itemIndex, count); else Changed?.Invoke();
        }

        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count, bool a = false)
        {
            list?.Rebuild();
            Changed?.Invoke();
        }

        public void NotifyDataReset()
        {
            list?.Rebuild();
            Changed?.Invoke();
        }

        public void NotifyDataAdded(int groupIndex, int count)
        {
            list?.Rebuild();
            Changed?.Invoke();
        }

        public void NotifyDataRemoved(int groupIndex, int fromIndex, int count)
        {
            list?.Rebuild();
            Changed?.Invoke();
        }

        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;



        public void NotifyTitleChanged(int groupIndex) => Changed?.Invoke();

        /// <summary>An item moved inside its group: the list is made again.</summary>
        public void NotifyDataMoved(int groupIndex, int fromIndex, int toIndex) => NotifyDataReset();
    }
}
