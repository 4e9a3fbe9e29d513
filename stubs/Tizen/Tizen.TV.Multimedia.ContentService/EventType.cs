// Stand-in for the content service's events of a list request.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum EventType
    {
        EVT_LIST,
        EVT_LIST_UPDATE,
        EVT_ERROR,
    }
}
