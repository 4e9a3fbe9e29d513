// Stand-in for the CoBA home's presentation element: an element's UI JSON, its menu and whether it is the current one.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class PresentationElement
    {
        public string UIJson { get; set; }
        public List<PresentationMenuItem> Menu { get; set; }
        public bool IsCurrentElement { get; set; }
    }
}
