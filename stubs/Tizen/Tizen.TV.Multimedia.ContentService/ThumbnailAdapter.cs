// Stand-in for the thumbnail service: nothing is decoded here, so a request is refused.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public static class ThumbnailAdapter
    {
        public static int Init() => 0;

        public static void RequestCancelAll()
        {
        }

        public static ErrorCode RequestAsyncCheckJpeg(string path, ItemMediaType type, Orientation orientation, ExtendDevType device, int width, int height, byte quality, bool a, bool b, List<string> savePath, Func<ThumbnailResult, bool> callback, int userData)
        {
            return ErrorCode.ERROR_NOT_CONNECTED;
        }
    }
}
