/*
 * Renders a JSON node as text: a single value as its plain text, an object or array as indented
 * JSON.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.CommonStore
{
    public static class AppsJsonNode
    {
        private static readonly JsonSerializerOptions indented = new JsonSerializerOptions { WriteIndented = true };

        public static string ToFullString(this JsonNode jsonNode)
        {
            // A string value comes out here without the quotes that ToJsonString would add.
            if (jsonNode is JsonValue)
            {
                return jsonNode.ToString();
            }
            else
            {
                return jsonNode.ToJsonString(indented);
            }
        }
    }
}
