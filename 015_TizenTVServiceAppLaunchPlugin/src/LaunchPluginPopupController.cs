/*
 * Routes requests to show a launch-plugin popup to the view that draws that type, and tracks
 * whether any popup is up, so a new request first hides the old one. ShowPopup rejects any type
 * outside the range strictly between NONE and COUNT, and rejects every call made before Init.
 * Otherwise it hides shown popups, sets the flag and records the type, then sends PinPopup to
 * LaunchPluginPinPopup, CSFUpdatePopup to CSFUpdatePopupView, and every other type to
 * MsgBoxPluginWrapper. Views report closing through HidePopup, which only clears the flag.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.Service.AppLaunchPlugin.LaunchDefines;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    class LaunchPluginPopupController
    {
        private LaunchPluginDefines.PopupType currentPopupType = LaunchPluginDefines.PopupType.NONE;

        /// <summary>
        /// Set by ShowPopup and cleared by HideBasicPopup or HidePopup; it decides whether
        /// HideBasicPopup hides anything.
        /// </summary>
        private bool bIsBasicPopupShow = false;

        /// <summary>
        /// Until Init runs, ShowPopup refuses every request.
        /// </summary>
        private bool bInit = false;

        public static LaunchPluginPopupController Instance = new LaunchPluginPopupController();

        public void Init()
        {
            bInit = true;
        }

        /// <summary>
        /// show popup
        /// </summary>
        /// <param name="type"> popup type </param>
        /// <param name="param">popup param</param>
        /// <param name="cb">response action cb</param>
        public void ShowPopup(LaunchPluginDefines.PopupType type, LitJson.JsonData param = null, global::System.Action<string> cb = null)
        {
            LaunchPluginLogger.Log("type = " + type + " ,binit = " + bInit);
            // NONE and COUNT are both rejected, as is every value beyond them.
            if (type <= LaunchPluginDefines.PopupType.NONE || type >= LaunchPluginDefines.PopupType.COUNT || !bInit)
            {
                LaunchPluginLogger.Log("Error: type not support or PopupController no init! ");
                return;
            }
            //destroy exist popup first
            HideBasicPopup();

            // Set before dispatch, so a HidePopup call from a view during showing leaves it false.
            bIsBasicPopupShow = true;

            currentPopupType = type;
            //can support other popup type in below
            if (type == LaunchPluginDefines.PopupType.PinPopup)
            {
                ShowPinPopup(param, cb);
            }
            else if (type == LaunchPluginDefines.PopupType.CSFUpdatePopup)
            {
                ShowCSFNeedUpdatePopup(param, cb);
            }
            else
            {
                ShowCommonPopup(type, param, cb);
            }
        }


        /// <summary>
        /// show common basic popup
        /// </summary>
        private void ShowCommonPopup(LaunchPluginDefines.PopupType type, LitJson.JsonData param = null, global::System.Action<string> cb = null)
        {
            LaunchPluginLogger.Log("");

            // The last focused widget is passed along, so the message box has a widget recorded
            // for its focus.
            MsgBoxPluginWrapper.Instance.ShowMsgBox(type, LaunchPluginCommonUtils.GetLastFocusWgt(), param, cb);

        }

        /// <summary>
        /// show pin popup
        /// </summary>
        private void ShowPinPopup(LitJson.JsonData param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log("");

            LaunchPluginPinPopup.Instance.CreatePinPopup(param, cb);
        }

        /// <summary>
        /// show csf update popup
        /// </summary>
        private void ShowCSFNeedUpdatePopup(LitJson.JsonData param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log("");

            CSFUpdatePopupView.Instance.CreateUpdatePopup(param, cb);
        }


        //below is common function

        /// <summary>
        /// Hide Basic popup
        /// </summary>
        public void HideBasicPopup()
        {
            LaunchPluginLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow);
            if (bIsBasicPopupShow)
            {
                LaunchPluginToastPopupView.Instance.HideView();
                MsgBoxPluginWrapper.Instance.HideView();
                LaunchPluginPinPopup.Instance.HideView();
                CSFUpdatePopupView.Instance.HideView();

                bIsBasicPopupShow = false;
            }
        }

        /// <summary>
        /// Hide popup
        /// </summary>
        public void HidePopup()
        {
            bIsBasicPopupShow = false;
        }
    }
}
