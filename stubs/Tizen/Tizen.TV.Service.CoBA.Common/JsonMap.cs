// Stand-in for the CoBA service library's JSON helper: System.Text.Json.
using System;
using System.Collections.Generic;
// Stand-in for the CoBA service library's JSON mapper (fields and properties by name).
using System.Text.Json;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class JsonMap
    {
        public static string Serialize(object value, object options = null) => JsonSerializer.Serialize(value);

        public static T Deserialize<T>(string json, object options = null) => JsonSerializer.Deserialize<T>(json);
    }

    public class JsonMapPair : IDisposable
    {
        private readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public void Add(string key, object value) => map[key] = value;

        public string ToJsonString() => JsonSerializer.Serialize(map);

        public void Dispose()
        {
        }
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, options);
    }
}
