// Stand-in for NUI's Position.
using System;

namespace Tizen.NUI
{
    public class Position
    {
        public Position(float x, float y, float z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public static explicit operator Position2D(Position p) => new Position2D((int)p.X, (int)p.Y);
    }
}
