// Stand-in for NUI's View: a node of the window's view tree, with name, visibility, focus and
// key/touch events. Nothing is drawn; the tree is printed when the run ends.
using System;
using System.Collections.Generic;
using System.Text;

namespace Tizen.NUI.BaseComponents
{
    public class View : Container
    {
        internal Container parent;
        private bool visible = true;

        public View()
        {
        }

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; }
        }

        public class HoverEventArgs : EventArgs
        {
            public Hover Hover { get; set; }
        }

        public class WheelEventArgs : EventArgs
        {
            public Wheel Wheel { get; set; }
        }

        public event EventHandlerWithReturnType<object, WheelEventArgs, bool> WheelEvent;

        public Rotation Orientation { get; set; }
        public Vector4 CornerRadius { get; set; }
        public bool LeaveRequired { get; set; }
        public DrawModeType DrawMode { get; set; }
        public class VisibilityChangedEventArgs : EventArgs
        {
            public View View { get; set; }
            public bool Visibility { get; set; }
            public VisibilityChangeType Type { get; set; } = VisibilityChangeType.Self;
        }

        public class ChildRemovedEventArgs : EventArgs
        {
            public View Removed { get; set; }
        }

        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;
        public event EventHandler<ChildRemovedEventArgs> ChildRemoved;

        public event EventHandlerWithReturnType<object, KeyEventArgs, bool> KeyEvent;
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;
        public event EventHandlerWithReturnType<object, HoverEventArgs, bool> HoverEvent;
        public event EventHandler FocusGained;
        public event EventHandler FocusLost;

        public string Name { get; set; } = "";
        public bool Focusable { get; set; }

        /// <summary>The key focus handed to the view: a focusable view takes it (a list puts it on its focused item).</summary>
        internal virtual bool TakeKeyFocus() => Focusable && FocusManager.Instance.Focus(this);
        public Color BackgroundColor { get; set; }
        public ClippingModeType ClippingMode { get; set; }
        public float Opacity { get; set; } = 1;
        public Size2D Size2D { get; set; } = new Size2D(0, 0);
        public Position2D Position2D { get; set; } = new Position2D(0, 0);
        public ParentOrigin ParentOrigin { get; set; }
        public PivotPoint PivotPoint { get; set; }
        public bool PositionUsesPivotPoint { get; set; }
        /// <summary>The same place as PositionX and PositionY.</summary>
        public Position Position
        {
            get => new Position(PositionX, PositionY, 0);
            set { PositionX = value?.X ?? 0; PositionY = value?.Y ?? 0; }
        }
        public string BackgroundImage { get; set; }
        public float SizeWidth { get; set; }
        public float SizeHeight { get; set; }
        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public Extents Padding { get; set; }
        public View LeftFocusableView { get; set; }
        public View RightFocusableView { get; set; }
        public bool InheritScale { get; set; } = true;
        public Offset TouchAreaOffset { get; set; }
        public ResizePolicyType WidthResizePolicy { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
        public View DownFocusableView { get; set; }
        public View UpFocusableView { get; set; }
        public ResizePolicyType HeightResizePolicy { get; set; }

        public enum FocusDirection
        {
            Left,
            Right,
            Up,
            Down,
            PageUp,
            PageDown,
        }
        public Size Size { get; set; } = new Size(0, 0);
        public Position ScreenPosition { get; } = new Position(0, 0);

        public bool Visibility => visible;

        public View Parent => parent as View;

        public View GetParent() => parent as View;

        internal bool IsOnWindow
        {
            get
            {
                Container node = this;
                while (node is View v) node = v.parent;
                return node is Layer layer && layer.window != null;
            }
        }

        public void Show()
        {
            bool changed = !visible;
            visible = true;
            if (changed) VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { View = this, Visibility = true });
        }

        public void Hide()
        {
            bool changed = visible;
            visible = false;
            if (changed) VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { View = this, Visibility = false });
        }

        public override void Remove(View child)
        {
            bool had = children.Contains(child);
            base.Remove(child);
            if (had) ChildRemoved?.Invoke(this, new ChildRemovedEventArgs { Removed = child });
        }

        public bool HasFocus() => FocusManager.Instance.GetCurrentFocusView() == this;

        /// <summary>Drawing order only: nothing is drawn, so the tree keeps its order.</summary>
        public void RaiseToTop()
        {
        }

        public void LowerToBottom()
        {
        }

        public void Raise()
        {
        }

        public void RaiseAbove(View target)
        {
        }

        public void Unparent()
        {
            parent?.Remove(this);
        }

        public View FindChildByName(string name)
        {
            foreach (var child in children)
            {
                if (child.Name == name) return child;
                View found = child.FindChildByName(name);
                if (found != null) return found;
            }
            return null;
        }

        internal void RaiseFocusGained() => FocusGained?.Invoke(this, EventArgs.Empty);

        internal void RaiseFocusLost() => FocusLost?.Invoke(this, EventArgs.Empty);

        /// <summary>Gives the key to this view's handlers, then to its parents' until one consumes it.</summary>
        internal bool DispatchKey(Key key)
        {
            for (View v = this; v != null; v = v.parent as View)
            {
                if (v.RaiseKey(key)) return true;
                if (v.OnKeyNotConsumed(key)) return true;
            }
            return false;
        }

        /// <summary>What the view itself does with a key its handlers did not consume.</summary>
        internal virtual bool OnKeyNotConsumed(Key key) => false;
        /// <summary>A view that takes keys before its handlers (an on-screen keyboard) returns true.</summary>
        internal virtual bool InterceptKey(Key key) => false;
        /// <summary>A view whose items stand side by side (a horizontal list): Up and Down leave it for the row above or below.</summary>
        internal virtual bool IsRow => false;

        internal bool RaiseKey(Key key)
        {
            if (!disposed && InterceptKey(key)) return true;
            var handler = KeyEvent;
            if (handler == null || disposed) return false;
            bool consumed = false;
            var args = new KeyEventArgs { Key = key };
            foreach (EventHandlerWithReturnType<object, KeyEventArgs, bool> h in handler.GetInvocationList())
            {
                if (disposed) break;
                consumed |= h(this, args);
            }
            return consumed;
        }

        internal bool RaiseTouch(Touch touch)
        {
            var handler = TouchEvent;
            return handler != null && handler(this, new TouchEventArgs { Touch = touch });
        }

        /// <summary>A pointer click on the view: touch down and up.</summary>
        internal virtual void Click()
        {
            RaiseTouch(new Touch(PointStateType.Down));
            RaiseTouch(new Touch(PointStateType.Up));
        }

        /// <summary>The text the tree shows for this view, where it has one.</summary>
        internal virtual string TreeText => null;

        /// <summary>The resource the tree shows for this view, where it has one.</summary>
        internal virtual string TreeUrl => null;

        /// <param name="focused">The focused view, taken at its place though not focusable (a list's item).</param>
        internal void CollectFocusable(List<View> into, bool shown, View focused = null)
        {
            foreach (var child in children)
            {
                bool childShown = shown && child.visible;
                if (childShown && (child.Focusable || child == focused) && !child.disposed) into.Add(child);
                child.CollectFocusable(into, childShown, focused);
            }
        }

        internal void PrintTree(StringBuilder into, int depth)
        {
            into.Append(' ', depth * 2).Append(GetType().Name);
            if (!string.IsNullOrEmpty(Name)) into.Append(" name=\"").Append(Name).Append('"');
            if (TreeText != null) into.Append(" text=\"").Append(TreeText).Append('"');
            if (TreeUrl != null) into.Append(" url=\"").Append(TreeUrl).Append('"');
            into.Append(visible ? " shown" : " hidden");
            into.Append('\n');
            foreach (var child in children)
            {
                child.PrintTree(into, depth + 1);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed) return;
            Unparent();
            base.Dispose(type);
        }
    }
}
