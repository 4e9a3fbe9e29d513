// Stand-in for the TV UI framework's text button: focusable; its text shows in the printed tree.
namespace Tizen.TV.FLUX.Component
{
    public class ButtonBasicText : Component
    {
        public ButtonBasicText(string style = "C_ButtonBasicText_01", string text = null)
        {
            Preset = style;
            Focusable = true;
        }

        public string Text { get; set; } = "";

        internal override string TreeText => Text;
    }
}
