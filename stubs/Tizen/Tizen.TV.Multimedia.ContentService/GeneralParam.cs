// Stand-in for the content service's list request parameters.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public class GeneralParam
    {
        public string SourceName { get; set; }
        public string ScanPath { get; set; }
        public string SortCategory { get; set; }
        public string KeyWord { get; set; }
    }
}
