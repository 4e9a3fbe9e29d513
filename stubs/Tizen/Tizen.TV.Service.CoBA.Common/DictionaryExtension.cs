// Stand-in for the CoBA service library's dictionary helper: a key's value, or the default when it is absent.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class DictionaryExtension
    {
        public static V GetOrDefault<K, V>(this Dictionary<K, V> dictionary, K key)
        {
            return key != null && dictionary.TryGetValue(key, out var value) ? value : default;
        }

        public static V GetOrDefault<K, V>(this Dictionary<K, V> dictionary, K key, V defaultValue)
        {
            return key != null && dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }
}
