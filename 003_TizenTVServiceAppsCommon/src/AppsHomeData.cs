using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// The rows of the Apps tab home, keyed by category id, in the order they were added.
    /// </summary>
    public class AppsHomeData
    {
        private static AppsHomeData instance = new AppsHomeData();
        public static AppsHomeData Instance
        {
            get
            {
                return instance;
            }
        }

        public Dictionary<string, AppsCategoryData> AppsData { get; set; } = new Dictionary<string, AppsCategoryData>();

        private AppsHomeData()
        {
        }
    }

    /// <summary>
    /// Values of memory/was/appsync: 1 asks for another sync, 2 tells the service sync is done.
    /// </summary>
    public enum AppSyncWasState
    {
        WAS_NONE = 0,
        WAS_NEED_SYNC = 1,
        WAS_COMPLETED = 2,
    }

    /// <summary>
    /// The server's basic apps category as last received: its title and its JSON.
    /// </summary>
    public class BasicAppsCollection
    {
        private static BasicAppsCollection instance = new BasicAppsCollection();
        public static BasicAppsCollection Instance
        {
            get
            {
                return instance;
            }
        }

        public string BasicAppsTitle { get; set; }

        public LitJson.JsonData SavedBasicAppsServerData { get; set; }

        private BasicAppsCollection()
        {
        }
    }
}
