/*
 * Wraps two JSON libraries, System.Text.Json nodes and LitJson data, behind readers that return a
 * missing value or null instead of throwing, so nested lookups can be chained. SafeJsonElement
 * uses one shared Missing instance for every absent value, and its equality treats a null
 * reference the same way. Parsing with either library logs a syntax error and returns the empty
 * result. The extension methods serialize any object, public fields included, into a
 * SafeJsonElement and then into compact text.
 */
using System.Collections.Generic;
using LitJson;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A JSON value that never throws on reading: a missing key or index, or text that does not
    /// parse, gives the missing element, which equals null, has no items and casts to null (or 0,
    /// false), so reads can be chained. Strings, numbers and booleans convert with a cast;
    /// ToString gives a string's text and other values' JSON.
    /// </summary>
    public class SafeJsonElement
    {
        private static readonly JsonSerializerOptions Pretty = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        /// <summary>
        /// Wrap returns this shared instance for any null node, so lookups always give a non-null
        /// element to keep indexing on.
        /// </summary>
        private static readonly SafeJsonElement Missing = new SafeJsonElement(null);

        private readonly JsonNode node;

        private SafeJsonElement(JsonNode node)
        {
            this.node = node;
        }

        internal static SafeJsonElement Wrap(JsonNode node) => node == null ? Missing : new SafeJsonElement(node);

        /// <summary>
        /// A null reference and an element holding no node count as the same missing value.
        /// </summary>
        private static bool IsMissing(SafeJsonElement e) => ReferenceEquals(e, null) || e.node == null;

        public static bool operator ==(SafeJsonElement a, SafeJsonElement b)
        {
            // Two missing values are equal. Otherwise equality is node identity, so two separately
            // parsed copies of {} are not equal.
            if (IsMissing(a) || IsMissing(b)) return IsMissing(a) && IsMissing(b);
            return ReferenceEquals(a.node, b.node);
        }

        public static bool operator !=(SafeJsonElement a, SafeJsonElement b) => !(a == b);

        /// <summary>
        /// Equals(null) is true for a missing element, which matches the == operator.
        /// </summary>
        public override bool Equals(object obj) => obj is SafeJsonElement e ? this == e : obj == null && IsMissing(this);

        public override int GetHashCode() => node?.GetHashCode() ?? 0;

        public static SafeJsonElement Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Missing;
            }
            try
            {
                // The text null parses to a null node, which also becomes Missing.
                return Wrap(JsonNode.Parse(text));
            }
            catch (global::System.Text.Json.JsonException e)
            {
                SearchLogger.E("bad json: " + e.Message);
                return Missing;
            }
        }

        public SafeJsonElement this[string key]
        {
            // A member that is present with the value null also gives Missing, because Wrap maps
            // the null node to it.
            get { return node is JsonObject o && o.TryGetPropertyValue(key, out JsonNode v) ? Wrap(v) : Missing; }
        }

        public SafeJsonElement this[int index]
        {
            // A negative or past-the-end index gives Missing instead of throwing.
            get { return node is JsonArray a && index >= 0 && index < a.Count ? Wrap(a[index]) : Missing; }
        }

        public SafeJsonElement GetValue(string key) => this[key];

        public bool ContainsKey(string key) => node is JsonObject o && o.ContainsKey(key);

        public bool IsArray => node is JsonArray;

        public bool IsObject => node is JsonObject;

        /// <summary>
        /// True only for a JSON string; a number, a container or the missing element gives false.
        /// </summary>
        public bool IsString => node is JsonValue v && v.TryGetValue(out string _);

        /// <summary>
        /// Counts array items or object members; a scalar or the missing element gives 0.
        /// </summary>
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
                // A wrapped element is deep-cloned because a JsonNode can have only one parent.
                // Any other value is serialized into a new node. On a non-object nothing happens.
                o[key] = value is SafeJsonElement s ? s.node.DeepClone() : JsonSerializer.SerializeToNode(value);
            }
        }

        public string GetString(string key) => (string)this[key];

        /// <summary>
        /// A missing or non-numeric member reads as 0, and GetBool reads it as false, so absence
        /// looks the same as a zero or false value.
        /// </summary>
        public int GetInt(string key) => (int)this[key];

        public bool GetBool(string key) => (bool)this[key];

        public string ToJsonString() => node?.ToJsonString(Plain) ?? "null";

        public string ToPrettyJsonString() => node?.ToJsonString(Pretty) ?? "null";

        public override string ToString()
        {
            if (node == null) return "";
            // A string gives its bare text, for example abc rather than "abc". Numbers, booleans
            // and containers give their compact JSON.
            return node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString(Plain);
        }

        /// <summary>Sets a member of this object.</summary>
        public void Update(string key, object value) => Set(key, value);

        /// <summary>The members of this object as plain values (text, numbers, lists, dictionaries).</summary>
        public Dictionary<string, object> ToDictionary()
        {
            // Deserializing to object leaves each value boxed as a JsonElement rather than as a
            // CLR number, list or dictionary. A non-object gives an empty dictionary.
            return node is JsonObject ? JsonSerializer.Deserialize<Dictionary<string, object>>(node.ToJsonString()) : new Dictionary<string, object>();
        }

        /// <summary>
        /// A JSON null and the missing element both cast to null. Anything else goes through
        /// ToString, so the number 5 gives "5".
        /// </summary>
        public static explicit operator string(SafeJsonElement e) => IsMissing(e) || e.node is JsonValue v && v.GetValueKind() == JsonValueKind.Null ? null : e.ToString();

        public static explicit operator int(SafeJsonElement e)
        {
            if (e?.node is JsonValue v)
            {
                // Tries an exact int first, then a double truncated toward zero (2.9 gives 2),
                // then a string such as "42". Anything else gives 0.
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
                // A fractional number fails the long read and is not tried as a double, so 2.5
                // gives 0 here while the int cast gives 2.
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
                // Only the strings "true" and "1" are true; "True" or "yes" give false.
                if (v.TryGetValue(out string s)) return s == "true" || s == "1";
            }
            return false;
        }
    }

    /// <summary>
    /// A LitJson value read without throwing: a missing key or index gives null, and a cast to
    /// string gives the value's text. It converts back to the JsonData it holds.
    /// </summary>
    public class SafeJson
    {
        private readonly JsonData data;

        private SafeJson(JsonData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Gives null rather than an empty wrapper, so chained indexing on an absent member needs
        /// ?. to avoid a NullReferenceException.
        /// </summary>
        public static SafeJson Parse(JsonData data) => data == null ? null : new SafeJson(data);

        public static SafeJson Parse(string text) => Parse(JsonHelper.ParseJson(text));

        public SafeJson this[string key]
        {
            // A member stored as JSON null gives null JsonData here, and Parse turns that into
            // null.
            get { return data.IsObject && data.ContainsKey(key) ? Parse(data[key]) : null; }
        }

        public SafeJson this[int index]
        {
            get { return data.IsArray && index >= 0 && index < data.Count ? Parse(data[index]) : null; }
        }

        public int Count => data.IsArray || data.IsObject ? data.Count : 0;

        public static implicit operator JsonData(SafeJson json) => json?.data;

        public static explicit operator string(SafeJson json) => json?.ToString();

        public override string ToString()
        {
            // A string gives its bare text, a container gives its JSON, and any other scalar gives
            // LitJson's own ToString.
            return data.IsString ? (string)data : data.IsObject || data.IsArray ? data.ToJson() : data.ToString();
        }
    }

    /// <summary>Reads and writes LitJson text; text that does not parse gives null.</summary>
    public static class JsonHelper
    {
        public static JsonData ParseJson(string text)
        {
            // Empty text returns null without logging. Only text that fails to parse is logged.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                return JsonMapper.ToObject(text);
            }
            catch (LitJson.JsonException e)
            {
                SearchLogger.E("bad json: " + e.Message);
                return null;
            }
        }

        public static string Convert2Json(object value)
        {
            // JsonData is written with its own ToJson; any other object goes through JsonMapper.
            return value is JsonData data ? data.ToJson() : JsonMapper.ToJson(value);
        }
    }

    /// <summary>Turns a value (dictionary, list, model) into a SafeJsonElement or JSON text; reads a member of LitJson data.</summary>
    public static class SafeJsonExtensions
    {
        public static string ToJsonString(this object value)
        {
            // A null value becomes the missing element, whose JSON text is null.
            return value.ToSafeJsonElement().ToJsonString();
        }

        /// <summary>Sets a member of the object (the data becomes an object).</summary>
        public static void Add(this JsonData data, string key, object value)
        {
            // A null value stores a null member. JsonData is stored as it is, and any other value
            // is wrapped in a new JsonData.
            data[key] = value == null ? null : value as JsonData ?? new JsonData(value);
        }

        /// <summary>The member of the object, or null when it has none.</summary>
        public static JsonData GetValue(this JsonData data, string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key) ? data[key] : null;
        }

        public static SafeJsonElement ToSafeJsonElement(this object value)
        {
            if (value is SafeJsonElement s)
            {
                return s;
            }
            // Uses the runtime type, so subclass members are kept, and IncludeFields adds public
            // fields such as those of the item models. Null serializes to a null node, which Wrap
            // turns into Missing.
            return SafeJsonElement.Wrap(JsonSerializer.SerializeToNode(value, value?.GetType() ?? typeof(object), new JsonSerializerOptions { IncludeFields = true }));
        }
    }
}
