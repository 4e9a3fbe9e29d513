/*
 * Bundles device rectangles with optional version and status lists into one JSON request parameter
 * through JsonDataSerializer. From holds the sender and carries no DataMember attribute.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MultiControlApp.Common;
using MultiControlApp.Util;

namespace MultiControlApp.Data
{
    [DataContract]
    public class DeviceInformationList : IMCRequestParameter
    {
        [DataMember(Name = "DEVICE_LIST")]
        public List<DeviceInformation> DEVICE_LIST { get; set; }
        [DataMember(Name = "MC_VERSION_LIST")]
        public List<MCVersion> MC_VERSION_LIST { get; set; }
        [DataMember(Name = "STATUS_LIST")]
        public List<StatusInfo> STATUS_LIST { get; set; }
        public string From { get; set; }
        /// <summary>
        /// The version and status lists default to null, so a caller may pass only the device list.
        /// </summary>
        public DeviceInformationList(List<DeviceInformation> DEVICE_LIST, List<MCVersion> MCVERSION_LIST = null, List<StatusInfo> STATUSLIST = null)
        {
            this.DEVICE_LIST = DEVICE_LIST;
            this.MC_VERSION_LIST = MCVERSION_LIST;
            this.STATUS_LIST = STATUSLIST;
        }

        public DeviceInformationList(string data)
        {
            // If parsing returns null, all three lists stay null. From is never set by this
            // constructor.
            var result = JsonDataSerializer.Deserialize<DeviceInformationList>(data);
            if(result != null)
            {
                this.DEVICE_LIST = result.DEVICE_LIST;
                this.MC_VERSION_LIST = result.MC_VERSION_LIST;
                this.STATUS_LIST = result.STATUS_LIST;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
