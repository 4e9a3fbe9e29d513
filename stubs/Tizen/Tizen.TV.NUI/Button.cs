// Stand-in for the TV NUI button: focusable; Return raises ClickedEvent.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public enum ControlState
    {
        Normal,
        Focused,
        Pressed,
        Disabled,
    }

    public class Button : View
    {
        public class ClickEventArgs : EventArgs
        {
            public Key EventKey { get; set; }
        }

        public class StatesChangeEventArgs : EventArgs
        {
            public ControlState PreviousState { get; set; }
            public ControlState CurrentState { get; set; }
        }

        public Button()
        {
            Focusable = true;
            KeyEvent += (sender, e) =>
            {
                if (e.Key.State != Key.StateType.Down || e.Key.KeyPressedName != "Return" || ClickedEvent == null) return false;
                ClickedEvent(this, new ClickEventArgs { EventKey = e.Key });
                return true;
            };
        }

        public event EventHandler<ClickEventArgs> ClickedEvent;

        public bool StateEnable { get; set; } = true;
        public ControlState CurrentState { get; set; }
        public Size Size { get; set; }
        public Vector4 CornerRadius { get; set; }
    }
}
