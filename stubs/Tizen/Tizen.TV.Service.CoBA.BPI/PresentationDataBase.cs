// Stand-in for the CoBA home's presentation data of a view database entity: its ids, child lists and elements.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class PresentationDataBase
    {
        public string componentID;
        public int parentUID;
        public string childEntityList;
        public string childElementList;
        public bool Visible;
        public int UID;
        public List<PresentationElement> Elements;

        /// <summary>The class id: the component id before "@".</summary>
        public string GetClassID()
        {
            int at = componentID?.IndexOf('@') ?? -1;
            return at < 0 ? componentID : componentID.Substring(0, at);
        }

        /// <summary>The instance id: the component id after "@", or null.</summary>
        public string GetInstanceID()
        {
            int at = componentID?.IndexOf('@') ?? -1;
            return at < 0 ? null : componentID.Substring(at + 1);
        }
    }
}
