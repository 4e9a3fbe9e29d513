// Stand-in for the TV UI framework's NList: a list whose items the bridge creates and binds; Return on an item that no key handler consumed is a click.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class NList : Component
    {
        public enum ListEventType
        {
            FocusEvent, OverlapFocusEvent, Destroy, FocusGained, FocusLost, Focused, FocusIn, FocusOut, FOCUS, HIDE,
            ItemFocused, ItemFocussed, ItemSelected, ItemUnSelected, ItemShown, Scrolled, GroupScrolled,
            ColumnLineChanged, DataReceived, EnterKey, FocusMove, MovedIn, MovedOut,
            FOCUS_SELECTED,
            HIDE_INFO,
            EDIT_MODE_EXITED, ExposedAreaChanged, FocusMovedIn, FocusMovedOut, ItemAdded,
            ItemContainerMoved, ItemRemoved, ItemsReordered, ItemsReordering,
            ListUpdated, ScrollStarted, TOUCHED, UIFocusCompleted, UIFocusGained,
            // The key focus coming onto the list, moving between its items and leaving it: the same events.
            KEY_FOCUS_EXIST = FocusGained, FOCUS_CHANGED = Focused, LOSE_KEY_FOCUS = FocusLost,
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
            public int[] param { get; set; } = { -1, -1, -1, -1 };
            public object[] data { get; set; } = new object[0];
        }

        public class ItemClickEventArgs : EventArgs
        {
            public string Type { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        private Bridge bridge;
        private readonly List<(int group, int item, ComponentBase view)> items = new List<(int, int, ComponentBase)>();
        private ComponentBase focusedItem;

        public NList(string preset = "P_NListH_01", string name = null)
        {
            Preset = preset;
            if (name != null) Name = name;
            FocusManager.Instance.FocusChanged += OnFocusChanged;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (!disposed) FocusManager.Instance.FocusChanged -= OnFocusChanged;
            base.Dispose(type);
        }

        public NList(LoopMode loopMode, string preset = "P_NListH_01") : this(preset)
        {
            LoopMode = loopMode;
        }

        public LoopMode LoopMode { get; set; }

        /// <summary>The list's items stand side by side (a scroll view's rows do not): the key focus's moves keep to it.</summary>
        internal override bool IsRow => !(this is NScrollView);

        /// <summary>Edit mode: items of a group's range can be moved; Enter and Exit switch it.</summary>
        public bool EditModeEnabled { get; private set; }
        public bool AutoEditModeExitEnabled { get; set; } = true;
        public float EditModeOpacity { get; set; }
        public int EditModeFocusedItemUnitGap { get; set; }
        public float ItemEditModeSelectedScale { get; set; }
        public ImageBox EditModeArrowNext { get; } = new ImageBox { Name = "EditModeArrowNext" };
        public ImageBox EditModeArrowPrev { get; } = new ImageBox { Name = "EditModeArrowPrev" };
        /// <summary>The group and item range that edit mode (or the focusable range) covers; -1 when none.</summary>
        public (int group, int start, int end) EditRange { get; private set; } = (-1, -1, -1);
        public (int group, int start, int end) FocusableRange { get; private set; } = (-1, -1, -1);

        public void PrepareEditMode(int groupIndex, int startIndex, int endIndex = -1) => EditRange = (groupIndex, startIndex, endIndex);

        public void EnterEditMode(int groupIndex, int startIndex, int endIndex)
        {
            EditRange = (groupIndex, startIndex, endIndex);
            EditModeEnabled = true;
        }

        public void ExitEditMode(bool notify = true)
        {
            if (!EditModeEnabled) return;
            EditModeEnabled = false;
            EditRange = (-1, -1, -1);
            if (notify) RaiseListEvent(ListEventType.EDIT_MODE_EXITED);
        }

        public void SetFocusableRange(int groupIndex, int startIndex, int endIndex) => FocusableRange = (groupIndex, startIndex, endIndex);

        public void ClearFocusableRange() => FocusableRange = (-1, -1, -1);

        public bool EnableMouseArrow { get; set; } = true;
        public bool IsItemForFastScroll { get; set; }
        public bool NeedUpdateLayout { get; set; }

        /// <summary>Puts the list back at its first item.</summary>
        public void InitListPosition() => ScrollTo(0, 0);

        private readonly List<Action<NList>> lastItemBindRequestedCallbacks = new List<Action<NList>>();

        /// <summary>Called back when the last visible item is bound; kept.</summary>
        public bool AddLastItemBindRequestedCallback(Action<NList> callback)
        {
            if (callback == null) return false;
            lastItemBindRequestedCallbacks.Add(callback);
            return true;
        }

        /// <summary>A view that moves with the focused item (an attached menu).</summary>
        public View AttachedView { get; private set; }
        public Extents AttachedViewPadding { get; } = new Extents(0, 0, 0, 0);
        public int AttachedViewUnitSizeWidth { get; set; }
        public bool EnableMovementMotionForAttachedView { get; set; }

        public void AttachToFocusView(View view)
        {
            AttachedView = view;
            if (view != null && focusedItem != null) focusedItem.Add(view);
        }

        public void DetachFromFocusView(View view)
        {
            if (AttachedView != view) return;
            view?.Unparent();
            AttachedView = null;
        }

        /// <summary>The first and last loaded items; every loaded item counts as visible (no layout here).</summary>
        public void GetFirstVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = items.Count > 0 ? items[0].group : -1;
            itemIndex = items.Count > 0 ? items[0].item : -1;
        }

        public void GetLastVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = items.Count > 0 ? items[items.Count - 1].group : -1;
            itemIndex = items.Count > 0 ? items[items.Count - 1].item : -1;
        }

        public void GetFirstCompleteVisibleItemIndex(out int groupIndex, out int itemIndex) => GetFirstVisibleItemIndex(out groupIndex, out itemIndex);

        public void GetLastCompleteVisibleItemIndex(out int groupIndex, out int itemIndex) => GetLastVisibleItemIndex(out groupIndex, out itemIndex);

        public T GetLoadedItemView<T>(int groupIndex, int itemIndex) where T : View => GetLoadedItemView(groupIndex, itemIndex) as T;

        /// <summary>The focused item's size change; no motion here.</summary>
        public void PlayMorphing(int width, int height)
        {
            if (focusedItem is FluxView view) view.UnitSize = new UnitSize(width, height);
        }

        public event EventHandler<ListEventArgs> ListEvent;
        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public int TitleUnitGap { get; set; }
        public int ColumnUnitGap { get; set; }
        public int GroupUnitGap { get; set; }
        public int GroupDividerUnitSize { get; set; }
        public int BufferAreaUnitSize { get; set; }
        public bool ScrollBarEnabled { get; set; }
        public bool UseVisibilityChange { get; set; }
        public Extents UnitPadding { get; set; }
        public float ItemFocusScaleValue { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public ClippingArea ExpandingClippingArea { get; set; } = new ClippingArea();
        public Extents Padding { get; set; }

        /// <summary>Nothing is drawn: scrolling moves no view.</summary>
        public void ScrollTo(int groupIndex, int itemIndex = 0)
        {
        }

        public void SetBridge(Bridge newBridge) => BindBridge(newBridge);

        public void BindBridge(Bridge newBridge)
        {
            if (bridge != null) { bridge.Changed -= Rebuild; bridge.Inserted -= Insert; }
            bridge = newBridge;
            if (bridge != null) { bridge.Changed += Rebuild; bridge.Inserted += Insert; }
            Rebuild();
        }

        public void UnbindBridge()
        {
            if (bridge != null) { bridge.Changed -= Rebuild; bridge.Inserted -= Insert; }
            Clear();
            bridge = null;
        }

        public Bridge GetBridge() => bridge;

        public Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            foreach (var entry in items)
            {
                if (entry.group == groupIndex && entry.item == itemIndex) return entry.view as Component;
            }
            return null;
        }

        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;
            foreach (var entry in items)
            {
                if (entry.view == focusedItem)
                {
                    groupIndex = entry.group;
                    itemIndex = entry.item;
                }
            }
        }

        /// <summary>
        /// The item becomes the list's focused item and takes the key focus, unless the key focus is on another row of
        /// the list's scroll view, on a view shown outside it while the list's row is being made, or on a list's item whose
        /// row was taken out of the window (rows bound again): the list then takes the key focus when it is handed it.
        /// </summary>
        public bool SetFocusTo(int groupIndex, int itemIndex, bool a = false)
        {
            View view = GetLoadedItemView(groupIndex, itemIndex);
            if (view == null) return false;
            // A list in a scroll view's row, while the key focus is on another row, only takes the item as its focused one.
            View holder = FocusManager.Instance.GetCurrentFocusView();
            if (InOtherRow() || (holder != null && !holder.IsOnWindow && InList(holder)))
            {
                focusedItem = view as ComponentBase;
                return true;
            }
            return TakeItemFocus(view);
        }

        private static bool InList(View view)
        {
            for (View v = view?.Parent; v != null; v = v.Parent)
            {
                if (v is NList) return true;
            }
            return false;
        }

        /// <summary>The key focus handed to the list goes onto its focused item.</summary>
        internal override bool TakeKeyFocus() => focusedItem != null && items.Exists(e => e.view == focusedItem) ? TakeItemFocus(focusedItem) : base.TakeKeyFocus();

        private bool TakeItemFocus(View view)
        {
            if (view.Focusable) return FocusManager.Instance.SetCurrentFocusView(view);
            View inner = FirstFocusable(view);
            return inner != null ? FocusManager.Instance.SetCurrentFocusView(inner) : FocusManager.Instance.Focus(view);
        }

        public bool SetFocusToFirstItem() => SetFocusTo(0, 0);

        public void KillFocus()
        {
            if (focusedItem != null && FocusManager.Instance.GetCurrentFocusView() == focusedItem) FocusManager.Instance.ClearFocus();
        }

        private bool InOtherRow()
        {
            View focus = FocusManager.Instance.GetCurrentFocusView();
            for (View v = Parent; v != null; v = v.Parent)
            {
                if (v is NScrollView scrollView)
                {
                    NList outer = scrollView;
                    var row = outer.ItemOf(focus);
                    // A row being made (not yet the scroll view's item) leaves it on a view shown outside (a popup over the page).
                    if (row == null && outer.ItemOf(this) == null) return ShownOutside(focus, outer);
                    return row != null && row.Value.view != outer.ItemOf(this)?.view;
                }
            }
            return false;
        }

        private static bool ShownOutside(View view, View outer)
        {
            for (View v = view; v != null; v = v.Parent)
            {
                if (v == outer || !v.Visibility) return false;
            }
            return view != null;
        }

        /// <summary>The loaded item view step items after (or before) the one that holds the view, or null.</summary>
        protected View ItemAfter(View view, int step)
        {
            var entry = ItemOf(view);
            int at = entry == null ? -1 : items.IndexOf(entry.Value) + step;
            return at >= 0 && at < items.Count ? items[at].view : null;
        }

        /// <summary>The item's first focusable part; a list in it that has a focused item takes the key focus onto that item.</summary>
        private static View FirstFocusable(View view)
        {
            foreach (View child in view.Children)
            {
                if (!child.Visibility) continue;
                if (child.Focusable || (child is NList list && list.focusedItem != null && list.items.Exists(e => e.view == list.focusedItem))) return child;
                View inner = FirstFocusable(child);
                if (inner != null) return inner;
            }
            return null;
        }

        protected void RaiseListEvent(ListEventType type, int groupIndex = 0, int itemIndex = 0)
        {
            ListEvent?.Invoke(this, new ListEventArgs { EventType = type, GroupIndex = groupIndex, ItemIndex = itemIndex, param = new[] { -1, -1, groupIndex, itemIndex }, data = new object[] { null, GetLoadedItemView(groupIndex, itemIndex) } });
        }

        /// <summary>The item (group, index and view) that holds the view, or null when it is not in this list.</summary>
        private (int group, int item, ComponentBase view)? ItemOf(View view)
        {
            for (View v = view; v != null && v != this; v = v.Parent)
            {
                foreach (var entry in items)
                {
                    if (entry.view == v) return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Focus moving onto this list raises FocusGained, every move onto an item Focused, and
        /// focus leaving FocusLost; param is { previous group, previous item, current group,
        /// current item } (-1 where focus is not on an item) and data { previous view, current view }.
        /// </summary>
        private bool focusInside;

        private void OnFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if (disposed) return;
            var previous = ItemOf(e.Previous);
            var current = ItemOf(e.Current);
            if (previous == null && current == null) return;
            if (current != null) focusedItem = current.Value.view;
            int[] param = { previous?.group ?? -1, previous?.item ?? -1, current?.group ?? -1, current?.item ?? -1 };
            object[] data = { previous?.view, current?.view };
            void Raise(ListEventType type) => ListEvent?.Invoke(this, new ListEventArgs { EventType = type, GroupIndex = param[2], ItemIndex = param[3], param = param, data = data });
            // The key focus coming onto an item's part is the item's own focus too, and leaving it the item's loss.
            if (previous != null && previous.Value.view != current?.view && e.Previous != previous.Value.view) previous.Value.view.RaiseFocusLost();
            if (current != null && current.Value.view != previous?.view && e.Current != current.Value.view) current.Value.view.RaiseFocusGained();
            if (current != null && previous == null) Raise(ListEventType.FocusGained);
            if (current != null) Raise(ListEventType.Focused);
            if (current == null) Raise(ListEventType.FocusLost);
            if (!(this is NScrollView)) return;
            // A scroll view also tells the focus moving in and out, and the focus put on a row itself
            // (param and data { group, item } and { row }), which the row then takes into its content.
            if (current != null && !focusInside) Raise(ListEventType.FocusMovedIn);
            focusInside = current != null;
            if (current != null && e.Current == current.Value.view)
            {
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.UIFocusCompleted, GroupIndex = param[2], ItemIndex = param[3], param = new[] { param[2], param[3], -1, -1 }, data = new object[] { e.Current, null } });
            }
            if (current == null) Raise(ListEventType.FocusMovedOut);
        }

        private void Clear()
        {
            foreach (var entry in items)
            {
                Destroy(entry.view);
                entry.view.Unparent();
            }
            items.Clear();
        }

        /// <summary>A scroll view's row views by their view type, for reuse.</summary>
        private readonly Dictionary<ComponentBase, string> rowTypes = new Dictionary<ComponentBase, string>();
        private readonly List<ComponentBase> unbound = new List<ComponentBase>();

        /// <summary>Makes the item views again from the bridge, in group and item order (a scroll view's rows are unbound
        /// and bound again, in order, to the rows of their view type); the key focus on an item stays with the list, on the
        /// item made again at that place.</summary>
        private void Rebuild()
        {
            var focused = ItemOf(FocusManager.Instance.GetCurrentFocusView());
            if (bridge is ScrollViewBridge rows)
            {
                foreach (var entry in items)
                {
                    rows.OnUnbindItem(rowTypes[entry.view], entry.view);
                    entry.view.Unparent();
                    unbound.Add(entry.view);
                }
                items.Clear();
            }
            Clear();
            if (bridge == null) return;
            int groups = bridge.GetGroupCount();
            for (int g = 0; g < groups; g++)
            {
                int count = bridge.GetItemCount(g);
                for (int i = 0; i < count; i++)
                {
                    ComponentBase view = Make(g, i);
                    if (view == null) continue;
                    items.Add((g, i, view));
                    Add(view);
                }
            }
            foreach (var view in unbound) Destroy(view);
            unbound.Clear();
            View again = focused == null ? null : GetLoadedItemView(focused.Value.group, focused.Value.item);
            if (again != null) TakeItemFocus(again);
        }

        private void Destroy(ComponentBase view)
        {
            rowTypes.Remove(view);
            if (bridge is ScrollViewBridge sb) sb.OnDestroyItem(view);
            else bridge?.OnDestroyItemView(view as Component);
        }

        /// <summary>Makes the views of count items inserted at the place; the item views there already stay
        /// (those after it in the group move on by count).</summary>
        private void Insert(int group, int index, int count)
        {
            if (bridge == null) return;
            // Items the list made views for already (bound before the notice) are not made twice.
            count = global::System.Math.Min(count, bridge.GetItemCount(group) - items.FindAll(e => e.group == group).Count);
            if (count <= 0) return;
            for (int k = 0; k < items.Count; k++)
            {
                if (items[k].group == group && items[k].item >= index) items[k] = (group, items[k].item + count, items[k].view);
            }
            int at = items.FindIndex(e => e.group > group || (e.group == group && e.item >= index + count));
            if (at < 0) at = items.Count;
            for (int i = index; i < index + count && i < bridge.GetItemCount(group); i++)
            {
                ComponentBase view = Make(group, i);
                if (view == null) continue;
                View next = at < items.Count ? items[at].view : null;
                items.Insert(at++, (group, i, view));
                Add(view);
                if (next != null && Children.Remove(view)) Children.Insert(Children.IndexOf(next), view);
            }
        }

        /// <summary>The item view of that item, made and bound by the bridge (null where it makes none).</summary>
        private ComponentBase Make(int g, int i)
        {
            string type = bridge.GetItemViewType(g, i);
            ComponentBase view;
            if (bridge is ScrollViewBridge sb)
            {
                view = unbound.Find(v => rowTypes[v] == type);
                unbound.Remove(view);
                view ??= sb.OnCreateItem(type);
                if (view == null) return null;
                rowTypes[view] = type;
                // The row is in the list when it is bound (its lists see the focus on another row).
                Add(view);
                sb.OnBindItem(view, g, i);
            }
            else
            {
                Component c = bridge.OnCreateItemView(type);
                if (c == null) return null;
                bridge.OnBindItemView(c, g, i);
                view = c;
            }
            return view;
        }

        private bool ContainsFocus()
        {
            for (View v = FocusManager.Instance.GetCurrentFocusView(); v != null; v = v.Parent)
            {
                if (v == this) return true;
            }
            return false;
        }

        /// <summary>Return on an item that neither the item nor the list's key handlers consumed executes the item; Left and
        /// Right put the key focus on the item before or after it (a scroll view's rows are not stepped so).</summary>
        internal override bool OnKeyNotConsumed(Key key)
        {
            int step = key.State != Key.StateType.Down || this is NScrollView ? 0 : key.KeyPressedName == "Right" ? 1 : key.KeyPressedName == "Left" ? -1 : 0;
            View next = step == 0 ? null : ItemAfter(FocusManager.Instance.GetCurrentFocusView(), step);
            if (next != null) return TakeItemFocus(next);
            var entry = key.State == Key.StateType.Down && key.KeyPressedName == "Return" ? ItemOf(FocusManager.Instance.GetCurrentFocusView()) : null;
            if (entry == null || ItemClickEvent == null) return base.OnKeyNotConsumed(key);
            ItemClickEvent.Invoke(this, new ItemClickEventArgs { Type = "Execute", GroupIndex = entry.Value.group, ItemIndex = entry.Value.item });
            return true;
        }
    }
}
