using System.Text.Json.Nodes;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Extension for JsonNode: a string value comes back as its plain text, and an object or array
    /// as indented JSON.
    /// </summary>
    public static class AppsJsonNode
    {
        /// <summary>
        /// JsonNode.ToString() only return JsonValueTrimmableString's m_value if nodeForPlugin is JsonValue, we need full string.
        /// https://github.com/dotnet/runtime/issues/92341
        /// </summary>
        public static string ToFullString(this JsonNode jsonNodeForPlugin)
            => jsonNodeForPlugin is JsonValue ? jsonNodeForPlugin.ToString() : jsonNodeForPlugin.ToJsonString(LaunchPluginDefines.SerializerOption_Indented);
    }
}
