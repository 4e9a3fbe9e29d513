/*
 * Keeps a disk cache of images fetched from URLs. Each image is stored as a numbered slot file in
 * one directory, and a JSON index maps each URL to its slot number. Slots are reused as a ring:
 * currentCount names the next slot to write and wraps at fileCountLimit, so a new image overwrites
 * the oldest slot and drops that slot's previous URL entry. InitEnv or InitEnvWithFilePostfix must
 * run first to set the directory and either reload the saved index or reset it; the add, clear and
 * delayed-save methods then run on background tasks serialized by one lock. Sizes are tracked in
 * whole kilobytes, and when the running total passes totalFileSizeLimit, old slots are deleted
 * starting from the next slot to be written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
namespace Tizen.TV.Service.ImageCachePlugin
{
    public class ImageCachePlugin : UtilityPlugIn
    {
        /// <summary>
        /// The state written to and read from the index file; limits are in kilobytes or a file
        /// count, and hashDict maps a URL to its slot number stored as a string.
        /// </summary>
        private class CacheInfo
        {
            /// <summary>
            /// The slot the next image is written to, kept in 0..fileCountLimit-1 by the wrap
            /// checks; it is not the number of stored files.
            /// </summary>
            public int currentCount{ get; set; }
            /// <summary>
            /// Running sum of stored file sizes in kilobytes, each truncated by integer division,
            /// so a 1500-byte file adds 1 and a 900-byte file adds 0.
            /// </summary>
            public int currentTotalSize{ get; set; }

            public Dictionary<string, string> hashDict { get; set; } = new Dictionary<string, string>();
            public int totalFileSizeLimit { get; set; } = 1024; //Cache limit (Kb)
            public int singleFileSizeLimit { get; set; } = 1024; //Cache limit (Kb)
            public int fileCountLimit { get; set; } = 50; // Cache limit (Max count)
        }
        /// <summary>
        /// Appended after the JSON on every save; LoadCacheInfo accepts only content ending with
        /// it, so a file without it is treated as having no saved index.
        /// </summary>
        const string SAFE_END = "SAFEEND";
        const string CACHE_FILE_NAME = "CacheInfo.data";
        /// <summary>
        /// Tasks started by AddImage that have not yet finished their work; SaveCacheInfo polls it.
        /// AddImageList does not change it.
        /// </summary>
        int addImageTaskCount = 0;
        /// <summary>
        /// Reassigned by every add while the lock is held.
        /// </summary>
        ImageBuffer? imageBuffer;
        /// <summary>
        /// Appended to every slot file name. Files written earlier are found again only if the same
        /// extension is in use.
        /// </summary>
        string IMAGE_POSTFIX = ".jpg";
        string cacheDirPath = "";
        string cacheFilePath = "";

        /// <summary>
        /// Serializes AddImage, AddImageList, ClearAll and the delayed save; InitEnv and
        /// GetCachedImagePath do not take it.
        /// </summary>
        private object threadLock = new object();
        CacheInfo cacheInfo = new CacheInfo();

        public ImageCachePlugin()
        {

        }
        /// <summary>
        /// Returns false for an empty path, a failure to create the directory, or a failure to
        /// create the index file. A saved index is reused only if its three limits equal the
        /// arguments; otherwise the index file is emptied and the limits and counters are reset.
        /// </summary>
        public bool InitEnv(string cacheDirPath, int singleFileSizeLimit =1024, int totalFileSizeLimit = 1024, int fileCountLimit = 50)
        {
            PluginLogger.I("cacheDirPath = " + cacheDirPath +
                ",totalFileSizeLimit = " + totalFileSizeLimit.ToString() +
                ",singleFileSizeLimit = " + singleFileSizeLimit.ToString() +
                ",fileCountLimit = " + fileCountLimit.ToString());

            if (String.IsNullOrEmpty(cacheDirPath))
            {
                PluginLogger.I("cachePath is empty");
                return false;
            }

            // CreateDirectory also creates any missing parent directories.
            if (!Directory.Exists(cacheDirPath))
            {
                PluginLogger.I("cachePath is not exist");
                try
                {
                    Directory.CreateDirectory(cacheDirPath);
                }
                catch (Exception e)
                {
                    PluginLogger.E("Create directory failed!!! " + e.Message);
                    return false;
                }

            }

            this.cacheDirPath = cacheDirPath;
            // Paths are joined with "/" here and in every other method.
            cacheFilePath = this.cacheDirPath + "/" + CACHE_FILE_NAME;

            var exist = false;
            if (File.Exists(cacheFilePath))
            {
                PluginLogger.I("cacheFile exist");
                // Fills cacheInfo, including the saved limits that are compared next.
                if (LoadCacheInfo())
                {
                    PluginLogger.I("cache data exist");
                    //验证数据是否有效
                    if (totalFileSizeLimit == cacheInfo.totalFileSizeLimit &&
                        singleFileSizeLimit == cacheInfo.singleFileSizeLimit &&
                        fileCountLimit == cacheInfo.fileCountLimit)
                    {
                        PluginLogger.I("cache data valid");
                        exist = true;
                    }
                    else
                    {
                        PluginLogger.I("cache data init info changed");
                        exist = false;
                    }
                }
            }

            // Reached when there is no index file, when loading fails because the marker is
            // missing or parsing throws, or when a limit differs.
            if (!exist)
            {
                PluginLogger.I("cache data is not exist or valid");
                try
                {
                    // File.Create truncates an existing index to zero length, so later loads fail
                    // until a save writes the marker again.
                    using (File.Create(cacheFilePath))
                    {
                    } // use "using" because program keep access the file due to some tools keep the file open
                    cacheInfo.totalFileSizeLimit = totalFileSizeLimit;
                    cacheInfo.singleFileSizeLimit = singleFileSizeLimit;
                    cacheInfo.fileCountLimit = fileCountLimit;
                    cacheInfo.currentCount = 0;
                    cacheInfo.currentTotalSize = 0;
                }
                catch (Exception e)
                {
                    PluginLogger.E("Create hash file failed!!! " + e.Message);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The postfix is set before InitEnv so that LoadCacheInfo checks existing slot files under
        /// the new extension; null or empty keeps the current one.
        /// </summary>
        public bool InitEnvWithFilePostfix(string cacheDirPath, int singleFileSizeLimit = 1024, int totalFileSizeLimit = 1024, int fileCountLimit = 50, string ImagePostFix = ".jpg")
        {

            PluginLogger.I("ImagePostFix = " + ImagePostFix);
            if (!String.IsNullOrEmpty(ImagePostFix))
            {
                this.IMAGE_POSTFIX = ImagePostFix;
            }

            return InitEnv(cacheDirPath, singleFileSizeLimit, totalFileSizeLimit, fileCountLimit);
        }

        /// <summary>
        /// Returns at once; the download, index update and optional save run on a thread-pool task
        /// under the lock. With save true, the index is written after this image.
        /// </summary>
        public void AddImage(string url, bool save)
        {
            PluginLogger.I();
            // Counted before the task starts, so SaveCacheInfo sees the pending work even while
            // the task is still waiting for the lock.
            addImageTaskCount++;
            Task.Run(() => {
                PluginLogger.I("wait for lock");
                lock (threadLock)
                {
                    PluginLogger.I("get lock");
                    try
                    {
                        // The current slot gives the file name: slot 7 with ".jpg" becomes
                        // "<dir>/7.jpg", which replaces whatever image that slot held.
                        string fileName = cacheDirPath + "/" + cacheInfo.currentCount.ToString() + IMAGE_POSTFIX;
                        PluginLogger.I("fileName = " + fileName);
                        // The old size is taken only when the slot file exists and some URL still
                        // maps to that slot, because only then is its size still part of
                        // currentTotalSize.
                        int oldSize = (File.Exists(fileName) && cacheInfo.hashDict.Values.Contains(cacheInfo.currentCount.ToString())) ? (int)(new FileInfo(fileName).Length / 1024) : 0;
                        imageBuffer = new ImageBuffer(url);
                        imageBuffer.SaveToFile(fileName);
                        // Subtracting the old size after the overwrite and before CheckFileSize
                        // adds the new size keeps the total matched to what is on disk.
                        cacheInfo.currentTotalSize -= oldSize;

                        //check image file size
                        if (!CheckFileSize(fileName))
                        {
                            // If this URL is already cached in another slot, that file is deleted
                            // so the URL maps to exactly one slot.
                            if (cacheInfo.hashDict.ContainsKey(url))
                            {//delete old hash key first
                                File.Delete(cacheDirPath + "/" + cacheInfo.hashDict[url] + IMAGE_POSTFIX);
                                cacheInfo.hashDict.Remove(url);
                            }
                            // Any other URL pointing at the overwritten slot must lose its entry,
                            // or two URLs would share one file.
                            if (cacheInfo.hashDict.Values.Contains(cacheInfo.currentCount.ToString()))
                            {//delete exist same image first
                                foreach (var jProperty in cacheInfo.hashDict)
                                {
                                    if (jProperty.Value == cacheInfo.currentCount.ToString())
                                    {
                                        PluginLogger.I("another file with same value, need to remove, cacheInfo.currentCount = " + cacheInfo.currentCount.ToString());
                                        // Removing during enumeration is allowed here because the
                                        // loop breaks immediately afterwards.
                                        cacheInfo.hashDict.Remove(jProperty.Key);
                                        break;
                                    }
                                }
                            }
                            cacheInfo.hashDict.Add(url, cacheInfo.currentCount.ToString());
                            // Advances the ring: with a limit of 50, slot 49 becomes 50 and wraps
                            // to 0, so the next image overwrites slot 0.
                            cacheInfo.currentCount++;
                            PluginLogger.I("currentCount = " + cacheInfo.currentCount.ToString());
                            if (cacheInfo.currentCount >= cacheInfo.fileCountLimit)
                            {
                                cacheInfo.currentCount = 0;
                            }
                            // The total is checked only after an image has been stored.
                            CheckDirectorySize();
                        }

                        if (save)
                        {
                            PluginLogger.I("need to save cache info");
                            SaveCacheInfoDirectly();
                        }
                        addImageTaskCount--;
                    }
                    catch (Exception e)
                    {
                        PluginLogger.E("exception: " + e.Message);
                    }
                    PluginLogger.I("release lock");
                }
            });
        }
        /// <summary>
        /// Unlike AddImage, URLs already in hashDict are skipped rather than fetched again. An
        /// exception for one URL is logged and the loop moves on. The size check and the optional
        /// save run once, after the whole list.
        /// </summary>
        public void AddImageList(List<string> urlList, bool save)
        {
            PluginLogger.I();
            Task.Run(() => {
                PluginLogger.I("wait for lock");
                lock (threadLock)
                {
                    PluginLogger.I("get lock");
                    try
                    {
                        foreach (var url in urlList)
                        {
                            PluginLogger.I("url = " + url);
                        }

                        foreach (var url in urlList)
                        {
                            if (!cacheInfo.hashDict.ContainsKey(url))
                            {
                                //delete exist same image first
                                foreach (var jProperty in cacheInfo.hashDict)
                                {
                                    // Finds the URL, if any, that holds the slot about to be
                                    // overwritten. Its file size is subtracted and its entry
                                    // dropped, so the total and the index stay consistent.
                                    if (jProperty.Value == cacheInfo.currentCount.ToString())
                                    {
                                        string oldFile = cacheDirPath + "/" + jProperty.Value + IMAGE_POSTFIX;
                                        if (File.Exists(oldFile))
                                        {
                                            cacheInfo.currentTotalSize -= (int)(new FileInfo(oldFile).Length / 1024);
                                        }
                                        PluginLogger.I("another file with same value, need to remove, cacheInfo.currentCount = " + cacheInfo.currentCount.ToString());
                                        cacheInfo.hashDict.Remove(jProperty.Key);
                                        break;
                                    }
                                }
                                string fileName = cacheDirPath + "/" + cacheInfo.currentCount.ToString() + IMAGE_POSTFIX;
                                PluginLogger.I("fileName = " + fileName);
                                try
                                {
                                    imageBuffer = new ImageBuffer(url);
                                    imageBuffer.SaveToFile(fileName);
                                    PluginLogger.I("SaveToFile end");
                                    // The oversized file has already been deleted and the slot is
                                    // not advanced, so the next URL reuses the same slot.
                                    if (CheckFileSize(fileName))
                                    {
                                        continue;
                                    }
                                    cacheInfo.hashDict.Add(url, cacheInfo.currentCount.ToString());
                                    cacheInfo.currentCount++;
                                    PluginLogger.I("currentCount = " + cacheInfo.currentCount.ToString());
                                    if (cacheInfo.currentCount >= cacheInfo.fileCountLimit)
                                    {
                                        cacheInfo.currentCount = 0;
                                    }
                                }
                                catch (Exception e)
                                {
                                    PluginLogger.E("exception: " + e.Message);
                                }
                            }
                        }
                        // During the list the total can rise above the limit, and one
                        // DeleteOldImages pass frees only about a fifth of the entries, so the
                        // total can still exceed the limit afterwards.
                        CheckDirectorySize();

                        if (save)
                        {
                            PluginLogger.I("need to save cache info");
                            SaveCacheInfoDirectly();
                        }
                    }
                    catch (Exception e)
                    {
                        PluginLogger.E("exception: " + e.Message);
                    }
                    PluginLogger.I("release lock");
                }
            });
        }
        /// <summary>
        /// Waits on a background task for up to 60 one-second polls (about a minute) while AddImage
        /// tasks are pending, then saves under the lock whether or not they finished. AddImageList
        /// tasks are not counted, but a running one holds the lock, so the save waits for it.
        /// </summary>
        public void SaveCacheInfo()
        {
            PluginLogger.I();
            int count = 60;
            Task.Run(() => {
                // count is captured by the lambda and decremented only inside it.
                while (addImageTaskCount > 0 && count > 0)
                {
                    Thread.Sleep(1000);
                    PluginLogger.I("addImageTaskCount = " + addImageTaskCount.ToString() + ", count = " + count.ToString());
                    count--;
                }
                lock (threadLock)
                {
                    SaveCacheInfoDirectly();
                }
                PluginLogger.I();
            });
        }
        /// <summary>
        /// Overwrites the whole index file. Callers hold threadLock, except LoadCacheInfo, which
        /// runs from InitEnv. A write exception reaches the caller.
        /// </summary>
        private void SaveCacheInfoDirectly()
        {
            PluginLogger.I();
            // LoadCacheInfo looks up the properties by their declared names, so the serializer
            // options must keep those names.
            string jsonCache = JsonSerializer.Serialize<CacheInfo>(cacheInfo, Utility.JsonSerializerOptions);
            jsonCache = jsonCache + SAFE_END;
            File.WriteAllText(cacheFilePath, jsonCache);
            PluginLogger.I();
        }
        /// <summary>
        /// Returns the slot file path when the URL is indexed and the file exists; otherwise it
        /// returns the URL unchanged. It reads the index without the lock.
        /// </summary>
        public string GetCachedImagePath(string url)
        {
            PluginLogger.I("url = " + url);
            string cachedUrl = url; //return not cached file path directly
            if (cacheInfo != null && cacheInfo.hashDict != null && cacheInfo.hashDict.ContainsKey(url))
            {
                cachedUrl = cacheDirPath + "/" + cacheInfo.hashDict[url] + IMAGE_POSTFIX;
                if (!File.Exists(cachedUrl)){
                    PluginLogger.I("File not exist!!!");
                    cachedUrl = url;
                }
            }
            PluginLogger.I("cachedUrl = " + cachedUrl);
            return cachedUrl;
        }
        /// <summary>
        /// Deletes each indexed file, resets the counters and saves the now-empty index. Files in
        /// the directory that no entry points to stay on disk.
        /// </summary>
        public void ClearAll()
        {
            PluginLogger.I();
            Task.Run(() => {
                PluginLogger.I("wait for lock");
                lock (threadLock)
                {
                    PluginLogger.I("get lock");
                    try
                    {
                        if (cacheInfo != null && cacheInfo.hashDict != null )
                        {

                            foreach (var value in cacheInfo.hashDict.Values)
                            {
                                PluginLogger.I("Delete file " + value + IMAGE_POSTFIX);
                                File.Delete(cacheDirPath + "/" + value + IMAGE_POSTFIX);
                            }
                            cacheInfo.hashDict.Clear();
                            cacheInfo.currentCount = 0;
                            cacheInfo.currentTotalSize = 0;
                        }
                        // The save runs even when the null check above skipped the clearing.
                        SaveCacheInfoDirectly();
                    }
                    catch (Exception e)
                    {
                        PluginLogger.E("exception: " + e.Message);
                    }
                    PluginLogger.I("release lock");
                }

            });
        }
        /// <summary>
        /// Returns false without reading any fields when the content lacks the marker; a parse
        /// error or a missing currentTotalSize throws, is logged and also gives false, and hashDict
        /// may already be partly filled by then. Entries whose slot file is missing are dropped,
        /// and any dropped entry causes the index to be rewritten.
        /// </summary>
        private bool LoadCacheInfo()
        {//upgrade from dictionary is not supported
            PluginLogger.I();
            try
            {
                string jsonData = File.ReadAllText(cacheFilePath);

                var hashValueList = new List<string>();
                bool needUpdate = false;
                //prev file data valid check
                if (jsonData.EndsWith(SAFE_END))
                {
                    // TrimEnd with a char array removes any trailing run of these letters, not
                    // only the exact marker; a serialized object ends in '}', so the trim stops
                    // there.
                    jsonData = jsonData.TrimEnd(SAFE_END.ToCharArray());
                    var jNode = JsonNode.Parse(jsonData);
                    var JDict = jNode["hashDict"].AsObject();
                    foreach (KeyValuePair<string, JsonNode?> jProperty in JDict)
                    {
                        PluginLogger.I("Add " + jProperty.Value.ToString() + " : " + jProperty.Key);
                        // File existence is checked with the current IMAGE_POSTFIX.
                        if (!File.Exists(cacheDirPath + "/" + jProperty.Value.ToString() + IMAGE_POSTFIX))
                        {
                            PluginLogger.I("Cache Info need to update fix cache info not match exist files. ");
                            needUpdate = true;
                            continue;
                        }
                        // hashValueList holds the slot numbers seen so far, so a repeat means an
                        // earlier URL claimed the same slot. The earlier entry is removed and the
                        // later one kept: {"a":"3","b":"3"} loads as b→3 only.
                        if (hashValueList.Contains(jProperty.Value.ToString()))
                        {
                            foreach (var hashAddedValue in cacheInfo.hashDict)
                            {
                                if (hashAddedValue.Value == jProperty.Value.ToString())
                                {
                                    PluginLogger.I("another file with same value, need to remove, jProperty.Value = " + jProperty.Value.ToString());
                                    cacheInfo.hashDict.Remove(hashAddedValue.Key);
                                    needUpdate = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            hashValueList.Add(jProperty.Value.ToString());
                        }
                        cacheInfo.hashDict.Add(jProperty.Key, jProperty.Value.ToString());

                    }
                    // Convert.ToInt32 turns a null string into 0, so a missing limit or count
                    // loads as 0, while int.Parse below throws on a missing currentTotalSize and
                    // the whole load fails.
                    cacheInfo.singleFileSizeLimit = Convert.ToInt32(jNode["singleFileSizeLimit"]?.ToString(), CultureInfo.InvariantCulture);
                    cacheInfo.totalFileSizeLimit = Convert.ToInt32(jNode["totalFileSizeLimit"]?.ToString(), CultureInfo.InvariantCulture);
                    cacheInfo.fileCountLimit = Convert.ToInt32(jNode["fileCountLimit"]?.ToString(), CultureInfo.InvariantCulture);
                    cacheInfo.currentCount = Convert.ToInt32(jNode["currentCount"]?.ToString(), CultureInfo.InvariantCulture);
                    cacheInfo.currentTotalSize = int.Parse(jNode["currentTotalSize"]?.ToString(), CultureInfo.InvariantCulture);
                    // This rewrite runs inside InitEnv before its limit comparison, so the cleaned
                    // index is saved with the limits read from the file.
                    if (needUpdate)
                    {
                        PluginLogger.I("Cache Info changed to fix same image issue, save it! ");
                        SaveCacheInfoDirectly();
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                PluginLogger.E("LoadCacheInfo failed, exception = " + e.Message);
            }

            return false;
        }
        /// <summary>
        /// True means the file was rejected and deleted; false means it was kept and its size added
        /// to the total. The comparison uses truncated kilobytes: with a limit of 1024, 1,049,599
        /// bytes (1024 KB) is kept and 1,049,600 bytes (1025 KB) is deleted.
        /// </summary>
        private bool CheckFileSize(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            PluginLogger.I("fi.Length = " + fi.Length.ToString());
            if (fi.Length/ 1024 > cacheInfo.singleFileSizeLimit)
            {
                PluginLogger.I("filesize exceed limitation, delete");
                File.Delete(fileName);
                return true;
            }
            else
            {
                cacheInfo.currentTotalSize += (int)(fi.Length / 1024);
                PluginLogger.I("currentTotalSize = " + cacheInfo.currentTotalSize.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true when cleanup ran; the callers shown ignore the result.
        /// </summary>
        private bool CheckDirectorySize()
        {
            if (cacheInfo.currentTotalSize> cacheInfo.totalFileSizeLimit)
            {
                DeleteOldImages();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Frees about a fifth of the indexed entries, starting at currentCount: the slot written
        /// next is the oldest one still in the ring. For example, 12 entries give 12 / 5 = 2, and 3
        /// entries give 0, which is raised to 1. Only slots whose file exists count toward
        /// deleteCount. Empty slots are stepped over, wrapping at fileCountLimit, for one round at
        /// most.
        /// </summary>
        private void DeleteOldImages()
        {
            PluginLogger.I();
            int fileCount = cacheInfo.hashDict.Count;
            int deleteCount = fileCount / 5; ///delete oldest 20% of count
            if (deleteCount == 0) deleteCount = 1; // at least 1
            PluginLogger.I("fileCount = " + fileCount.ToString() + ", deleteCount = " + deleteCount.ToString());
            int currentIndex = cacheInfo.currentCount;
            var deletedOriFileList = new List<string>();
            int scannedCount = 0;
            // scannedCount caps the walk at one full round of fileCountLimit slots, so the loop
            // ends even when fewer files than deleteCount exist.
            while (deleteCount > 0 && scannedCount < cacheInfo.fileCountLimit)
            {
                scannedCount++;
                PluginLogger.I("deleteCount = " + deleteCount.ToString() + ",currentCount = " + currentIndex.ToString());
                string toDeleteFile = cacheDirPath + "/" + currentIndex.ToString() + IMAGE_POSTFIX;
                // Any file present in the slot counts, whether or not an index entry still points
                // to it.
                if (File.Exists(toDeleteFile))
                {
                    PluginLogger.I("deletefile : " + toDeleteFile);
                    FileInfo fi = new FileInfo(toDeleteFile);
                    cacheInfo.currentTotalSize -= (int)(fi.Length / 1024);
                    File.Delete(toDeleteFile);
                    deletedOriFileList.Add(currentIndex.ToString());
                    deleteCount--;
                }

                currentIndex++;
                if (currentIndex >= cacheInfo.fileCountLimit)
                {
                    currentIndex = 0;
                }
            }
            // Keys are gathered first and removed in a second loop because a Dictionary cannot be
            // changed while it is being enumerated.
            List<string> deletedKeyList = new List<string>();
            foreach (var hashKeyPair in cacheInfo.hashDict)
            {
                //Remove orignal hash info
                if (deletedOriFileList.Contains(hashKeyPair.Value))
                {
                    PluginLogger.I("deletedOriFileList add : " + hashKeyPair.Value);
                    deletedKeyList.Add(hashKeyPair.Key);
                }
            }
            foreach (var hashKey in deletedKeyList)
            {
                cacheInfo.hashDict.Remove(hashKey);
            }
            PluginLogger.I("currentTotalSize = " + cacheInfo.currentTotalSize.ToString());
        }
    }
}
