/*
 * Wraps one message as a MSG name, a PARAM payload and an optional FROM sender, and converts it to
 * and from JSON. Outgoing packets are built from an MCMessageType and an IMCRequestParameter and
 * turned into text by ToJson. Incoming bytes or text go through Parse, and GetMessageType maps the
 * MSG string back to the enum.
 */
using MultiControlApp.Common;
using System;
using System.Runtime.Serialization;
using System.Text.Json;

namespace MultiControlApp.Data
{
    [DataContract]
    public class MCPacketContainer
    {
        [DataMember(Name = "MSG")]
        public string MSG { get; set; }

        [DataMember(Name = "PARAM")]
        public object PARAM { get; set; }

        [DataMember(Name = "FROM")]
        public string FROM { get; set; }

        // These constructors are helper methods to make it easier to skip setting null parameters
        public MCPacketContainer(MCPacketType packetType, MCMessageType messageType, IMCRequestParameter parameter, string from = null)
        {
            // MSG holds the enum member's name, which GetMessageType later parses back.
            MSG = messageType.ToString();
            if (parameter == null)
            {
                // A null parameter becomes an empty object, which System.Text.Json writes as {},
                // so PARAM is not null on packets built by this constructor.
                PARAM = new object();
            }
            else
            {
                PARAM = parameter;
            }

            if (from != null)
                FROM = from;
        }

        public MCPacketContainer(byte[] packet)
        {
            // The whole array is decoded as UTF-8 text before parsing.
            string incomingMessage = System.Text.Encoding.UTF8.GetString(packet, 0, packet.Length);
            Parse(incomingMessage);
        }

        public MCPacketContainer(string data)
        {
            Parse(data);
        }

        private void Parse(string data)
        {
            try
            {
                using JsonDocument doc = JsonDocument.Parse(data);
                JsonElement root = doc.RootElement;
                // Parse the "MSG" property
                if (root.TryGetProperty("MSG", out JsonElement msgElement))
                {
                    MSG = msgElement.GetString();
                }
                else
                {
                    MSG = null;
                }
                // Parse the "PARAM" property
                if (root.TryGetProperty("PARAM", out JsonElement paramElement))
                {
                    // PARAM becomes a string of the element's JSON text rather than an object, so
                    // it can be passed to a string constructor of a parameter class. For a JSON
                    // string value, ToString gives the unquoted text.
                    PARAM = paramElement.ToString(); // Keep the raw JSON text
                }
                else
                {
                    PARAM = null;
                }
                // Parse the "FROM" property
                string from = null;
                if (root.TryGetProperty("FROM", out JsonElement fromElement))
                {
                    from = fromElement.GetString();
                }
                // An empty FROM is stored as null, the same as an absent one.
                FROM = !string.IsNullOrEmpty(from) ? from : null;
            }
            catch (JsonException ex)
            {
                // On malformed JSON, JsonDocument.Parse throws before any property is set, so all
                // three stay null.
                Logger.Error("Exception while parsing: " + ex.Message.ToString());
            }
        }

        public string ToJson()
        {
            // System.Text.Json ignores the DataMember names and writes the public property names,
            // which match the keys here. A PARAM holding raw text from Parse is written as a
            // quoted JSON string, not as a nested object.
            string jsonString = JsonSerializer.Serialize(this);
            return jsonString;
        }

        public MCMessageType GetMessageType()
        {
            MCMessageType msg = MCMessageType.FAILURE;
            // TryParse matches MSG case-sensitively against the member names and also accepts
            // numeric text such as "3".
            _ = Enum.TryParse(MSG, out msg);
            return msg;
        }

    }
}
