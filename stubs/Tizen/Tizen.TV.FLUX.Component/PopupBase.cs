// Stand-in for the TV UI framework's popup base: title, message, a custom area and a row of buttons.
// A button that gains focus raises a focus event; Left/Right move between the buttons, Down goes
// from the custom area to them, Up back; Return on a button raises a click event.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBase : ComponentBase
    {
        public enum EventTypes
        {
            Focused,
            Focus = Focused,
            ButtonFocusChanged = Focused,
            Clicked,
            Click = Clicked,
            ButtonClicked = Clicked,
            ButtonSelected = Clicked,
        }

        public class ButtonEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            public int ButtonIndex { get; set; }
            public string ButtonText { get; set; }
        }

        private readonly TextBox message = new TextBox("C_TextBoxMultiLine_01") { Name = "Message" };
        private readonly Layout custom = new Layout(LayoutTypes.FixedLayout) { Name = "Custom" };
        private readonly Layout buttonArea = new Layout(LayoutTypes.FixedLayout) { Name = "Buttons" };
        private readonly List<ButtonBasicText> buttons = new List<ButtonBasicText>();
        private int focusedButtonIndex;

        public PopupBase()
        {
            Add(message);
            Add(custom);
            Add(buttonArea);
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string TitleText { get; set; } = "";
        public string ThemeCustomAreaColorChip { get; set; }
        public int CustomHeight { get; set; }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value ?? "";
        }

        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                while (buttons.Count < value)
                {
                    int index = buttons.Count;
                    var button = new ButtonBasicText { Name = "Button" + index };
                    button.FocusGained += (s, e) => OnButtonFocused(index);
                    buttons.Add(button);
                    buttonArea.Add(button);
                }
                while (buttons.Count > Math.Max(0, value))
                {
                    var last = buttons[buttons.Count - 1];
                    buttons.RemoveAt(buttons.Count - 1);
                    buttonArea.Remove(last);
                    last.Dispose();
                }
            }
        }

        public int FocusedButtonIndex
        {
            get => focusedButtonIndex;
            set
            {
                if (value < 0 || value >= buttons.Count) return;
                FocusManager.Instance.SetCurrentFocusView(buttons[value]);
            }
        }

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttons.Count) buttons[index].Text = text ?? "";
        }

        public void AddToCustom(View view) => custom.Add(view);

        public void RemoveFromCustom(View view) => custom.Remove(view);

        public override void Remove(View child)
        {
            if (custom.Children.Contains(child)) custom.Remove(child); else base.Remove(child);
        }

        internal override string TreeText => TitleText;

        private void OnButtonFocused(int index)
        {
            focusedButtonIndex = index;
            ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.Focused, ButtonIndex = index, ButtonText = buttons[index].Text });
        }

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || buttons.Count == 0) return false;
            View focused = FocusManager.Instance.GetCurrentFocusView();
            int index = buttons.IndexOf(focused as ButtonBasicText);
            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    if (index < 0) return false;
                    FocusedButtonIndex = index + (e.Key.KeyPressedName == "Left" ? -1 : 1);
                    return true;
                case "Down":
                    if (index >= 0) return true;
                    FocusedButtonIndex = focusedButtonIndex;
                    return true;
                case "Up":
                    if (index < 0) return false;
                    foreach (var child in custom.Children)
                    {
                        if (child.Focusable && FocusManager.Instance.SetCurrentFocusView(child)) break;
                    }
                    return true;
                case "Return":
                    if (index < 0) return false;
                    ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.Clicked, ButtonIndex = index, ButtonText = buttons[index].Text });
                    return true;
            }
            return false;
        }
    }
}
