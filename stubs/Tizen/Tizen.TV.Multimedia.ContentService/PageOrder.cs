// Stand-in for the content service's page order.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum PageOrder
    {
        ASCENDING,
        DESCENDING,
    }
}
