// Stand-in for the CoBA core's launcher key manager: the keys a category's launcher list is kept in,
// and the end of categories' service (written to the log).
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    public class LauncherVconfManager
    {
        private readonly Dictionary<string, List<string>> keys = new Dictionary<string, List<string>>();

        public void SetLauncherVconf(string categoryId, List<string> vconfPaths) => keys[categoryId] = vconfPaths;

        public void CategoryServiceEnd(List<string> categoryIds)
        {
            foreach (string id in categoryIds) Log.Write("I", "LAUNCHER", "category service end " + id);
        }
    }
}
