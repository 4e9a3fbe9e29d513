using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Lets a JsonData object be filled with Add(key, value) and collection initializers.
    /// </summary>
    public static class JsonDataExtension
    {
        public static void Add(this JsonData data, string key, JsonData value)
        {
            data[key] = value;
        }
    }
}
