// Stand-in for the TV UI framework's popup base: title, message, a custom area and buttons; Return
// on a button raises ButtonEvent (CLICKED), a button getting focus raises it too (FOCUSED).
// Stand-in for the TV UI framework's popup base: title, message and buttons; a focused popup gets
// Left/Right between its buttons and raises ButtonEvent (Clicked) on Return.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBase : Component
    {
        public enum EventTypes
        {
            CLICKED,
            FOCUSED,
            ButtonClick,
            ButtonFocused,
    public class PopupBase : ComponentBase
    {
        public enum EventTypes
        {
            Focused,
            Clicked,
        }

        public class ButtonEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            public int ButtonIndex { get; set; }
            public string ButtonText { get; set; }
        }

        private readonly List<ButtonBasicText> buttons = new List<ButtonBasicText>();
        private readonly Layout custom = new Layout(LayoutTypes.LinearLayout) { Name = "PopupCustom" };
        private readonly TextBox message = new TextBox("C_TextBoxMultiLine_01") { Name = "PopupMessage" };

        public PopupBase()
        {
            Add(message);
            public int ButtonIndex { get; set; }
            public EventTypes EventType { get; set; }
        }

        private readonly List<string> buttonTexts = new List<string>();
        private readonly Layout custom = new Layout(LayoutTypes.LinearLayout) { Name = "Custom" };

        public PopupBase(string preset)
        {
            Preset = preset;
            Add(custom);
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string Title { get; set; } = "";

        public string TitleText
        {
            get => Title;
            set => Title = value;
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value ?? "";
        }

        public int CustomHeight { get; set; }

        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                while (buttons.Count < value)
                {
                    int index = buttons.Count;
                    var button = new ButtonBasicText("C_ButtonBasicText_01") { Name = "PopupButton" + index };
                    button.KeyEvent += (s, e) => OnButtonKey(index, e);
                    button.FocusGained += (s, e) => RaiseButtonEvent(EventTypes.FOCUSED, index);
                    buttons.Add(button);
                    Add(button);
                }
                while (buttons.Count > value)
                {
                    buttons[buttons.Count - 1].Unparent();
                    buttons.RemoveAt(buttons.Count - 1);
                }
            }
        }

        public int FocusedButtonIndex
        {
            get
            {
                View focused = FocusManager.Instance.GetCurrentFocusView();
                return buttons.FindIndex(b => b == focused);
            }
            set
            {
                if (value >= 0 && value < buttons.Count) FocusManager.Instance.SetCurrentFocusView(buttons[value]);
            }
        }

        internal override string TreeText => Title;

        public void SetButtonText(int index, string text)
        {
            if (index >= buttons.Count) ButtonCount = index + 1;
            buttons[index].Text = text ?? "";
        }

        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : "";

        public void AddToCustom(View view) => custom.Add(view);

        private bool OnButtonKey(int index, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || e.Key.KeyPressedName != "Return") return false;
            RaiseButtonEvent(EventTypes.CLICKED, index);
            return true;
        }

        protected void RaiseButtonEvent(EventTypes type, int index)
        {
            ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = type, ButtonIndex = index, ButtonText = GetButtonText(index) });
        public string TitleText { get; set; } = "";
        public string MessageText { get; set; } = "";
        public int CustomHeight { get; set; }
        public int FocusedButtonIndex { get; set; }

        public int ButtonCount
        {
            get => buttonTexts.Count;
            set
            {
                while (buttonTexts.Count < value) buttonTexts.Add("");
                while (buttonTexts.Count > value) buttonTexts.RemoveAt(buttonTexts.Count - 1);
            }
        }

        internal override string TreeText => TitleText + (string.IsNullOrEmpty(MessageText) ? "" : " | " + MessageText) + (buttonTexts.Count > 0 ? " [" + string.Join("|", buttonTexts) + "]" : "");

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttonTexts.Count) buttonTexts[index] = text;
        }

        public string GetButtonText(int index) => index >= 0 && index < buttonTexts.Count ? buttonTexts[index] : "";

        public void AddToCustom(View view) => custom.Add(view);

        /// <summary>Nothing animates: the popup is shown at once.</summary>
        public void ShowWithAppearAnimation() => Show();

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (buttonTexts.Count == 0 || e.Key.State != Key.StateType.Down) return false;
            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    int next = FocusedButtonIndex + (e.Key.KeyPressedName == "Right" ? 1 : -1);
                    if (next >= 0 && next < buttonTexts.Count)
                    {
                        FocusedButtonIndex = next;
                        ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = next, EventType = EventTypes.Focused });
                    }
                    return true;
                case "Return":
                    ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = FocusedButtonIndex, EventType = EventTypes.Clicked });
                    return true;
            }
            return false;
        }
    }
}
