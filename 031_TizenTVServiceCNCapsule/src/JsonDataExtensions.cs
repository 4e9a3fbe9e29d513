using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Adds a named member to a JSON object, as the replies to the voice service are built.
    /// </summary>
    internal static class JsonDataExtensions
    {
        public static void Add(this JsonData data, string key, string value)
        {
            data[key] = value;
        }
    }
}
