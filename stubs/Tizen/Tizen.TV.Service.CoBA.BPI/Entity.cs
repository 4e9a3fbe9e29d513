// Stand-in for the CoBA business-plug-in interface's entity (a view item and its elements).
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class Entity
    {
        public string ID { get; set; }
        public string ComponentID { get; set; }
        public int ElementIndex { get; set; }
        public List<Element> Elements { get; set; } = new List<Element>();
    }
}
