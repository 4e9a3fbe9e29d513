/*
 * ViewManager is a single shared instance that owns the NUI window, the layout tree and a stack of
 * capsule views, and decides which view is on screen. Init must run first: it creates viewStack
 * and the exit timer, and builds the root layout in which every view is placed under baseLayout.
 * ShowView and ShowLLMQAView read the requested UI type or QA status, then either update the
 * current view or clear the stack and build a new one. They push the new view, show the window and
 * hook the key handler. The key handler, HandleBack and LowerWindow then pop, hide and dispose
 * views, and the vconf callback tracks the voice app's status and controls the timed exit after
 * speech ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Application;

namespace Tizen.TV.Service.CNCapsule
{
    class ViewManager
    {
        /// <summary>
        /// Created when the type is first used; its constructor subscribes to the wakeup-flag event
        /// and the voice-app vconf key, so those callbacks can fire before Init has run.
        /// </summary>
        public static readonly ViewManager Instance = new ViewManager();
        /// <summary>
        /// Read by ShowLLMQAView and LowerWindow to tell whether a QA view is already up; nothing
        /// in this class sets it.
        /// </summary>
        public  bool IsShowLLMQA = false;
        public RootLayout rootLayout;
        public Layout rootLayoutWrapper;
        public Layout baseLayout;
        public Layout fullBg;
        public Layout responseBase;
        /// <summary>
        /// Always the view on top of viewStack while one is shown, and the target of key and
        /// far-field callbacks; ClearViewStack and DisposeView leave it null.
        /// </summary>
        public IView curCapsuleView { get; set; }
        public bool exitOnVoiceKey { get; set; }

        public CommonToastView curToastView { get; set; }
        /// <summary>
        /// Set by a voice key press and reset to false at the start of ShowView and ShowLLMQAView.
        /// </summary>
        public bool voiceKeyPressed { get; set; }
        /// <summary>
        /// Set to true by SetTTSFinished and by a nonzero voice-app status change.
        /// </summary>
        public bool ttsFinished = false;
        /// <summary>
        /// SetTTSFinished checks this flag to decide whether to start the exit countdown; this
        /// class never sets it to true.
        /// </summary>
        public bool timeOut = false;
        public bool IsSupportAnimation = false;

        /// <summary>
        /// Non-generic stack of IView objects, created in Init; the top entry is the visible view.
        /// </summary>
        public Stack viewStack;
        public bool isGrabKey = false;
        /// <summary>
        /// Guards against adding KeyEventHandler to the window more than once.
        /// </summary>
        public bool isRegisterKeyEvent;
        /// <summary>
        /// Holds the text of the latest toast; it is assigned before the CommonToastView is
        /// constructed.
        /// </summary>
        public string StrToastText;

        /// <summary>
        /// Five-second timer whose tick raises the program exit event.
        /// </summary>
        public Timer exitTimerAfterTTS;
        /// <summary>
        /// String form of the vconf integer value; it stays null until the first change
        /// notification, so until then each view shown is still synced to the voice app.
        /// </summary>
        public string strVoiceAppStatus;

        public unsafe ViewManager()
        {
            Logger.Log("");

            EventMediator.ListenEvent(Events.EVENT_INIT_HANDLE_WAKEUP_FLAG, OnSetHandleWakeupFlag);
            // Subscribes to changes of the voice-app status key and passes a null user-data
            // pointer.
            Vconf.NotifyKeyChanged("db/voice-app/voice_app_status", OnUpDateVoiceAppState, (IntPtr)(void*)0);
        }

        private void OnSetHandleWakeupFlag(object o)
        {
            Logger.Log("");
            // A wakeup-flag event clears the far-field wakeup state of the current view, if one
            // exists.
            curCapsuleView?.HandleFarFieldWakeUp(false);
        }

        protected void RegisterEvent()
        {
            Logger.Log("");
            if (!isRegisterKeyEvent)
            {
                isRegisterKeyEvent = true;
                Window.Instance.KeyEvent += KeyEventHandler;
            }
        }

        protected void UnregisterEvent()
        {
            Logger.Log("");
            if (isRegisterKeyEvent)
            {
                Logger.Log("isRegisterKeyEvent is true");
                isRegisterKeyEvent = false;
                Window.Instance.KeyEvent -= KeyEventHandler;
            }
        }

        public void HandleVoiceAppShow(bool farfield)
        {
            Logger.Log("");
            // The far-field mode is stored before the view is notified, so the view can read it in
            // HandleFarFieldWakeUp.
            DataManager.Instance.bFarFieldVoice = farfield;

            curCapsuleView?.HandleFarFieldWakeUp(true);
        }

        public void HandleVoiceAppHide(bool farfield)
        {
            Logger.Log("");
            // Only far-field hides reach the view; other hides leave its wakeup state unchanged.
            if (farfield)
            {
                curCapsuleView?.HandleFarFieldWakeUp(false);
            }
        }

        private void KeyEventHandler(object sender, Window.KeyEventArgs e)
        {
            // Only key presses and releases are handled, and most actions fire on the press.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                string key = e.Key.KeyPressedName;
                switch (key)
                {
                    // Voice keys only record the press; no view action follows here.
                    case "XF86BTVoice":
                    case "XF86KeyBtFarVoice":
                        voiceKeyPressed = true;
                        break;
                    case "XF86Back":
                        HandleBack();
                        break;
                    case "XF86Exit":
                    case "XF86Home":
                        // Exit and Home raise the global exit event rather than popping views.
                        EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
                        break;

                    case "Up":
                        // Up is passed to the current view except in no-screen mode.
                        if (!TVStatusGetter.Instance.IsNoScreenMode())
                        {
                            curCapsuleView?.HandleBtnFromResView(key);
                        }
                        break;

                    case "XF86RaiseChannel":
                        // Channel keys are sent as LLM change commands over the message port.
                        MessagePortManager.Instance.SendChangeLLM("RaiseChannel");
                        break;
                    case "XF86LowerChannel":
                        MessagePortManager.Instance.SendChangeLLM("LowerChannel");
                        break;
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                // Of all key releases, only the BT voice key is acted on.
                if (e.Key.KeyPressedName == "XF86BTVoice")
                {
                    HandleVoiceAppHide(false);
                }
            }
        }

        public void HandleBack()
        {
            // With a single view, that view's Exit is called and the stack is left as it is; an
            // empty stack does nothing.
            if (viewStack.Count == 1)
            {
                (viewStack.Peek() as IView)?.Exit();
            }
            else if (viewStack.Count > 1)
            {
                // Order matters: the popped view is hidden, the new top becomes current and
                // resumes, and only then is the popped view disposed. Example: with stack [A, B]
                // and B on top, B is hidden, A resumes, then B is disposed and memory is
                // collected.
                IView view = viewStack.Pop() as IView;
                view?.HideView();

                curCapsuleView = viewStack.Peek() as IView;
                curCapsuleView?.Resume();

                view?.Dispose();
                FullGC();
            }
        }

        private void SetOrientation()
        {
            // Equality counts as landscape; any width below the threshold gives portrait.
            if (CommonDefine.UI.SCREEN_WIDTH_UNIT >= CommonDefine.UI.LANDSCAPE_SCREEN_WIDTH)
            {
                Logger.Log("landscape mode");
                CommonDefine.UI.ORIENTATION = CommonDefine.Orientation.Landscape;
            }
            else
            {
                Logger.Log("portait mode");
                CommonDefine.UI.ORIENTATION = CommonDefine.Orientation.Portrait;
            }
        }

        public void Init()
        {
            Logger.Log("");
            // Resets the stack and flags so that the first ShowView starts from a clean state.
            viewStack = new Stack();
            isGrabKey = false;
            isRegisterKeyEvent = false;

            // The window stays hidden until a view is shown.
            Window.Instance.Hide();

            exitTimerAfterTTS = new Timer(5000);
            exitTimerAfterTTS.Tick += ExitTimer_Tick;

            rootLayoutWrapper = new Layout(LayoutTypes.Linear);
            rootLayoutWrapper.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            rootLayoutWrapper.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            rootLayoutWrapper.LayoutParam.Align = Aligns.Center;
            rootLayoutWrapper.LayoutParam.ExpandWidthToUIArea = true;

            // Full-screen tinted background that starts fully transparent through Opacity 0.
            fullBg = new Layout(LayoutTypes.None)
            {
                BackgroundColor = new Color(0.067f, 0.173f, 0.271f, 0.98f),
                Opacity = 0
            };

            responseBase = new Layout(LayoutTypes.None);
            responseBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            responseBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            responseBase.LayoutParam.Align = Aligns.Center;
            responseBase.LayoutParam.ExpandWidthToUIArea = true;

            baseLayout = new Layout(LayoutTypes.None);
            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            baseLayout.LayoutParam.Align = Aligns.Center;
            baseLayout.LayoutParam.ItemGap = 0;
            baseLayout.LayoutParam.ExpandWidthToUIArea = true;

            // The root layout is placed on the window's default layer.
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.None, false);
            rootLayout.AngleChangeEventHandler += new EventHandler<RootLayout.AngleChangeEventArgs>(RootLayoutAngleChange);
            rootLayout.UpdateLayoutFinished += RootLayout_UpdateLayoutFinished;

            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.AddAuxiliaryHint("wm.comp.win.always.selective.mode", "1");

            exitOnVoiceKey = true;
            IsSupportAnimation = TVStatusGetter.Instance.IsSupportAnimation();

            // Children are added in this order: fullBg, responseBase, baseLayout; every capsule
            // view is built inside baseLayout.
            rootLayout.Add(rootLayoutWrapper);

            rootLayoutWrapper.Add(fullBg);
            rootLayoutWrapper.Add(responseBase);
            rootLayoutWrapper.Add(baseLayout);

            // The layout is computed first so that the unit sizes copied below come from the
            // laid-out root before orientation is derived.
            rootLayout.UpdateLayout();
            CommonDefine.UI.SCREEN_WIDTH_UNIT = rootLayout.UnitSizeWidth;
            CommonDefine.UI.SCREEN_HEIGHT_UNIT = rootLayout.UnitSizeHeight;
            SetOrientation();

        }
        private void RootLayout_UpdateLayoutFinished(object sender, RootLayout.UpdateLayoutFinishedEventArgs e)
        {
            Logger.Log("");
            // The current view is re-laid out only when the update was triggered by a rotation.
            if(e.Types == Tizen.TV.FLUX.Component.RootLayout.UpdateLayoutFinishedTypes.AngleChangeEventHandler){
                curCapsuleView?.UpdateLayout();
            }
        }

        private void RootLayoutAngleChange(object sender, RootLayout.AngleChangeEventArgs data)
        {
            Logger.Log("Angle =" + data.Angle.ToString());
            Logger.Log("Width =" + data.RotatedUnitSize.Width.ToString());
            Logger.Log("Height =" + data.RotatedUnitSize.Height.ToString());
            // A rotation replaces the screen unit sizes and orientation; the view itself is
            // re-laid out later, in RootLayout_UpdateLayoutFinished.
            CommonDefine.UI.SCREEN_WIDTH_UNIT = data.RotatedUnitSize.Width;
            CommonDefine.UI.SCREEN_HEIGHT_UNIT = data.RotatedUnitSize.Height;
            SetOrientation();
        }
        public void Finish()
        {
            Logger.Log("");
            if (rootLayout != null)
            {
                // Removing a new delegate works because delegate equality compares the target and
                // the method.
                rootLayout.AngleChangeEventHandler -= new EventHandler<RootLayout.AngleChangeEventArgs>(RootLayoutAngleChange);
                rootLayout.UpdateLayoutFinished -= new EventHandler<RootLayout.UpdateLayoutFinishedEventArgs>(RootLayout_UpdateLayoutFinished);
                rootLayout.Dispose();
                rootLayout = null;
            }
        }

        public void ShowView()
        {
            voiceKeyPressed = false;
            string uiType = (DataManager.Instance.GetUiType());
            Logger.Log("uitype " + uiType);

            // An empty UI type shows nothing and leaves the current view in place.
            if (uiType == "")
            {
            }
            else
            {
                if (curCapsuleView != null)
                {
                    string curPageType = curCapsuleView.GetViewType();
                    // A search or source_pick view is kept when another search arrives; any other
                    // request clears the stack before a new view is built.
                    if ((curPageType == "search") || (curPageType == "source_pick"))
                    {
                        if (uiType == "search")
                        {
                            // Example: if the current view is search and the request is search,
                            // the view is updated in place and the method returns. If it is a lone
                            // source_pick, the stack is cleared instead.
                            if ((curCapsuleView.GetViewType() == "source_pick") && (viewStack.Count == 1))
                            {
                                ClearViewStack();
                            }
                            else
                            {
                                curCapsuleView.UpdateView();
                                return;
                            }
                        }
                        else
                        {
                            ClearViewStack();
                        }
                    }
                    else
                    {
                        ClearViewStack();
                    }
                }

                // The window becomes a notification window, raised to the Top level when AOV is
                // available and Base otherwise.
                Window.Instance.Type = WindowType.Notification;
                if (TVStatusGetter.Instance.IsAOVAvailable())
                {
                    Logger.Log("AOV mode");
                    Window.Instance.SetNotificationLevel(NotificationLevel.Top);
                }
                else
                {
                    Window.Instance.SetNotificationLevel(NotificationLevel.Base);
                }

                Window.Instance.SetAcceptFocus(true);
                // The UI type is reported as NOVISUAL before the view is created.
                AppContextExtension.SetUIType(Tizen.TV.Application.UIType.NOVISUAL);
                // Every path reaching this switch has either cleared the stack or had no view, so
                // a type not listed here leaves curCapsuleView null and nothing is shown.
                switch (uiType)
                {
                    case "text":
                        curCapsuleView = new TextView(baseLayout);
                        break;
                    case "message":
                        curCapsuleView = new MessageView(baseLayout);
                        break;
                    case "reset":
                        curCapsuleView = new ResetView(baseLayout);
                        break;
                    case "sso":
                        curCapsuleView = new SSOView(baseLayout);
                        break;
                    case "source":
                        curCapsuleView = new SourceView(baseLayout);
                        break;
                    case "iot":
                        curCapsuleView = new IotView(baseLayout);
                        break;
                    case "weather_week":
                        curCapsuleView = new WeatherWeekView(baseLayout, false);
                        break;
                    case "weather_today":
                        curCapsuleView = new WeatherTodayView(baseLayout, false);
                        break;
                    case "weather_future":
                        curCapsuleView = new WeatherFutureView(baseLayout, false);
                        break;
                    case "weather_index":
                        curCapsuleView = new WeatherIndexView(baseLayout, false);
                        break;
                    case "weather_index_item":
                        curCapsuleView = new WeatherIndexItemView(baseLayout, false);
                        break;
                    case "weather_special_moment":
                        curCapsuleView = new WeatherMomentView(baseLayout, false);
                        break;
                }

                if (curCapsuleView != null)
                {
                    // The view's Result can swap it for a fallback: an invalid location gives
                    // today's weather and an invalid date gives the week, each created with true;
                    // an error gives a MessageView. A pending result is shown as it is.
                    if (curCapsuleView.Result() == CommonDefine.ViewResultType.Invalid_Location)
                    {
                        curCapsuleView = new WeatherTodayView(baseLayout, true);
                    }
                    else if (curCapsuleView.Result() == CommonDefine.ViewResultType.Invalid_Date)
                    {
                        curCapsuleView = new WeatherWeekView(baseLayout, true);
                    }
                    else if (curCapsuleView.Result() == CommonDefine.ViewResultType.Error)
                    {
                        uiType = DataManager.Instance.GetFailedUIType();
                        curCapsuleView = new MessageView(baseLayout);
                    }
                    else if (curCapsuleView.Result() == CommonDefine.ViewResultType.Pending)
                    {
                    }
                    // The view is pushed before ShowView, and the key handler is registered before
                    // the window is raised and shown.
                    viewStack.Push(curCapsuleView);
                    curCapsuleView.ShowView();
                    RegisterEvent();
                    Window.Instance.Raise();
                    Window.Instance.Show();

                    // The show state is synced to the voice app unless its status is "1".
                    if (strVoiceAppStatus != "1")
                    {
                        AppLauncher.SyncViewstatusWithVoiceApp("show");
                    }
                }
            }
        }

        public void ShowLLMQAView()
        {
            Logger.Log("");
            voiceKeyPressed = false;
            // Existing views are cleared only when a QA view is not already showing.
            if (curCapsuleView != null && IsShowLLMQA == false)
            {
                Logger.Log("ClearViewStack");
                ClearViewStack();
            }
            // A new QA view is built only when none is showing and the presenter status is START;
            // otherwise the current view is updated.
            if (IsShowLLMQA == false && LLMQAViewPresenter.Instance.Status == LLMQAViewPresenter.QA_STATUS.START)
            {
                CreateLLMQAView();
                // The "half" state is sent over the message port and also recorded in DataManager.
                MessagePortManager.Instance.SendViewState("half");
                DataManager.Instance.strCurrentLLMViewState = "half";
            }
            else
            {
                Logger.Log("update LLMQA");
                curCapsuleView?.UpdateView();
            }
        }

        public void CreateLLMQAView()
        {
            Logger.Log("CreateLLMQAView");
            Window.Instance.Type = WindowType.Notification;
            if (TVStatusGetter.Instance.IsAOVAvailable())
            {
                Logger.Log("AOV mode");
                Window.Instance.SetNotificationLevel(NotificationLevel.Top);
            }
            else
            {
                Window.Instance.SetNotificationLevel(NotificationLevel.Base);
            }

            Window.Instance.SetAcceptFocus(true);
            AppContextExtension.SetUIType(Tizen.TV.Application.UIType.NOVISUAL);

            // The QA view size is recomputed before QAView is constructed.
            QAViewSize.GetInstance().UpdataQAViewSize();
            curCapsuleView = new QAView(baseLayout);
            viewStack.Push(curCapsuleView);
            curCapsuleView.ShowView();
            RegisterEvent();
            Window.Instance.Raise();
            Window.Instance.Show();

            if (strVoiceAppStatus != "1")
            {
                AppLauncher.SyncViewstatusWithVoiceApp("show");
            }
        }

        public void ShowToastView(string text, CommonDefine.toastPopupType type, int timeout = 3000)
        {
            Logger.Log("");
            // A NotInstall toast first clears every view.
            if (type == CommonDefine.toastPopupType.NotInstall)
            {
                ClearViewStack();
            }

            // With no view shown, the window is set to notification type and the UI type to
            // PARTIALVISUAL; when a view exists, the window settings are left as they are.
            if (curCapsuleView == null)
            {
                Logger.Log("curCapsuleView is null");
                Window.Instance.Type = WindowType.Notification;
                AppContextExtension.SetUIType(Tizen.TV.Application.UIType.PARTIALVISUAL);
            }

            StrToastText = text;
            curToastView = new CommonToastView();
            curToastView.ShowView(timeout);
            Window.Instance.Raise();
            Window.Instance.Show();
        }

        public void SetTTSFinished()
        {
            Logger.Log("");
            ttsFinished = true;

            // Stopping, resetting the interval and restarting gives a full five seconds again.
            // Example: TTS ends, and the exit event fires 5000 ms later unless a voice-app status
            // change stops the timer first.
            if (timeOut)
            {

                Logger.Log("TTS finished, time out");
                exitTimerAfterTTS.Stop();

                exitTimerAfterTTS.Interval = 5000;
                exitTimerAfterTTS.Start();
            }
            else
            {
                Logger.Log("TTS finished, But timer does not tick yet");
            }

        }

        private bool ExitTimer_Tick(object source, Timer.TickEventArgs e)
        {
            Logger.Log("");
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            // Returning false stops the timer after this single tick.
            return false;
        }

        private void OnUpDateVoiceAppState(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf start.");
            // The native key node is copied into a managed struct before its name and integer
            // value are read.
            VconfKeyNode node_t = Marshal.PtrToStructure<VconfKeyNode>(node);
            string name = Vconf.KeynodeGetName(ref node_t);
            Logger.Log("changed name : " + name);
            Logger.Log(node_t.intValue.ToString());
            strVoiceAppStatus = node_t.intValue.ToString();
            // A nonzero status stops the pending exit, marks TTS as finished and raises the event
            // that stops QA speech.
            if (node_t.intValue != 0)
            {
                Logger.Log("reset timer");
                exitTimerAfterTTS.Stop();

                Logger.Log("restart voice, last TTS finish");
                ttsFinished = true;
                EventMediator.TriggerEvent(Events.LLM_QA_STOP_TTS, null);
            }
            Logger.Log("change vconf end.");
        }

        public void Select()
        {
            Logger.Log("No view to perform select");
        }
        public void OperatePage()
        {
            Logger.Log("No view to perform operatePage");
        }
        public bool HandleFarFieldCmd()
        {
            // Only the "Exit" command is handled. It returns true after raising exit when a view
            // exists, and false otherwise so the caller can handle the command itself.
            if(DataManager.Instance.keyCodeFromBixManager == "Exit")
            {
                if(curCapsuleView != null)
                {
                    EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
                    return true;
                }
                else
                {
                    Logger.Log("No view to perform Exit");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void LowerWindow()
        {
            Logger.Log("");
            //1.hide window
            //2.release resource
            if (IsShowLLMQA == true)
            {
                LLMQAViewPresenter.Instance.ClearData();
            }
            // Under AOV, the notification level drops back to Base, which ShowView and
            // CreateLLMQAView raised to Top.
            if (TVStatusGetter.Instance.IsAOVAvailable())
            {
                Logger.Log("AOV mode");
                Window.Instance.SetNotificationLevel(NotificationLevel.Base);
            }
            // Order: the hidden state is reported, the window is hidden and lowered, the keys are
            // unhooked, and only then are the views disposed.
            MessagePortManager.Instance.SendViewState("hide");
            Window.Instance.Hide();
            Window.Instance.Lower();
            UnregisterEvent();
            ClearViewStack();

        }

        public void ClearViewStack()
        {
            Logger.Log("");
            // Each popped view goes through curCapsuleView, so HideView and DisposeView act on it,
            // and curCapsuleView ends as null.
            if (viewStack.Count > 0)
            {
                Logger.Log("############## viewStack count: " + viewStack.Count + " #################");
                while (viewStack.Count != 0)
                {
                    curCapsuleView = viewStack.Pop() as IView;
                    HideView();
                    DisposeView();
                }
            }
            // Memory is collected even when the stack was already empty.
            FullGC();
        }

        public void HideView()
        {
            Logger.Log("");
            if (curCapsuleView != null) { 
                curCapsuleView.HideView();
                // Each hidden view also sends "hide" to the voice app, so clearing n views sends
                // it n times.
                AppLauncher.SyncViewstatusWithVoiceApp("hide");
            }
        }

        public void DisposeView()
        {
            Logger.Log("");
            if (curCapsuleView != null)
            {
                curCapsuleView.Dispose();
                // The reference is cleared so later calls see that no view is current.
                curCapsuleView = null;
            }
        }

        public void FullGC()
        {
            // The second Collect reclaims the objects that finalizers released during
            // WaitForPendingFinalizers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
