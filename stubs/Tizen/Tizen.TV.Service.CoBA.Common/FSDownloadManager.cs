// Stand-in for the platform's image download manager: a request naming the local file downloads the URL (HTTP GET)
// into it on a worker and tells the listener on the main loop; the files downloaded are this process's cache, which
// GetPath answers from. A request without a file name completes at once as failed.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Tizen.Applications;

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

        private static readonly Dictionary<string, string> cache = new Dictionary<string, string>();
        private static readonly HttpClient client = new HttpClient();

        /// <summary>The local file the URL was downloaded into, or null.</summary>
        public string GetPath(string url, bool download = false)
        {
            lock (cache)
            {
                return url != null && cache.TryGetValue(url, out string path) && File.Exists(path) ? path : null;
            }
        }

        public void RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener, string fileName)
        {
            MainLoop.BeginWork();
            Task.Run(async () =>
            {
                bool done = false;
                try
                {
                    byte[] body = await client.GetByteArrayAsync(url.url);
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    File.WriteAllBytes(fileName, body);
                    lock (cache)
                    {
                        cache[url.url] = fileName;
                    }
                    url.fullfilename = fileName;
                    done = true;
                }
                catch (global::System.Exception e) when (e is HttpRequestException || e is IOException || e is global::System.UnauthorizedAccessException || e is global::System.InvalidOperationException)
                {
                    Log.Write("E", "FSDM", "download failed: " + url.url + " " + e.Message);
                }
                MainLoop.Post(() => listener?.OnDownloadComplete(done, url));
                MainLoop.EndWork();
            });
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
