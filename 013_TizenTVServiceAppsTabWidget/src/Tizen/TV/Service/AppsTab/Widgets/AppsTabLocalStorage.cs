/*
 * Keeps a string key–value store in memory and persists it as a single line of JSON followed by an
 * end marker, which is used to recognise a complete file. Init creates the cache directories,
 * loads the main file once per process and shares the loaded dictionary through a static map.
 * SetItem, GetItem and RemoveItem run Init lazily and work on that dictionary; every change
 * rewrites the whole file. A second file with its own marker is reread on demand, so its
 * MyAppsData entry can be read or blanked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.AppsTab.Widget;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.AppsTab.Widgets
{
    public class AppsTabLocalStorage
    {
        /// <summary>
        /// After Init this is the same dictionary object stored in fileMemCacheMap for FILE_PATH.
        /// </summary>
        private Dictionary<string, string> memoryCache = new Dictionary<string, string>();
        /// <summary>
        /// Entries from FILE_PATH_23, reread from disk by GetMyAppsCacheData and
        /// ClearLocalAppsCache.
        /// </summary>
        private Dictionary<string, string> memoryCache_23 = new Dictionary<string, string>();
        private string validEnd = "APPSTABEND"; //make every cache file has a valid end,
        //this valid end of cache file can be used to verify that whether the file is valid or not
        private string validEnd_SAFEND = "SAFEND";

        public static AppsTabLocalStorage Instance
        {
            get { return instance; }
        }
        private static AppsTabLocalStorage instance = new AppsTabLocalStorage();

        /// <summary>
        /// Maps a cache file path to its loaded dictionary, so Init reads a given file from disk
        /// only the first time in the process.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> fileMemCacheMap = new Dictionary<string, Dictionary<string, string>>();

        // make it public, because they read it uesd there self
        private static string FILE_PATH = "/home/owner/share/AppsTab/dataCache/DataCache.dat";
        private static string FILE_PATH_23 = "/opt/usr/home/owner/share/appscache_23/data/local-storage.dat";
        public static string IMAGE_PATH = "/home/owner/share/AppsTab/imagecache/";

        /// <summary>
        /// Static, so it is set by the first Init on any instance. While it is false, SetItem,
        /// GetItem and RemoveItem call Init before touching memoryCache.
        /// </summary>
        private static bool isInit = false;

        public void Init()
        {
            ATWidgetLogger.Error("init");
            isInit = true;

            try
            {
                // Keeps everything up to and including the last '/'. For example,
                // ".../dataCache/DataCache.dat" gives ".../dataCache/".
                string? directoryPath = FILE_PATH.Substring(0, FILE_PATH.LastIndexOf('/') + 1);
                ATWidgetLogger.Error("directoryPath: " + directoryPath);
                if (!Directory.Exists(directoryPath))
                {
                    ATWidgetLogger.Error(directoryPath + " do not exist, create~");
                    Directory.CreateDirectory(directoryPath);
                }

                // IMAGE_PATH already ends with '/', so the substring is the whole path.
                string imagePath = IMAGE_PATH.Substring(0, IMAGE_PATH.LastIndexOf('/') + 1);
                ATWidgetLogger.Error("imagePath: " + imagePath);
                if (!Directory.Exists(imagePath))
                {
                    ATWidgetLogger.Error(imagePath + " do not exist, create~");
                    Directory.CreateDirectory(imagePath);
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("cache directory check exception = " + e.Message);
            }

            if (fileMemCacheMap.ContainsKey(FILE_PATH))
            {
                ATWidgetLogger.Error(FILE_PATH + " has been inited, get the memorycache");
                // On a later Init the shared dictionary is reused instead of being reread from
                // disk.
                fileMemCacheMap.TryGetValue(FILE_PATH, out memoryCache!);
                return;
            }

            ATWidgetLogger.Error(FILE_PATH + " is not init, readcache to init memoryCache");
            // isNeedCreate is true, so a missing file is created empty. Its null first line then
            // leaves memoryCache cleared.
            ReadCache(FILE_PATH, true, validEnd, ref memoryCache);
            fileMemCacheMap[FILE_PATH] = memoryCache!;
        }

        /// <summary>
        /// Serializes the whole dictionary with JsonHelper, appends the marker directly after the
        /// JSON text, and writes it as one line. Only an IOException is caught and logged.
        /// </summary>
        private void WriteCache(string cachePath, Dictionary<string, string> memoryCache, string validEnd)
        {
            if (string.IsNullOrEmpty(cachePath))
            {
                ATWidgetLogger.Error(" cachePath is null, return");
                return;
            }

            //write the dic to json string, add the valid end to the string end, then write it to the cachefile
            try
            {
                StreamWriter file = new StreamWriter(File.Open(cachePath, FileMode.OpenOrCreate));
                string contentJson = JsonHelper.Convert2Json(memoryCache);
                contentJson += validEnd;
                file.WriteLine(contentJson);

                //clear
                file.Dispose();
            }
            catch (IOException e)
            {
                ATWidgetLogger.Error("WriteCache exception = " + e.Message);
            }
        }

        /// <summary>
        /// Reads only the first line of the file. Valid content replaces the caller's dictionary
        /// with a newly parsed one through ref. Empty or unmarked content clears the dictionary in
        /// place. A missing file with isNeedCreate false returns and leaves the dictionary as it
        /// was.
        /// </summary>
        private void ReadCache(string cachePath, bool isNeedCreate, string validEnd, ref Dictionary<string, string> memoryCache)
        {
            ATWidgetLogger.Error("cachePath: " + cachePath);
            if (string.IsNullOrEmpty(cachePath))
            {
                ATWidgetLogger.Error(" cachePath is null, return");
                return;
            }

            try
            {
                //check the file path is exist or not
                if (File.Exists(cachePath))
                {
                    ATWidgetLogger.Error(cachePath + " exists");
                }
                else
                {
                    ATWidgetLogger.Error(cachePath + " not exists");
                    if (!isNeedCreate)
                    {
                        ATWidgetLogger.Error("dont need create, just return");
                        return;
                    }
                }

                //get the read stream
                FileStream fileStream;
                if (isNeedCreate)
                {
                    fileStream = File.Open(cachePath, FileMode.OpenOrCreate);
                }
                else
                {
                    fileStream = File.Open(cachePath, FileMode.Open);
                }
                StreamReader file = new StreamReader(fileStream);

                // ReadLine drops the line break that WriteLine added, so a complete file ends
                // exactly with the marker.
                string? contentJson = file.ReadLine();
                AppsPPUtils.Instance.PrintfWholeStr("localJson : ", contentJson);

                //check is the valid string or not, the valid string in our project is "APPSTABEND"
                //if yes, read the cache to the memoryCache partmettion by this valid returned
                if (contentJson != null && contentJson.Length > 0 && isValidString(contentJson, validEnd))
                {
                    ATWidgetLogger.Error("LocalJson is valid end, remove the valid end string first, this.validEnd.ToCharArray() = " + validEnd.ToCharArray());
                    //remove the valid end string
                    contentJson = contentJson.TrimEnd(validEnd.ToCharArray());

                    //read the data cache from file
                    memoryCache = JsonHelper.ParseJson<Dictionary<string, string>>(contentJson);

                    ATWidgetLogger.Error("************** Dictionary read start ************");
                    //print read data
                    foreach (KeyValuePair<string, string> pair in memoryCache)
                    {
                        ATWidgetLogger.Error("Key: " + pair.Key + "; Value: " + pair.Value);
                    }
                    ATWidgetLogger.Error("************** Dictionary read end **************");
                }
                else
                {
                    ATWidgetLogger.Error("the content json string is null or is not valid");
                    // Cleared in place, so the same dictionary object stays referenced.
                    memoryCache.Clear();
                }

                //clear
                file.Dispose();
            }
            catch (IOException e)
            {
                ATWidgetLogger.Error("ReadCache exception = " + e.Message);
            }
        }

        public void SetItem(string key, string value)
        {
            if (!isInit)
            {
                Init();

            }
            // Inserts or overwrites the entry; the file is then rewritten in full on every call.
            if (memoryCache.ContainsKey(key))
            {
                memoryCache[key] = value;
            }
            else
            {
                memoryCache.Add(key, value);
            }

            WriteCache(FILE_PATH, memoryCache, validEnd);
        }

        public object GetItem(string key)
        {
            if (!isInit)
            {
                Init();
            }
            if (memoryCache.ContainsKey(key))
            {
                return memoryCache[key];
            }
            // A missing key returns an empty string rather than null.
            return "";
        }

        public void RemoveItem(string key)
        {
            if (!isInit)
            {
                Init();
            }
            // An unknown key causes no file write.
            if (memoryCache.ContainsKey(key))
            {
                memoryCache.Remove(key);
                WriteCache(FILE_PATH, memoryCache, validEnd);
                return;
            }
        }

        /// <summary>
        /// Get the myapps cache data
        /// </summary>
        /// <returns>"" or the value</returns>
        public string GetMyAppsCacheData()
        {
            ATWidgetLogger.Error("");
            // With isNeedCreate false, a missing file leaves memoryCache_23 holding whatever it
            // last contained.
            ReadCache(FILE_PATH_23, false, validEnd_SAFEND, ref memoryCache_23);


            string? cache;
            // TryGetValue sets cache to null when the key is absent, and that null is what is
            // returned.
            memoryCache_23!.TryGetValue("MyAppsData", out cache);
            ATWidgetLogger.Error("MyAppsData: " + cache);
            return cache!;
        }

        /// <summary>
        /// clear the 23 data
        /// </summary>
        public void ClearLocalAppsCache()
        {
            ATWidgetLogger.Error("");
            // Nothing is created when the file is absent.
            if (!File.Exists(FILE_PATH_23))
            {
                ATWidgetLogger.Error("appscache_23 don't exist,  just return");
                return;
            }

            try
            {
                ReadCache(FILE_PATH_23, false, validEnd_SAFEND, ref memoryCache_23);

                if (memoryCache_23!.ContainsKey("MyAppsData"))
                {
                    // Only an existing MyAppsData entry is blanked; every other key is written
                    // back unchanged with the SAFEND marker.
                    memoryCache_23!["MyAppsData"] = "";
                }

                WriteCache(FILE_PATH_23, memoryCache_23!, validEnd_SAFEND);
                ATWidgetLogger.Error("clear local cache over");
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Empties only the FILE_PATH store and rewrites it as an empty dictionary plus the marker;
        /// FILE_PATH_23 is left alone.
        /// </summary>
        public void Clear()
        {
            ATWidgetLogger.Error("clear all");

            memoryCache.Clear();
            WriteCache(FILE_PATH, memoryCache, validEnd);
        }

        /// <summary>
        /// check if content ends with vaild end string
        /// </summary>
        /// <param name="content"></param>
        /// <param name="validEnd"></param>
        /// <returns></returns>
        private bool isValidString(string content, string validEnd)
        {
            bool ret = false;
            // Suffix test. A line ending in "...}APPSTABEND" passes, while a line cut off before
            // the marker, or with characters after it, fails and is treated as invalid.
            ret = content.EndsWith(validEnd);


            ATWidgetLogger.Error("[LocalStorage]is end of '" + validEnd + "' = " + ret.ToString());
            return ret;
        }
    }
}
