/*
 * Renders a JSON node as text: plain values through ToString, objects and arrays as indented JSON.
 */
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.ViewPlugin {
    public static class AppsJsonNode
    {
        public static string ToFullString(this JsonNode jsonNode)
        {
            if (jsonNode is JsonValue) return jsonNode.ToString();

            return jsonNode.ToJsonString(VPATCommonDefine.SerializerOption_Indented);
        }
    }
}
