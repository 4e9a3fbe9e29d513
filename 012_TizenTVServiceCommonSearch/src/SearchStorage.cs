using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>The search's own kept values (recent selections, caches, popup choices) as app preferences.</summary>
    internal class SearchStorage
    {
        public static SearchStorage Instance { get; } = new SearchStorage();

        private SearchStorage()
        {
        }

        /// <summary>The kept text, or "" when nothing is kept under the key.</summary>
        public string GetItem(string key)
        {
            return Preference.Contains(key) ? Preference.Get<string>(key) : "";
        }

        public void SetItem(string key, string value)
        {
            Preference.Set(key, value ?? "");
        }

        public void RemoveItem(string key)
        {
            if (Preference.Contains(key))
            {
                Preference.Remove(key);
            }
        }
    }
}
