// Stand-in for NUI's Layer: a top-level container of the window.
namespace Tizen.NUI
{
    public class Layer : Container
    {
        /// <summary>Whether the layer keeps touch and hover events from the layers below; kept.</summary>
        public bool TouchConsumed { get; private set; }
        public bool HoverConsumed { get; private set; }

        public void SetTouchConsumed(bool consume) => TouchConsumed = consume;
        public void SetHoverConsumed(bool consume) => HoverConsumed = consume;

        public string Name { get; set; }
        public bool Visibility { get; set; } = true;

        internal Window window;

        public Window GetWindow() => window;
        public void RaiseToTop() => window?.Move(this, true);
        public void LowerToBottom() => window?.Move(this, false);
    }
}
