// Stand-in for NUI's Rotation, with its angle types Radian and Degree.
using System;

namespace Tizen.NUI
{
    public class Degree
    {
        public Degree(float value)
        {
            Value = value;
        }

        public float Value { get; set; }
    }

    public class Radian
    {
        public Radian(float value)
        {
            Value = value;
        }

        public Radian(Degree degree)
        {
            Value = degree.Value * (float)Math.PI / 180f;
        }

        public float Value { get; set; }
    }

    public class Rotation
    {
        /// <summary>
        /// A default Rotation leaves Angle and Axis null here, whereas NUI's default Rotation is
        /// the identity rotation.
        /// </summary>
        public Rotation()
        {
        }

        public Rotation(Radian angle, Vector3 axis)
        {
            Angle = angle;
            Axis = axis;
        }

        public Radian Angle { get; }
        public Vector3 Axis { get; }
    }
}
