// Stand-in for NUI's Layer: a top-level container of the window.
namespace Tizen.NUI
{
    public class Layer : Container
    {
        public string Name { get; set; }
        public bool Visibility { get; set; } = true;

        internal Window window;

        public Window GetWindow() => window;
        public void RaiseToTop() => window?.Move(this, true);
        public void LowerToBottom() => window?.Move(this, false);
    }
}
