// Stand-in for NUI's Vector4.
using System;

namespace Tizen.NUI
{
    public class Vector4
    {
        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }

        /// <summary>One value for all four (a corner radius given as a single number).</summary>
        public static implicit operator Vector4(float value) => new Vector4(value, value, value, value);
    }
}
