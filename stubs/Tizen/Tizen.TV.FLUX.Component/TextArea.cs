// Stand-in for the TV UI framework's scrolling text area.
namespace Tizen.TV.FLUX.Component
{
    public class TextArea : Component
    {
        public enum ScrollTypes
        {
            Auto,
            Always,
            Never,
        }

        private readonly TextBox textElement = new TextBox();

        public ScrollTypes ScrollType { get; set; }

        public TextBox GetTextElement() => textElement;

        /// <summary>Nothing is laid out, so there is nothing to scroll.</summary>
        public void ScrollText(string direction)
        {
        }

        public TextArea(string preset = "C_TextArea_01")
        {
            Preset = preset;
        }

        public string Text { get; set; } = "";

        internal override string TreeText => Text;
    }
}
