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
    }
}
