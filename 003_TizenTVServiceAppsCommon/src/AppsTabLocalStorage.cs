/*
 * Persists a string-to-string dictionary as one line of JSON followed by a marker string. The main
 * store at FILE_PATH uses the APPSTABEND marker. Init creates the cache directories, loads that
 * file into memoryCache once per process (remembered in the static fileMemCacheMap), and SetItem,
 * GetItem and RemoveItem call it lazily. Every change rewrites the whole file. A second file,
 * FILE_PATH_23 with the SAFEND marker, is reread on demand to get or blank its MyAppsData entry. A
 * line that is empty or lacks its marker counts as invalid, and the target dictionary is emptied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsTabLocalStorage
    {
        /// <summary>
        /// After Init this is the same dictionary object that fileMemCacheMap holds for FILE_PATH.
        /// </summary>
        private Dictionary<string, string> memoryCache = new Dictionary<string, string>();
        /// <summary>
        /// Working copy of the second file. It is reloaded on each GetMyAppsCacheData or
        /// ClearLocalAppsCache call, never by Init.
        /// </summary>
        private Dictionary<string, string> memoryCache_23 = new Dictionary<string, string>();
        private static AppsTabLocalStorage instance = new AppsTabLocalStorage();
        public static AppsTabLocalStorage Instance
        {
            get
            {
              return instance;
            }
        }
        /// <summary>
        /// Keyed by file path. A repeat Init reuses the loaded dictionary instead of rereading the
        /// file.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> fileMemCacheMap = new Dictionary<string, Dictionary<string, string>>();

        private static string FILE_PATH = "/home/owner/share/AppsTab/dataCache/DataCache.dat";
        private static string FILE_PATH_23 = "/opt/usr/home/owner/share/appscache_23/data/local-storage.dat";
        public static string IMAGE_PATH = "/home/owner/share/AppsTab/imagecache/";
        /// <summary>
        /// ReadCache accepts the stored line only if it ends with this marker.
        /// </summary>
        private string validEnd = "APPSTABEND";//暂时使用AppsTab字符串, 保持原appstab行为
        private string validEnd_SAFEND = "SAFEND";//暂时使用SAFEND字符串, 保持原appstab行为
        /// <summary>
        /// Static, and set at the start of Init before anything is loaded, so the lazy Init in the
        /// item methods runs once even if loading fails.
        /// </summary>
        private static bool isInit = false;
        public void Init()
        {
            AppsCommonLogger.Error("init", AppsCommonDefine.LogParam);
            isInit = true;
            try
            {
                // Keeping the character after the last '/' includes the trailing slash, giving
                // "/home/owner/share/AppsTab/dataCache/".
                string directoryPath = FILE_PATH.Substring(0, FILE_PATH.LastIndexOf('/')+1);
                AppsCommonLogger.Error("directoryPath: " + directoryPath, AppsCommonDefine.LogParam);
                if (!global::System.IO.Directory.Exists(directoryPath))
                {
                    AppsCommonLogger.Error(directoryPath + " do not exist, create~", AppsCommonDefine.LogParam);
                    global::System.IO.Directory.CreateDirectory(directoryPath);
                }
                
                // IMAGE_PATH already ends with '/', so the substring is the whole path.
                string imagePath = IMAGE_PATH.Substring(0, IMAGE_PATH.LastIndexOf('/')+1);
                AppsCommonLogger.Error("imagePath: " + imagePath, AppsCommonDefine.LogParam);
                if (!global::System.IO.Directory.Exists(imagePath))
                {
                    AppsCommonLogger.Error(imagePath + " do not exist, create~", AppsCommonDefine.LogParam);
                    global::System.IO.Directory.CreateDirectory(imagePath);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("cache directory check exception = " + e.Message, AppsCommonDefine.LogParam);
            }
            

            // An explicit Init after the first one only rebinds memoryCache to the shared
            // dictionary; the file is not reread.
            if (fileMemCacheMap.ContainsKey(FILE_PATH))
            {
                AppsCommonLogger.Error(FILE_PATH + " has been inited, get the memorycache", AppsCommonDefine.LogParam);
                fileMemCacheMap.TryGetValue(FILE_PATH, out memoryCache);
                return;
            }
            else
            {
                AppsCommonLogger.Error(FILE_PATH + " is not init, readcache to init memoryCache", AppsCommonDefine.LogParam);
                // isNeedCreate is true here, so a missing file is created empty. Its empty first
                // line then fails validation, which leaves memoryCache cleared.
                ReadCache(FILE_PATH, true, validEnd, ref memoryCache);
                fileMemCacheMap[FILE_PATH] = memoryCache;
            }
        }

        /// <summary>
        /// Serializes the whole dictionary and appends the marker on every call. Only IOException
        /// is caught; other exceptions reach the caller.
        /// </summary>
        private void WriteCache(string cachePath, Dictionary<string, string> memoryCache, string validEnd)
        {
            if (string.IsNullOrEmpty(cachePath))
            {
                AppsCommonLogger.Error(" cachePath is null, return", AppsCommonDefine.LogParam);
                return;
            }

            try
            {
                StreamWriter streamWriter = new StreamWriter(File.Open(cachePath, FileMode.OpenOrCreate));
                string tempContent = JsonHelper.Convert2Json(memoryCache);

                // For example, {"a":"1"} is stored as {"a":"1"}APPSTABEND.
                tempContent = tempContent + validEnd;

                streamWriter.WriteLine(tempContent);
                streamWriter.Dispose();
            }
            catch (IOException e)
            {
                AppsCommonLogger.Error("WriteCache exception = " + e.Message, AppsCommonDefine.LogParam);
            }
        }

        /// <summary>
        /// memoryCache is passed by ref so a successful parse can replace the caller's field with a
        /// new dictionary. A missing file with isNeedCreate false returns early and leaves the
        /// dictionary as it was.
        /// </summary>
        private void ReadCache(string cachePath, bool isNeedCreate, string validEnd, ref Dictionary<string, string> memoryCache)
        {
            AppsCommonLogger.Error("cachePath: " + cachePath, AppsCommonDefine.LogParam);
            if (string.IsNullOrEmpty(cachePath))
            {
                AppsCommonLogger.Error(" cachePath is null, return", AppsCommonDefine.LogParam);
                return;
            }

            try
            {
                if (File.Exists(cachePath))
                {
                    AppsCommonLogger.Error(cachePath + " exists", AppsCommonDefine.LogParam);
                }
                else
                {
                    AppsCommonLogger.Error(cachePath + " not exists", AppsCommonDefine.LogParam);
                    if (!isNeedCreate)
                    {
                        AppsCommonLogger.Error("dont need create, just return", AppsCommonDefine.LogParam);
                        return;
                    }
                }

                FileStream fileStream;
                if (isNeedCreate)
                {
                    fileStream = File.Open(cachePath, FileMode.OpenOrCreate);
                }
                else
                {
                    fileStream = File.Open(cachePath, FileMode.Open);
                }

                StreamReader streamReader = new StreamReader(fileStream);

                // Only the first line is read, matching WriteCache, which writes everything on one
                // line.
                string localJson = streamReader.ReadLine();
                AppsCommonFunction.Instance.PrintfWholeStr("localJson : ", localJson);

                if (localJson != null && localJson.Length > 0 && isValidString(localJson, validEnd))
                {
                    AppsCommonLogger.Error("LocalJson is valid end, remove the valid end string first, this.validEnd.ToCharArray() = " + validEnd.ToCharArray(), AppsCommonDefine.LogParam);

                    // TrimEnd removes any trailing characters that appear in the marker's
                    // character set, not the exact suffix. A JSON object ends in '}', so trimming
                    // stops there: {"k":"v"}APPSTABEND becomes {"k":"v"}.
                    localJson = localJson.TrimEnd(validEnd.ToCharArray());

                    memoryCache = JsonHelper.ParseJson<Dictionary<string, string>>(localJson);

                    AppsCommonLogger.Error("************** Dictionary read start ************", AppsCommonDefine.LogParam);
                    foreach (KeyValuePair<string, string> kvp in memoryCache)
                    {
                        AppsCommonLogger.Error("Key: " + kvp.Key + "; Value: " + kvp.Value, AppsCommonDefine.LogParam);
                    }
                    AppsCommonLogger.Error("************** Dictionary read end **************", AppsCommonDefine.LogParam);

                }
                else
                {
                    AppsCommonLogger.Error("the content json string is null or is not valid", AppsCommonDefine.LogParam);
                    // Clears the existing dictionary in place, so any other reference to it, such
                    // as the one in fileMemCacheMap, sees it emptied too.
                    memoryCache.Clear();
                }

                streamReader.Dispose();
            }
            catch (IOException e)
            {
                AppsCommonLogger.Error("ReadCache exception = " + e.Message, AppsCommonDefine.LogParam);
            }
        }

        /// <summary>
        /// Adds or overwrites the key, then rewrites the whole file.
        /// </summary>
        public void SetItem(string key, string value)
        {
            if (isInit == false)
            {
                Init();
            }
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
        /// A missing key returns "", so it can't be told apart from a key stored with an empty
        /// value.
        /// </summary>
        public object GetItem(string key)
        {
            if (isInit == false)
            {
                Init();
            }
            if (memoryCache.ContainsKey(key))
            {
                return memoryCache[key];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The file is rewritten only when the key was actually present.
        /// </summary>
        public void RemoveItem(string key)
        {
            if(isInit == false)
            {
                Init();
            }

            if (memoryCache.ContainsKey(key))
            {
                memoryCache.Remove(key);
                WriteCache(FILE_PATH, memoryCache, validEnd);
            }
        }

        /// <summary>
        /// If the file is missing, memoryCache_23 keeps whatever an earlier read left in it. If the
        /// key is absent, TryGetValue sets the result to null.
        /// </summary>
        public string GetMyAppsCacheData()
        {
            AppsCommonLogger.Error("", AppsCommonDefine.LogParam);
            ReadCache(FILE_PATH_23, false, validEnd_SAFEND, ref memoryCache_23);
            string MyAppsDataCache;
            memoryCache_23.TryGetValue("MyAppsData", out MyAppsDataCache);
            AppsCommonLogger.Error("MyAppsData: " + MyAppsDataCache, AppsCommonDefine.LogParam);
            return MyAppsDataCache;
        }

        /// <summary>
        /// Sets MyAppsData to "" only if the key exists, but rewrites the file with the SAFEND
        /// marker in either case.
        /// </summary>
        public void ClearLocalAppsCache()
        {
            AppsCommonLogger.Error("", AppsCommonDefine.LogParam);

            if (!File.Exists(FILE_PATH_23))
            {
                AppsCommonLogger.Error("appscache_23 don't exist,  just return", AppsCommonDefine.LogParam);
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
                AppsCommonLogger.Error("clear local cache over", AppsCommonDefine.LogParam);
            }
            catch (Exception e )
            {
                AppsCommonLogger.Error("Exception e = " + e.Message, AppsCommonDefine.LogParam);
            }
        }

        /// <summary>
        /// Does not call Init. Called before Init, it writes an empty object, {}APPSTABEND, to
        /// FILE_PATH.
        /// </summary>
        public void Clear()
        {
            AppsCommonLogger.Error("clear all", AppsCommonDefine.LogParam);
            memoryCache.Clear();
            WriteCache(FILE_PATH, memoryCache, validEnd);
        }

        private bool isValidString(string content, string validEnd)
        {
            bool isValidEnd = false;

            isValidEnd = content.EndsWith(validEnd);
            AppsCommonLogger.Error("[LocalStorage]is end of '" + validEnd + "' = " + isValidEnd, AppsCommonDefine.LogParam);
            return isValidEnd;
        }
    }
}
