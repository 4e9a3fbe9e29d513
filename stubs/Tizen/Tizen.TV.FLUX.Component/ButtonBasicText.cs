// Stand-in for the TV UI framework's text button: focusable; its text shows in the printed tree.
namespace Tizen.TV.FLUX.Component
{
    public class ButtonBasicText : ButtonBase
    {
        public ButtonBasicText(string style = "C_ButtonBasicText_01", string text = null)
        {
            Preset = style;
            Focusable = true;
        }

        /// <summary>A button of that style with extra style data (kept).</summary>
        public ButtonBasicText(string style, object styleData) : this(style)
        {
            StyleData = styleData;
        }

        public object StyleData { get; }

        public ButtonBasicText(string presetName, string name, CapsuleTypes capsule = CapsuleTypes.NONE) : this(presetName)
        {
            if (name != null) Name = name;
        }

        public string Text { get; set; } = "";

        internal override string TreeText => Text;
    }
}
