/*
 * Keeps a string key/value store in memory and persists it to disk as one line of JSON followed by
 * an end marker; a line is accepted only if it ends with that marker. The main store at FILE_PATH
 * is loaded lazily by Init on first use through SetItem, GetItem or RemoveItem, and every change
 * rewrites the whole file. A second file, FILE_PATH_23, uses a different marker; it is only read
 * to get "MyAppsData" and can have that entry blanked. The static fileMemCacheMap holds the
 * dictionary loaded for FILE_PATH, so a later Init uses the loaded dictionary instead of reading
 * the file again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.ViewPlugin
{
    public class AppsTabLocalStorage
    {
        /// <summary>
        /// After Init this is the same dictionary object that is stored in fileMemCacheMap for
        /// FILE_PATH.
        /// </summary>
        private Dictionary<string, string> memoryCache = new Dictionary<string, string>();
        /// <summary>
        /// Replaced or cleared by each ReadCache of FILE_PATH_23; it keeps its old contents when
        /// that file is missing.
        /// </summary>
        private Dictionary<string, string> memoryCache_23 = new Dictionary<string, string>();
        private string validEnd = "APPSTABEND";

        //sef app data
        private string validEnd_SAFEND = "SAFEND";
        public AppsTabLocalStorage()
        {
        }

        /// <summary>
        /// Shared instance returned by Instance; the public constructor still allows separate
        /// instances.
        /// </summary>
        private static AppsTabLocalStorage instance = new AppsTabLocalStorage();
        private static Dictionary<string, Dictionary<string, string>> fileMemCacheMap = new Dictionary<string, Dictionary<string, string>>();
        private static string FILE_PATH = "/home/owner/share/AppsTab/dataCache/DataCache.dat";

        //sef have a changed path
        private static string FILE_PATH_23 = "/opt/usr/home/owner/share/appscache_23/data/local-storage.dat";
        public static string IMAGE_PATH = "/home/owner/share/AppsTab/imagecache/";
        private static bool isInit = false;
        public static AppsTabLocalStorage Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// isInit is set before any work, so a failed directory check or read does not make later
        /// calls retry Init. Example: FILE_PATH gives the directory
        /// "/home/owner/share/AppsTab/dataCache/"; IMAGE_PATH already ends in '/', so the whole
        /// path is kept.
        /// </summary>
        public void Init()
        {
            VPATLogger.Error("init");
            isInit = true;

            try
            {
                string directoryPath = FILE_PATH.Substring(0, FILE_PATH.LastIndexOf('/') + 1);
                VPATLogger.Error("directoryPath: " + directoryPath);
                if (Directory.Exists(directoryPath) == false)
                {
                    VPATLogger.Error(directoryPath + " do not exist, create~");
                    Directory.CreateDirectory(directoryPath);
                }
                //create image cache dir
                string imagePath = IMAGE_PATH.Substring(0, IMAGE_PATH.LastIndexOf('/') + 1);
                VPATLogger.Error("imagePath: " + imagePath);
                if (Directory.Exists(imagePath) == false)
                {
                    VPATLogger.Error(imagePath + " do not exist, create~");
                    Directory.CreateDirectory(imagePath);
                }
            }
            catch (Exception e)
            {
                VPATLogger.Error("cache directory check exception = " + e.Message);
            }

            // A second Init reuses the dictionary already loaded and does not read the file.
            if (fileMemCacheMap.ContainsKey(FILE_PATH))
            {
                VPATLogger.Error(FILE_PATH + " has been inited, get the memorycache");
                fileMemCacheMap.TryGetValue(FILE_PATH, out memoryCache);
                return;
            }

            VPATLogger.Error(FILE_PATH + " is not init, readcache to init memoryCache");
            // isNeedCreate is true, so a missing file is created empty; its first line is then
            // null and the dictionary is cleared.
            ReadCache(FILE_PATH, true, validEnd, ref memoryCache);
            fileMemCacheMap[FILE_PATH] = memoryCache;
        }

        /// <summary>
        /// The whole dictionary is written as one line. OpenOrCreate does not truncate, but
        /// ReadCache reads only the first line, so bytes left over from a longer earlier write are
        /// ignored. Only IOException is caught here.
        /// </summary>
        private void WriteCache(string cachePath, Dictionary<string, string> memoryCache, string validEnd)
        {
            if (String.IsNullOrEmpty(cachePath))
            {
                VPATLogger.Error(" cachePath is null, return");
                return;
            }

            try
            {
                FileStream fs = File.Open(cachePath, FileMode.OpenOrCreate);
                StreamWriter sw = new StreamWriter(fs);
                string writeJson = JsonHelper.Convert2Json(memoryCache);
                // ReadCache discards any first line that does not end with this marker, for
                // example one written only in part.
                writeJson += validEnd;
                sw.WriteLine(writeJson);

                sw.Dispose();
            }
            catch (IOException e)
            {
                VPATLogger.Error("WriteCache exception = " + e.Message);
            }
        }
        /// <summary>
        /// memoryCache is passed by ref so that a successful parse replaces the caller's field.
        /// Invalid or empty content clears the existing dictionary in place. A missing file with
        /// isNeedCreate false leaves it untouched.
        /// </summary>
        private void ReadCache(string cachePath, bool isNeedCreate, string validEnd, ref Dictionary<string, string> memoryCache)
        {
            VPATLogger.Error("cachePath: " + cachePath);
            if (String.IsNullOrEmpty(cachePath))
            {
                VPATLogger.Error(" cachePath is null, return");
                return;
            }
            try
            {
                if (File.Exists(cachePath))
                {
                    VPATLogger.Error(cachePath + " exists");
                }
                else
                {
                    VPATLogger.Error(cachePath + " not exists");
                    if (!isNeedCreate)
                    {
                        VPATLogger.Error("dont need create, just return");
                        return;
                    }
                }

                FileStream fs;
                if (isNeedCreate)
                    fs = File.Open(cachePath, FileMode.OpenOrCreate);
                else
                    fs = File.Open(cachePath, FileMode.Open);

                StreamReader sr = new StreamReader(fs);
                string localJson = sr.ReadLine();
                AppsPPUtils.Instance.PrintfWholeStr("localJson : ", localJson);
                if (!String.IsNullOrEmpty(localJson) && localJson.Length > 0 && isValidString(localJson, validEnd))
                {
                    VPATLogger.Error("LocalJson is valid end, remove the valid end string first, this.validEnd.ToCharArray() = " + validEnd.ToCharArray());
                    // TrimEnd removes any trailing run of the marker's characters, not the exact
                    // suffix. Because JSON ends with '}', "{...}APPSTABEND" trims back to "{...}".
                    localJson = localJson.TrimEnd(validEnd.ToCharArray());
                    memoryCache = JsonHelper.ParseJson<Dictionary<string, string>>(localJson);
                    VPATLogger.Error("************** Dictionary read start ************");
                    foreach (KeyValuePair<string, string> kvp in memoryCache)
                    {
                        VPATLogger.Error("Key: " + kvp.Key + "; Value: " + kvp.Value);
                    }
                    VPATLogger.Error("************** Dictionary read end **************");
                }
                else
                {
                    VPATLogger.Error("the content json string is null or is not valid");
                    memoryCache.Clear();
                }
                sr.Dispose();
            }
            catch (IOException e)
            {
                VPATLogger.Error("ReadCache exception = " + e.Message);
            }
        }

        /// <summary>
        /// Adds a new key or overwrites an existing one, then rewrites the whole file on each call.
        /// </summary>
        public void SetItem(string key, string value)
        {
            if (!isInit) Init();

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

        /// <summary>
        /// A missing key returns "", the same value a stored empty string would return.
        /// </summary>
        public object GetItem(string key)
        {
            if (!isInit) Init();

            if (memoryCache.ContainsKey(key))
            {
                return memoryCache[key];
            }
            return "";
        }

        /// <summary>
        /// The file is rewritten only when the key was present.
        /// </summary>
        public void RemoveItem(string key)
        {
            if (!isInit) Init();

            if (memoryCache.ContainsKey(key))
            {
                memoryCache.Remove(key);
                WriteCache(FILE_PATH, memoryCache, validEnd);
            }
        }

        //sef appcache_23
        public string GetMyAppsCacheData()
        {
            VPATLogger.Error("");
            // Reads the file again on each call without creating it. TryGetValue yields null when
            // the key is absent; if the file is missing, the result comes from whatever
            // memoryCache_23 already held.
            ReadCache(FILE_PATH_23, false, validEnd_SAFEND, ref memoryCache_23);

            string value;
            memoryCache_23.TryGetValue("MyAppsData", out value);
            VPATLogger.Error("MyAppsData: " + value);
            return value;
        }

        /// <summary>
        /// Only an existing "MyAppsData" entry is blanked; no entry is added, but the file is
        /// written back either way, and any exception is logged.
        /// </summary>
        public void ClearLocalAppsCache()
        {
            VPATLogger.Error("");
            if (!File.Exists(FILE_PATH_23))
            {
                VPATLogger.Error("appscache_23 don't exist,  just return");
                return;
            }

            try
            {
                ReadCache(FILE_PATH_23, false, validEnd_SAFEND, ref memoryCache_23);
                if (memoryCache_23.ContainsKey("MyAppsData"))
                {
                    memoryCache_23["MyAppsData"] = "";
                }
                WriteCache(FILE_PATH_23, memoryCache_23, validEnd_SAFEND);
                VPATLogger.Error("clear local cache over");
            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// Does not check isInit: it empties the current dictionary and writes that to FILE_PATH
        /// directly.
        /// </summary>
        public void Clear()
        {
            VPATLogger.Error("clear all");
            memoryCache.Clear();
            WriteCache(FILE_PATH, memoryCache, validEnd);
        }

        /// <summary>
        /// Checks only whether content ends with validEnd; it does not check the JSON before the
        /// marker.
        /// </summary>
        private bool isValidString(string content, string validEnd)
        {
            bool isValid = false;
            isValid = content.EndsWith(validEnd);
            VPATLogger.Error("[LocalStorage]is end of '" + validEnd + "' = " + isValid);
            return isValid;
        }

    }
}
