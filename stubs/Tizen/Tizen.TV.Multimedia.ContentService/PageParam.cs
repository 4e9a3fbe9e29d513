// Stand-in for the content service's page style.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public class PageParam
    {
        public int Mask { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public bool NeedPadding { get; set; }
        public int GroupIndex { get; set; }
        public PageOrder Order { get; set; }
    }
}
