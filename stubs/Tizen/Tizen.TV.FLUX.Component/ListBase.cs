// Stand-in for the TV UI framework's list base: its item views come from a Bridge and are built
// again when the bridge's data changes; Return on an item raises ItemClickEvent.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ListBase : Component
    {
        private Bridge bridge;

        public enum ListEventType
        {
            CurrentIndexChanged,
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            public object[] param { get; set; }
            public object data { get; set; }
        }

        public class ClippingArea
        {
            public string ExpandingType { get; set; }
            public Extents ClippingUnitArea { get; set; }
        }

        /// <summary>The item that has the focus, or -1 and -1.</summary>
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;
            View focused = FocusManager.Instance.GetCurrentFocusView();
            int index = focused == null ? -1 : Children.IndexOf(focused);
            if (index < 0 || bridge == null) return;
            for (int group = 0; group < bridge.GetGroupCount(); group++)
            {
                int count = bridge.GetItemCount(group);
                if (index < count)
                {
                    groupIndex = group;
                    itemIndex = index;
                    return;
                }
                index -= count;
            }
        }

        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            if (bridge == null) return;
            int index = itemIndex;
            for (int group = 0; group < groupIndex; group++) index += bridge.GetItemCount(group);
            View item = GetChildAt((uint)index);
            if (item != null) FocusManager.Instance.SetCurrentFocusView(item);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        public event EventHandler<ListEventArgs> ListEvent;
        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public ListBase()
        {
        }

        public Bridge Bridge
        {
            get => bridge;
            set
            {
                if (bridge != null) bridge.DataSetChanged -= Update;
                bridge = value;
                if (bridge != null) bridge.DataSetChanged += Update;
                Update();
            }
        }

        /// <summary>Builds the item views again from the bridge.</summary>
        public void Update()
        {
            foreach (View child in new List<View>(Children))
            {
                Remove(child);
                if (child is Component old) bridge?.OnDestroyItemView(old);
            }
            if (bridge == null) return;
            for (int group = 0; group < bridge.GetGroupCount(); group++)
            {
                for (int item = 0; item < bridge.GetItemCount(group); item++)
                {
                    Component view = bridge.OnCreateItemView("");
                    if (view == null) continue;
                    bridge.OnBindItemView(view, group, item);
                    int g = group, i = item;
                    view.KeyEvent += (sender, e) =>
                    {
                        if (e.Key.State != Key.StateType.Down || e.Key.KeyPressedName != "Return" || ItemClickEvent == null) return false;
                        ItemClickEvent(this, new ItemClickEventArgs { GroupIndex = g, ItemIndex = i });
                        return true;
                    };
                    Add(view);
                }
            }
        }
    }
}
