/*
 * Shows a bottom strip holding a focusable up-arrow button and passes its activation to whatever
 * handler the owner puts in GotoTopHandler. The constructor builds a full-size root layout aligned
 * bottom-right, places a bottom-aligned strip in it and puts the icon in the strip. The strip's
 * width is the screen width minus the IME area width, so it does not overlap that area. Resize,
 * UpdateLayout and the constructor all recompute that width. The constructor subscribes Resize to
 * the IME width event, and explicit Dispose must remove that subscription.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.FLUX.Component.ButtonBase;
using EventHandler = global::System.EventHandler;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonSearch
{
    internal class GotoTop : Component
    {
        private Layout rootLayout;
        private Layout bgLayout;
        public ButtonBasicIcon gotoTopIcon;
        /// <summary>
        /// Single callback set by the owner; it is null-checked at each call, so with none set,
        /// activation only logs (and, for Return, sends the KPI event).
        /// </summary>
        public MoveToTopDelegator GotoTopHandler;

        public delegate void MoveToTopDelegator();

        public GotoTop()
        {
            SearchLogger.Log("---start---");

            rootLayout = new Layout(LayoutTypes.Type1);
            rootLayout.LayoutParam.Align = Aligns.ALIGN_BOTTOM_RIGHT;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            Add(rootLayout);

            // The strip width is computed from the IME width known at construction time. For
            // example, if SCREEN_W were 100 units and the IME area were 30, the strip would be 70
            // wide.
            bgLayout = new Layout(LayoutTypes.Type0)
            {
                Name = "bgLayout",
                UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_GOTO_TOP_H,
                UnitSizeWidth = CommonDefine.SCREEN_W - StateMachine.EntryViewState.currentIMEAreaWidth,
            };
            bgLayout.LayoutParam.Align = Aligns.ALIGN_BOTTOM;
            rootLayout.Add(bgLayout);

            // 아이콘
            gotoTopIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            gotoTopIcon.Name = "gotoTopIcon";
            gotoTopIcon.Focusable = true;
            gotoTopIcon.IconResourceURL = ResourceManager.ICON_PARTIAL_VIEW_ARROW_UP;
            gotoTopIcon.UnitSizeHeight = CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H;
            gotoTopIcon.UnitSizeWidth = CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H;

            // Keeps the focused-state scale at 1 on every axis, so the icon does not change size
            // when it gains focus.
            gotoTopIcon.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1f, 1f, 1f));
            gotoTopIcon.UpdateLayout();

            gotoTopIcon.FocusGained += GotoTopIcon_FocusGained;
            gotoTopIcon.KeyEvent += GotoTopIcon_KeyEvent;
            gotoTopIcon.Execute += GotoTopIcon_Execute;

            bgLayout.Add(gotoTopIcon);

            // Resize receives the new IME width from this event; Dispose removes the same pairing
            // so the handler does not outlive the component.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, Resize);

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// The payload is expected to be a boxed int; a null payload is ignored, and any other type
        /// makes the unboxing cast throw.
        /// </summary>
        private void Resize(object para)
        {
            if (para == null)
            {
                return;
            }
            int width = (int)para;

            SearchLogger.Log("ime area width = " + width);

            bgLayout.UnitSizeWidth = CommonDefine.SCREEN_W - width;
            // The strip is refreshed before the root so the root lays out around the strip's new
            // width.
            FunctionProvider.Instance.UpdateLayout(bgLayout, "");
            FunctionProvider.Instance.UpdateLayout(rootLayout, "");
        }

        /// <summary>
        /// Hides the thumbnail info toast before handing control to the owner's handler.
        /// </summary>
        private void GotoTopIcon_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SearchLogger.Log("---start---");
            ThumbInfoToastView.Instance.HideInfo();
            GotoTopHandler?.Invoke();
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Only a Return key-down is consumed (returns true); releases and other keys return false
        /// so they continue to normal handling.
        /// </summary>
        private bool GotoTopIcon_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State.ToString());
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                KpiLogger.Instance.SendKpiEV003("", "GotoTop", 1, "", "na", "na", "na", "n", "GotoTop", "na", "last/last", "na", "1/1", "GotoTop", false);
                GotoTopHandler?.Invoke();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Pushes this component's size into the root, lets the root lay itself out and then adopts
        /// the root's resulting size. It also recomputes the strip width from the stored IME width,
        /// so the strip is correct even without a resize event.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");

            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
            UnitSize = rootLayout.UnitSize;

            SearchLogger.Log("UnitSize.Width : " + UnitSize.Width.ToString() + ", UnitSize.Height : " + UnitSize.Height.ToString());
            
            bgLayout.UnitSizeWidth = CommonDefine.SCREEN_W - StateMachine.EntryViewState.currentIMEAreaWidth;
            FunctionProvider.Instance.UpdateLayout(bgLayout, "");

            FunctionProvider.Instance.UpdateLayout(rootLayout, "");
            SearchLogger.Log("---end---");
        }

        private void GotoTopIcon_FocusGained(object sender, EventArgs e)
        {
            FunctionProvider.Instance.VoiceGuide(SearchTextResources.TextResources.Resources.TV_SID_EDEN_MOVE_TO_TOP + ", " + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON, false);
        }

        /// <summary>
        /// The Disposed check makes repeated calls do nothing. Children and the event subscription
        /// are released only on explicit disposal, before the base class runs.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed) return;

            SearchLogger.Log("---start---");
            if (type == DisposeTypes.Explicit)
            {
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, Resize);

                gotoTopIcon.Unparent();
                gotoTopIcon.Dispose();

                rootLayout.Unparent();
                rootLayout.Dispose();
            }

            base.Dispose(type);

            SearchLogger.Log("---end---");
        }
    }
}
