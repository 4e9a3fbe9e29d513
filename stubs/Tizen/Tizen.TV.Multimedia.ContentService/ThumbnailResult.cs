// Stand-in for the thumbnail service's result.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public class ThumbnailResult
    {
        public ThumbnailResultType Thumb_error_code { get; set; }
        public int UserData { get; set; }
        public List<string> Save_path { get; set; } = new List<string>();
        public string Origin_path { get; set; }
    }
}
