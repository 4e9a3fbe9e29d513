// Stand-in for NUI's Size.
using System;

namespace Tizen.NUI
{
    public class Size
    {
        public Size(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }

        public static implicit operator Size2D(Size size) => size == null ? null : new Size2D((int)size.Width, (int)size.Height);
    }
}
