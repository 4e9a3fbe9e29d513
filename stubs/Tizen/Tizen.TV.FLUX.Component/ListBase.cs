// Stand-in for the TV UI framework's list: its items are the views its bridge makes (children in
// order); focus moves between them by the window's arrow-key focus; Return raises ItemClickEvent.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ListBase : Component
    {
        private readonly List<Component> items = new List<Component>();
        private Bridge bridge;

        public ListBase(string style)
        {
            Preset = style;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public int RowGap { get; set; }
        public int ColumnGap { get; set; }
        public bool BounceBackEnabled { get; set; }

        public Bridge GetBridge() => bridge;

        public void SetBridge(Bridge newBridge)
        {
            if (bridge != null) bridge.List = null;
            bridge = newBridge;
            if (bridge != null) bridge.List = this;
            Rebuild();
        }

        internal void Rebuild()
        {
            foreach (var item in items)
            {
                Remove(item);
                bridge?.OnDestroyItemView(item);
            }
            items.Clear();
            if (bridge == null) return;
            for (int group = 0; group < bridge.GetGroupCount(); group++)
            {
                for (int index = 0; index < bridge.GetItemCount(group); index++)
                {
                    Component view = bridge.OnCreateItemView("");
                    if (view == null) continue;
                    bridge.OnBindItemView(view, group, index);
                    items.Add(view);
                    Add(view);
                }
            }
        }

        public int GetFocusedItemIndex(out int groupIndex, out int localIndex)
        {
            groupIndex = 0;
            localIndex = -1;
            View focused = FocusManager.Instance.GetCurrentFocusView();
            for (int i = 0; i < items.Count; i++)
            {
                for (View v = focused; v != null; v = v.GetParent())
                {
                    if (v == items[i]) localIndex = i;
                }
            }
            return localIndex;
        }

        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < items.Count) FocusManager.Instance.SetCurrentFocusView(items[itemIndex]);
        }

        public void MoveNextPage() => FocusManager.Instance.MoveFocus(FocusManager.Direction.Down);

        public void MovePreviousPage() => FocusManager.Instance.MoveFocus(FocusManager.Direction.Up);

        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down || key.KeyPressedName != "Return") return false;
            int index = GetFocusedItemIndex(out int group, out int local);
            if (index < 0) return false;
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs { GroupIndex = group, ItemIndex = local });
            return true;
        }
    }

    public class ListH : ListBase
    {
        public ListH(string style = "P_ListH_01") : base(style)
        {
        }
    }

    public class ListV : ListBase
    {
        public ListV(string style = "P_ListV_01") : base(style)
        {
        }
    }
}
