/*
 * Declares a partial packet class with the same MSG, PARAM and FROM properties, constructors,
 * ToJson and GetMessageType as MCPacketContainer. Its byte and string constructors pass the text
 * to Parse.
 */
using MultiControlApp.Common;
using System;
using System.Runtime.Serialization;
using System.Text.Json;

namespace MultiControlApp.Data
{
    [DataContract]
    public partial class MCPacketContainer_
    {
        [DataMember(Name = "MSG")]
        public string MSG { get; set; }

        [DataMember(Name = "PARAM")]
        public object PARAM { get; set; }

        [DataMember(Name = "FROM")]
        public string FROM { get; set; }

        // These constructors are helper methods to make it easier to skip setting null parameters
        public MCPacketContainer_(MCPacketType packetType, MCMessageType messageType, IMCRequestParameter parameter, string from = null)
        {
            MSG = messageType.ToString();
            if (parameter == null)
            {
                // A null parameter becomes an empty object, which serializes as {}.
                PARAM = new object();
            }
            else
            {
                PARAM = parameter;
            }

            if (from != null)
                FROM = from;
        }

        public MCPacketContainer_(byte[] packet)
        {
            // The full byte array is decoded as UTF-8 before Parse runs.
            string incomingMessage = System.Text.Encoding.UTF8.GetString(packet, 0, packet.Length);
            Parse(incomingMessage);
        }

        public MCPacketContainer_(string data)
        {
            Parse(data);
        }

        public string ToJson()
        {
            // System.Text.Json uses the public property names here, not the DataMember names.
            string jsonString = JsonSerializer.Serialize(this);
            return jsonString;
        }

        public MCMessageType GetMessageType()
        {
            MCMessageType msg = MCMessageType.FAILURE;
            _ = Enum.TryParse(MSG, out msg);
            return msg;
        }

    }
}
