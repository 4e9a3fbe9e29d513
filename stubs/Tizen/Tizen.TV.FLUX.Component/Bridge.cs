// Stand-in for the TV UI framework's list adapter base: the list asks it for groups, items and their views.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

// Stand-in for the TV UI framework's list bridge: the list asks it for item counts and item views,
// and it tells its list when the data is reset or changed.
namespace Tizen.TV.FLUX.Component
{
    public abstract class Bridge
    {
        internal Action Changed;

        /// <summary>Told when an item view changed its size after binding.</summary>
        public Action<ComponentBase> SizeChanged;

        /// <summary>How the list keeps focus while it scrolls.</summary>
        public class ListInformation
        {
            public bool FixedFocus { get; set; }
            public bool PushBackEnabled { get; set; }
        }

        public ListInformation ListInfo { get; } = new ListInformation();

        public void NotifyTitleChanged(int groupIndex) => Changed?.Invoke();

        public virtual string GetItemViewType(int groupIndex, int itemIndex) => "";
        public virtual Component OnCreateItemView(string viewType) => null;
        public virtual void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
        }
        public virtual void OnUnBindItemView(string itemViewType, Component itemView)
        {
        }
        public virtual void OnDestroyItemView(Component tile)
        {
        }
        public virtual Component OnCreateGroupTitle(string titleType) => null;
        public virtual void OnBindGroupTitle(Component titleView, int groupIndex)
        {
        }
        public virtual void OnDestroyGroupTitle(Component titleView)
        {
        }
        public virtual int GetGroupCount() => 0;
        public virtual int GetItemCount(int groupIndex) => 0;
        public virtual string GetTitleText(int groupIndex) => "";
        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
        }
        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => new UnitSize(0, 0);
        public virtual UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) => new UnitSize(0, 0);
        public virtual int GetExpectedWidth(int groupIndex, int itemIndex) => 0;

        public void NotifyDataReset(bool focus = false) => Changed?.Invoke();
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count) => Changed?.Invoke();
        public void NotifyDataInserted(int groupIndex, int itemIndex, int count, bool a = false, bool b = false) => Changed?.Invoke();
        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count, bool a = false) => Changed?.Invoke();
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
