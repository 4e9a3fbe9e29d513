/*
 * Remaps a screen-edge direction to the current display rotation, and defines CrossArea, an edge
 * segment between two points tagged with a device id, device type and direction.
 */
using MultiControlApp.ExternEvent;
using System.Drawing;

namespace MultiControlApp.Common
{
    internal static class AreaDirectionEx
    {
        /// <summary>
        /// Reads the rotation on each call. At 90 degrees Left becomes Top and Top becomes Right;
        /// at 270 degrees Left becomes Bottom and Top becomes Left; at 180 degrees each side flips
        /// to its opposite.
        /// </summary>
        internal static AreaDirection GetLandScapePivotDirection(this AreaDirection direction)
        {
            var currentDegree = EventNotifier.Instance.Proxy.GetOrientationDegree();
            switch (currentDegree)
            {
                case OrientationDegree.Degree_90:
                    if (direction == AreaDirection.Left) return AreaDirection.Top;
                    if (direction == AreaDirection.Right) return AreaDirection.Bottom;
                    if (direction == AreaDirection.Bottom) return AreaDirection.Left;
                    if (direction == AreaDirection.Top) return AreaDirection.Right;
                    break;

                case OrientationDegree.Degree_270:
                    if (direction == AreaDirection.Left) return AreaDirection.Bottom;
                    if (direction == AreaDirection.Right) return AreaDirection.Top;
                    if (direction == AreaDirection.Bottom) return AreaDirection.Right;
                    if (direction == AreaDirection.Top) return AreaDirection.Left;

                    break;

                case OrientationDegree.Degree_180:
                    //yet, landscape mode 지원 안함.
                    Logger.Error("not support");
                    if (direction == AreaDirection.Left) return AreaDirection.Right;
                    if (direction == AreaDirection.Right) return AreaDirection.Left;
                    if (direction == AreaDirection.Bottom) return AreaDirection.Top;
                    if (direction == AreaDirection.Top) return AreaDirection.Bottom;
                    break;
            }

            // Reached for any rotation not handled above, or for a direction other than the four
            // sides, and returns the input unchanged.
            return direction;
        }
    }

    /// <summary>
    /// A mutable struct, so assigning or passing it copies all five fields.
    /// </summary>
    public struct CrossArea
    {
        public string deviceID;
        public DeviceType deviceType;
        public AreaDirection direction;
        public Point start;
        public Point end;

        public CrossArea(string DeviceID, DeviceType type, AreaDirection areaDirection, Point Start, Point End)
        {
            deviceID = DeviceID;
            deviceType = type;
            direction = areaDirection;
            start = Start;
            end = End;
        }

        /// <summary>
        /// Same as the other constructor, but builds the start and end points from raw coordinates.
        /// </summary>
        public CrossArea(string DeviceID, DeviceType type, AreaDirection areaDirection, int x1, int y1, int x2, int y2)
        {
            deviceID = DeviceID;
            deviceType = type;
            direction = areaDirection;
            start = new Point(x1, y1);
            end = new Point(x2, y2);
        }

        public override string ToString()
        {
            // deviceType is not included in this text.
            string data = $"i : {deviceID} dr : {direction.ToString()} start x{start.X} y{start.Y} end x{end.X} y{end.Y}";
            return data;
        }
    }
}
