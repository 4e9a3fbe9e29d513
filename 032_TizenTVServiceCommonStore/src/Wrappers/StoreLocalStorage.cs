/*
 * Stores named strings in Tizen application Preference. Each item is kept under
 * "StoreLocalStorage.<name>", and the newline-joined list of names is kept under
 * "StoreLocalStorage", which lets Clear find every item. The single instance loads that name list
 * when it is created. Every item operation holds one lock and keeps the in-memory list and the
 * saved list in step.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's local cache: named string items kept in the app's preferences (each under
    /// "StoreLocalStorage.&lt;name&gt;", with the list of names under "StoreLocalStorage").
    /// </summary>
    public class StoreLocalStorage
    {
        private const string PREFIX = "StoreLocalStorage";

        private static StoreLocalStorage instance = null;
        private readonly object storageLock = new object();
        private readonly List<string> names = new List<string>();

        public static StoreLocalStorage Instance
        {
            get
            {
                if (instance == null)
                {
                    Init();
                }
                return instance;
            }
        }

        private StoreLocalStorage()
        {
            if (Preference.Contains(PREFIX))
            {
                // Splitting on newlines and dropping empty entries means "a\nb" gives two names,
                // and a stored empty string gives none.
                foreach (string name in Preference.Get<string>(PREFIX).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    names.Add(name);
                }
            }
        }

        public static void Init()
        {
            if (instance == null)
            {
                instance = new StoreLocalStorage();
            }
        }

        /// <summary>The item's text, or null when there is none.</summary>
        public object GetItem(string key)
        {
            lock (storageLock)
            {
                // Returns null both for a name that is not listed and for a listed name whose
                // preference is gone. An item that exists in preferences but is not listed counts
                // as absent.
                if (!names.Contains(key) || !Preference.Contains(PREFIX + "." + key))
                {
                    return null;
                }
                return Preference.Get<string>(PREFIX + "." + key);
            }
        }

        public void SetItem(string key, string value)
        {
            lock (storageLock)
            {
                // A null value is stored as "", so after SetItem(key, null) the GetItem call
                // returns "" and not null.
                Preference.Set(PREFIX + "." + key, value ?? "");
                // The name list is written only the first time a key is set. Later sets only
                // overwrite the value.
                if (!names.Contains(key))
                {
                    names.Add(key);
                    SaveNames();
                }
            }
        }

        public void RemoveItem(string key)
        {
            lock (storageLock)
            {
                // Preferences are touched only when the key was actually listed, so removing an
                // unknown key does nothing.
                if (names.Remove(key))
                {
                    Preference.Remove(PREFIX + "." + key);
                    SaveNames();
                }
            }
        }

        public void Clear()
        {
            lock (storageLock)
            {
                foreach (string name in names)
                {
                    Preference.Remove(PREFIX + "." + name);
                }
                names.Clear();
                // After Clear the list key holds an empty string, which the constructor reads as
                // no names.
                SaveNames();
            }
        }

        private void SaveNames()
        {
            Preference.Set(PREFIX, string.Join("\n", names));
        }
    }
}
