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

        /// <summary>An image from raw pixels of the given size and format.</summary>
        public ImageBuffer(byte[] buffer, uint bufferSize, uint width, uint height, Tizen.NUI.PixelFormat pixelFormat)
        {
            data = buffer ?? new byte[0];
            Width = width;
            Height = height;
        }

        public string Url { get; }
        public uint Width { get; private set; }
        public uint Height { get; private set; }

        /// <summary>Only the size changes: no pixels are drawn here.</summary>
        public void Scale(uint width, uint height, Tizen.NUI.Interpolation interpolation)
        {
            Width = width;
            Height = height;
        }

        public void SaveToFile(string fileName) => File.WriteAllBytes(fileName, data);

        public void Dispose()
        {
        }
    }
}
