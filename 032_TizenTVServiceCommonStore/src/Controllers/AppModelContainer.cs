using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// One AppModel per app id, shared by every page that shows the app's install state.
    /// </summary>
    public static class AppModelContainer
    {
        /// <summary>What EVENT_WAS_APP_CHANGE carries when an app was installed.</summary>
        public const string EventAppInstalled = "AppInstalled";

        /// <summary>What EVENT_WAS_APP_CHANGE carries when an app was removed.</summary>
        public const string EventAppRemoved = "AppRemoved";

        private static readonly Dictionary<string, AppModel> appModels = new Dictionary<string, AppModel>();

        /// <summary>The app's model, made (and read from the web-app service) on first use.</summary>
        public static AppModel GetAppModel(string appId)
        {
            if (appId == null)
            {
                return null;
            }
            if (!appModels.TryGetValue(appId, out AppModel model))
            {
                model = new AppModel(appId);
                appModels[appId] = model;
                model.Init();
            }
            return model;
        }

        /// <summary>Reads added apps again and forgets removed ones.</summary>
        public static void UpdateAppModel(List<ChangeItem> changeList)
        {
            if (changeList == null)
            {
                return;
            }
            foreach (ChangeItem change in changeList)
            {
                if (change?.appId == null)
                {
                    continue;
                }
                if (change.changeType == CommonDefines.ChangeType.eRemove)
                {
                    appModels.Remove(change.appId);
                }
                else
                {
                    GetAppModel(change.appId).Init();
                }
            }
        }
    }
}
