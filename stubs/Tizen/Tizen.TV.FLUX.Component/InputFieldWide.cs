// Stand-in for the TV UI framework's wide input field.
namespace Tizen.TV.FLUX.Component
{
    public class InputFieldWide : Component
    {
        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }

        public bool StateEnableAutoInputPanel { get; set; }

        public InputFieldWide(string preset = "C_InputFieldW_01")
        {
            Preset = preset;
            Focusable = true;
        }

        public string Text { get; set; } = "";
        public string HintText { get; set; } = "";

        internal override string TreeText => Text == "" ? "(" + HintText + ")" : Text;
    }
}
