/*
 * Describes one device's display rectangle in shared layout coordinates, with its id, type,
 * display number and an optional rotation code, and serializes it through JsonDataSerializer.
 * Instances are built directly, made as shifted copies of another instance, or parsed from JSON.
 * SetScale, SetClockwiseRotation and the extension methods then change or read the rectangle in
 * place. In the extension helpers two instances count as equal when id, type and all four edges
 * match; display number and rotation are ignored.
 */
using System;
using System.Runtime.Serialization;
using MultiControlApp.Common;
using MultiControlApp.MultiControl;
using MultiControlApp.Util;

namespace MultiControlApp.Data
{
    [DataContract]
    public class DeviceInformation
    {
        public DeviceInformation() { }

        public DeviceInformation(string DeviceID, DeviceType DeviceType, int DisplayNumber, int LEFT, int TOP, int RIGHT, int BOTTOM)
        {
            this.DEVICE_ID = DeviceID;
            this.DEVICE_TYPE = DeviceType;
            this.DISPLAY_NUMBER = DisplayNumber;
            this.LEFT = LEFT;
            this.TOP = TOP;
            this.RIGHT = RIGHT;
            this.BOTTOM = BOTTOM;
            // ROTATION stays unset until SetClockwiseRotation gives it a code.
            this.ROTATION = null;
        }

        /// <summary>
        /// Makes a copy moved by the given offsets and keeps the size. For example, LEFT 0 and
        /// RIGHT 1920 with xDiff 1920 become 1920 and 3840. The info argument must be non-null.
        /// </summary>
        public DeviceInformation(DeviceInformation info, int xDiff, int yDiff)
        {
            DEVICE_ID = info.DEVICE_ID;
            DEVICE_TYPE = info.DEVICE_TYPE;
            DISPLAY_NUMBER = info.DISPLAY_NUMBER;
            LEFT = info.LEFT + xDiff;
            TOP = info.TOP + yDiff;
            RIGHT = info.RIGHT + xDiff;
            BOTTOM = info.BOTTOM + yDiff;
            ROTATION = null;
        }

        public DeviceInformation(string data)
        {
            // ROTATION is not taken from the parsed data, so it stays null here. When parsing
            // returns null, every field keeps its default.
            var result = JsonDataSerializer.Deserialize<DeviceInformation>(data);
            if (result != null)
            {
                this.DEVICE_ID = result.DEVICE_ID;
                this.DEVICE_TYPE = result.DEVICE_TYPE;
                this.DISPLAY_NUMBER = result.DISPLAY_NUMBER;
                this.LEFT = result.LEFT;
                this.TOP = result.TOP;
                this.RIGHT = result.RIGHT;
                this.BOTTOM = result.BOTTOM;
            }
        }

        /// <summary>
        /// Writes this instance's id, type, display number and edges into an existing object, which
        /// must be non-null. The target's ROTATION keeps whatever value it had.
        /// </summary>
        public void Copy(ref DeviceInformation deviceInformation)
        {

            deviceInformation.DEVICE_ID = DEVICE_ID;
            deviceInformation.DEVICE_TYPE = DEVICE_TYPE;
            deviceInformation.DISPLAY_NUMBER = DISPLAY_NUMBER;
            deviceInformation.LEFT = this.LEFT;
            deviceInformation.TOP = this.TOP;
            deviceInformation.RIGHT = this.RIGHT;
            deviceInformation.BOTTOM = this.BOTTOM;

        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }

        public override string ToString()
        {
            string serial = $"id : {DEVICE_ID} t : {DEVICE_TYPE} l{LEFT} t{TOP} r{RIGHT} b{BOTTOM}";
            return serial;
        }
        /// <summary>
        /// Maps degrees to a code string: 0, 90, 180 and 270 become "0", "1", "2" and "3". Any
        /// other angle, such as 45, sets ROTATION to null.
        /// </summary>
        public void SetClockwiseRotation(int orientation)
        {
            switch (orientation)
            {
                case 0:
                    ROTATION = "0";
                    break;
                case 90:
                    ROTATION = "1";
                    break;
                case 180:
                    ROTATION = "2";
                    break;
                case 270:
                    ROTATION = "3";
                    break;
                default:
                    ROTATION = null;
                    break;
            }
        }
        /// <summary>
        /// Multiplies each edge by scale and rounds with Math.Round's default round-half-to-even
        /// rule. LEFT 100 at scale 1.5 becomes 150. LEFT 5 at scale 0.5 gives 2.5, which rounds to
        /// 2.
        /// </summary>
        public void SetScale(float scale)
        {
            LEFT = (int)Math.Round(LEFT * scale);
            RIGHT = (int)Math.Round(RIGHT * scale);
            TOP = (int)Math.Round(TOP * scale);
            BOTTOM = (int)Math.Round(BOTTOM * scale);
        }
        [DataMember(Name = "DEVICE_ID")]
        public string DEVICE_ID { get; set; }
        [DataMember(Name = "DEVICE_TYPE")]
        public DeviceType DEVICE_TYPE { get; set; }
        [DataMember(Name = "DISPLAY_NUMBER")]
        public int DISPLAY_NUMBER { get; set; }
        [DataMember(Name = "LEFT")]
        public int LEFT { get; set; }
        [DataMember(Name = "TOP")]
        public int TOP { get; set; }
        [DataMember(Name = "RIGHT")]
        public int RIGHT { get; set; }
        [DataMember(Name = "BOTTOM")]
        public int BOTTOM { get; set; }
        [DataMember(Name = "ROTATION")]
        public string ROTATION { get; set; }
    }

