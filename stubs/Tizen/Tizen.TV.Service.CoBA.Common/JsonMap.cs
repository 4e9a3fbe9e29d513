// Stand-in for the CoBA service library's JSON mapper (fields and properties by name).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class JsonMap
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, options);

        /// <summary>The forms with the library's settings argument (unused here).</summary>
        public static T Deserialize<T>(string json, object settings) => Deserialize<T>(json);

        public static string Serialize<T>(T value, object settings) => Serialize(value);
    }

    /// <summary>A JSON object built key by key.</summary>
    public class JsonMapPair : IDisposable
    {
        private readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public void Add(string key, object value) => map[key] = value;

        public string ToJsonString() => JsonSerializer.Serialize(map);

        public void Dispose()
        {
        }
    }
}
