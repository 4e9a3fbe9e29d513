// Stand-in for the TV UI framework's popups: a base with buttons (Return clicks the focused one),
// the bottom popup with a custom area, and the toast; their message shows in the printed tree.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBase : Component
    {
        private readonly List<string> buttonTexts = new List<string>();

        public PopupBase(string style)
        {
            Preset = style;
            Focusable = true;
        }

        public enum EventTypes
        {
            Clicked,
            Focused,
        }

        public class ButtonEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            public int ButtonIndex { get; set; }
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string MessageText { get; set; } = "";
        public int MessageOverflowOption { get; set; }
        public int ButtonCount { get; set; }
        public int FocusedButtonIndex { get; set; }

        public void SetButtonText(int index, string text)
        {
            while (buttonTexts.Count <= index) buttonTexts.Add("");
            buttonTexts[index] = text;
        }

        public string GetButtonText(int index) => index < buttonTexts.Count ? buttonTexts[index] : "";

        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down || key.KeyPressedName != "Return" || ButtonCount == 0) return false;
            ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.Clicked, ButtonIndex = FocusedButtonIndex });
            return true;
        }

        internal override string TreeText => MessageText;
    }

    public class PopupBottom : PopupBase
    {
        public PopupBottom(string style = "P_PopupBasicBottom_01") : base(style)
        {
        }

        public void AddToCustom(View view) => Add(view);
    }

    public class PopupToast : PopupBase
    {
        public PopupToast(string style = "P_PopupToast_01") : base(style)
        {
            Focusable = false;
        }
    }
}
