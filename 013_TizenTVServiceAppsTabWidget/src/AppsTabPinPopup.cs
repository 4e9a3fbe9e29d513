/*
 * Shows a PIN entry popup through a UI plug-in and passes its result back to the caller. Show
 * reads its settings from a string dictionary. It then builds a JSON object holding the title,
 * texts, the stored PIN and styling, creates the plug-in once, grabs the digit keys and shows the
 * popup. The plug-in reports back to PinPopupCallback as JSON events. A correct PIN sends
 * PIN_ACCEPTED to the reply callback, a wrong PIN updates the message, and hide or close events
 * run OnHide. OnHide leads to Destroy, which tears the popup down once and always releases the
 * digit keys.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text;

using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.TV.UIFW;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;

using Tizen.TV.Logger;

using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    using Tizen.NUI.BaseComponents;
    using ServiceManager = Tizen.TV.Service.CoBA.Core.ServiceManager;

    public class AppsTabPinPopup : AppsTabPopupEx
    {
        /// <summary>
        /// Set only after the plug-in has been shown. It is cleared in Destroy, so the teardown
        /// there runs once per Show.
        /// </summary>
        private bool bShowing;
        /// <summary>
        /// Once true, the factory is not called again, even if it returned null.
        /// </summary>
        private bool bInit;
        private UIPlugIn pinPopupPlugIn;
        /// <summary>
        /// Taken from the "type" parameter and later from callback events, and reset to
        /// eMsgBoxTypeNone on teardown. The plug-in itself is always given eMsgBoxTypePin.
        /// </summary>
        private ATWidgetCommonDefine.MsgBoxType popupType;
        private Tizen.NUI.Timer commondTimer;

        /// <summary>
        /// define TV app signals
        /// </summary>
        /// ----------------------
        #region TV app signals
        // when popup is hidden
        private const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";

        // when popup is displayed
        private const string EVENT_PIN_POPUP_SHOWN = "event_pin_popup_shown";

        // Event for button focus change
        private const string EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED = "event_pin_popup_button_focus_changed";

        // Event for button click
        private const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
        /// <summary>
        /// The plug-in sends this event when the entered PIN matches and the next one when it does
        /// not. Only the first of them closes the popup.
        /// </summary>
        private const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";
        private const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";
        #endregion
        /// ----------------------
        private static AppsTabPinPopup instance = new AppsTabPinPopup();
        string command = "";
        string data = string.Empty;
        /// <summary>
        /// Kept from the last Show that carried "appId", so that the cancel and accept KPI logs in
        /// the callback can name the app.
        /// </summary>
        private string appId = "";

        public AppsTabPinPopup() : base()
        {
        }

        public static AppsTabPinPopup Instance { get { return instance; } }

        /// <summary>
        /// Creates the plug-in lazily on the first Show. If the factory throws, the error is
        /// logged, bInit stays false and the next Show tries again.
        /// </summary>
        void Init()
        {
            try
            {
                ATWidgetLogger.Error("");
                if (!bInit)
                {
                    pinPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFPinPopupPlugin");
                    bInit = true;
                }
                ATWidgetLogger.Error("");
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Used as the OnShow handler. Any missing key leaves its value empty, or unchanged for
        /// fields kept on the instance.
        /// </summary>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            ATWidgetLogger.Error("Show");
            _param = param;
            _pageCB = callback;

            if (param.ContainsKey("command"))
            {
                command = param["command"];
            }

            if (param.ContainsKey("type"))
            {
                ATWidgetLogger.Error(param["type"]);
                // If the text does not parse, TryParse leaves val at 0, so popupType becomes the
                // enum value 0. For example, "type"="3" gives value 3.
                int.TryParse(param["type"].ToString(), global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out int val);
                popupType = (ATWidgetCommonDefine.MsgBoxType)val;
            }
            if (param.ContainsKey("prev_group_id")) { _pre_group_id = param["prev_group_id"]; }
            if (param.ContainsKey("content_id")) { _content_id = param["content_id"]; }
            if (param.ContainsKey("content_title")) { _content_title = param["content_title"]; }
            if (param.ContainsKey("data")) { data = param["data"]; }

            string isLocked = "";
            if (param.ContainsKey("isLocked"))
            {
                isLocked = param["isLocked"];
            }
            ATWidgetLogger.Error("isLocked : " + isLocked);

            string title = "";
            if (param.ContainsKey("title"))
            {
                title = param["title"];
            }
            ATWidgetLogger.Error("title :" + title);

            string messageText = "";
            if (param.ContainsKey("messageText"))
            {
                messageText = param["messageText"];
            }

            string entryType = "";
            if (param.ContainsKey("entry"))
            {
                entryType = param["entry"];
            }
            ATWidgetLogger.Error("entry :" + entryType);

            string listType = "";
            if (param.ContainsKey("listType"))
            {
                listType = param["listType"];
            }
            ATWidgetLogger.Error("listType :" + listType);

            JsonObject obj = new JsonObject();
            obj["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypePin);
            // For the "Downloaded" list, isLocked picks the title. Only "true" or "True" gives the
            // unlock title; any other value gives the lock title, and no messageText is set.
            if (listType.Equals("Downloaded"))
            {
                if (isLocked.Equals("true") || isLocked.Equals("True"))
                {
                    obj["title"] = AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                }
                else
                {
                    obj["title"] = AppsLanguageResources.GetText("SID_LOCK_KR_HOTEL");
                }
            }
            else
            {
                // For other lists, a title and message are set only when IsNeedShowPopup is true
                // or the entry is "SettingAgeLock". Otherwise the plug-in gets no title. The
                // message replaces "{0}" with the caller's title, so a title "Music" is named in
                // the text.
                if (AppsPPUtils.Instance.IsNeedShowPopup() || entryType.Equals("SettingAgeLock"))
                {
                    obj["title"] = AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                    obj["messageText"] = AppsLanguageResources.GetText("TV_SID_APPS_MIX_CDMAY_OPEN_APP_ENTER_PIN_CODE").Replace("{0}", title);
                }
            }

            obj["message"] = AppsLanguageResources.GetText("COM_ENTER_YOUR_PIN_KR_PIN");
            obj["buttonText"] = AppsLanguageResources.GetText("COM_SID_CLOSE");
            // The stored PIN is read from vconf and handed to the plug-in. The plug-in then
            // reports correct or incorrect entries back through the events.
            obj["pinCode"] = VconfWrapper.GetString("db/menu/system/change_pin");
            obj["preset"] = "P_PopupBasicBottom_01";
            obj["ThemeCustomAreaColorChip"] = "CC_BG200";
            // 60 * 1000 = 60000 is passed to the plug-in under "timer".
            obj["timer"] = 60 * 1000;
            if (param.ContainsKey("appId"))
            {
                obj["appId"] = param["appId"];
                appId = param["appId"];
                ATWidgetLogger.Error("appId : ", appId);
            }
            Init();
            // If the plug-in could not be created, nothing is shown, bShowing stays false and no
            // keys are grabbed. The KPI page log below still runs.
            if (pinPopupPlugIn != null)
            {
                // The order matters: the base popup is created first, then the digit keys are
                // grabbed, then the plug-in is initialized on dimView with PinPopupCallback before
                // Show hands it the JSON.
                CreatePopupEx();
                SetGrabKey();
                pinPopupPlugIn.Init(this.dimView, null, PinPopupCallback);
                pinPopupPlugIn.Show(obj);
                bShowing = true;
            }
            SetKPIPageName(param);
            ATWidgetLogger.Error("show pin pop up end.");
        }

        //set grab key for Pin popup
        public static void SetGrabKey()
        {
            ATWidgetLogger.Error("");
            // Grabs keys "0" to "9" in TOPMOST mode so digit presses reach this window while the
            // PIN popup is up. SetUnGrabKey releases the same ten keys.
            TVWindow.GrabKey(Window.Instance, "0",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "1",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "2",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "3",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "4",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "5",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "6",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "7",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "8",TVKeyGrabModes.TOPMOST);
            TVWindow.GrabKey(Window.Instance, "9",TVKeyGrabModes.TOPMOST);
        }
        public static void SetUnGrabKey()
        {
            ATWidgetLogger.Error("");
            TVWindow.UnGrabKey(Window.Instance,"0",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "1",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "2",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "3",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "4",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "5",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "6",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "7",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "8",TVKeyGrabModes.TOPMOST);
            TVWindow.UnGrabKey(Window.Instance, "9",TVKeyGrabModes.TOPMOST);
        }

        /// <summary>
        /// Handles every plug-in event. obj's string form must be a JSON object. Without
        /// "eventType" the event is ignored.
        /// </summary>
        private void PinPopupCallback(object sender, object obj)
        {
            ATWidgetLogger.Error("obj : ",obj.ToString());
            JsonObject val = JsonNode.Parse(obj.ToString()).AsObject();
            ATWidgetLogger.Error("val = ", val != null ? AppsJsonNode.ToFullString(val) : null);

            if (val == null || val["eventType"] == null)
                return;

            string eventType = (string)val["eventType"];
            ATWidgetLogger.Error("eventType = ", eventType);

            int touchButtonIndex = 0;

            if (val["popupType"] != null)
            {
                int.TryParse(AppsJsonNode.ToFullString(val["popupType"]), global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out int outVal);
                popupType = (ATWidgetCommonDefine.MsgBoxType)outVal;
                ATWidgetLogger.Error("popupType = ", FSLogger.GetEnumName(popupType));
            }
            if (val["FocusButtonIndex"] != null)
            {
                // Read and logged only. No branch below uses the button index.
                touchButtonIndex = (int)val["FocusButtonIndex"];
                ATWidgetLogger.Error("buttonIndex = ", touchButtonIndex.ToString());
            }
            // The texts in the event payload are used only to build the voice guide strings.
            string title = "";
            if (val["title"] != null)
            {
                title = (string)val["title"];
                ATWidgetLogger.Error("title = ", title);
            }
            string messageText = "";
            if (val["messageText"] != null)
            {
                messageText = (string)val["messageText"];
                ATWidgetLogger.Error("messageText = ", messageText);
            }
            string _message = "";
            if (val["message"] != null) 
            {
                _message = (string)val["message"];
                ATWidgetLogger.Error("message = ", _message);
            }
            string _buttonText = "";
            if (val["buttonText"] != null)
            {
                _buttonText = (string)val["buttonText"];
                ATWidgetLogger.Error("buttonText = ", _buttonText);
            }

            Dictionary<string, string> result = new Dictionary<string, string>();
            ATWidgetLogger.Error("eventType :"+eventType);
            // A hide event after a close or an accepted PIN calls OnHide again. Because bShowing
            // is already false, that second call only releases the keys again.
            if (eventType == EVENT_PIN_POPUP_HIDDEN)
            {
                OnHide();
            }
            else if (eventType == EVENT_PIN_POPUP_SHOWN)
            {
                if (AppsPPUtils.Instance.IsTTSOn())
                {
                    StringBuilder sb = new StringBuilder();
                    // Fields are joined with commas and newlines become spaces. For example, title
                    // "Unlock", message "Enter\nPIN" and button "Close" are read as "Unlock,,Enter
                    // PIN,Close Button" when messageText is empty.
                    sb.Append(title).Append(",").Append(messageText?.Replace("\n", " ")).Append(",")
                        .Append(_message?.Replace("\n", " ")).Append(",")
                        .Append(_buttonText).Append(" ").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                    AppsPPUtils.Instance.TtsPlay(sb.ToString());
                    ATWidgetLogger.Error("VoiceGuide ~~~ : " + sb.ToString());
                }
                ATWidgetLogger.Error("EVENT_PIN_POPUP_SHOWN end");
            }
            else if (eventType == EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED)
            {
                // Speaks the button text without checking IsTTSOn, unlike the other branches.
                string speak = _buttonText + ", " + AppsLanguageResources.GetText("TV_SID_BUTTON");
                AppsPPUtils.Instance.TtsPlay(speak);
            }
            else if (eventType == EVENT_PIN_POPUP_BUTTON_CLICKED)
            {
                // The close button cancels. The popup is torn down and a LOCKUNLOCKCANCEL event is
                // logged, but the reply callback is not called.
                OnHide();
                JsonObject parameters = new JsonObject();
                parameters["appid"] = appId;
                AppsTabKPILogger.Instance.AddEventLog("LOCKUNLOCKCANCEL", parameters);
            }
            else if (eventType == EVENT_PIN_POPUP_PINS_CORRECT)
            {
                if (AppsPPUtils.Instance.IsTTSOn())
                {
                    AppsPPUtils.Instance.TtsPlay(AppsLanguageResources.GetText("TV_SID_PIN_ACCEPTED"));
                }

                // The reply callback gets PIN_ACCEPTED=1 before OnHide tears the popup down.
                result.Add("PIN_ACCEPTED", "1");
                InvokeReplyCB(result);
                JsonObject parameters = new JsonObject();
                parameters["appid"] = appId;
                AppsTabKPILogger.Instance.AddEventLog("LOCKUNLOCKNUMBER", parameters);
                ATWidgetLogger.Error("Trigger : EVENT_PIN_ACCEPTED ");
                OnHide();
            }
            else if (eventType == EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN)
            {
                ATWidgetLogger.Error("PINS_INCORRECT");
                // A wrong PIN leaves the popup open. Only its message is replaced with the retry
                // text, and the same text is spoken if TTS is on.
                JsonObject param = new JsonObject();
                param["message"] = AppsLanguageResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG");
                ATWidgetLogger.Error("message = "+param["message"]);
                if (pinPopupPlugIn != null)
                {
                    pinPopupPlugIn.SetData(param);
                }
                if (AppsPPUtils.Instance.IsTTSOn())
                {
                    AppsPPUtils.Instance.TtsPlay(AppsLanguageResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG"));
                }
            }
        }

        /// <summary>
        /// Hides the popup no matter what obj holds.
        /// </summary>
        void OnDeactiveHide(object obj)
        {
            ATWidgetLogger.Error("");
            OnHide();
        }

        protected override void CreatePopup()
        {
            ATWidgetLogger.Error("");
        }

        protected override void CreateCustomArea()
        {
            ATWidgetLogger.Error("");
        }

        public override void OnShow()
        {
            ATWidgetLogger.Error("");
        }

        /// <summary>
        /// Used as the OnHide handler, and called from the callback on hide, close and accepted
        /// PIN.
        /// </summary>
        public override void OnHide()
        {
            ATWidgetLogger.Error("");
            Destroy();
        }

        protected override void Destroy()
        {
            ATWidgetLogger.Error("");
            try
            {
                // The guard makes repeated calls safe. Only the first call after a Show hides the
                // plug-in, destroys the base popup and clears kpiPageName.
                if (bShowing)
                {
                    bShowing = false;

                    popupType = ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNone;
                    HidePinPopup();
                    base.Destroy();
                    kpiPageName = "";
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("error message : ", e.Message);
            }
            // Runs even when nothing was showing or teardown threw, so the digit keys are always
            // released.
            SetUnGrabKey();
        }

        void HidePinPopup()
        {
            ATWidgetLogger.Error("");
            if (pinPopupPlugIn != null)
            {
                pinPopupPlugIn.Hide(null);
            }
            ATWidgetLogger.Error("HidePinPopup end.");
        }

        /// <summary>
        /// Logs the P09_LOCKUNLOCK page event only for the "Downloaded" list and only when "appId"
        /// is present. It does not set kpiPageName.
        /// </summary>
        private void SetKPIPageName(Dictionary<string, string> param)
        {
            ATWidgetLogger.Error("SetKPIPageName");
            if (param.ContainsKey("listType") && param["listType"].Equals("Downloaded") && param.ContainsKey("appId"))
            {
                String appId = param["appId"];
                JsonObject parameters = new JsonObject();
                parameters["appid"] = appId;
                AppsTabKPILogger.Instance.AddEventLog("P09_LOCKUNLOCK", parameters);
            }
        }
    }
}
