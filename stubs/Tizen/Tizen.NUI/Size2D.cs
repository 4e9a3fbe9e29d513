// Stand-in for NUI's Size2D.
namespace Tizen.NUI
{
    public class Size2D
    {
        public Size2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }
}
