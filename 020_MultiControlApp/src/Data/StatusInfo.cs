/*
 * Pairs a DEVICE_ID with an integer STATUS, and StatusInformation wraps one such pair under
 * STATUS_INFO as a request parameter. The string constructors deserialize through
 * JsonDataSerializer and copy the result's fields.
 */
using MultiControlApp.Util;
using System.Runtime.Serialization;

namespace MultiControlApp.Data
{
    [DataContract]
    public class StatusInfo
    {
        [DataMember(Name = "DEVICE_ID")]
        public string DEVICE_ID { get; set; }

        [DataMember(Name = "STATUS")]
        public int STATUS { get; set; }

        public StatusInfo(string DeviceID, int Status)
        {
            DEVICE_ID = DeviceID;
            STATUS = Status;
        }

        public StatusInfo(string data)
        {
            // A null result leaves DEVICE_ID null and STATUS at 0.
            StatusInfo statusInfo = JsonDataSerializer.Deserialize<StatusInfo>(data);
            if (statusInfo != null)
            {
                DEVICE_ID = statusInfo.DEVICE_ID;
                STATUS = statusInfo.STATUS;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }

    [DataContract]
    public class StatusInformation : IMCRequestParameter
    {
        /// <summary>
        /// The C# name Info differs from the JSON key STATUS_INFO, which the DataMember attribute
        /// supplies.
        /// </summary>
        [DataMember(Name = "STATUS_INFO")]
        public StatusInfo Info { get; set; }

        /// <summary>
        /// Not a DataMember, and not copied by the string constructor.
        /// </summary>
        public string From { get; set; }

        public StatusInformation(StatusInfo Info)
        {
            this.Info = Info;
        }

        public StatusInformation(string data)
        {
            StatusInformation statusInformation = JsonDataSerializer.Deserialize<StatusInformation>(data);
            if (statusInformation != null)
            {
                Info = statusInformation.Info;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
