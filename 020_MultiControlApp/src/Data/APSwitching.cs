/*
 * Holds a device-type and switch pair and converts it to and from JSON with System.Text.Json. That
 * serializer uses the C# property names, which here match the DataMember names.
 */
using MultiControlApp.Common;
using System;
using System.Runtime.Serialization;
using System.Text.Json;

namespace MultiControlApp.Data
{
    [DataContract]
    internal class APSwitching
    {
        [DataMember(Name = "DEVICETYPE")]
        public int DEVICETYPE { get; set; }
        [DataMember(Name = "SWITCH")]
        public int SWITCH { get; set; }
        public APSwitching()
        {
        }
        public APSwitching(int DeviceType, int Switch)
        {
            this.DEVICETYPE = DeviceType;
            this.SWITCH = Switch;
        }
        public APSwitching(string data)
        {

            try
            {
                // Malformed or null input throws into the catch and is only logged, and a JSON
                // null returns null. In both cases DEVICETYPE and SWITCH keep their default of 0.
                APSwitching apswitching = JsonSerializer.Deserialize<APSwitching>(data);
                if (apswitching != null)
                {
                    this.DEVICETYPE = apswitching.DEVICETYPE;
                    this.SWITCH = apswitching.SWITCH;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception while deserializing: " + ex.Message);
            }

        }
        public string ToJson()
        {
            return JsonSerializer.Serialize(this);
        }
    }
}
