/*
 * Defines a version record of DEVICE_ID, PROTOCOL_VERSION and FEATURES, and MCVersionList, an
 * IMCRequestParameter that carries a list of these records under MC_VERSION_LIST. Both convert to
 * and from JSON through JsonDataSerializer. Their string constructors deserialize a separate
 * instance and copy its fields into this one.
 */
using MultiControlApp.Util;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MultiControlApp.Data
{
    [DataContract]
    public class MCVersion
    {
        [DataMember(Name = "DEVICE_ID")]
        public string DEVICE_ID { get; set; }

        [DataMember(Name = "PROTOCOL_VERSION")]
        public string PROTOCOL_VERSION { get; set; }

        [DataMember(Name = "FEATURES")]
        public MCFeatures FEATURES { get; set; }
        
        public MCVersion(string DeviceID, string protocol, MCFeatures mCFeatures)
        {
            DEVICE_ID = DeviceID;
            PROTOCOL_VERSION = protocol;
            FEATURES = mCFeatures;
        }

        public MCVersion(string data)
        {
            // If deserialization returns null, all three properties stay null.
            MCVersion mCVersion = JsonDataSerializer.Deserialize<MCVersion>(data);
            if (mCVersion != null)
            {
                DEVICE_ID = mCVersion.DEVICE_ID;
                PROTOCOL_VERSION = mCVersion.PROTOCOL_VERSION;
                FEATURES = mCVersion.FEATURES;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }

    [DataContract]
    public class MCVersionList : IMCRequestParameter
    {
        [DataMember(Name = "MC_VERSION_LIST")]
        public List<MCVersion> MC_VERSION_LIST { get; set; }

        public MCVersionList(List<MCVersion> DEVICE_LIST)
        {
            MC_VERSION_LIST = DEVICE_LIST;
        }

        public MCVersionList(string data)
        {
            // A null result leaves MC_VERSION_LIST null rather than empty.
            MCVersionList mCVersionList = JsonDataSerializer.Deserialize<MCVersionList>(data);
            if (mCVersionList != null)
            {
                MC_VERSION_LIST = mCVersionList.MC_VERSION_LIST;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
