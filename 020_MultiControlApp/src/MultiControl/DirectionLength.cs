/*
 * Holds a signed X and Y offset with their summed absolute lengths, so (3, -4) gives a
 * WholeDistance of 7.
 */
using System;
namespace MultiControlApp.MultiControl
{
    internal sealed class DirectionLength
    {
        public int Xdistance;
        public int Ydistance;
        public int WholeDistance;

        public DirectionLength(int Xdistance, int Ydistance)
        {
            this.Xdistance = Xdistance;
            this.Ydistance = Ydistance;
            this.WholeDistance = Math.Abs(Xdistance) + Math.Abs(Ydistance);
        }

    }
}
