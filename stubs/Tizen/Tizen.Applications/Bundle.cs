// Stand-in for the platform's Bundle: string items (or string lists) by key, for launch data and message ports.
using System;
using System.Collections.Generic;

namespace Tizen.Applications
{
    public class Bundle : IDisposable
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public Bundle()
        {
        }

        /// <summary>A new bundle with a copy of the items of the bundle behind the handle.</summary>
        public Bundle(SafeBundleHandle handle)
        {
            if (handle?.Owner != null)
            {
                foreach (var pair in handle.Owner.items) items[pair.Key] = pair.Value;
            }
        }

        public SafeBundleHandle SafeBundleHandle => new SafeBundleHandle(this);

        public int Count => items.Count;

        public IEnumerable<string> Keys => items.Keys;

        /// <summary>
        /// An existing key is overwritten here, while the platform's Bundle throws
        /// ArgumentException for a key it already holds.
        /// </summary>
        public void AddItem(string key, string value) => items[key] = value;

        public void AddItem(string key, IEnumerable<string> value) => items[key] = new List<string>(value);

        public void AddItem(string key, byte[] value) => items[key] = value;

        public object GetItem(string key) => items.TryGetValue(key, out object value) ? value : null;

        public T GetItem<T>(string key) => (T)GetItem(key);

        public bool TryGetItem(string key, out string value)
        {
            bool found = items.TryGetValue(key, out object v) && v is string;
            value = found ? (string)v : null;
            return found;
        }

        public bool TryGetItem(string key, out byte[] value)
        {
            bool found = items.TryGetValue(key, out object v) && v is byte[];
            value = found ? (byte[])v : null;
            return found;
        }

        public bool Contains(string key) => items.ContainsKey(key);

        public bool RemoveItem(string key) => items.Remove(key);

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var pair in items)
            {
                parts.Add(pair.Key + "=" + (pair.Value is string s ? s : pair.Value is byte[] b ? "(" + b.Length + " bytes)" : string.Join("|", (IEnumerable<string>)pair.Value)));
            }
            return string.Join(", ", parts);
        }

        public void Dispose()
        {
        }
    }
}
