// Stand-in for the CoBA service library's JSON mapper (fields and properties by name) and JSON reader
// (parse a text, then read its nodes by key or dotted path).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.CoBA.Common
{
    public class JsonMap : IDisposable
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, options);

        /// <summary>The forms with the library's settings argument (unused here).</summary>
        public static T Deserialize<T>(string json, object settings) => Deserialize<T>(json);

        public static string Serialize<T>(T value, object settings) => Serialize(value);

        private JsonNode root;

        /// <summary>False when the text is not JSON.</summary>
        public bool Parse(string json)
        {
            root = null;
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }
            try
            {
                root = JsonNode.Parse(json);
            }
            catch (JsonException)
            {
            }
            return root != null;
        }

        /// <summary>The node at a key or dotted path; a zero handle when it is absent.</summary>
        public JsonMapNode GetNode(string path)
        {
            JsonNode node = root;
            foreach (var key in (path ?? "").Split('.'))
            {
                node = node is JsonObject obj && obj.TryGetPropertyValue(key, out var child) ? child : null;
            }
            return new JsonMapNode(node);
        }

        public int GetChildNodeCount(JsonMapNode node) => node.Node is JsonArray array ? array.Count : node.Node is JsonObject obj ? obj.Count : 0;

        public JsonMapNode GetChildNode(JsonMapNode node, int index)
        {
            if (node.Node is JsonArray array && index >= 0 && index < array.Count)
            {
                return new JsonMapNode(array[index]);
            }
            return default;
        }

        /// <summary>A string node's text, another value's JSON text; null when absent.</summary>
        public string GetValueStr(JsonMapNode node)
        {
            if (node.Node is JsonValue value && value.TryGetValue(out string text))
            {
                return text;
            }
            return node.Node?.ToJsonString();
        }

        public int? GetValueInt(JsonMapNode node)
        {
            if (node.Node is JsonValue value)
            {
                if (value.TryGetValue(out int number))
                {
                    return number;
                }
                if (value.TryGetValue(out string text) && int.TryParse(text, out number))
                {
                    return number;
                }
            }
            return null;
        }

        public bool? GetValueBool(JsonMapNode node)
        {
            if (node.Node is JsonValue value)
            {
                if (value.TryGetValue(out bool flag))
                {
                    return flag;
                }
                if (value.TryGetValue(out string text) && bool.TryParse(text, out flag))
                {
                    return flag;
                }
            }
            return null;
        }

        public bool CheckValueStr(JsonMapNode node, string expected) => GetValueStr(node) == expected;

        public bool CheckValueBool(JsonMapNode node, bool expected) => GetValueBool(node) == expected;

        public void Dispose()
        {
            root = null;
        }

        /// <summary>Parses the text and reads one key.</summary>
        public static string ParseGetValueStr(string json, string key)
        {
            using var map = new JsonMap();
            return map.Parse(json) ? map.GetValueStr(map.GetNode(key)) : null;
        }

        public static int? ParseGetValueInt(string json, string key)
        {
            using var map = new JsonMap();
            return map.Parse(json) ? map.GetValueInt(map.GetNode(key)) : null;
        }

        /// <summary>The JSON text of the object at a key.</summary>
        public static string ParseGetObjectStr(string json, string key)
        {
            using var map = new JsonMap();
            return map.Parse(json) ? map.GetNode(key).Node?.ToJsonString() : null;
        }
    }

    /// <summary>A handle to a node of a parsed JSON text; zero when the node is absent.</summary>
    public struct JsonMapNode
    {
        internal JsonMapNode(JsonNode node)
        {
            Node = node;
        }

        internal JsonNode Node { get; }

        public static implicit operator IntPtr(JsonMapNode node) => node.Node == null ? IntPtr.Zero : new IntPtr(1);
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
