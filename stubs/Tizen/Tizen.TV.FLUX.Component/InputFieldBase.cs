// Stand-in for the TV UI framework's input fields (wide and stack): the text, hint and input
// settings are kept; setting another text raises TextChanged; the on-screen keyboard is not shown,
// its show and hide requests only raise InputPanelVisibilityChanged. The text shows in the printed tree.
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class InputFieldBase : Component
    {
        private string text = "";

        public InputFieldBase(string preset)
        {
            Preset = preset;
        }

        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;
        public event EventHandler<bool> InputPanelVisibilityChanged;
        public event EventHandler<string> TextChanged;
        public event EventHandler<string> InputPanelSpecificCommandReceived;
        public event EventHandler<int> MaxLengthReached;
        public event EventHandler<string> InputPanelKey;
        public event EventHandler<bool> FocusChanged;

        public string Text
        {
            get => text;
            set
            {
                string old = text;
                text = value ?? "";
                if (old != text) TextChanged?.Invoke(this, text);
            }
        }

        public string HintText { get; set; } = "";
        public InputBox.InputMethodTypes InputMethodType { get; set; }
        public InputBox.AutoCapitalTypes AutoCapitalType { get; set; }
        public int MaximumInputtedTextLength { get; set; }
        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }
        public bool StateEnableAutoInputPanel { get; set; }
        public bool TextPredictionEnabled { get; set; }
        public bool StateLabelEnabled { get; set; }
        public bool InputPanelShown { get; private set; }

        public void ShowInputPanel()
        {
            InputPanelShown = true;
            InputPanelVisibilityChanged?.Invoke(this, true);
        }

        public void HideInputPanel()
        {
            if (!InputPanelShown) return;
            InputPanelShown = false;
            InputPanelVisibilityChanged?.Invoke(this, false);
        }

        public void SendSpecificDataToInputPanel(string data)
        {
        }

        internal override string TreeText => text;
    }

    public class InputFieldWide : InputFieldBase
    {
        public InputFieldWide(string preset = "C_InputFieldW_01") : base(preset)
        {
        }
    }

    public class InputFieldStack : InputFieldBase
    {
        public InputFieldStack(string preset = "C_InputFieldS_01") : base(preset)
        {
        }
    }
}
