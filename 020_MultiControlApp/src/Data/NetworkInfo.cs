/*
 * Describes a device's network entry, a DEVICE_ID with an integer IS_MCC, in three
 * request-parameter shapes. NetworkInfo holds the pair, NetworkInformation nests it under
 * NETWORK_INFO, and NetworkInfo_ builds the same nesting from plain property names without
 * DataContract attributes. The string constructors deserialize through JsonDataSerializer and copy
 * fields from the result.
 */
using MultiControlApp.Util;
using System.Runtime.Serialization;

namespace MultiControlApp.Data
{
    [DataContract]
    public class NetworkInfo : IMCRequestParameter
    {
        [DataMember(Name = "DEVICE_ID")]
        public string deviceID { get; set; }

        /// <summary>
        /// Stored and serialized as an int rather than a bool.
        /// </summary>
        [DataMember(Name = "IS_MCC")]
        public int isMCC { get; set; }

        public NetworkInfo(string DeviceID, int IsMCC)
        {
            deviceID = DeviceID;
            isMCC = IsMCC;
        }

        public NetworkInfo(string data)
        {
            // A null result leaves deviceID null and isMCC at 0.
            NetworkInfo networkInfo = JsonDataSerializer.Deserialize<NetworkInfo>(data);
            if (networkInfo != null)
            {
                deviceID = networkInfo.deviceID;
                isMCC = networkInfo.isMCC;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }

    [DataContract]
    public class NetworkInformation : IMCRequestParameter
    {
        [DataMember(Name = "NETWORK_INFO")]
        public NetworkInfo networkInfo { get; set; }

        /// <summary>
        /// From has no DataMember attribute, and the string constructor does not copy it.
        /// </summary>
        public string From { get; set; }

        public NetworkInformation(NetworkInfo network)
        {
            networkInfo = network;
        }

        public NetworkInformation(string data)
        {
            NetworkInformation networkInformation = JsonDataSerializer.Deserialize<NetworkInformation>(data);
            if (networkInformation != null)
            {
                networkInfo = networkInformation.networkInfo;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }

    public class NetworkInfoInternal
    {
        public string DEVICE_ID { get; set; }

        public int IS_MCC { get; set; }
    }

    /// <summary>
    /// Its property names NETWORK_INFO, DEVICE_ID and IS_MCC match NetworkInformation's DataMember
    /// keys, so a serializer that goes by property names gives the same nesting. It has no string
    /// constructor.
    /// </summary>
    public class NetworkInfo_ : IMCRequestParameter
    {
        public NetworkInfoInternal NETWORK_INFO { get; set; }
        public NetworkInfo_(string DeviceID, int IsMCC)
        {
            NETWORK_INFO = new NetworkInfoInternal();
            NETWORK_INFO.DEVICE_ID = DeviceID;
            NETWORK_INFO.IS_MCC = IsMCC;
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }

}
