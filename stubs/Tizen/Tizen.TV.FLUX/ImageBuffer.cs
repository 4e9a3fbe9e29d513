// Stand-in for the TV UI framework's image buffer: fetches an image's bytes from a URL (http(s),
// file:// or a local path) and saves them to a file; a fetch that fails throws.
using System;
using System.IO;
using System.Net.Http;

namespace Tizen.TV.FLUX
{
    public class ImageBuffer : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly byte[] data;

        public ImageBuffer(string url)
        {
            Url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                data = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            else
            {
                data = File.ReadAllBytes(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url);
            }
        }

        public string Url { get; }

        public void SaveToFile(string fileName) => File.WriteAllBytes(fileName, data);

        public void Dispose()
        {
        }
    }
}
