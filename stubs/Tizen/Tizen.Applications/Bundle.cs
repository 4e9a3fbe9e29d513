// Stand-in for the platform's Bundle: string items by key.
using System.Collections.Generic;

namespace Tizen.Applications
{
    public class Bundle
    {
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();

        public void AddItem(string key, string value) => items.Add(key, value);

        public bool Contains(string key) => items.ContainsKey(key);
    }
}
