// Stand-in for the CoBA core's app list manager: the running components by id, and those added to
// home by CategoryManager.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class AppListManager
    {
        private static readonly AppListManager instance = new AppListManager();

        public static AppListManager GetInstance() => instance;

        public void GetComponents(string id, ref List<Component> list)
        {
            foreach (Component component in Component.Live())
            {
                if (component.ID == id) list.Add(component);
            }
        }

        public bool CheckComponent(string id)
        {
            var list = new List<Component>();
            GetComponents(id, ref list);
            return list.Count > 0 || Singleton<AddToHomeManager>.GetInstance().addedApps.Contains(id);
        }

        public void RemoveComponent(string id)
        {
            Singleton<AddToHomeManager>.GetInstance().addedApps.Remove(id);
            Log.Write("I", "APPLIST", "remove " + id);
        }
    }
}
