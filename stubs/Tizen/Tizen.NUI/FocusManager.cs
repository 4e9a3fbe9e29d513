// Stand-in for NUI's FocusManager: keeps the focused view and moves focus on arrow keys between the
// shown, focusable views of the window, in tree order (Up/Down from a row's view: to the first view of the row above or below;
// Left/Right from it: within the row), or to the neighbour the focused view names for that direction.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class FocusManager
    {
        private static readonly FocusManager instance = new FocusManager();
        private View current;

        public static FocusManager Instance => instance;

        public enum Direction
        {
            Left,
            Right,
            Up,
            Down,
            PageUp,
            PageDown,
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public View Previous { get; set; }
            public View Current { get; set; }
        }

        public event EventHandler<FocusChangedEventArgs> FocusChanged;

        public View GetCurrentFocusView()
        {
            if (current != null && (current.Disposed || !current.IsOnWindow)) current = null;
            return current;
        }

        public bool SetCurrentFocusView(View view) => view != null && view.TakeKeyFocus();

        /// <summary>Focuses a list's item, which the list itself makes focusable (its Focusable may be false).</summary>
        internal bool Focus(View view)
        {
            if (view == null || view.Disposed) return false;
            View previous = GetCurrentFocusView();
            if (previous == view) return true;
            current = view;
            previous?.RaiseFocusLost();
            view.RaiseFocusGained();
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { Previous = previous, Current = view });
            return true;
        }

        public void ClearFocus()
        {
            View previous = GetCurrentFocusView();
            current = null;
            previous?.RaiseFocusLost();
        }

        private static bool Contains(View outer, View inner)
        {
            for (View v = inner?.GetParent(); v != null; v = v.GetParent())
            {
                if (v == outer) return true;
            }
            return false;
        }

        private static View RowOf(View view)
        {
            for (View v = view?.GetParent(); v != null; v = v.GetParent())
            {
                if (v.IsRow) return v;
            }
            return null;
        }

        public bool MoveFocus(View.FocusDirection direction) => MoveFocus((Direction)(int)direction);

        public bool MoveFocus(Direction direction)
        {
            var candidates = new List<View>();
            // The focused view is taken at its place in tree order, though not focusable itself (a list's item).
            Window.Instance.CollectFocusable(candidates, GetCurrentFocusView());
            // A neighbour the focused view names for this direction is taken first, when it is shown and focusable.
            View from = GetCurrentFocusView();
            View named = direction == Direction.Left ? from?.LeftFocusableView : direction == Direction.Right ? from?.RightFocusableView
                : direction == Direction.Up ? from?.UpFocusableView : direction == Direction.Down ? from?.DownFocusableView : null;
            if (named != null && candidates.Contains(named) && SetCurrentFocusView(named)) return true;
            // A focusable view's focusable parts are inside it: moves go between views, not into the focused one.
            View focused = GetCurrentFocusView();
            if (focused != null) candidates.RemoveAll(v => v != focused && (Contains(focused, v) || Contains(v, focused)));
            // Up and Down leave the focused view's row for the first view of the row above or below; Left and Right stay in
            // the row. From a row, a move with no view that way keeps the focus: it never goes to a layer's root layout.
            bool across = direction == Direction.Left || direction == Direction.Right;
            View row = across || direction == Direction.Up || direction == Direction.Down ? RowOf(focused) : null;
            if (row != null) candidates.RemoveAll(v => v != focused && (Contains(row, v) != across || v.parent is Layer));
            if (candidates.Count == 0) return false;
            int index = candidates.IndexOf(GetCurrentFocusView());
            int step = direction == Direction.Left || direction == Direction.Up || direction == Direction.PageUp ? -1 : 1;
            int next = index < 0 ? 0 : index + step;
            if (next < 0 || next >= candidates.Count) return false;
            View nextRow = row != null && !across ? RowOf(candidates[next]) : null;
            return SetCurrentFocusView(nextRow != null ? candidates.Find(v => Contains(nextRow, v)) : candidates[next]);
        }
    }
}
