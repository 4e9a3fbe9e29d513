// Stand-in for the TV UI framework's popup base: title, message (the "Message" element), a custom
// area and a row of buttons. Setting FocusedButtonIndex focuses that button; a button that gains
// focus raises a Focused event. Left/Right move between the buttons, Down goes from the custom area
// to the view the focused one names below it (DownFocusableView), else to the focused button, and Up
// back; Return on a button raises a Clicked event, then (the popup closing after the click) a Hide
// event with the same button unless a handler disposed the popup. The tree shows the title, the
// message and the button texts on the popup's line.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBase : ComponentBase
    {
        public void RemoveFromCustom(View view) => custom.Remove(view);

        /// <summary>A disabled button takes no clicks; kept.</summary>
        public void DisableButton(int index, bool disable)
        {
            if (index >= 0 && index < buttons.Count) buttons[index].Disabled = disable;
        }

        public enum EventTypes
        {
            Focused,
            Clicked,
            Hide,
            Focus = Focused,
            ButtonFocusChanged = Focused,
            Click = Clicked,
            ButtonClicked = Clicked,
            ButtonSelected = Clicked,
            FOCUSED = Focused,
            CLICKED = Clicked,
            ButtonFocused = Focused,
            ButtonClick = Clicked,
            CLICK = Clicked,
            FOCUS = Focused,
        }

        public class ButtonEventArgs : EventArgs
        {
            public int ButtonIndex { get; set; }
            public EventTypes EventType { get; set; }
            public string ButtonText { get; set; }
        }

        private readonly TextBox message = new TextBox("C_TextBoxMultiLine_01") { Name = "Message" };
        private readonly Layout custom = new Layout(LayoutTypes.LinearLayout) { Name = "Custom" };
        private readonly Layout buttonArea = new Layout(LayoutTypes.LinearLayout) { Name = "Buttons" };
        private readonly List<ButtonBasicText> buttons = new List<ButtonBasicText>();
        private int focusedButtonIndex;

        public PopupBase() : this(null)
        {
        }

        public PopupBase(string preset)
        {
            Preset = preset;
            Add(message);
            Add(custom);
            Add(buttonArea);
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string TitleText { get; set; } = "";
        public string ThemeCustomAreaColorChip { get; set; }
        public int CustomHeight { get; set; }
        public int MessageOverflowOption { get; set; }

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
                    var button = new ButtonBasicText { Name = "Button" + (index + 1) };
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
                focusedButtonIndex = value;
                FocusManager.Instance.SetCurrentFocusView(buttons[value]);
            }
        }

        internal override string TreeText => TitleText + (string.IsNullOrEmpty(MessageText) ? "" : " | " + MessageText) + (buttons.Count > 0 ? " [" + string.Join("|", buttons.ConvertAll(b => b.Text)) + "]" : "");

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttons.Count) buttons[index].Text = text ?? "";
        }

        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : "";

        public void AddToCustom(View view) => custom.Add(view);

        /// <summary>The one view of the popup's custom area.</summary>
        public View CustomContent
        {
            get => custom.ChildCount > 0 ? custom.GetChildAt(0) : null;
            set
            {
                foreach (View child in new List<View>(custom.Children)) custom.Remove(child);
                if (value != null) custom.Add(value);
            }
        }

        public override void Remove(View child)
        {
            if (custom.Children.Contains(child)) custom.Remove(child); else base.Remove(child);
        }

        /// <summary>Nothing animates: the popup is shown at once.</summary>
        public void ShowWithAppearAnimation() => Show();

        private void OnButtonFocused(int index)
        {
            focusedButtonIndex = index;
            ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = index, EventType = EventTypes.Focused, ButtonText = buttons[index].Text });
        }

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (buttons.Count == 0 || e.Key.State != Key.StateType.Down) return false;
            int index = buttons.IndexOf(FocusManager.Instance.GetCurrentFocusView() as ButtonBasicText);
            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    if (index < 0) return false;
                    FocusedButtonIndex = index + (e.Key.KeyPressedName == "Right" ? 1 : -1);
                    return true;
                case "Down":
                    if (index < 0 && !FocusManager.Instance.SetCurrentFocusView(FocusManager.Instance.GetCurrentFocusView()?.DownFocusableView)) FocusedButtonIndex = focusedButtonIndex;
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
                    ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = index, EventType = EventTypes.Clicked, ButtonText = buttons[index].Text });
                    if (!disposed && index < buttons.Count) ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = index, EventType = EventTypes.Hide, ButtonText = buttons[index].Text });
                    return true;
            }
            return false;
        }
    }
}
