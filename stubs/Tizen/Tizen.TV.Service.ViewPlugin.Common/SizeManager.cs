// Stand-in for the view-plug-in framework's image size cache: the size last set for an image path (0 x 0 when none).
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class SizeManager
    {
        private static readonly SizeManager instance = new SizeManager();
        private readonly Dictionary<string, (int Width, int Height)> sizes = new Dictionary<string, (int Width, int Height)>();

        public static SizeManager GetInstance() => instance;

        public void GetImageSize(string path, out int width, out int height)
        {
            lock (sizes)
            {
                sizes.TryGetValue(path ?? "", out var size);
                width = size.Width;
                height = size.Height;
            }
        }

        public void SetImageSize(string path, int width, int height)
        {
            lock (sizes) sizes[path ?? ""] = (width, height);
        }
    }
}
