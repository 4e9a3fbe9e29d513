// Stand-in for the TV UI framework's list: it holds one item view per item of its bridge's first
// group, moves focus between them on Left/Right, raises ItemClickEvent on Return (pressed and
// released on it, where no key handler of the list took the release), and raises ListEvent whenever focus moves onto, within or off its items.
// ListEventArgs.param is { previous group, previous index, current group, current index }, -1 where
// focus is not on an item.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ListBase : ComponentBase
    {
        /// <summary>Where the item is on the screen: nothing is laid out, so the origin.</summary>
        public Vector2 GetItemScreenPosition2D(int groupIndex, int itemIndex) => new Vector2(0, 0);

        /// <summary>How far items may be drawn outside the list (kept).</summary>
        public class ClippingArea
        {
            public string ExpandingType { get; set; }
            public Extents ClippingUnitArea { get; set; }
        }



        /// <summary>An item view the list holds, with its position.</summary>
        public class Item
        {
            public Component ItemView { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        public List<Item> GetLoadedItems()
        {
            var loaded = new List<Item>();
            for (int i = 0; i < items.Count; i++)
            {
                loaded.Add(new Item { ItemView = items[i], GroupIndex = 0, ItemIndex = i });
            }
            return loaded;
        }

        public Component GetItemView(int groupIndex, int itemIndex) => itemIndex >= 0 && itemIndex < items.Count ? items[itemIndex] : null;
        /// <summary>The list's own name for its item click event argument.</summary>
        public class ItemClickEventArgs : Tizen.TV.FLUX.Component.ItemClickEventArgs
        {
        }

        public enum ListEventType
        {
            Focused,
            Unfocused,
            FocusChanged = Focused,
            FocusChange = Focused,
            ItemFocused = Focused,
            FocusMoveOut = Unfocused,
            InitFinished,
            ScrollStarted,
            ScrollFinished,
            CurrentIndexChanged = Focused,
            ItemSelected,
            ItemClicked,
            FocusMovedToItem,
            FocusMovedToEmptyItem,
            FocusGotFromListEdgePost,
            FocusIn = Focused,
            Focus = Focused,
            ActivationChanged,
            AddChildAndAnimationFinished,
            FirstListItemEnter,
            ItemListChange,
            ListRenderCompleted,
            FOCUS_CHANGED = Focused,
            BEFORE_SNAP_FOCUS,
        }

        /// <summary>Indexes into ListEventArgs.param (FocusIndex: the focused item) and data (ViewIndex: its view).</summary>
        public enum ListEventParam
        {
            PreviousGroupIndex = 0,
            PreviousIndex = 1,
            GroupIndex = 2,
            FocusIndex = 3,
            ViewIndex = 1,
        }

        public class ListEventArgs : EventArgs
        {
            /// <summary>Focused when focus is on one of the items after the move, else Unfocused.</summary>
            public ListEventType EventType { get; set; }
            public int[] param = new int[4];
            /// <summary>{ previous item view, current item view } of a focus change.</summary>
            public object data;
        }

        private readonly List<Component> items = new List<Component>();
        private Bridge bridge;

        public ListBase()
        {
            FocusManager.Instance.FocusChanged += OnFocusChanged;
            FocusGained += (sender, e) => OnFocusGained();
        }

        /// <summary>Focus given to the list itself moves into its first item.</summary>
        public override void OnFocusGained()
        {
            if (GetFocusedItemIndex(out _, out _) < 0) SetFocusTo(0, 0);
        }

        public event EventHandler<ListEventArgs> ListEvent;
        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public bool BounceBackEnabled { get; set; }
        public bool LongPressMotionEnabled { get; set; }
        public Extents ClippingOffset { get; set; }
        public Extents Padding { get; set; }
        public int ColumnGap { get; set; }
        public int TitleGap { get; set; }
        public bool ClippingEnabled { get; set; }
        public bool PressFeedbackEnabled { get; set; }
        public int ItemDividerGap { get; set; }
        public float ScrollbarGap { get; set; }
        public bool ScrollBarEnable { get; set; }

        /// <summary>The item view made for that item (null where there is none).</summary>
        public Component GetLoadedItemView(int groupIndex, int itemIndex) => GetItemView(groupIndex, itemIndex);
        public string SubtitleMotionType { get; set; }

        /// <summary>The group and index of the focused item; -1 and -1 when no item has focus.</summary>
        public string PlayingMotion { get; private set; }

        public void SetBridge(Bridge bridge)
        {
            if (this.bridge != null) this.bridge.list = null;
            this.bridge = bridge;
            if (bridge != null) bridge.list = this;
            Rebuild();
        }

        /// <summary>Builds the item views again from the bridge.</summary>
        public void Update() => Rebuild();

        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < items.Count) FocusManager.Instance.SetCurrentFocusView(items[itemIndex]);
        }

        /// <summary>Motions are not played; the name is kept.</summary>
        public void PlayMotion(string name) => PlayingMotion = name;

        public void StopMotion(string name)
        {
            if (PlayingMotion == name) PlayingMotion = null;
        }

        internal void Rebuild()
        {
            int focused = items.IndexOf(FocusManager.Instance.GetCurrentFocusView() as Component);
            foreach (var item in items)
            {
                Remove(item);
                bridge?.OnDestroyItemView(item);
            }
            items.Clear();
            int count = bridge == null ? 0 : bridge.GetItemCount(0);
            for (int i = 0; i < count; i++)
            {
                Component view = bridge.OnCreateItemView(bridge.GetItemViewType(0, i));
                if (view == null) continue;
                items.Add(view);
                Add(view);
                bridge.OnBindItemView(view, 0, i);
            }
            if (focused >= 0 && items.Count > 0) SetFocusTo(0, Math.Min(focused, items.Count - 1));
        }

        /// <summary>Makes the views of count items inserted at itemIndex; the views there already stay and are bound to their new indexes.</summary>
        internal void Insert(int itemIndex, int count)
        {
            if (bridge == null) return;
            itemIndex = Math.Max(0, Math.Min(itemIndex, items.Count));
            // Items the list made views for already (bound before the notice) are not made twice.
            count = Math.Min(count, bridge.GetItemCount(0) - items.Count);
            int at = itemIndex;
            for (int i = itemIndex; i < itemIndex + count && i < bridge.GetItemCount(0); i++)
            {
                Component view = bridge.OnCreateItemView(bridge.GetItemViewType(0, i));
                if (view == null) continue;
                View next = at < items.Count ? items[at] : null;
                items.Insert(at++, view);
                Add(view);
                if (next != null && Children.Remove(view)) Children.Insert(Children.IndexOf(next), view);
                bridge.OnBindItemView(view, 0, i);
            }
            Rebind(0, at, items.Count - at);
        }

        internal void Rebind(int groupIndex, int itemIndex, int count)
        {
            for (int i = itemIndex; i < itemIndex + count && i < items.Count; i++)
            {
                if (i >= 0) bridge?.OnBindItemView(items[i], groupIndex, i);
            }
        }

        /// <summary>The release of Return goes to the list after its key handlers, and only when none of them took it.</summary>
        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e) => (e.Key.KeyPressedName != "Return" || e.Key.State == Key.StateType.Down) && OnKey(e.Key);

        internal override bool OnKeyNotConsumed(Key key) => key.KeyPressedName == "Return" && key.State == Key.StateType.Up && OnKey(key);

        /// <summary>A vertical list moves between its items on Up/Down instead of Left/Right.</summary>
        protected virtual bool Vertical => false;

        internal override bool IsRow => !Vertical;

        private bool returnPressed;
        private long returnPressedAt;

        public override bool OnKey(Key key)
        {
            int index = GetFocusedItemIndex(out _, out _);
            if (index < 0) return false;
            switch (key.KeyPressedName)
            {
                case "Left":
                case "Right":
                case "Up":
                case "Down":
                    bool forward = key.KeyPressedName == "Right" || key.KeyPressedName == "Down";
                    bool along = Vertical == (key.KeyPressedName == "Up" || key.KeyPressedName == "Down");
                    if (!along) return false;
                    if (key.State == Key.StateType.Down)
                    {
                        bool rtl = !Vertical && SystemProperty.Instance.UIDirection == UIDirection.RTL;
                        SetFocusTo(0, index + (forward != rtl ? 1 : -1));
                    }
                    return true;
                case "Return":
                    // A click is a press and a release on the list: the release of a press that
                    // opened or focused the list clicks nothing.
                    // Held a second or more ("hold Return N"), the click is a long press.
                    if (key.State == Key.StateType.Down)
                    {
                        returnPressed = true;
                        returnPressedAt = Tizen.Applications.MainLoop.Now;
                    }
                    else if (returnPressed)
                    {
                        returnPressed = false;
                        // A list hidden since the press (its page left by the press) clicks nothing.
                        for (View v = this; v != null; v = v.GetParent()) if (!v.Visibility) return true;
                        string type = Tizen.Applications.MainLoop.Now - returnPressedAt >= 1000 ? "LongPressExecute" : "Execute";
                        ItemClickEvent?.Invoke(this, new ItemClickEventArgs { ItemView = items[index], GroupIndex = 0, ItemIndex = index, Type = type });
                    }
                    return true;
            }
            return false;
        }

        public int RowGap { get; set; }

        public Bridge GetBridge() => bridge;

        /// <summary>The index of the item that holds the focus (-1 when none does).</summary>
        public int GetFocusedItemIndex(out int groupIndex, out int localIndex)
        {
            groupIndex = 0;
            localIndex = -1;
            for (View v = FocusManager.Instance.GetCurrentFocusView(); v != null && localIndex < 0; v = v.GetParent())
            {
                localIndex = items.IndexOf(v as Component);
            }
            return localIndex;
        }

        public void MoveNextPage() => SetFocusTo(0, GetFocusedItemIndex(out _, out _) + 1);

        public void MovePreviousPage() => SetFocusTo(0, GetFocusedItemIndex(out _, out _) - 1);

        private void OnFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if (disposed) return;
            int previous = items.IndexOf(e.Previous as Component);
            int current = items.IndexOf(e.Current as Component);
            if (previous < 0 && current < 0) return;
            var args = new ListEventArgs { data = new object[] { e.Previous, e.Current } };
            args.param[0] = previous < 0 ? -1 : 0;
            args.param[1] = previous;
            args.param[2] = current < 0 ? -1 : 0;
            args.param[3] = current;
            args.data = new object[] { e.Previous, e.Current };
            args.EventType = current < 0 ? ListEventType.Unfocused : ListEventType.Focused;
            ListEvent?.Invoke(this, args);
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (!disposed) FocusManager.Instance.FocusChanged -= OnFocusChanged;
            base.Dispose(type);
        }
    }
}
