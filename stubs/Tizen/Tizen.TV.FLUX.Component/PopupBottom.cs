// Stand-in for the TV UI framework's bottom popup: title, text and buttons.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

// Stand-in for the TV UI framework's bottom popup.
namespace Tizen.TV.FLUX.Component
{
    public class PopupBottom : PopupBase
    {
        public PopupBottom(string preset = "P_PopupSmallBottom_01")
        {
            Preset = preset;
        }

        private readonly List<ButtonBasicText> buttons = new List<ButtonBasicText>();

        public View CustomContent { get => customContent; set { if (customContent != null) Remove(customContent); customContent = value; if (value != null) Add(value); } }
        private View customContent;
        public int CustomHeight { get; set; }
        public int FocusedButtonIndex { get; set; }

        /// <summary>The popup's buttons, each a focusable text button; Return on one raises ButtonEvent.</summary>
        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                while (buttons.Count < value)
                {
                    var button = new ButtonBasicText { Name = "Button" + buttons.Count };
                    int index = buttons.Count;
                    button.Execute += (s, e) => RaiseButtonEvent(index);
                    buttons.Add(button);
                    Add(button);
                }
            }
        }

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttons.Count) buttons[index].Text = text;
        }

        public View GetButton(int index) => index >= 0 && index < buttons.Count ? buttons[index] : null;
        public PopupBottom(string preset = "P_PopupBasicBottom_01") : base(preset)
        {
        }
    }
}
