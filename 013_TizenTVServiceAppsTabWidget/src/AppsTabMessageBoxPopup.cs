/*
 * Shows a system message box through the "SAFMessageBoxPlugin" UI plug-in and turns the plug-in's
 * JSON events into hiding, voice guidance and reply-callback results. Show copies the wanted keys
 * from its parameter dictionary into fields and creates the plug-in once. It then calls
 * CreatePopupEx and gives dimView to the plug-in, shows it with JSON from
 * AppsTabMsgBoxInfoProvider for the current popupType, and registers MsgBoxCallback as the event
 * handler. MsgBoxCallback reads each event and dispatches on its eventType. A click runs OnHide
 * and then ButtonClicked, which switches on popupType to build the reply.
 * AppsTabMessageBoxPopupInfo wires the single popup instance to its widget-info show and hide
 * events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.Sso;
using Tizen.NUI;

using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    internal class AppsTabMessageBoxPopup : AppsTabPopupEx
    {
        /// <summary>
        /// Created eagerly; AppsTabMessageBoxPopupInfo subscribes to this object's Show and OnHide,
        /// so every call goes through this one shared object.
        /// </summary>
        private static AppsTabMessageBoxPopup instance = new AppsTabMessageBoxPopup();
        /// <summary>
        /// Set after the plug-in is shown and cleared by Destroy, so teardown runs once even when
        /// OnHide is reached twice, for example from a click and then a hidden event.
        /// </summary>
        private bool bShowing;
        /// <summary>
        /// Stays false when CreateUIPlugIn throws, so the next Show tries again to create the
        /// plug-in.
        /// </summary>
        private bool bInit;
        private UIPlugIn msgboxPlugIn;
        /// <summary>
        /// Set from the "type" parameter in Show and may be replaced by an event's popupType; it
        /// selects the message-box JSON, the click handling and the KPI log, and Destroy resets it
        /// to eMsgBoxTypeNone.
        /// </summary>
        private ATWidgetCommonDefine.MsgBoxType popupType;
        private Timer commondTimer;
        /// <summary>
        /// Command that the timer later replays through AppsTabWidget.OnCommand together with the
        /// saved _param and _pageCB.
        /// </summary>
        private string command = "";
        private string data = string.Empty;
        private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";

        /// <summary>
        /// Kept across Show calls when the key is absent; it goes to the info provider and, for the
        /// delete-apps popup, back to the caller inside the click result.
        /// </summary>
        private JsonObject extraParams;
        public AppsTabMessageBoxPopup()
        {
            ATWidgetLogger.Error(" ");           
        }

        public static AppsTabMessageBoxPopup Instance
        {
            get
            {
                return instance;
            }
        }
        private void Init()
        {
            ATWidgetLogger.Error("Init");
            try
            {
                if (!bInit)
                {
                    msgboxPlugIn = Tizen.TV.Service.SAFSdk.UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                    bInit = true;
                }
            }
            catch(Exception e)
            {
                ATWidgetLogger.Error("Exception : ", e.Message);
            }
        }

        /// <summary>
        /// Only keys present in the dictionary are copied, so because the object is shared, a
        /// missing "command" or "data" keeps the value from an earlier call.
        /// </summary>
        public void Show(Dictionary<string, string> messageBoxPopupParam, ServiceManager.ReplyCallback callback = null)
        {
            ATWidgetLogger.Error("Show");
            _param = messageBoxPopupParam;
            _pageCB = callback;

            if(messageBoxPopupParam.ContainsKey("command"))
            {
                command = messageBoxPopupParam["command"];
            }
            
            if (messageBoxPopupParam.ContainsKey("type"))
            {
                ATWidgetLogger.Error(messageBoxPopupParam["type"]);
                // A failed parse leaves type at 0, so "abc" selects the MsgBoxType with value 0
                // instead of throwing.
                int.TryParse(messageBoxPopupParam["type"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int type);
                popupType = (ATWidgetCommonDefine.MsgBoxType)type;
            }

            if (messageBoxPopupParam.ContainsKey("prev_group_id"))
            {
                _pre_group_id = messageBoxPopupParam["prev_group_id"];
            }

            if (messageBoxPopupParam.ContainsKey("content_id"))
            {
                _content_id = messageBoxPopupParam["content_id"];
            }

            if (messageBoxPopupParam.ContainsKey("content_title"))
            {
                _content_title = messageBoxPopupParam["content_title"];
            }

            if (messageBoxPopupParam.ContainsKey("data"))
            {
                data = messageBoxPopupParam["data"];
            }

            ATWidgetLogger.Error("param.ContainsKey('extraParams' ):" + messageBoxPopupParam.ContainsKey("extraParams") );
            if (messageBoxPopupParam.ContainsKey("extraParams"))
            {
                // Parse throws on malformed JSON and AsObject throws when the root is not an
                // object; nothing here catches either, so Show ends before the plug-in is shown.
                extraParams = JsonNode.Parse(messageBoxPopupParam["extraParams"]).AsObject();
                ATWidgetLogger.Error("extraParams :" + extraParams.ToFullString());
            }
           
            Init();

            // When plug-in creation failed, nothing is shown and bShowing stays false, so a later
            // Destroy does nothing.
            if (msgboxPlugIn != null)
            {                
                // Runs before msgboxPlugIn.Init because Init is handed dimView as its parent view.
                CreatePopupEx();
                msgboxPlugIn.Init(dimView, null, MsgBoxCallback);
                msgboxPlugIn.Show(GetMsgData());
                bShowing = true;
            }

            // Runs whether or not the plug-in was shown.
            SetKPIPageName();
            ATWidgetLogger.Error("ShowMsgBox end.");
        }

         protected override void CreatePopup()
        {
            ATWidgetLogger.Error("CreatePopup");
        }

        protected override void CreateCustomArea()
        {
            ATWidgetLogger.Error("CreateCustomArea");
        }

        public override void OnShow()
        {
            ATWidgetLogger.Error("OnShow");
        }

        /// <summary>
        /// Reached from the plug-in's hidden and clicked events and from the widget-info OnHide
        /// event.
        /// </summary>
        public override void OnHide()
        {
            ATWidgetLogger.Error("OnHide");
            Destroy();
        }

        protected override void Destroy()
        {
            ATWidgetLogger.Error("");
            try
            {
                // Only the first call after a successful Show tears down, so repeated hide
                // requests neither hide the plug-in twice nor call base.Destroy twice.
                if (bShowing)
                {
                    bShowing = false;

                    popupType = ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNone;

                    StopTimer();

                    // The plug-in is hidden before the base popup is destroyed.
                    HideMsgBox();
                    base.Destroy();
                    kpiPageName = "";

                }
            }
            catch(Exception e)
            {
                // Exceptions during teardown are logged and swallowed, and bShowing has already
                // been cleared.
                ATWidgetLogger.Error("error message : ", e.Message);
            }
        }

        private void HideMsgBox()
        {
            ATWidgetLogger.Error("");
            if (msgboxPlugIn != null)
            {
                msgboxPlugIn.Hide();
            }
            ATWidgetLogger.Error( "HideMsgBox end.");
        }

        /// <summary>
        /// The event object's string form must be a JSON object; a string that is not JSON makes
        /// Parse throw, and events without eventType are ignored.
        /// </summary>
        private void MsgBoxCallback(object sender, object obj)
        {
            ATWidgetLogger.Error("obj : ", obj.ToString());

            JsonObject val = JsonNode.Parse(obj.ToString()).AsObject();
            ATWidgetLogger.Error("val = ", val?.ToFullString());

            if (val == null || val["eventType"] == null)
            {
                return;
            }
            
            // Default preset; the small-bottom preset leaves the title out of the spoken text.
            string preset = "P_PopupSmallBottom_01";
            if (val["preset"] != null)
            {
                preset = (string)val["preset"];
            }
            ATWidgetLogger.Error("preset = " + preset);

            string eventType = (string)val["eventType"];
            ATWidgetLogger.Error("eventType = ", eventType);

            if (val["popupType"] != null)
            {
                // An event's popupType overrides the one from Show; an unparsable value becomes 0.
                int.TryParse(AppsJsonNode.ToFullString(val["popupType"]), NumberStyles.Any, CultureInfo.InvariantCulture, out int type);
                popupType = (ATWidgetCommonDefine.MsgBoxType)type;
                ATWidgetLogger.Error("popupType = ", FSLogger.GetEnumName(popupType));
            }

            // Stays 0 when FocusButtonIndex is missing, so such a click counts as the first
            // button.
            int buttonIndex = 0;
            if (val["FocusButtonIndex"] != null)
            {
                buttonIndex = (int)val["FocusButtonIndex"];
                ATWidgetLogger.Error("buttonIndex = ", buttonIndex.ToString()??"");
            }

            string title = "";
            if (val["title"] != null)
            {
                title = (string)val["title"];
                ATWidgetLogger.Error("title = ", title);
            }

            string message = "";
            if (val["message"] != null)
            {
                message = (string)val["message"];
                ATWidgetLogger.Error("message = ", message);
            }

            string buttonText = "";
            if (val["buttonText"] != null)
            {
                buttonText = (string)val["buttonText"];
                ATWidgetLogger.Error("buttonText = ", buttonText??"");
            }

            if (eventType == EVENT_MSGBOX_HIDDEN)
            {
                OnHide();
                return;
            }
            else if (eventType == EVENT_MSGBOX_SHOWN)
            {
                if (AppsPPUtils.Instance.IsTTSOn())
                {
                    StringBuilder voiceGuide = new StringBuilder();
                    // Example: message "Delete\napp?" with buttonText "OK" gives "Delete app?,OK "
                    // followed by the TV_SID_BUTTON text.
                    if (preset == "P_PopupSmallBottom_01")
                    {
                        voiceGuide.Append(message?.Replace("\n", " ")).Append(",").Append(buttonText)
                            .Append(" ").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                    }
                    else
                    {
                        voiceGuide.Append(title).Append(",").Append(message?.Replace("\n", " ")).Append(",").Append(buttonText)
                            .Append(" ").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                    }

                    AppsPPUtils.Instance.TtsPlay(voiceGuide.ToString());
                    ATWidgetLogger.Error("VoiceGuide ~~~ : " + voiceGuide.ToString());
                }
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_FOCUS_CHANGED)
            {
                ATWidgetLogger.Error("buttonIndex = " + buttonIndex.ToString() + "TTSOn = " + AppsPPUtils.Instance.IsTTSOn().ToString());
                // Only reads out the focused button when the index is not negative and
                // text-to-speech is on.
                if (buttonIndex >= 0 && AppsPPUtils.Instance.IsTTSOn())
                {
                    string voiceGuide = "";
                    voiceGuide = buttonText + ", " + AppsLanguageResources.GetText("TV_SID_BUTTON");

                    AppsPPUtils.Instance.TtsPlay(voiceGuide);
                }
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_CLICKED)
            {
                OnHide();
                ButtonClicked(buttonIndex);
            }
        }

        /// <summary>
        /// Asks the provider for the message-box JSON for popupType and extraParams; the data field
        /// is only logged.
        /// </summary>
        private JsonObject GetMsgData()
        {
            ATWidgetLogger.Error("popupType : " + popupType.ToString());

            JsonObject jsonUIVal = AppsTabMsgBoxInfoProvider.Instance.GetMsgBoxInfo(popupType, extraParams);

            ATWidgetLogger.Error(data.ToString());

            return jsonUIVal;
        }

        /// <summary>
        /// Replies through InvokeReplyCB with a "button_clicked" entry whose value depends on
        /// popupType; indexes a type does not handle produce no reply.
        /// </summary>
        private void ButtonClicked(int buttonIndex)
        {
            ATWidgetLogger.Error("");

            Dictionary<string, string> popupResultParam = new Dictionary<string, string>();
            switch (popupType)
            {
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    {
                        JsonObject jsonVal = new JsonObject();
                        if (buttonIndex == 0)
                        {
                            jsonVal["button_title"] = "n";
                        }
                        else if (buttonIndex == 1)
                        {
                            jsonVal["button_title"] = "y";
                        }
                        return;
                    }
                // Index 0 replies "0" and index 1 replies "1"; any other index sends nothing.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate:
                    {
                        if (buttonIndex == 0)
                        {
                            popupResultParam.Add("button_clicked", "0");
                            InvokeReplyCB(popupResultParam);
                        }
                        else if (buttonIndex == 1)
                        {
                            popupResultParam.Add("button_clicked", "1");
                            InvokeReplyCB(popupResultParam);
                        }
                        return;
                    }
                // Only button 0 produces a reply.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeTermsAgreement:
                    {
                        if (buttonIndex == 0)
                        {
                            popupResultParam.Add("button_clicked", "0");
                            InvokeReplyCB(popupResultParam);
                        }
                        return;
                    }
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    {
                        if (buttonIndex == 0)
                        {
                            // The reply value is serialized JSON, for example
                            // {"buttonIdx":0,"param":{...}} carrying the extraParams given to
                            // Show.
                            JsonObject jsonVal = new JsonObject();
                            jsonVal["buttonIdx"] = 0;
                            jsonVal["param"] = extraParams;
                            popupResultParam.Add("button_clicked", jsonVal.ToFullString());
                            InvokeReplyCB(popupResultParam);
                        }
                        return;
                    }
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp:
                    {
                        // Any index is forwarded as its decimal string, for example 2 becomes "2".
                        popupResultParam.Add("button_clicked", buttonIndex.ToString());
                        InvokeReplyCB(popupResultParam);
                        return;
                    }
                default:
                    break;
            }
        }


        private void LaunchSSOCallback(global::System.IntPtr userData, int result, int state)
        {
            ATWidgetLogger.Error("result & state & command:", result + " " + state + " " + command);

            // The saved command is replayed only when the SSO status reports Login, after a delay
            // of 1000 ms by default.
            if (Sso.Sso.GetLoginStatus() == (int)SsoLoginStatus.Login)
            {
                StartCommondTimer();
            }
        }

        private void StartCommondTimer(uint time = 1000)
        {
            ATWidgetLogger.Error("StartTime !!!" );
            // Any running timer is stopped first, so only one replay is pending at a time.
            StopCommondTimer();
            commondTimer = new Timer(time );
            commondTimer.Tick += CommondTimerTick;
            commondTimer.Start();
        }
        
        private void StopCommondTimer()
        {
            ATWidgetLogger.Error("StopTimer !!!");
            if (commondTimer != null)
            {
                commondTimer.Stop();
                commondTimer.Tick -= TimerTick;
                commondTimer.Dispose();
                commondTimer = null;
            }
        }

        private bool CommondTimerTick(object source, EventArgs e)
        {
            ATWidgetLogger.Error("TimerTick !!!");
            // Sends the stored command, parameters and reply callback back to the AppsTabWidget
            // singleton.
            Singleton<AppsTabWidget>.GetInstance().OnCommand(command, _param, _pageCB);
            // Returning false from a NUI Timer tick stops the timer, so the command is sent once
            // per start.
            return false;
        }

        private void SetKPIPageName()
        {
            ATWidgetLogger.Error("");
            // Logs the "P11_UPDATE" KPI event only for the update popup.
            if (popupType == ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate)
            {
                AppsTabKPILogger.Instance.AddEventLog("P11_UPDATE", null);
            }
        }
    }

    /// <summary>
    /// Widget-info entry under the command name "AppsTabMessageBoxPopupInfo" that sends its show
    /// and hide events to the shared popup instance.
    /// </summary>
    public class AppsTabMessageBoxPopupInfo : AppsTabWidgetInfo
    {
        private static AppsTabMessageBoxPopupInfo instance = new AppsTabMessageBoxPopupInfo();
        public static AppsTabMessageBoxPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabMessageBoxPopupInfo()
        {
            ATWidgetLogger.Error("AppsTabMessageBoxPopupInfo");
            Command = "AppsTabMessageBoxPopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";

            // The subscriptions are made in the constructor, so every AppsTabMessageBoxPopupInfo
            // created adds another handler pair on the same popup.
            OnShow += AppsTabMessageBoxPopup.Instance.Show;
            OnHide += AppsTabMessageBoxPopup.Instance.OnHide;
        }
    }
}
