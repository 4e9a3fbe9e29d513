// Stand-in for the CoBA service library's JSON mapper (fields and properties by name).
using System.Text.Json;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class JsonMap
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, options);
    }
}
