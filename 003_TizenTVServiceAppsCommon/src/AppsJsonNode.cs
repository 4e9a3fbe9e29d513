/*
 * Turns a JsonNode into text: scalar values use ToString, while objects and arrays are serialized
 * with the shared indented options.
 */
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.AppsCommon
{
    public static class AppsJsonNode
    {
        public static string ToFullString(this JsonNode jsonNode)
        {
            if (jsonNode is JsonValue)
            {
                return jsonNode.ToString();
            }
            else
            {
                return jsonNode.ToJsonString(AppsCommonDefine.SerializerOption_Indented);
            }
        }
    }
}
