// Stand-in for NUI's Window: holds the layers of the view tree, gets the remote keys from the
// main loop (focused view first, then the window's key handlers, then arrow-key focus moves) and
// prints its view tree to standard output when the run ends. The window manager's pointer and
// keyboard reach the program's other windows (found by title) through input lines:
// "pointer lock TITLE X Y" / "pointer unlock TITLE X Y" (the pointer held at or freed from the
// window's edge), "pointer move TITLE DX DY" (relative motion), "pointer button TITLE down|up",
// "pointer click VIEW" (a click on the shown view whose name, or the end of whose resource URL, is VIEW);
// "keyboard CODE" presses and releases the key of that hardware code in the window that has
// grabbed the keyboard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum WindowType
    {
        Normal,
        Notification,
        Utility,
        Dialog,
    }

    public enum NotificationLevel
    {
        None = -1,
        Base = 10,
        Medium = 20,
        High = 30,
        Top = 40,
    }

    public class Window : BaseHandle
    {

        public enum WindowOrientation
        {
            Portrait = 0,
            Landscape = 90,
            PortraitInverse = 180,
            LandscapeInverse = 270,
            NoOrientationPreference = -1,
        }

        /// <summary>Landscape unless the device store says "window/orientation" (degrees); a change of
        /// that setting turns the main window (portrait 1080x1920, else 1920x1080), which raises Resized.</summary>
        public WindowOrientation GetCurrentOrientation() => DeviceStore.Contains("window/orientation") ? (WindowOrientation)DeviceStore.GetInt("window/orientation") : WindowOrientation.Landscape;

        private static readonly List<Window> windows = new List<Window>();
        private static Window keyboardGrab;

        private static readonly Window instance = new Window();
        private readonly List<Layer> layers = new List<Layer>();
        private bool acceptFocus = true;

        static Window()
        {
            DeviceStore.Watch("window/orientation", key =>
            {
                WindowOrientation orientation = instance.GetCurrentOrientation();
                bool portrait = orientation == WindowOrientation.Portrait || orientation == WindowOrientation.PortraitInverse;
                instance.WindowSize = portrait ? new Size2D(1080, 1920) : new Size2D(1920, 1080);
            });
            Tizen.Applications.MainLoop.AddCommand("pointer", Pointer);
            Tizen.Applications.MainLoop.AddCommand("keyboard", line =>
            {
                if (keyboardGrab == null || !int.TryParse(line.Trim(), out int code)) return;
                foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
                {
                    keyboardGrab.KeyEvent?.Invoke(keyboardGrab, new KeyEventArgs { Key = new Key("", state) { KeyCode = code } });
                }
            });
        }

        private static void Pointer(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "click")
            {
                View target;
                lock (windows) { target = windows.Select(w => w.Find(words[1])).LastOrDefault(v => v != null); }
                target?.Click();
                return;
            }
            if (words.Length < 3) return;
            Window window;
            lock (windows) { window = windows.FindLast(w => w.Title == words[1] && !w.Disposed); }
            if (window == null) return;
            int x = words.Length > 3 ? int.Parse(words[2]) : 0, y = words.Length > 3 ? int.Parse(words[3]) : 0;
            switch (words[0])
            {
                case "lock":
                case "unlock":
                    window.PointerConstraintsEvent?.Invoke(window, new PointerConstraintsEventArgs { PointerConstraints = new PointerConstraints { Locked = words[0] == "lock", Position = new Position2D(x, y) } });
                    break;
                case "move":
                    window.MouseRelativeEvent?.Invoke(window, new MouseRelativeEventArgs { MouseRelative = new MouseRelative { State = MouseRelative.StateType.Motion, DiffPosition = new Vector2(x, y), UnaccelatedPosition = new Vector2(x, y) } });
                    break;
                case "button":
                    window.TouchEvent?.Invoke(window, new TouchEventArgs { Touch = new Touch(words[2] == "down" ? PointStateType.Down : PointStateType.Up) });
                    break;
            }
        }

        public Window()
        {
            lock (windows) { windows.Add(this); }
            var layer = new Layer { Name = "DefaultLayer" };
            layer.window = this;
            layers.Add(layer);
        }

        /// <summary>Another window of the program (edge, popup…); only the main window's tree is printed.</summary>
        public Window(string name, Rectangle windowPosition = null, bool isTranslucent = false) : this()
        {
            Title = name;
            if (windowPosition != null) WindowSize = new Size2D(windowPosition.Width, windowPosition.Height);
        }

        public Window(Rectangle windowPosition, bool isTranslucent) : this(null, windowPosition, isTranslucent)
        {
        }

        public static Window Instance => instance;

        public class HoverEventArgs : EventArgs
        {
            public Hover Hover { get; set; }
        }

        public class WheelEventArgs : EventArgs
        {
            public Wheel Wheel { get; set; }
        }
        public static Window Default => instance;

        public bool IsOpaqueState() => Visible;

        public bool IsVisible() => Visible;


        public class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; set; }
        }

        public class MouseInOutEventArgs : EventArgs
        {
            public MouseInOut MouseInOut { get; set; }
        }

        public class PointerConstraintsEventArgs : EventArgs
        {
            public PointerConstraints PointerConstraints { get; set; }
        }

        public class MouseRelativeEventArgs : EventArgs
        {
            public MouseRelative MouseRelative { get; set; }
        }

        public event EventHandler<HoverEventArgs> HoverEvent;
        public event EventHandler<WheelEventArgs> WheelEvent;
        public event EventHandler<MouseInOutEventArgs> MouseInOutEvent;
        public event EventHandler<PointerConstraintsEventArgs> PointerConstraintsEvent;
        public event EventHandler<MouseRelativeEventArgs> MouseRelativeEvent;

        /// <summary>Where the window is on the screen.</summary>
        public Position2D WindowPosition { get; set; } = new Position2D(0, 0);


        public void AddAvailableOrientation(WindowOrientation orientation)
        {
        }

        public void SetInputRegion(Rectangle region)
        {
        }

        public void CursorVisibleSet(bool visible)
        {
        }

        public bool KeyboardGrab(DeviceSubClassType subClass)
        {
            keyboardGrab = this;
            return true;
        }

        public bool KeyboardUnGrab()
        {
            if (keyboardGrab == this) keyboardGrab = null;
            return true;
        }

        public bool PointerConstraintsLock() => true;

        public bool PointerConstraintsUnlock() => true;

        public void LockedPointerCursorPositionHintSet(int x, int y)
        {
        }

        public bool PointerWarp(int x, int y) => true;

        public bool RelativeMotionGrab(PointerBoundary boundary) => true;

        public bool RelativeMotionUnGrab() => true;

        public void Destroy() => Dispose();
        public event EventHandler<ResizedEventArgs> Resized;

        public Size2D Size => new Size2D(WindowSize.Width, WindowSize.Height);

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public bool FocusGained { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; }
        }

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<FocusChangedEventArgs> FocusChanged;
        public event EventHandler<TouchEventArgs> TouchEvent;

        public Color BackgroundColor { get; set; }
        public bool Visible { get; private set; } = true;
        /// <summary>Setting another size raises Resized.</summary>
        public Size2D WindowSize
        {
            get => windowSize;
            set
            {
                bool changed = value != null && (windowSize == null || value.Width != windowSize.Width || value.Height != windowSize.Height);
                windowSize = value;
                if (changed) Resized?.Invoke(this, new ResizedEventArgs { WindowSize = value });
            }
        }

        private Size2D windowSize = new Size2D(1920, 1080);
        public string Title { get; set; }
        public WindowType Type { get; set; }
        public NotificationLevel NotificationLevel { get; private set; }

        /// <summary>Window-manager hints: kept, nothing acts on them here.</summary>
        public uint AddAuxiliaryHint(string hint, string value) => 0;

        private readonly global::System.Collections.Generic.Dictionary<uint, string> auxiliaryHints = new global::System.Collections.Generic.Dictionary<uint, string>();

        public bool SetAuxiliaryHintValue(uint id, string value)
        {
            auxiliaryHints[id] = value;
            return true;
        }

        public void SetNotificationLevel(NotificationLevel level) => NotificationLevel = level;

        public void Activate()
        {
        }

        public Layer GetDefaultLayer() => layers[0];

        public void Add(View view) => GetDefaultLayer().Add(view);

        public void Remove(View view) => GetDefaultLayer().Remove(view);

        public void AddLayer(Layer layer)
        {
            if (layer == null || layers.Contains(layer)) return;
            layer.window = this;
            layers.Add(layer);
        }

        public void RemoveLayer(Layer layer)
        {
            if (layer != null && layers.Remove(layer)) layer.window = null;
        }

        internal void Move(Layer layer, bool top)
        {
            if (!layers.Remove(layer)) return;
            if (top) layers.Add(layer); else layers.Insert(0, layer);
        }

        public void SetTransparency(bool transparent)
        {
        }

        public void Show() => Visible = true;

        public void Hide() => Visible = false;

        /// <summary>The program raised the window since the last pause (NUIApplication: the focus at a resume).</summary>
        internal bool Raised { get; set; }

        public void Raise() => Raised = true;

        public void Lower()
        {
        }

        public bool IsFocusAcceptable() => acceptFocus;

        public void SetAcceptFocus(bool accept) => acceptFocus = accept;

        internal void RaiseFocusChanged(bool gained) => FocusChanged?.Invoke(this, new FocusChangedEventArgs { FocusGained = gained });

        internal void CollectFocusable(List<View> into, View focused = null)
        {
            foreach (var layer in layers)
            {
                if (!layer.Visibility) continue;
                foreach (var child in layer.children)
                {
                    if (!child.Visibility) continue;
                    if ((child.Focusable || child == focused) && !child.Disposed) into.Add(child);
                    child.CollectFocusable(into, true, focused);
                }
            }
        }

        /// <summary>Asked first about every touch; a handler that returns true keeps it from the views. No touches come in here.</summary>
        public event Func<object, TouchEventArgs, bool> InterceptTouchEvent;

        /// <summary>Takes a key as if it came from the remote.</summary>
        public void FeedKey(Key key)
        {
            View focused = FocusManager.Instance.GetCurrentFocusView();
            if (focused != null && focused.DispatchKey(key)) return;
            KeyEvent?.Invoke(this, new KeyEventArgs { Key = key });
        }

        /// <summary>Delivers a key press and release from the main loop.</summary>
        internal void DeliverKey(string keyName)
        {
            DeliverKey(keyName, Key.StateType.Down);
            DeliverKey(keyName, Key.StateType.Up);
        }

        /// <summary>The press or the release alone (a held key: "hold KEY SECONDS").</summary>
        internal void DeliverKey(string keyName, Key.StateType state)
        {
            var key = new Key(keyName, state);
            View focused = FocusManager.Instance.GetCurrentFocusView();
            if (focused != null && focused.DispatchKey(key)) return;
            KeyEvent?.Invoke(this, new KeyEventArgs { Key = key });
            // A view that moved the focus itself has already handled the arrow.
            if (state == Key.StateType.Down && FocusManager.Instance.GetCurrentFocusView() == focused) MoveFocus(keyName);
        }

        private static void MoveFocus(string keyName)
        {
            switch (keyName)
            {
                case "Up": FocusManager.Instance.MoveFocus(FocusManager.Direction.Up); break;
                case "Down": FocusManager.Instance.MoveFocus(FocusManager.Direction.Down); break;
                case "Left": FocusManager.Instance.MoveFocus(FocusManager.Direction.Left); break;
                case "Right": FocusManager.Instance.MoveFocus(FocusManager.Direction.Right); break;
            }
        }

        private View Find(string nameOrUrl)
        {
            if (Disposed || !Visible) return null;
            var shown = new List<View>();
            foreach (var layer in layers)
            {
                if (layer.Visibility) shown.AddRange(layer.children.Where(c => c.Visibility));
            }
            for (int i = 0; i < shown.Count; i++)
            {
                View view = shown[i];
                if (!view.Disposed && (view.Name == nameOrUrl || (view.TreeUrl ?? "").EndsWith(nameOrUrl, StringComparison.Ordinal))) return view;
                shown.AddRange(view.children.Where(c => c.Visibility));
            }
            return null;
        }

        /// <summary>The screen of a run: one line a view, indented by depth.</summary>
        public string PrintTree()
        {
            var text = new StringBuilder();
            text.Append("Window").Append(Visible ? " shown" : " hidden").Append('\n');
            foreach (var layer in layers)
            {
                text.Append("  Layer");
                if (!string.IsNullOrEmpty(layer.Name)) text.Append(" name=\"").Append(layer.Name).Append('"');
                text.Append(layer.Visibility ? " shown" : " hidden").Append('\n');
                foreach (var child in layer.children)
                {
                    child.PrintTree(text, 2);
                }
            }
            return text.ToString();
        }
    }
}
