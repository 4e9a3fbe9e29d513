/*
 * Builds the PIN popup by filling the base popup's hooks: RenderContentView adds the PIN field,
 * and RenderButtonView adds the single button. ShowView tells PopupController the popup is up
 * before the base builds it. It then adds a Back handler on the base's background and puts the
 * focus on the PIN field. HideView removes these hooks before the base disposes the popup, its
 * background and its timer. Each typed digit goes through OnPinInput, which restarts the timer and
 * checks the PIN once every place is filled.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The age lock over the page (PopupType.LockAppsPinPopup, opened by BrazilLockController when
    /// the store comes back with an age-locked app's page): four digits checked against the TV's PIN
    /// (db/menu/system/change_pin). The right PIN closes it (EVENT_PIN_ACCEPTED with its parameters);
    /// a wrong one empties the places. Close, Back or the timeout leave the locked page instead.
    /// </summary>
    internal class PinPopupView : BasePopupView
    {
        private Pin1Line pin = null;

        public PinPopupView()
        {
            ViewName = "PinPopupView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupShow(CommonDefines.PopupType.LockAppsPinPopup, null);
            base.ShowView(viewInfo);
            // baseBgView exists only after base.ShowView, so this must follow that call; it runs
            // beside the base key handler that restarts the timer.
            baseBgView.KeyEvent += KeyEventHandler;
            // pin was created by RenderContentView inside base.ShowView, so it is set here.
            FocusManager.Instance.SetCurrentFocusView(pin);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.LockAppsPinPopup);
            // Unsubscribes before base.HideView disposes the background and nulls the field.
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            if (pin != null)
            {
                pin.PinInputEvent -= OnPinInput;
                pin = null;
            }
            base.HideView(viewInfo);
        }

        protected override void RenderContentView()
        {
            basePopup.TitleText = StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
            // Four places; OnPinInput compares the typed count with PinCount.
            pin = new Pin1Line("C_Pin1Line_01", 4)
            {
                Name = "PinPopupView.Pin",
                MessageText = StoreResources.GetText("COM_ENTER_YOUR_PIN_KR_PIN"),
            };
            pin.PinInputEvent += OnPinInput;
            basePopup.AddToCustom(pin);
        }

        protected override void RenderButtonView()
        {
            // The one button has index 0, and its clicks reach OnPopupButtonClicked.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_CLOSE"));
        }

        private void OnPinInput(object sender, int count)
        {
            // Each digit restarts the close timer, so slow typing does not close the popup.
            StartTimer();
            // For example, with 3 of 4 digits typed it returns and waits for the fourth.
            if (count < pin.PinCount)
            {
                return;
            }
            // The digits are joined in order, so 1,2,3,4 becomes "1234", and compared as text with
            // the stored PIN.
            string typed = string.Join("", pin.GetInputtedPins());
            if (typed != VconfWrapper.GetString("db/menu/system/change_pin"))
            {
                AppsLogger.Log("wrong PIN");
                pin.ResetPins();
                return;
            }
            // The parameters are read before Back closes the popup, and the event is raised only
            // after it.
            LitJson.JsonData param = para.Param;
            Router.GetInstance().Back();
            EventMediator.Trigger(EventDefines.EVENT_PIN_ACCEPTED, param);
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            // Focus events also arrive here through OnPopupButtonEvent; only a click leaves.
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                LeaveLockedPage();
            }
        }

        protected override bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                LeaveLockedPage();
                return true;
            }
            return false;
        }

        protected override bool TimerTick(object source, EventArgs e)
        {
            // Returning false keeps the timer from firing again.
            LeaveLockedPage();
            return false;
        }

        /// <summary>The popup and the page it locks go; with no page left under them the store exits.</summary>
        private void LeaveLockedPage()
        {
            Router.GetInstance().Back();
            // With [main, locked page] left after the first Back, the count is 2 and the second
            // Back returns to main. With only the locked page left, the store exits.
            if (Router.GetInstance().GetListCount() > 1)
            {
                Router.GetInstance().Back();
            }
            else
            {
                EventMediator.Trigger(CommonDefines.EVENT_EXIT_APP);
            }
        }
    }
}
