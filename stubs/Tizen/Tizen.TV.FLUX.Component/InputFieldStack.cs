// Stand-in for the TV UI framework's stacked input field (label above the entry) with its on-screen
// keyboard: while the keyboard is shown, a one-character key name types that character, "space" a
// space, "BackSpace" deletes one, and other keys go to InputPanelKey ("Return" as "Select",
// "XF86Back" as "Cancel", which also hides the keyboard). While it has the focus, a one-character
// key name (a digit from the number pad, for example) types that character. The keyboard's hidden state comes
// back from the input method later, on the main loop.
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class InputFieldStack : Component
    {
        private string text = "", labelText = "";

        public InputFieldStack(string preset = "C_InputFieldS_01")
        {
            Preset = preset;
            Focusable = true;
        }

        public event EventHandler<string> TextChanged;
        public event EventHandler<string> InputPanelKey;
        public event EventHandler<int> MaxLengthReached;
        public event EventHandler<string> InputPanelSpecificCommandReceived;
        public event EventHandler<bool> InputPanelVisibilityChanged;
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;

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
        /// <summary>The text above the entry; its "Label" element shows it once made.</summary>
        public string LabelText
        {
            get => labelText;
            set
            {
                labelText = value ?? "";
                if (base.GetElement("Label") is TextBox label) label.Text = labelText;
            }
        }
        public bool StateLabelEnabled { get; set; }
        public bool StateEnableAutoInputPanel { get; set; }
        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }
        public bool TextPredictionEnabled { get; set; }
        public int MaximumInputtedTextLength { get; set; } = int.MaxValue;
        public InputBox.AutoCapitalTypes AutoCapitalType { get; set; }
        public InputBox.InputMethodTypes InputMethodType { get; set; }
        public bool InputPanelShown { get; private set; }

        internal override string TreeText => text;

        /// <summary>The field's parts: "Label" (the text above the entry), made when first asked for.</summary>
        public override ComponentBase GetElement(string name)
        {
            ComponentBase element = base.GetElement(name);
            if (element == null && name == "Label")
            {
                element = new TextBox { Name = name, Text = LabelText };
                Add(element);
            }
            return element;
        }

        public void ShowInputPanel()
        {
            if (InputPanelShown) return;
            InputPanelShown = true;
            Log.Write("I", "IME", "input panel shown");
            InputPanelVisibilityChanged?.Invoke(this, true);
        }

        public void HideInputPanel()
        {
            if (!InputPanelShown) return;
            InputPanelShown = false;
            Log.Write("I", "IME", "input panel hidden");
            Tizen.Applications.MainLoop.Post(() => InputPanelVisibilityChanged?.Invoke(this, false));
        }

        public void SendSpecificDataToInputPanel(string data)
        {
            Log.Write("D", "IME", "data: " + data);
        }

        public void EnableMetaKeyAtInputPanel(bool enable, InputBox.InputPanelMetaKey key)
        {
        }

        internal override bool InterceptKey(Tizen.NUI.Key key)
        {
            string name = key.KeyPressedName ?? "";
            if (name.Length != 1) return false;
            if (key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (text.Length >= MaximumInputtedTextLength) MaxLengthReached?.Invoke(this, MaximumInputtedTextLength);
                else Text = text + name;
            }
            return true;
        }

        public override bool OnKey(Key key)
        {
            if (!InputPanelShown) return false;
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
                if (panelKey == "Cancel") HideInputPanel();
                InputPanelKey?.Invoke(this, panelKey);
            }
            return true;
        }
    }
}
