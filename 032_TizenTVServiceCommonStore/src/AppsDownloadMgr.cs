using System;
using Tizen.TV.Service.CoBA.Common;
using System.IO;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Download manager
    /// </summary>
    public class AppsDownloadMgr : IFSDownloadManagerListener
    {
        /// <summary>
        /// Destroy sets this field to null; after that the null-conditional calls below do nothing
        /// and return null.
        /// </summary>
        private FSDownloadManager downloadManager = new FSDownloadManager();
        private FSDownloadManager.FSInit fsInit = null;
        /// <summary>
        /// Total cache cap of 50 * 1024 * 1024 = 52,428,800 bytes. Single files are capped at 10 *
        /// 1024 * 1024 = 10,485,760 bytes, and at most 8 downloads run at once.
        /// </summary>
        private readonly int downloadManagerMaxSize = 50 * 1024 * 1024;
        private const int downloadManagerMaxThread = 8;
        private const int downloadManagerMaxFileSize = 10 * 1024 * 1024;
        /// <summary>
        /// Built when the type is first used. Init must still be called to hand the cache settings
        /// to the static FSDownloadManager.
        /// </summary>
        private static AppsDownloadMgr instance = new AppsDownloadMgr();

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static AppsDownloadMgr Instance => instance;

        /// <summary>
        /// Init self for download manager
        /// </summary>
        public void Init()
        {
            AppsLogger.Log("Start");
            FSDownloadManager.Initialize(GetFSInit());
            AppsLogger.Log("End");
        }

        /// <summary>
        /// Return FSInit for init to download manager
        /// </summary>
        /// <returns>return init struct for download manager</returns>
        private FSDownloadManager.FSInit GetFSInit()
        {
            // Built once and then reused, so repeated Init calls pass the same settings object.
            if (fsInit == null)
            {
                fsInit = new FSDownloadManager.FSInit
                {
                    //Set a default paths
                    ImagePath =  "/home/owner/apps_rw/com.quavilor.tv.store/data/fsdm/",

                    DownloadableMax = downloadManagerMaxThread,
                    MaxSize = downloadManagerMaxSize,
                    MaxFileSize = downloadManagerMaxFileSize
                };
            }

            return fsInit;
        }

        /// <summary>
        /// Download manager destroy 
        /// </summary>
        public void Destroy()
        {
            AppsLogger.Log("");
            FSDownloadManager.Finish();
            downloadManager = null;
        }

        /// <summary>
        /// Request download image to download manager
        /// </summary>
        /// <param name="appId">use appid to sub path</param>
        /// <param name="strUrl">in the url</param> 
        /// <param name="type">banner, bg, main, title </param>        
        public void RequestDownloadImage(string appId, string strUrl, string type = "main")
        {
            try
            {
                AppsLogger.Log($"appId = {appId}, strUrl = {strUrl}, type :{type}");
                string localPathUrl = downloadManager?.GetPath(strUrl, false); //   download manager, GetPath(url,true) should not be used.

                // A null or blank path from GetPath means the URL is not cached yet. A non-blank
                // path is trusted without checking the file.
                if (string.IsNullOrWhiteSpace(localPathUrl))
                {
                    AppsLogger.Log("Doesn't exist, need request to download.");
                    // The cache sub path is appId + "-" + type, for example "A1" and "banner" give
                    // "A1-banner". The same appId and type always map to the same name.
                    string path = appId + "-" + type;   // COBA version

                    FSDownloadManager.FSUrl url = new FSDownloadManager.FSUrl($"com.quavilor.tv.store", path, strUrl);
                    downloadManager?.RequestDownloadImage(url, this);
                }
                else
                {
                    AppsLogger.Log("Already exists");
                }
            }
            catch (Exception e)
            {
                // Failures are only logged; the caller gets no signal that no request was sent.
                AppsLogger.Log("exception : " + e.ToString());
            }

            AppsLogger.Log("End");
        }

        /// <summary>
        /// Get cache message local path
        /// </summary>
        /// <param name="appId">mAppId</param>
        /// <param name="strUrl">original url</param>
        /// <param name="type">image type, string is bg, art, title, logo, banner...</param>
        /// <returns>download manager cache local path url</returns>
        public string GetCacheImagePath(string appId, string strUrl, string type = "main")
        {
            string localPathUrl = null;

            try
            {
                AppsLogger.Log($"strUrl = {strUrl} , type = {type}");

                // A null or blank URL returns null and sends no request.
                if (!string.IsNullOrWhiteSpace(strUrl))
                {
                    localPathUrl = downloadManager?.GetPath(strUrl, false);

                    // Unlike RequestDownloadImage, this also re-requests when a path is known but
                    // its file is gone.
                    if (string.IsNullOrWhiteSpace(localPathUrl) || !File.Exists(localPathUrl))
                    {
                        AppsLogger.Log($"Request Again");
                        string path = appId + "-" + type;   // 코바 버전
                        FSDownloadManager.FSUrl url = new FSDownloadManager.FSUrl($"com.quavilor.tv.store", path, strUrl);
                        downloadManager?.RequestDownloadImage(url, this);
                    }
                    else
                    {
                        AppsLogger.Log($"Existed, localPathURL = {localPathUrl}");
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString());
            }

            // This is still the GetPath result, so it may be null, blank or a missing file while a
            // new request is pending.
            return localPathUrl;
        }

        /// <summary>
        /// Call back interface function when request downloaded is complete
        /// </summary>
        /// <param name="isFSDMSuccess">Download is success or not</param>
        /// <param name="url">Url information, local file path</param>
        public void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url)
        {
            // Only logs; a failed download is neither retried nor reported to callers.
            AppsLogger.Log($"isFSDMSuccess = {isFSDMSuccess.ToString()}, url = {url?.fullfilename}");
        }

        /// <summary>
        /// Clear download manager
        /// </summary>
        public void ClearCache()
        {
            AppsLogger.Log("Clear download manager cache");
            downloadManager?.Clear();
        }

        /// <summary>
        /// Remove image
        /// </summary>
        /// <param name="url">Original url for remove</param>
        /// <returns>result, if success return true, fail is false</returns>
        public bool RemoveImage(string url)
        {
            AppsLogger.Log($"Remove image url = {url}");
            // Unlike the other members, this dereferences the field directly rather than through a
            // null-conditional call.
            return downloadManager.RemoveImage(url);
        }

        /// <summary>
        /// subscribe handler
        /// </summary>
        /// <param name="eventHandler">download manager handler</param>
        public void SubscribeHandler(IFSGlobalHandler  eventHandler)
        {
            downloadManager?.SubscribeHandler(eventHandler);
        }

        /// <summary>
        /// unsusbscribe handler
        /// </summary>
        /// <param name="eventHandler">download manager handler</param>
        public void UnSubscribeHandler(IFSGlobalHandler eventHandler)
        {
            downloadManager?.UnsubscribeHandler(eventHandler);
        }
    }
}
