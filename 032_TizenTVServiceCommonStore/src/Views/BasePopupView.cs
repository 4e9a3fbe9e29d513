using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A popup page: a background layer on the popup parent holding one popup of the size given in
    /// its BasePopupPara. ShowView builds the content and the buttons, sets the focus rule and
    /// starts the close timer; HideView stops the timer and removes the popup.
    /// </summary>
    public class BasePopupView : BaseView
    {
        /// <summary>
        /// What PopupController hands a popup: size, kind, model, the view focused before it and
        /// the extra parameters.
        /// </summary>
        public class BasePopupPara
        {
            public int Width;
            public int Height;
            public CommonDefines.PopupType Type;
            public object Model;
            public FluxView LastFocusV;
            public LitJson.JsonData Param;
        }

        /// <summary>Milliseconds without a key before TimerTick runs.</summary>
        protected uint timeout = 30000;

        protected BasePopupPara para = new BasePopupPara();
        protected Layout baseBgView = null;
        protected PopupBase basePopup = null;
        private Timer timer = null;

        public override void RenderView(ViewInfo viewInfo = null)
        {
            var parameter = viewInfo?.navigateViewInfo?.Parameter as BasePopupPara;
            if (parameter != null)
            {
                para = parameter;
            }
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            if (baseBgView == null)
            {
                baseBgView = new Layout(LayoutTypes.Linear)
                {
                    Name = ViewName + "Bg",
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                baseBgView.KeyEvent += OnBaseKeyEvent;
                CommonFunctions.GetPopupParent()?.Add(baseBgView);
            }

            basePopup = new PopupBottom("P_PopupBasic_01")
            {
                Name = ViewName,
                UnitSize = new UnitSize(para.Width, para.Height),
            };
            baseBgView.Add(basePopup);
            RenderContentView();
            RenderButtonView();
            basePopup.ButtonEvent += OnPopupButtonEvent;
            basePopup.Show();
            SetFocusRule();
            StartTimer();
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            StopTimer();
            if (basePopup != null)
            {
                basePopup.ButtonEvent -= OnPopupButtonEvent;
                CommonFunctions.ComponentDispose(basePopup);
                basePopup = null;
            }
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= OnBaseKeyEvent;
                CommonFunctions.ComponentDispose(baseBgView);
                baseBgView = null;
            }
            if (para.LastFocusV != null)
            {
                FocusManager.Instance.SetCurrentFocusView(para.LastFocusV);
            }
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            HideView(viewInfo);
        }

        protected virtual void RenderContentView()
        {
        }

        protected virtual void RenderButtonView()
        {
        }

        protected virtual void SetFocusRule()
        {
        }

        protected virtual void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
        }

        protected virtual void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
        }

        /// <summary>
        /// Every button event goes to OnPopupButtonClicked; a focus change also goes to
        /// OnPopupFocusChanged first.
        /// </summary>
        private void OnPopupButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            StartTimer();
            if (e.EventType == PopupBase.EventTypes.Focused)
            {
                OnPopupFocusChanged(sender, e);
            }
            OnPopupButtonClicked(sender, e);
        }

        protected virtual void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
        }

        /// <summary>
        /// Runs when the popup has had no key for the timeout; returns whether the timer goes on.
        /// </summary>
        protected virtual bool TimerTick(object source, EventArgs e)
        {
            Router.GetInstance().Back();
            return false;
        }

        /// <summary>Starts the close timer with a new timeout.</summary>
        protected void StartTimer(uint milliseconds)
        {
            timeout = milliseconds;
            StartTimer();
        }

        protected void StartTimer()
        {
            StopTimer();
            timer = new Timer(timeout);
            timer.Tick += TimerTick;
            timer.Start();
        }

        protected void StopTimer()
        {
            if (timer != null)
            {
                timer.Tick -= TimerTick;
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// Any key restarts the close timer.
        /// </summary>
        private bool OnBaseKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            StartTimer();
            OnFocusCustomerComponent(source, e);
            return false;
        }

        /// <summary>
        /// A popup's own key handler: Back closes the popup.
        /// </summary>
        protected virtual bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                Router.GetInstance().Back();
                return true;
            }
            return false;
        }
    }
}
