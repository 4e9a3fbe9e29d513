/*
 * Shows one bottom popup built from a JSON request and reports what happens to it through the
 * callback given at Init. Show parses the request into fields, builds or reuses the popup, sends a
 * shown event and starts an auto-hide timer. Clicks and focus changes are sent as further events,
 * and each focus change restarts the timer. Hide can be reached from the caller, the Back key or
 * the timer; it removes the popup, sends a hidden event and drops the parent, callback and timer.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using System.Collections.Generic;
using System;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.MessageBox
{
    public class MessageBoxView
    {
        /// <summary>
        /// The plugin always uses this one instance, so its fields hold a single request and each
        /// Show overwrites them.
        /// </summary>
        public static MessageBoxView Instance = new MessageBoxView();
        private string callerName = "";
        private PopupBottom popup;
        private Layout bgView;
        private string title = "";
        private string message = "";
        private string popupType = "";
        private List<string> buttonList = new List<string>();
        private UIPlugInEventHandler MsgBoxCallBack;
        private Timer timer;
        private int defaultFocus;
        private int buttonNum;
        /// <summary>
        /// The auto-hide delay is in milliseconds, so 60000 is 60 seconds; InitParams restores it
        /// when a request gives no timer.
        /// </summary>
        private uint mSeconds = 60000;
        /// <summary>
        /// Starts at -1, so the first focus event after a Show only raises it to 0 and is not
        /// reported.
        /// </summary>
        private int focusTimes = -1;
        private string preset = "";
        private string ThemeCustomAreaColorChip = "";

        // default constructors;
        public MessageBoxView()
        {

        }

        public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SAFCommonPlugin version: 5.24.10290");
            bgView = (Layout)parentView;
            callerName = callerID;
            MsgBoxCallBack = callback;
        }

        public void Show(object viewinfo = null)
        {
            PluginLogger.I("");
            if (viewinfo == null)
            {
                // A null request does nothing: it creates no popup, sends no event and starts no
                // timer.
                return;
            }

            SetParams(viewinfo);
            CreateMsgBox();

            JsonObject resObj = new JsonObject();
            resObj["popupType"] = popupType;
            resObj["title"] = title;
            resObj["message"] = message;
            // Names the default-focused button only when defaultFocus is a valid index; for
            // example, defaultFocus 2 with two buttons gives an empty string.
            resObj["buttonText"] = (defaultFocus >= 0 && defaultFocus < buttonList.Count) ? buttonList[defaultFocus] : "";
            resObj["eventType"] = CommonDefines.EVENT_MSGBOX_SHOWN;
            resObj["preset"] = preset;
            MsgBoxCallBack?.Invoke((object)null, resObj);

            StartTimer(mSeconds);
        }

        private void SetParams(object mdata)
        {
            PluginLogger.I("");
            if (mdata == null){
                return;
            }
            // Resets every request field except the color chip, which is reassigned below, so
            // nothing from a previous request carries over.
            InitParams();
            // Parse throws on text that is not JSON, and AsObject throws if the top-level value is
            // not an object.
            JsonObject msg = JsonObject.Parse(mdata.ToString()).AsObject();
            if(msg == null){
                return;
            }
            PluginLogger.I("data: " + msg);
            // A missing key leaves popupType, title, message and the color chip null rather than
            // empty.
            popupType = msg["popupType"]?.ToString();
            // preset
            if (msg["preset"] != null && !string.IsNullOrEmpty(msg["preset"].ToString()))
            {
                preset = msg["preset"].ToString();
            } else {
                preset = "P_PopupBasicBottom_01";
            }
            ThemeCustomAreaColorChip = msg["ThemeCustomAreaColorChip"]?.ToString();
            //title
            title = msg["title"]?.ToString();
            message = msg["message"]?.ToString();
            //timer
            if(msg["timer"] != null){
                // These explicit JsonNode conversions throw if the value is not a number that fits
                // the target type.
                mSeconds = (uint)msg["timer"];
            }
            //buttonNum
            if(msg["buttonNum"] != null){
                buttonNum = (int)msg["buttonNum"];
            }
            // defaultFocus
            if(msg["defaultFocus"] != null){
                defaultFocus = (int)msg["defaultFocus"];
            }
            // buttonText
            for(int i = 0; i<buttonNum;i++){
                string buttonTextKey = "button" + i + "Text";
                if(buttonList != null){
                    buttonList.Add(msg[buttonTextKey]?.ToString());
                }
            }
            PluginLogger.I("popupType = " + popupType           + " ,title = " + title                  + " ,message = " + message 
                            + ",buttonNum = " + buttonNum          + ",defaultFocus = "        + defaultFocus + ", timer(ms) = "+mSeconds);
            PluginLogger.I("preset = " + preset                 + ",ThemeCustomAreaColorChip = "        + ThemeCustomAreaColorChip);
        }
        private void CreateMsgBox()
        {
            PluginLogger.I("");
            // The popup is created once and reused until Hide. The preset and the ButtonEvent
            // subscription therefore apply only on creation, and a second Show without Hide keeps
            // the first preset.
            if(popup == null)
            {
                popup = new PopupBottom(preset);
                popup.Name = CommonDefines.NAME_POPUP_MESSAGEBOX;
                popup.ButtonEvent += ButtonEventHandler;
            }
            popup.TitleText = title;
            if(!string.IsNullOrEmpty(ThemeCustomAreaColorChip)){
                popup.ThemeCustomAreaColorChip = ThemeCustomAreaColorChip;
            }
            popup.MessageText = message;
            // ButtonCount is set before the texts, and null entries from missing keys are skipped.
            popup.ButtonCount = buttonNum;
            for(int i = 0; i<buttonNum; i++)
            {
                if(buttonList[i] != null){
                    popup.SetButtonText(i,buttonList[i]);
                }
            }
            if(bgView != null)
            {
                bgView.Add(popup);
                // Removing the handler before adding it keeps a single key handler when Show runs
                // again on the same parent.
                bgView.KeyEvent -= BgViewKeyEventHandler;
                bgView.KeyEvent += BgViewKeyEventHandler; 
                bgView.UpdateLayout();
            }
            popup.FocusedButtonIndex = defaultFocus;
        }

        private bool BgViewKeyEventHandler(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.State = " + e.Key.State +". e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            // Only a Back key press (XF86Back, key down) is consumed and closes the popup; every
            // other key returns false.
            if(e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back")){
                Hide();
                return true;
            }
            return false;
        }
        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            PopupBase source = sender as PopupBase;
            if(null == source) {
                PluginLogger.E("source is null");
                return;
            }
            if(e.EventType == PopupBase.EventTypes.Click)
            {
                PluginLogger.I("popupType = "+popupType+", source.Name = " + source.Name + ", FocusButtonIndex = " + e.ButtonIndex);
                JsonObject resObj = new JsonObject();
                resObj["popupType"] = popupType;
                resObj["eventType"] = CommonDefines.EVENT_MSGBOX_BUTTON_CLICKED;
                resObj["FocusButtonIndex"] = e.ButtonIndex;
                MsgBoxCallBack?.Invoke((object)null, resObj);
            }
            else if(e.EventType == PopupBase.EventTypes.Focus)
            {
                PluginLogger.I("source.Name =" + source.Name + ", FocusButtonIndex =" + e.ButtonIndex);
                // Every focus event is counted and restarts the auto-hide timer, but only events
                // after the first are reported, each with that button's text from buttonList.
                focusTimes++;
                PluginLogger.I("focusTimes="+focusTimes);
                //timer restart
                StartTimer(mSeconds);
                if(focusTimes > 0)
                {
                    JsonObject resObj = new JsonObject();
                    resObj["popupType"] = popupType;
                    resObj["eventType"] = CommonDefines.EVENT_MSGBOX_BUTTON_FOCUS_CHANGED;
                    resObj["buttonText"] = buttonList[e.ButtonIndex];
                    resObj["FocusButtonIndex"] = e.ButtonIndex;
                    MsgBoxCallBack?.Invoke((object)null, resObj);
                }
            }
        }

        private void InitParams()
        {
            PluginLogger.I("");
            popupType = "";
            title = "";
            message = "";
            if(buttonList != null && buttonList.Count > 0){
                buttonList.Clear();
            }
            buttonNum = 0;
            defaultFocus = 0;
            mSeconds = 60000;
            focusTimes = -1;
            preset = "";
        }
        /// <summary>
        /// The hidden event is sent only when a popup exists, and before the callback is cleared.
        /// Because the parent and callback are then dropped, a later Show needs a new Init to
        /// attach the popup and report events.
        /// </summary>
        public void Hide()
        {
            PluginLogger.I("");
            if(popup != null){
                popup.ButtonEvent -= ButtonEventHandler;
                bgView?.Remove(popup);
                popup.Dispose();
                popup = null;
                JsonObject resObj = new JsonObject();
                resObj["popupType"] = popupType;
                resObj["eventType"] = CommonDefines.EVENT_MSGBOX_HIDDEN;
                MsgBoxCallBack?.Invoke((object)null, resObj);
            }
            if(bgView != null){
                bgView.KeyEvent -= BgViewKeyEventHandler; 
                bgView = null;
            }
            StopTimer();
            MsgBoxCallBack = null;     
            callerName = "";
        }

        private void StartTimer(uint mSeconds)
        {
            // Any running timer is stopped first, so at most one exists and each call restarts the
            // full delay.
            StopTimer();
            PluginLogger.I("CreateTimer! ");
            timer = new Timer(mSeconds);
            timer.Tick += TimerTick;
            timer.Start();
        }

        public void StopTimer()
        {
            if (timer == null)
            {
                return;
            }

            timer.Stop();
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;

        }

        private bool TimerTick(object source, EventArgs e)
        {
            PluginLogger.I("");
            // When the delay runs out the popup is hidden, and returning false keeps the NUI timer
            // from repeating.
            Hide();
            return false;
        }
    }
}
