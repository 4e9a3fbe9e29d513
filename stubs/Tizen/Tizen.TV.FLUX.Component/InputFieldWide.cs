// Stand-in for the TV UI framework's wide input field with its on-screen keyboard (IME): while the
// panel is shown, a one-character key name types that character, "space" a space, "BackSpace"
// deletes one, and other keys go to InputPanelKey ("Return" as "Select", "XF86Back" as "Cancel").
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class InputFieldWide : Component
    {
        private string text = "";
        private readonly InputBox inputBox;

        public InputFieldWide(string presetName = null)
        {
            Preset = presetName;
            Focusable = true;
            var mainInfoArea = new Layout(LayoutTypes.LinearLayout) { Name = "MainInfoArea" };
            inputBox = new InputBox { Name = "InputBox" };
            inputBox.Add(new Tizen.NUI.BaseComponents.TextField { Name = "TextField" });
            mainInfoArea.Add(new ImageBox { Name = "InputIcon" });
            mainInfoArea.Add(inputBox);
            Add(new UIPlate { Name = "UIPlate" });
            Add(mainInfoArea);
            FocusGained += (s, e) => FocusChanged?.Invoke(this, true);
            FocusLost += (s, e) => FocusChanged?.Invoke(this, false);
        }

        public event EventHandler<bool> FocusChanged;
        public event EventHandler<string> InputPanelKey;
        public event EventHandler<string> TextChanged;
        public event EventHandler<int> MaxLengthReached;
        public event EventHandler<string> InputPanelSpecificCommandReceived;
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;
        public event EventHandler<bool> InputPanelVisibilityChanged;

        public string Text
        {
            get => text;
            set
            {
                string next = value ?? "";
                if (next == text) return;
                text = next;
                TextChanged?.Invoke(this, text);
            }
        }

        public string HintText { get; set; } = "";
        public string IconResourceURL { get; set; }
        public UnitSize IconUnitSize { get; set; }
        public int MainInfoAreaItemGap { get; set; }
        public int MaximumInputtedTextLength { get; set; } = int.MaxValue;
        public bool StateEnableAutoInputPanel { get; set; }
        public InputBox.AutoCapitalTypes AutoCapitalType { get; set; }
        public InputBox.InputMethodTypes InputMethodType { get; set; }
        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }
        public bool TextPredictionEnabled { get; set; }
        public bool InputPanelShown { get; private set; }

        internal override string TreeText => text == "" ? "(" + HintText + ")" : text;

        public void ShowInputPanel(int x, int y, Tizen.NUI.InputMethodContext.InputPanelAlign align) => ShowInputPanel();

        /// <summary>Showing and hiding the panel raise InputPanelVisibilityChanged.</summary>
        public void ShowInputPanel()
        {
            InputPanelShown = true;
            Log.Write("I", "IME", "input panel shown");
            InputPanelVisibilityChanged?.Invoke(this, true);
        }

        public void HideInputPanel()
        {
            InputPanelShown = false;
            Log.Write("I", "IME", "input panel hidden");
            InputPanelVisibilityChanged?.Invoke(this, false);
        }

        public void SendSpecificDataToInputPanel(string data)
        {
            Log.Write("D", "IME", "data: " + data);
        }

        public void EnableMetaKeyAtInputPanel(bool enable, InputBox.InputPanelMetaKey key)
        {
        }

        internal override bool InterceptKey(Key key)
        {
            if (!InputPanelShown) return false;
            if (key.State != Key.StateType.Down) return true;
            string name = key.KeyPressedName ?? "";
            if (name.Length == 1 || name == "space")
            {
                if (text.Length >= MaximumInputtedTextLength)
                {
                    MaxLengthReached?.Invoke(this, MaximumInputtedTextLength);
                    return true;
                }
                Text = text + (name == "space" ? " " : name);
            }
            else if (name == "BackSpace")
            {
                if (text.Length > 0) Text = text.Substring(0, text.Length - 1);
            }
            else
            {
                string panelKey = name == "Return" ? "Select" : name == "XF86Back" ? "Cancel" : name;
                if (panelKey == "Cancel") InputPanelShown = false;
                InputPanelKey?.Invoke(this, panelKey);
            }
            return true;
        }
    }
}