    internal static class DeviceInformationExtension
    {
        /// <summary>
        /// Moves the rectangle in place by the Xdistance and Ydistance of the given
        /// DirectionLength, keeping its width and height.
        /// </summary>
        public static void Add(this DeviceInformation deviceInformation, DirectionLength directionLength)
        {
            int xdiff = directionLength.Xdistance;
            int ydiff = directionLength.Ydistance;

            deviceInformation.LEFT += xdiff;
            deviceInformation.RIGHT += xdiff;
            deviceInformation.TOP += ydiff;
            deviceInformation.BOTTOM += ydiff;
        }

        public static void Add(this DeviceInformation deviceInformation, int distX, int distY)
        {
            deviceInformation.LEFT += distX;
            deviceInformation.RIGHT += distX;
            deviceInformation.TOP += distY;
            deviceInformation.BOTTOM += distY;
        }

        public static (int left, int top, int right, int bottom) GetLTRB(this DeviceInformation deviceInformation)
        {
            int left = deviceInformation.LEFT;
            int top = deviceInformation.TOP;
            int right = deviceInformation.RIGHT;
            int bottom = deviceInformation.BOTTOM;
            return (left, top, right, bottom);
        }

        public static (double left, double top, double right, double bottom) GetLTRBDouble(this DeviceInformation deviceInformation)
        {
            double left = deviceInformation.LEFT;
            double top = deviceInformation.TOP;
            double right = deviceInformation.RIGHT;
            double bottom = deviceInformation.BOTTOM;
            return (left, top, right, bottom);
        }

        /// <summary>
        /// Returns the rectangle shifted by the offsets, as doubles, without changing the stored
        /// edges.
        /// </summary>
        public static (double left, double top, double right, double bottom) AddAndGetLTRBDouble(this DeviceInformation deviceInformation, double offsetLeft, double offsetTop)
        {
            double left = deviceInformation.LEFT + offsetLeft;
            double top = deviceInformation.TOP + offsetTop;
            double right = deviceInformation.RIGHT + offsetLeft;
            double bottom = deviceInformation.BOTTOM + offsetTop;
            return (left, top, right, bottom);
        }

        /// <summary>
        /// Returns true when the id, the type or any edge differs. DISPLAY_NUMBER and ROTATION are
        /// not compared, and a.DEVICE_ID must be non-null or Equals throws.
        /// </summary>
        public static bool NotSame(this DeviceInformation a, DeviceInformation b)
        {
            return !((a.DEVICE_ID.Equals(b.DEVICE_ID)) &&
                    (a.DEVICE_TYPE == b.DEVICE_TYPE) &&
                    (a.LEFT == b.LEFT) &&
                    (a.TOP == b.TOP) &&
                    (a.RIGHT == b.RIGHT) &&
                    (a.BOTTOM == b.BOTTOM));
        }


        /// <summary>
        /// Returns true when a equals b moved by the offsets; for example, a.LEFT 1920 matches
        /// b.LEFT 0 with xDiff 1920. With both offsets at 0 the result is the exact opposite of
        /// NotSame.
        /// </summary>
        public static bool SameByDiff(this DeviceInformation a, DeviceInformation b, int xDiff = 0, int yDiff = 0)
        {
            return ((a.DEVICE_ID.Equals(b.DEVICE_ID)) &&
                    (a.DEVICE_TYPE == b.DEVICE_TYPE) &&
                    (a.LEFT == b.LEFT + xDiff) &&
                    (a.TOP == b.TOP + yDiff) &&
                    (a.RIGHT == b.RIGHT + xDiff) &&
                    (a.BOTTOM == b.BOTTOM + yDiff));
        }
    }
}
