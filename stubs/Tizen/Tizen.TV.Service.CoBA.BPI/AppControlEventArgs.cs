// Stand-in for the CoBA platform interface's launch request: the caller and the extra data.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class AppControlEventArgs : EventArgs
    {
        public string CallerAppId { get; set; }
        public string Operation { get; set; }
        public Dictionary<string, string> control { get; set; }
    }
}
