using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A JSON value that never throws on reading: a missing key or index gives null, and a bad text
    /// parses to null. Strings, numbers and booleans convert with a cast; ToString gives a string's
    /// text and other values' JSON.
    /// </summary>
    public class SafeJsonElement
    {
        private static readonly JsonSerializerOptions Pretty = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly JsonNode node;

        private SafeJsonElement(JsonNode node)
        {
            this.node = node;
        }

        internal static SafeJsonElement Wrap(JsonNode node) => node == null ? null : new SafeJsonElement(node);

        public static SafeJsonElement Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                return Wrap(JsonNode.Parse(text));
            }
            catch (JsonException e)
            {
                SearchLogger.E("bad json: " + e.Message);
                return null;
            }
        }

        public SafeJsonElement this[string key]
        {
            get { return node is JsonObject o && o.TryGetPropertyValue(key, out JsonNode v) ? Wrap(v) : null; }
        }

        public SafeJsonElement this[int index]
        {
            get { return node is JsonArray a && index >= 0 && index < a.Count ? Wrap(a[index]) : null; }
        }

        public SafeJsonElement GetValue(string key) => this[key];

        public bool ContainsKey(string key) => node is JsonObject o && o.ContainsKey(key);

        public bool IsArray => node is JsonArray;

        public bool IsObject => node is JsonObject;

        public int Count => node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0;

        public IEnumerable<string> Keys
        {
            get
            {
                if (node is JsonObject o)
                {
                    foreach (var p in o) yield return p.Key;
                }
            }
        }

        public void Set(string key, object value)
        {
            if (node is JsonObject o)
            {
                o[key] = value is SafeJsonElement s ? s.node.DeepClone() : JsonSerializer.SerializeToNode(value);
            }
        }

        public string GetString(string key) => (string)this[key];

        public int GetInt(string key) => (int)this[key];

        public bool GetBool(string key) => (bool)this[key];

        public string ToJsonString() => node.ToJsonString(Plain);

        public string ToPrettyJsonString() => node.ToJsonString(Pretty);

        public override string ToString()
        {
            return node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString(Plain);
        }

        public static explicit operator string(SafeJsonElement e) => e?.ToString();

        public static explicit operator int(SafeJsonElement e)
        {
            if (e?.node is JsonValue v)
            {
                if (v.TryGetValue(out int i)) return i;
                if (v.TryGetValue(out double d)) return (int)d;
                if (v.TryGetValue(out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            }
            return 0;
        }

        public static explicit operator long(SafeJsonElement e)
        {
            if (e?.node is JsonValue v)
            {
                if (v.TryGetValue(out long l)) return l;
                if (v.TryGetValue(out string s) && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
            }
            return 0;
        }

        public static explicit operator double(SafeJsonElement e)
        {
            if (e?.node is JsonValue v)
            {
                if (v.TryGetValue(out double d)) return d;
                if (v.TryGetValue(out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            }
            return 0;
        }

        public static explicit operator bool(SafeJsonElement e)
        {
            if (e?.node is JsonValue v)
            {
                if (v.TryGetValue(out bool b)) return b;
                if (v.TryGetValue(out string s)) return s == "true" || s == "1";
            }
            return false;
        }
    }

    /// <summary>Turns a value (dictionary, list, model) into a SafeJsonElement through JSON.</summary>
    public static class SafeJson
    {
        public static SafeJsonElement ToSafeJsonElement(this object value)
        {
            if (value is SafeJsonElement s)
            {
                return s;
            }
            return SafeJsonElement.Wrap(JsonSerializer.SerializeToNode(value, value?.GetType() ?? typeof(object), new JsonSerializerOptions { IncludeFields = true }));
        }
    }
}
