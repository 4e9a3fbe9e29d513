// Stand-in for the thumbnail service's result codes.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ThumbnailResultType
    {
        THUMBNAIL_SUCCESS,
        THUMBNAIL_CANCEL,
        THUMBNAIL_DECODE_FAILED,
    }
}
