/*
 * Reports that input focus moved to a target device at point X, Y, with a sequence number SEQ, as
 * a JSON request parameter through JsonDataSerializer. A sender id is kept apart from the JSON
 * through SetFrom and GetFrom.
 */
using System.Runtime.Serialization;
using MultiControlApp.Common;
using MultiControlApp.Util;
namespace MultiControlApp.Data
{
    [DataContract]
    public class FocusDeviceChangedInfo : IMCRequestParameter
    {
        [DataMember(Name = "TARGET")]
        public string TARGET { get; set; }
        [DataMember(Name = "X")]
        public int X { get; set; }
        [DataMember(Name = "Y")]
        public int Y { get; set; }

        private string FROM;

        public void SetFrom(string FROM)
        {
            this.FROM = FROM;
        }

        public string GetFrom()
        {
            return FROM;
        }

        /// <summary>
        /// Defaults to 0, both here and through the constructor's optional seq argument.
        /// </summary>
        [DataMember(Name = "SEQ")]
        public int SEQ { get; set; } = 0;

        public FocusDeviceChangedInfo(string Target, int x, int y, int seq = 0)
        {
            TARGET = Target;
            X = x;
            Y = y;
            SEQ = seq;
        }

        public FocusDeviceChangedInfo(string data)
        {
            // When parsing returns null, every field keeps its default: a null target, zero
            // coordinates and SEQ 0.
            var result = JsonDataSerializer.Deserialize<FocusDeviceChangedInfo>(data);
            if (result != null)
            {
                this.TARGET = result.TARGET;
                this.X = result.X;
                this.Y = result.Y;
                this.SEQ = result.SEQ;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
