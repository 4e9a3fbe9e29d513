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
    }
}
