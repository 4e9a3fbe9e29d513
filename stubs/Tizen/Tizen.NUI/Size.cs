// Stand-in for NUI's Size.
namespace Tizen.NUI
{
    public class Size
    {
        public Size()
        {
        }

        public Size(float width, float height, float depth = 0)
        {
            Width = width;
            Height = height;
            Depth = depth;
        }

        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }

        public static implicit operator Size2D(Size size) => size == null ? null : new Size2D((int)size.Width, (int)size.Height);
    }
}
