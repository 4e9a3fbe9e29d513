// Stand-in for the TV UI framework's scroll-view adapter base: items are components, with a scroll type each.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public abstract class ScrollViewBridge : Bridge
    {
        public override Component OnCreateItemView(string viewType) => OnCreateItem(viewType) as Component;

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) => OnBindItem(itemView, groupIndex, itemIndex);

        public override void OnDestroyItemView(Component itemView) => OnDestroyItem(itemView);

        public virtual ComponentBase OnCreateItem(string viewType) => null;
        public virtual void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex)
        {
        }
        public virtual void OnDestroyItem(ComponentBase itemView)
        {
        }
        /// <summary>Told that the list took the item view off its item, to bind it again (a recycled view).</summary>
        public virtual void OnUnbindItem(string itemViewType, ComponentBase itemView)
        {
        }
        public virtual ScrollTypes GetScrollType(int groupIndex, int itemIndex) => ScrollTypes.Focus;
        public virtual int GetUnitOffset(int groupIndex, int itemIndex) => 0;
        public virtual bool IsItemUnbindable(int groupIndex, int itemIndex) => true;
        public virtual bool IsItemFocusable(int groupIndex, int itemIndex) => true;
    }
}
