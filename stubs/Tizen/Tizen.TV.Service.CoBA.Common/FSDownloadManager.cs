// Stand-in for the platform's image download manager: it downloads nothing, keeps no cache, and a
// request completes at once as failed.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    public interface IFSDownloadManagerListener
    {
        void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url);
    }

    public interface IFSGlobalHandler
    {
    }

    public class FSDownloadManager
    {
        public class FSInit
        {
            public string ImagePath { get; set; }
            public int DownloadableMax { get; set; }
            public long MaxSize { get; set; }
            public long MaxFileSize { get; set; }
        }

        public class FSUrl
        {
            public FSUrl(string appId, string path, string url)
            {
                this.appId = appId;
                this.path = path;
                this.url = url;
            }

            public string appId;
            public string path;
            public string url;
            public string fullfilename;
        }

        private readonly List<IFSGlobalHandler> handlers = new List<IFSGlobalHandler>();

        public static void Initialize(FSInit init)
        {
        }

        public static void Finish()
        {
        }

        public string GetPath(string url, bool download)
        {
            return null;
        }

        public void RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener)
        {
            listener?.OnDownloadComplete(false, url);
        }

        public void Clear()
        {
        }

        public bool RemoveImage(string url)
        {
            return false;
        }

        public void SubscribeHandler(IFSGlobalHandler handler)
        {
            handlers.Add(handler);
        }

        public void UnsubscribeHandler(IFSGlobalHandler handler)
        {
            handlers.Remove(handler);
        }
    }
}
