/*
 * Base class for a popup widget. CreatePopupEx builds a transparent root layout on the default
 * window layer and a half-transparent dim view with touch, tap and pan handlers. It then calls the
 * CreatePopup and CreateCustomArea hooks, which subclasses override to add content, and registers
 * the widget with BPIFactory. Destroy reverses this: it disposes the popup, the gesture detectors,
 * the views and the timer, notifies AppsTabWidget and unregisters. It also fills a JSON object
 * with the start, end and duration times that CreatePopupEx recorded. A one-shot timer from
 * StartTimer, or the Back key, calls the subclass's OnHide, and InvokeReplyCB answers the caller
 * through _pageCB.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public abstract class AppsTabPopupEx : ExternalWidget
    {
        /// <summary>
        /// Transparent root placed on the default layer; the dim view is its first child.
        /// </summary>
        protected Layout rootLayout;
        protected Layout dimView;
        protected PanGestureDetector panGestureDetector;
        protected TapGestureDetector tapGestureDetector;
        /// <summary>
        /// Set by subclasses, normally in CreatePopup; Destroy unhooks PopupButtonEventHandler and
        /// PopupKeyEventHandler from it before disposing it.
        /// </summary>
        protected PopupBase popup;
        protected Timer timer;
        /// <summary>
        /// Local wall-clock time taken at the end of CreatePopupEx; Destroy writes it as
        /// start_time.
        /// </summary>
        protected DateTime startDateTime;
        /// <summary>
        /// The same moment as whole UTC seconds counted from DateTime.MinValue; Destroy subtracts
        /// it from its own end value to get duration_time.
        /// </summary>
        protected long startTime;
        /// <summary>
        /// Request parameters; InvokeReplyCB reads "callbackId" from here and does nothing at all
        /// while this is null.
        /// </summary>
        protected Dictionary<string, string> _param;
        protected ServiceManager.ReplyCallback _pageCB;

        public AppsTabPopupEx()
        {
            ATWidgetLogger.Error("");
        }
        public abstract void OnShow();
    
        public abstract void OnHide();
        /// <summary>
        /// When kpiPageName equals this, Destroy adds prev_group_id, content_id and content_title
        /// to its JSON object.
        /// </summary>
        protected const string CONTROLLER_SUGGEST_PAGENAME = "CONTROLLER_SUGGEST";
        protected string kpiPageName = "";
        protected string _pre_group_id = "";
        protected string _content_id = "";
        protected string _content_title = "";
        /// <summary>
        /// The order matters: CreateDimView adds to rootLayout, so the root must exist first. The
        /// hooks run after the dim view, so subclass content is built once the dim exists. An
        /// exception is only logged, which can leave part of the tree built and the widget
        /// unregistered, but the start time is still recorded.
        /// </summary>
        public void CreatePopupEx()
        {
            ATWidgetLogger.Error("");
            try
            {
                CreateRootLayout();
                CreateDimView();
                CreatePopup();
                CreateCustomArea();
                rootLayout.UpdateLayout();
                rootLayout.RaiseToTop();

                BPIFactory.GetInstance().RegisterWidget(this);
                BPIFactory.GetInstance().VisibleChange(true, true, DimType.DIM_SHORT, true);
                ATWidgetLogger.Error("end");
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("error is: ", e.Message);
            }
            startDateTime = DateTime.Now;
            // Ticks divided by TicksPerSecond truncates to whole seconds. For example, a start at
            // 10.9 s and an end at 12.1 s give a duration of 12 - 10 = 2.
            startTime = startDateTime.ToUniversalTime().Ticks / TimeSpan.TicksPerSecond;
        }

        private void CreateRootLayout()
        {
            // Guarded so that repeated calls reuse the existing root instead of stacking a second
            // one on the layer.
            if (rootLayout == null)
            {
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LINEAR_LAYOUT);
                rootLayout.BackgroundColor = Color.Transparent;
                rootLayout.Name = "AppsTabPopupRoot";
                rootLayout.LayoutParam.Align = Aligns.CENTER;
                rootLayout.Focusable = true;
            }
        }

        private void CreateDimView()
        {
            ATWidgetLogger.Error("");
            if (dimView == null)
            {
                dimView = new Layout(LayoutTypes.LINEAR_LAYOUT);
                LayoutItemParam dimParam = (LayoutItemParam)dimView.LayoutParam;
                dimParam.ExpandWidthToUIArea = true;
                dimParam.HeightResizePolicy = ResizePolicyTypes.FILL;
                dimParam.WidthResizePolicy = ResizePolicyTypes.FILL;
                // Black at alpha 0.5, so whatever lies behind the popup is darkened by half.
                dimView.BackgroundColor = new Color(0x00/255.0f, 0x00/255.0f, 0x00/255.0f, 0.5f);
                dimView.LayoutParam.Align = Aligns.CENTER;
                // The handler returns true, so touches on the dim are consumed here.
                dimView.TouchEvent += DimViewTouchEvent;
                rootLayout.Add(dimView);
                rootLayout.RaiseToTop();
                // Both detectors attach to dimView, so they can only be created after it exists.
                CreatTapGestureDetector();
                CreatPanGestureDetector();
            }
        }

        private void CreatPanGestureDetector()
        {
            ATWidgetLogger.Error("");
            if (panGestureDetector == null)
            {
                panGestureDetector = new PanGestureDetector();
                panGestureDetector.Attach(dimView);
                panGestureDetector.Detected += PanGestureDetectorDetected;
            }
        }

        /// <summary>
        /// Only logs the pan; it takes no other action.
        /// </summary>
        private void PanGestureDetectorDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            ATWidgetLogger.Error("e: ", e.ToString());
        }

        private void CreatTapGestureDetector()
        {
            ATWidgetLogger.Error("");
            if (tapGestureDetector == null)
            {
                tapGestureDetector = new TapGestureDetector();
                tapGestureDetector.Attach(dimView);
                tapGestureDetector.Detected += TapGestureDetectorDetected;
            }
        }

        /// <summary>
        /// Only logs the tap; it takes no other action.
        /// </summary>
        private void TapGestureDetectorDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            ATWidgetLogger.Error("e:", e.ToString());
        }

        private bool DimViewTouchEvent(object source, View.TouchEventArgs e)
        {
            // Logs the state of the first touch point only.
            ATWidgetLogger.Error(e.Touch.GetState(0).ToString());
            return true;
        }

        /// <summary>
        /// Hook for subclasses to build their popup, typically assigning the popup field; the base
        /// only logs.
        /// </summary>
        protected virtual void CreatePopup()
        {
            ATWidgetLogger.Error("");
        }
        protected virtual void CreateCustomArea()
        {
            ATWidgetLogger.Error("");
        }

        /// <summary>
        /// Destroy unsubscribes this method from popup.ButtonEvent, so subclasses should subscribe
        /// this same method for the cleanup to match.
        /// </summary>
        protected virtual void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            ATWidgetLogger.Error("");
        }

        /// <summary>
        /// Returns true only for a key-down of XF86Back, after calling OnHide. A null Key, key-up
        /// events and every other key return false so they pass on.
        /// </summary>
        protected virtual bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ATWidgetLogger.Error("");
            if (e.Key == null)
            {
                ATWidgetLogger.Error("key is null");
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                ATWidgetLogger.Error("e.Key.KeyPressedName ： " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    OnHide();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Tear-down order: popup handlers are removed before the popup is disposed, and detectors
        /// are detached before being disposed. The detectors are set to null so the null checks in
        /// the creator methods build fresh ones next time. StopTimer keeps a pending auto-hide from
        /// firing after the views are gone.
        /// </summary>
        protected virtual void Destroy()
        {
            ATWidgetLogger.Error("AppsTabPopupEx Destroy");
            DateTime endDateTime = DateTime.Now;
            long endTime = endDateTime.ToUniversalTime().Ticks / TimeSpan.TicksPerSecond;
            JsonObject Param = new JsonObject();
            // The "s" format gives the sortable local form yyyy-MM-ddTHH:mm:ss.
            Param["start_time"] = string.Format("{0:s}", startDateTime);
            Param["end_time"] = string.Format("{0:s}", endDateTime);
            Param["duration_time"] = (endTime - startTime).ToString();
            if (kpiPageName == CONTROLLER_SUGGEST_PAGENAME) {
                Param["prev_group_id"] = (_pre_group_id);
                Param["content_id"] = (_content_id);
                Param["content_title"] = (_content_title);
            }


            if (popup != null)
            {
                popup.ButtonEvent -= PopupButtonEventHandler;
                popup.KeyEvent -= PopupKeyEventHandler;
                AppsTabWidgetDefine.ComponentDispose(ref popup);
            }

            Singleton<AppsTabWidget>.GetInstance().NotifyPopupHide();

            if (tapGestureDetector != null)
            {
                tapGestureDetector.DetachAll();
                tapGestureDetector.Dispose();
                tapGestureDetector = null;   
            }
            if (panGestureDetector != null)
            {
                panGestureDetector.DetachAll();
                panGestureDetector.Dispose();
                panGestureDetector = null;   
            }
            AppsTabWidgetDefine.ComponentDispose(ref dimView);   
            AppsTabWidgetDefine.ComponentDispose(ref rootLayout);
            StopTimer();
            BPIFactory.GetInstance().UnregisterWidget(this);
            // Mirrors the VisibleChange(true, ...) call made in CreatePopupEx.
            BPIFactory.GetInstance().VisibleChange(false, true, DimType.DIM_SHORT, false);
            ATWidgetLogger.Error("AppsTabPopupEx Destroy end");
        }

        /// <summary>
        /// Defaults to 60000 ms. StopTimer runs first, so only one timer is live and each call
        /// restarts the countdown.
        /// </summary>
        protected void StartTimer(uint millisecond = 1*60*1000)//1 minute
        {
            ATWidgetLogger.Error("StartTime !!!");
            StopTimer();
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }
        protected void StopTimer()
        {
            ATWidgetLogger.Error("StopTimer !!!");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        protected bool TimerTick(object source, EventArgs e)
        {
            ATWidgetLogger.Error("TimerTick !!!");
            OnHide();
            // Returning false stops the NUI timer after this tick, so the auto-hide fires once.
            return false;
        }

        /// <summary>
        /// Adds "callbackId" when _param holds a non-blank one, and always adds "KeepCB" as "true"
        /// or "false". Add throws if a caller-supplied dictionary already has either key. For
        /// example, with _param {callbackId:"7"} and keepCB false, _pageCB receives
        /// {callbackId:"7", KeepCB:"false"}. A null _pageCB means nothing is sent.
        /// </summary>
        protected void InvokeReplyCB(Dictionary<string, string> replyDataDic = null, bool keepCB = false)
        {
            ATWidgetLogger.Error("call reply cb, keep cb? : ", keepCB ? "TRUE" : "FALSE");
            if (_param == null)
            {
                ATWidgetLogger.Error("_param is null, can't invoke replyCB!");
                return;
            }

            if (replyDataDic == null)
            {
                replyDataDic = new Dictionary<string, string>();
            }

            string callbackId;
            if (_param != null && _param.TryGetValue("callbackId", out callbackId) && !string.IsNullOrWhiteSpace(callbackId))
            {
                ATWidgetLogger.Error("callback id = ", callbackId);
                replyDataDic.Add("callbackId", callbackId);
            }
            replyDataDic.Add("KeepCB", keepCB ? "true" : "false");
            _pageCB?.Invoke(replyDataDic);
        }
    }
}
