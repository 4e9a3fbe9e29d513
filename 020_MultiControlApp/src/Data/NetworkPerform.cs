/*
 * Describes a device's network performance, made of DEVICE_ID, an integer IS_LOW, and TYPE and
 * FREQUENCY strings. NetworkPerformance nests one such record under NETWORK_PERFORM as a request
 * parameter, and both serialize through JsonDataSerializer.
 */
using MultiControlApp.Util;
using System.Runtime.Serialization;


namespace MultiControlApp.Data
{
    [DataContract]
    public class NetworkPerform : IMCRequestParameter
    {
        [DataMember(Name = "DEVICE_ID")]
        public string DEVICE_ID { get; set; }

        [DataMember(Name = "IS_LOW")]
        public int IS_LOW { get; set; }

        [DataMember(Name = "TYPE")]
        public string TYPE { get; set; }

        [DataMember(Name = "FREQUENCY")]
        public string FREQUENCY { get; set; }

        /// <summary>
        /// NetworkPerform has no string constructor, so incoming text is read through
        /// NetworkPerformance, which fills the nested object.
        /// </summary>
        public NetworkPerform(string DeviceID, int IsLow, string Type, string Frequency)
        {
            DEVICE_ID = DeviceID;
            IS_LOW = IsLow;
            TYPE = Type;
            FREQUENCY = Frequency;
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }

    [DataContract]
    public class NetworkPerformance : IMCRequestParameter
    {
        [DataMember(Name = "NETWORK_PERFORM")]
        public NetworkPerform NETWORK_PERFORM { get; set; }

        public NetworkPerformance(NetworkPerform data)
        {
            NETWORK_PERFORM = data;
        }

        public NetworkPerformance(string data)
        {
            // A null result leaves NETWORK_PERFORM null.
            NetworkPerformance networkPerformance = JsonDataSerializer.Deserialize<NetworkPerformance>(data);
            if (networkPerformance != null)
            {
                NETWORK_PERFORM = networkPerformance.NETWORK_PERFORM;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
