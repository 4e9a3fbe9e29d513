using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    public static class JsonDataExtension
    {
        /// <summary>Sets a member of a JSON object.</summary>
        public static void Add(this JsonData data, string key, object value)
        {
            data[key] = value == null ? null : value as JsonData ?? new JsonData(value);
        }
    }
}
