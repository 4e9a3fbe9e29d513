using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's local cache: named string items kept in one JSON file in the app's data folder.
    /// </summary>
    public class StoreLocalStorage
    {
        private static StoreLocalStorage instance = null;
        private readonly object fileLock = new object();
        private Dictionary<string, string> items = new Dictionary<string, string>();
        private readonly string filePath;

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
            string dataPath = Tizen.Applications.Application.Current?.DirectoryInfo?.Data ?? AppContext.BaseDirectory;
            filePath = Path.Combine(dataPath, "StoreLocalStorage.json");
            try
            {
                if (File.Exists(filePath))
                {
                    items = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(filePath)) ?? new Dictionary<string, string>();
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("read local storage failed: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                items = new Dictionary<string, string>();
            }
        }

        public static void Init()
        {
            if (instance == null)
            {
                instance = new StoreLocalStorage();
            }
        }

        public object GetItem(string key)
        {
            lock (fileLock)
            {
                return items.TryGetValue(key, out string value) ? value : null;
            }
        }

        public void SetItem(string key, string value)
        {
            lock (fileLock)
            {
                items[key] = value;
                Save();
            }
        }

        public void RemoveItem(string key)
        {
            lock (fileLock)
            {
                if (items.Remove(key))
                {
                    Save();
                }
            }
        }

        public void Clear()
        {
            lock (fileLock)
            {
                items.Clear();
                Save();
            }
        }

        private void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllText(filePath, JsonMapper.ToJson(items));
            }
            catch (Exception e)
            {
                AppsLogger.Log("write local storage failed: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
