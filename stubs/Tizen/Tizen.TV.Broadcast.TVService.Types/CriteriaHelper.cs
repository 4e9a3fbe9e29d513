// Stand-in for the TV service's search criteria: the tags to fetch and the filters, kept.
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.Types
{
    public class CriteriaHelper
    {
        public List<int> Fetched { get; } = new List<int>();
        public Dictionary<int, int> Filters { get; } = new Dictionary<int, int>();
        public NavigationMode Mode { get; internal set; }
        public NavigationSortMode Sort { get; internal set; }

        public void Fetch(int tag) => Fetched.Add(tag);

        public void Fetch(ServiceDataTag tag) => Fetch((int)tag);

        public void Where(int filter, int value) => Filters[filter] = value;
    }

    public static class NavigationModeHelper
    {
        public static void GetNavigationCriteria(NavigationMode mode, ref CriteriaHelper criteria, NavigationSortMode sort)
        {
            if (criteria == null) criteria = new CriteriaHelper();
            criteria.Mode = mode;
            criteria.Sort = sort;
        }
    }
}
