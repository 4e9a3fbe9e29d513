// Stand-in for the TV UI framework's scrolling text area.
namespace Tizen.TV.FLUX.Component
{
    public class TextArea : Component
    {
        private readonly TextBox textElement = new TextBox("C_TextBoxMultiLine_01") { Name = "Text" };

        public string Text
        {
            get => textElement.Text;
            set => textElement.Text = value ?? "";
        }

        public TextBox GetTextElement()
        {
            if (textElement.GetParent() != this) Add(textElement);
            return textElement;
        }

        public TextArea(string preset = "")
        {
            Preset = preset;
        }

        public enum ScrollTypes
        {
            Auto,
            Manual,
        }

        public ScrollTypes ScrollType { get; set; }
    }
}
