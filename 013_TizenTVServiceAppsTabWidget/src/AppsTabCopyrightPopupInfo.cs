using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// The copyright notice (US): the shared message box shows it as an information box titled
    /// TV_SID_COPYRIGHT, its title and contentText taken from the copyright data loaded from the store
    /// server (in the home shell's process, where the widget lives: asked for when it is first shown).
    /// </summary>
    public class AppsTabCopyrightPopupInfo : AppsTabWidgetInfo
    {
        private static AppsTabCopyrightPopupInfo instance = new AppsTabCopyrightPopupInfo();

        public static AppsTabCopyrightPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabCopyrightPopupInfo() : base()
        {
            ATWidgetLogger.Error("AppsTabCopyrightPopupInfo");
            Command = "AppsTabCopyrightPopupInfo";
            Doxygen = "key: command";
            OnShow += Show;
            OnHide += AppsTabMessageBoxPopup.Instance.OnHide;
        }

        private bool fetching = false;

        private void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            if (SettingsDataManager.Instance.CopyrightData == null && !fetching)
            {
                fetching = true;
                SettingsDataManager.Instance.CopyrightDataReady += () => { if (fetching) { fetching = false; Show(param, callback); } };
                SettingsDataManager.Instance.PrepareCopyrightData();
                return;
            }
            fetching = false;
            JsonObject extraParams = null;
            if (SettingsDataManager.Instance.CopyrightData != null && SettingsDataManager.Instance.CopyrightData.IsObject)
            {
                extraParams = JsonNode.Parse(SettingsDataManager.Instance.CopyrightData.ToJson()).AsObject();
            }
            extraParams ??= new JsonObject();
            if (extraParams["title"] == null)
            {
                extraParams["title"] = AppsLanguageResources.GetText("TV_SID_COPYRIGHT");
            }

            Dictionary<string, string> msgBoxParam = new Dictionary<string, string>(param);
            msgBoxParam["type"] = ((int)ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDim).ToString();
            msgBoxParam["extraParams"] = extraParams.ToFullString();
            AppsTabMessageBoxPopup.Instance.Show(msgBoxParam, callback);
        }
    }
}
