// Stand-in for the platform's Bundle: string items by key.
using System.Collections.Generic;

namespace Tizen.Applications
{
    public class Bundle
    {
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();

        public int Count => items.Count;

        public IEnumerable<string> Keys => items.Keys;

        public void AddItem(string key, string value) => items[key] = value;

        public bool Contains(string key) => items.ContainsKey(key);

        public bool TryGetItem(string key, out string value) => items.TryGetValue(key, out value);

        public override string ToString()
        {
            var pairs = new List<string>();
            foreach (var pair in items) pairs.Add(pair.Key + "=" + pair.Value);
            return string.Join(", ", pairs);
        }
    }
}
