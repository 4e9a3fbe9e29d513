// Stand-in for the TV UI framework's stacked input field: the text, hint and input settings are
// kept; setting another text raises TextChanged. The text shows in the printed tree.
using System;

namespace Tizen.TV.FLUX.Component
{
    public class InputFieldStack : Component
    {
        private string text = "";

        public InputFieldStack(string preset = "C_InputFieldS_01")
        {
            Preset = preset;
        }

        public event EventHandler<string> TextChanged;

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
        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }
        public bool StateLabelEnabled { get; set; }

        internal override string TreeText => text;
    }
}
