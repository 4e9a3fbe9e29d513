/*
 * Groups lists of device indices and X and Y distances; the constructor stores the caller's list
 * references, not copies, replacing the empty initial lists.
 */
using System.Collections.Generic;
namespace MultiControlApp.MultiControl
{
    internal sealed class DirectionLengthWithDevice
    {
        public List<int> DeviceIndex = new List<int>();
        public List<double> Xdistance = new List<double>();
        public List<double> Ydistance = new List<double>();

        public DirectionLengthWithDevice(List<int> DeviceIndex, List<double> Xdistance, List<double> Ydistance)
        {
            this.DeviceIndex = DeviceIndex;
            this.Xdistance = Xdistance;
            this.Ydistance = Ydistance;
        }

    }
}
