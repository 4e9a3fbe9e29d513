// Stand-in for the TV UI framework's popup base: title, message and buttons; a focused popup gets
// Left/Right between its buttons and raises ButtonEvent (Clicked) on Return.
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
            Clicked,
            ButtonClicked = Clicked,
            Click = Clicked,
        }

        public class ButtonEventArgs : EventArgs
        {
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
