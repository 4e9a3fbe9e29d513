// Stand-in for NUI's Layer: a top-level container of the window.
namespace Tizen.NUI
{
    public class Layer : Container
    {
        public string Name { get; set; }
        public bool Visibility { get; set; } = true;

        /// <summary>Whether touches and hovers stop at this layer: kept, nothing is touched here.</summary>
        public bool TouchConsumed { get; private set; }
        public bool HoverConsumed { get; private set; }

        public void SetTouchConsumed(bool consume) => TouchConsumed = consume;

        public void SetHoverConsumed(bool consume) => HoverConsumed = consume;

        internal Window window;

        public enum LayerBehavior
        {
            Layer2D,
            LayerUI = Layer2D,
            Layer3D,
        }

        public LayerBehavior Behavior { get; set; }

        public void Raise() => window?.Move(this, true);

        public void RaiseToTop() => window?.Move(this, true);
    }
}
