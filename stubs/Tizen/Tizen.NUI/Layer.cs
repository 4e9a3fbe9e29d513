// Stand-in for NUI's Layer: a top-level container of the window.
namespace Tizen.NUI
{
    public class Layer : Container
    {
        public string Name { get; set; }
        public bool Visibility { get; set; } = true;

        internal Window window;

        public enum LayerBehavior
        {
            Layer2D,
            LayerUI = Layer2D,
            Layer3D,
        }

        public LayerBehavior Behavior { get; set; }

        /// <summary>Touches and hovers on the layer go no further (there is no touch screen here).</summary>
        public void SetTouchConsumed(bool consume)
        {
        }

        public void SetHoverConsumed(bool consume)
        {
        }

        public void Raise() => window?.Move(this, true);

        public Window GetWindow() => window;
        public void RaiseToTop() => window?.Move(this, true);
        public void LowerToBottom() => window?.Move(this, false);
    }
}
