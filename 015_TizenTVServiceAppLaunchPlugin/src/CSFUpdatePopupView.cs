using System;
using LitJson;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Tells that the app's framework needs an update: a message box of type CSFUpdatePopup.
    /// </summary>
    class CSFUpdatePopupView
    {
        public static CSFUpdatePopupView Instance { get; } = new CSFUpdatePopupView();

        public void CreateUpdatePopup(JsonData param, Action<string> cb)
        {
            MsgBoxPluginWrapper.Instance.ShowMsgBox(LaunchPluginDefines.PopupType.CSFUpdatePopup, LaunchPluginCommonUtils.GetLastFocusWgt(), param, cb);
        }

        public void HideView()
        {
            MsgBoxPluginWrapper.Instance.HideView();
        }
    }
}
