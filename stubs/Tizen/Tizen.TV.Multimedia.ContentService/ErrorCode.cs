// Stand-in for the content service's result codes.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ErrorCode
    {
        ERROR_NONE,
        ERROR_NOT_CONNECTED,
        None = ERROR_NONE,
    }
}
