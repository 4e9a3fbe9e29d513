using System;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Singleton for the settings row: requests the copyright data (US only) and triggers
    /// EVENT_PARSE_COPYRIGHT_DATA_COMPLETE; keeps whether "Update all" is disabled.
    /// </summary>
    public class SettingsDataManager
    {
        private static SettingsDataManager instance = new SettingsDataManager();
        public static SettingsDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        public JsonData CopyrightData { get; private set; }

        /// <summary>Raised with each copyright answer kept (the apps tab widget waits for it in its own process).</summary>
        public event Action CopyrightDataReady;

        private SettingsDataManager()
        {
            EventMediator.On("EVENT_COPYRIGHT_DATA_READY", OnCopyrightDataReady);
        }

        public void PrepareCopyrightData()
        {
            AppsCommonLogger.Error("");
            AppsCommonServerAPI.GetInstance().GetCopyRightData();
        }

        /// <summary>Keeps the server's answer (the REST answer's data.rsp: title, contentText).</summary>
        private void OnCopyrightDataReady(object para)
        {
            JsonData answer = para as JsonData;
            JsonData data = answer != null && answer.ContainsKey("data") ? answer["data"] : null;
            CopyrightData = data != null && data.IsObject && data.ContainsKey("rsp") ? data["rsp"] : null;
            EventMediator.Trigger("EVENT_PARSE_COPYRIGHT_DATA_COMPLETE", null);
            CopyrightDataReady?.Invoke();
        }

        /// <summary>
        /// True when no installed app needs an update, so "Update all" is disabled.
        /// </summary>
        public bool GetUpdateAllStatus()
        {
            return !WASAppListManager.Instance.downloadedCategory.sectionData0.Exists(tile => tile.is_need_update);
        }
    }
}
