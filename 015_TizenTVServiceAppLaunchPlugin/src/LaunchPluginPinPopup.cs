/*
 * Shows a child-lock PIN popup over a dim layer, checks four entered digits against the channel
 * lock PIN from system settings, and reports the outcome to a caller's callback as a JSON string
 * with a "result" code. CreatePinPopup builds a full-screen transparent layout that catches keys,
 * places a bottom popup with a single Cancel button inside it, adds a four-digit Pin1Line to the
 * popup's custom area and focuses it, then starts a 60-second inactivity timer. When the fourth
 * digit arrives the digits are compared, and a 10 ms timer defers CheckResult. CheckResult either
 * hides the view, unlocks appId and reports CHILD_LOCK_UNLOCK_APP, or shows the incorrect-PIN
 * message and clears the digits. Back, Cancel and the timeout all end in HideView, which disposes
 * every view and timer and tells LaunchPluginPopupController the popup is gone; Back and Cancel
 * also report DISMISS, while the timeout reports nothing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Information;
using static Tizen.TV.Service.AppLaunchPlugin.LaunchDefines;
using Tizen.TV.Service.AppLaunchPlugin;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// One shared instance serves every PIN popup, so all fields carry over between popups and are
    /// only reset where HideView or CreatePinPopup resets them.
    /// </summary>
    class LaunchPluginPinPopup
    {
        /// <summary>
        /// Created eagerly, so the constructor reads the PIN from system settings when the type is
        /// first used.
        /// </summary>
        private static LaunchPluginPinPopup instance = new LaunchPluginPinPopup();
        public static LaunchPluginPinPopup Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Set from the "appId" entry of each CreatePinPopup request and passed to UnlockApp when
        /// the PIN matches; HideView does not clear it.
        /// </summary>
        private string appId = "";

        private PopupBase pinBasePopup = null;
        private Layout pinBaseBgView = null;
        private Pin1Line pinLine1 = null;
        private ComponentBase pinCustomerCmp = null;

        /// <summary>
        /// Lock PIN digits, filled in the constructor and read again each time the popup is created.
        /// </summary>
        private int[] pinPassword = { 0, 0, 0, 0 };
        /// <summary>
        /// Written when the fourth digit arrives and read only by CheckResult after the delay timer
        /// fires.
        /// </summary>
        private bool isInputtedPinsCorrect = false;
        /// <summary>
        /// Inactivity timer; every key-up other than Back restarts it, and when it fires the popup
        /// closes without invoking the callback.
        /// </summary>
        private Timer pinPopupTimer = null;

        /// <summary>
        /// One-shot 10 ms timer that runs CheckResult after the fourth digit.
        /// </summary>
        private Timer delayCheckT = null;

        /// <summary>
        /// Static, so it outlives a single popup. CreatePinPopup replaces any earlier delegate with
        /// the one it is given.
        /// </summary>
        private static Action<string> popupCallback = null;


        /// <summary>
        /// Runs once, when the static instance is created. CreatePinPopup reads the PIN again, so a
        /// PIN later changed in settings is used.
        /// </summary>
        public LaunchPluginPinPopup()
        {
            LaunchPluginLogger.Log("");
            ReadPinPassword();
        }

        /// <summary>
        /// Parses the first four characters of the stored PIN one digit at a time, e.g. "1234"
        /// gives {1, 2, 3, 4}; a string shorter than four characters throws
        /// IndexOutOfRangeException, and a non-digit character throws FormatException.
        /// </summary>
        private void ReadPinPassword()
        {
            string pinCode = "0000";
            SystemSettings.GetValueString(SystemSettingsKey.ChannelLockPinNumber, out pinCode);
            for (int i = 0; i < 4; i++)
            {
                pinPassword[i] = Int32.Parse(pinCode[i].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A null param returns before anything is shown and before the callback is stored, so that
        /// caller never hears back.
        /// </summary>
        public void CreatePinPopup(LitJson.JsonData param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log("");
            if (param == null)
            {
                return;
            }
            appId = param["appId"].ToString();

            ReadPinPassword();

            // Any delegate from an earlier call is dropped, so only the current caller is invoked.
            popupCallback = cb;

            // The dim layer goes on first and the popup parent is raised above it, so the popup
            // views added next draw on top.
            LaunchPluginDimView.Instance.RenderDim();
            LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
            // Must run before RenderPinPopup, which adds the popup into pinBaseBgView.
            RenderBaseBgView();
            RenderPinPopup();
            StartTimer();
            PlayVoiceGuide();
        }

        private void RenderBaseBgView()
        {
            LaunchPluginLogger.Log("");
            // Fills the popup parent and carries KeyEventHandler, so Back, Left and key-ups reach
            // the popup logic while it is shown.
            pinBaseBgView = new Layout(LayoutTypes.AbsoluteLayout);
            pinBaseBgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            pinBaseBgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            pinBaseBgView.BackgroundColor = Color.Transparent;
            pinBaseBgView.LayoutParam.Align = Aligns.Center;
            pinBaseBgView.KeyEvent += KeyEventHandler;

            LaunchPluginCommonUtils.GetPopupParent().Add(pinBaseBgView);

        }

        private void RenderPinPopup()
        {
            LaunchPluginLogger.Log("");
            // The single button at index 0 is Cancel; OnPopupButtonClicked treats index 0 as a
            // dismiss.
            pinBasePopup = new PopupBottom("P_PopupBasicBottom_01");
            pinBasePopup.UnitSize = new UnitSize(LaunchPluginOSDDefines.PIN_POPUP_W, LaunchPluginOSDDefines.PIN_POPUP_H);
            pinBasePopup.TitleText = ResourcesMgr.GetText("COM_SID_UNLOCK_M_UNLOCK");
            pinBasePopup.MessageText = ResourcesMgr.GetText("TV_SID_ENTER_PIN_UNLOCK_SELECTED_ITEM");
            pinBasePopup.ButtonCount = 1;
            pinBasePopup.SetButtonText(0, ResourcesMgr.GetText("COM_SID_CANCEL"));
            pinBaseBgView.Add(pinBasePopup);
            // Needs pinBasePopup to exist, since the PIN line is added to its custom area.
            RenderPinLine1();
            // When the custom area is laid out, OnRelayout resizes the PIN line to match it.
            pinCustomerCmp = pinBasePopup.GetElement("Custom");
            if (pinCustomerCmp != null)
            {
                pinCustomerCmp.Relayout += OnRelayout;
            }
            pinBasePopup.ButtonEvent += PopupButtonEventHandler;
            LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();

            // Focus starts on the digit entry, so the first key presses go to the PIN line.
            if (pinLine1 != null)
            {
                FocusManager.Instance.SetCurrentFocusView(pinLine1);
            }
        }

        /// <summary>
        /// Back on key-down hides the popup, reports DISMISS and consumes the key. Left on key-down
        /// moves focus to the PIN line and is not consumed. Every other key-up restarts the
        /// inactivity timer and is consumed.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            LaunchPluginLogger.Log(e.Key.KeyPressedName
                + " [KeyState] : " + e.Key.State.ToString()
                + " [KeyTime] : " + e.Key.Time);

            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        HideView();
                        JsonNode response = new JsonObject();
                        response["result"] = (int)ToastMessageCode.DISMISS;
                        popupCallback?.Invoke(AppsJsonNode.ToFullString(response));
                        return true;
                    }
                    else if (e.Key.KeyPressedName.Equals("Left"))
                    {
                        OnFocusCustomerComponent(source, e);
                    }
                    break;

                case Key.StateType.Up:
                    // Any key activity, including digits and arrows, gives the user another full
                    // 60 seconds.
                    if (e.Key.KeyPressedName != "XF86Back")
                    {
                        StartTimer();
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Speaks the title and the message joined by a comma, only when TTS is on.
        /// </summary>
        private void PlayVoiceGuide()
        {
            if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(pinBasePopup.TitleText).Append(",").Append(pinBasePopup.MessageText);
                LaunchPluginTTSWrapper.GetInstance().Play(sb.ToString(), false);
            }
        }

        /// <summary>
        /// Hide PIN Popup
        /// </summary>
        public void HideView()
        {
            // Safe to call when nothing is shown: the dim layer and both timers are always
            // cleared, but views are torn down only while pinBaseBgView exists.
            // LaunchPluginPopupController calls this before every new popup.
            LaunchPluginLogger.Log("");

            LaunchPluginDimView.Instance.DestroyDim();
            StopTimer();
            StopDelayTimer();
            if (pinBaseBgView != null)
            {
                if (pinLine1 != null)
                {
                    // Handlers are detached before each component is disposed, so a disposed view
                    // raises no more events here.
                    pinLine1.PinInputEvent -= OnPinInputEvent;
                    LaunchPluginCommonUtils.ComponentDispose(pinLine1);
                    pinLine1 = null;
                }
                if (pinCustomerCmp != null)
                {
                    pinCustomerCmp.Relayout -= OnRelayout;
                    LaunchPluginCommonUtils.ComponentDispose(pinCustomerCmp);
                    pinCustomerCmp = null;
                }
                if (pinBasePopup != null)
                {
                    pinBasePopup.ButtonEvent -= PopupButtonEventHandler;
                    LaunchPluginCommonUtils.ComponentDispose(pinBasePopup);
                    pinBasePopup = null;
                }
                LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();

                // Gives focus back to the widget recorded as last focused before the popup's own
                // views are disposed.
                View focusWgt = LaunchPluginCommonUtils.GetLastFocusWgt();
                LaunchPluginLogger.Log("focusWgt:" + focusWgt);
                FocusManager.Instance.SetCurrentFocusView(focusWgt);

                pinBaseBgView.KeyEvent -= KeyEventHandler;
                LaunchPluginCommonUtils.ComponentDispose(pinBaseBgView);
                pinBaseBgView = null;

                // Clears the controller's "popup shown" flag, so its next HideBasicPopup skips all
                // views.
                LaunchPluginPopupController.Instance.HidePopup();
            }
        }

        protected void SetFocusRule()
        {
            LaunchPluginLogger.Log("pinLine1 =" + pinLine1);
            FocusManager.Instance.SetCurrentFocusView(pinLine1);
        }

        /// <summary>
        /// Copies the custom area's unit size onto the PIN line, so the digit boxes fill the area
        /// after each relayout.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            FluxView cmpsender = sender as FluxView;
            if (cmpsender != null)
            {
                int customWidth = cmpsender.UnitSize.Width;
                int customHeight = cmpsender.UnitSize.Height;

                LaunchPluginLogger.Log("Height = " + customHeight + ",width :" + customWidth);

                if (pinLine1 != null)
                {
                    pinLine1.UnitSizeWidth = customWidth;
                    pinLine1.UnitSizeHeight = customHeight;
                    pinLine1.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// HideView nulls pinLine1, so each new popup gets a fresh four-digit line; Show is called
        /// whether the line was new or reused.
        /// </summary>
        private void RenderPinLine1()
        {
            LaunchPluginLogger.Log("");

            if (pinLine1 == null)
            {
                pinLine1 = new Pin1Line("C_PIN1Line_01", 4);
                pinLine1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                pinLine1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                pinLine1.Focusable = true;

                pinLine1.MessageText = "";

                pinLine1.PinInputEvent += OnPinInputEvent;
                pinLine1.UpdateLayout();

                pinBasePopup.AddToCustom(pinLine1);
            }


            if (pinLine1 != null)
            {
                pinLine1.Show();
            }
        }

        /// <summary>
        /// Index 4 means the fourth digit was entered. Example: stored {1,2,3,4} and entered
        /// {1,2,0,4} stop at i = 2 and set isInputtedPinsCorrect to false.
        /// </summary>
        private void OnPinInputEvent(object sender, int index)
        {
            LaunchPluginLogger.Log("TV.FLUX.Example  index = " + index);
            if (index == 4)
            {
                // The second CreateDelayTimer call below replaces this timer, so CheckResult runs
                // once and sees the new comparison result.
                CreateDelayTimer();
            }

            //input voice
            if (index > 0 && index < 5 && LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                LaunchPluginTTSWrapper.GetInstance().Play(ResourcesMgr.GetText("COM_SID_STAR"), false);
            }

            if (index == 4)
            {
                Pin1Line cmpsender = sender as Pin1Line;
                if (cmpsender != null)
                {
                    int[] tmpInly = cmpsender.GetInputtedPins();

                    int length = 0;
                    if (tmpInly != null)
                    {
                        length = tmpInly.Length;
                    }
                    isInputtedPinsCorrect = true;
                    for (int i = 0; i < length; i++)
                    {
                        LaunchPluginLogger.I("i = " + i);
                        if (tmpInly[i] != pinPassword[i])
                        {
                            isInputtedPinsCorrect = false;
                            break;
                        }
                    }
                    CreateDelayTimer();

                }
            }
        }

        /// <summary>
        /// StopDelayTimer always leaves delayCheckT null first, so each call starts a fresh timer
        /// and at most one is pending.
        /// </summary>
        private void CreateDelayTimer()
        {
            StopDelayTimer();
            if (delayCheckT == null)
            {
                delayCheckT = new Timer(10);
                delayCheckT.Tick += DelayTimerTick;
                delayCheckT.Start();
            }
        }

        private void StopDelayTimer()
        {
            if (delayCheckT != null)
            {
                delayCheckT.Stop();
                delayCheckT.Tick -= DelayTimerTick;
                delayCheckT.Dispose();
                delayCheckT = null;
            }
        }


        /// <summary>
        /// Returning false makes the NUI timer stop after this single tick.
        /// </summary>
        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            CheckResult();
            return false;
        }

        /// <summary>
        /// On a match, HideView runs first; then the accepted message is spoken, the app is
        /// unlocked and the callback gets CHILD_LOCK_UNLOCK_APP. On a mismatch the popup stays open
        /// with the incorrect-PIN text and empty digits, and the inactivity timer keeps running.
        /// </summary>
        private void CheckResult()
        {
            LaunchPluginLogger.Log(" isInputtedPinsCorrect: " + isInputtedPinsCorrect);
            if (isInputtedPinsCorrect)
            {
                HideView();
                // play voice guide
                String text = ResourcesMgr.GetText("EVENT_PIN_ACCEPTED");
                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    LaunchPluginTTSWrapper.GetInstance().Play(text, false);
                }

                // update child lock
                JsonNode response = new JsonObject();
                response["result"] = (int)ToastMessageCode.CHILD_LOCK_UNLOCK_APP;
                // appId still holds the value from CreatePinPopup, because HideView leaves it
                // unchanged.
                LaunchPluginWasWrapper.Instance.UnlockApp(appId);
                popupCallback?.Invoke(AppsJsonNode.ToFullString(response));
                return;
            }
            else
            {
                string textresponse = ResourcesMgr.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG");
                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    LaunchPluginTTSWrapper.GetInstance().Play(textresponse, false);
                }
                LaunchPluginLogger.Log(" pin code is incorrect. ");
                pinBasePopup.MessageText = textresponse;
                pinLine1.ResetPins();
                return;
            }
        }

        /// <summary>
        /// Clicks go to the dismiss logic, and focus moves go to the spoken button label.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log("e.EventType:" + e.EventType);
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                OnPopupButtonClicked(sender, e);
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonFocusChanged)
            {
                OnPopupFocusChanged(sender, e);
            }
        }

        /// <summary>
        /// Left moves focus back from the Cancel button to the PIN line.
        /// </summary>
        private void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            LaunchPluginLogger.Log("");
            FocusManager.Instance.SetCurrentFocusView(pinLine1);
        }

        /// <summary>
        /// Cancel is the only button, so index 0 closes the popup and reports DISMISS, just like
        /// Back.
        /// </summary>
        private void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log("ButtonIndex: " + e.ButtonIndex);
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                if (e.ButtonIndex == 0)
                {
                    LaunchPluginLogger.Log("HidePopup");
                    HideView();
                    JsonNode response = new JsonObject();
                    response["result"] = (int)ToastMessageCode.DISMISS;
                    popupCallback?.Invoke(AppsJsonNode.ToFullString(response));
                }
            }
        }

        /// <summary>
        /// Every focus change speaks "Cancel" and "button", since Cancel is the only button.
        /// </summary>
        private void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            LaunchPluginLogger.Log("ButtonIndex: " + args.ButtonIndex);
            // play voice guide
            if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(ResourcesMgr.GetText("COM_SID_CANCEL")).Append(",").Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
                LaunchPluginTTSWrapper.GetInstance().Play(sb.ToString(), false);
            }
        }

        /// <summary>
        /// Stops any running timer first, so only one inactivity timer exists; the default of 60000
        /// ms is one minute from the latest start.
        /// </summary>
        public void StartTimer(uint millisecond = 60000)
        {

            StopTimer();
            // create timer
            LaunchPluginLogger.Log("CreateTimer! ");
            pinPopupTimer = new Timer(millisecond);
            pinPopupTimer.Tick += TimerTick;
            pinPopupTimer.Start();
        }

        /// <summary>
        /// Stop Timer
        /// </summary>
        public void StopTimer()
        {
            LaunchPluginLogger.Log("");
            if (pinPopupTimer != null)
            {

                pinPopupTimer.Stop();
                pinPopupTimer.Tick -= TimerTick;
                pinPopupTimer.Dispose();
                pinPopupTimer = null;
            }


        }

        /// <summary>
        /// Hides the popup without calling popupCallback; returning false ends the timer after this
        /// tick.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            LaunchPluginLogger.Log("");
            HideView();
            return false;
        }
    }
}
