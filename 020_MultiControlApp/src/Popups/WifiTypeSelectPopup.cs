/*
 * Shows a three-button choice popup in its own transparent window and routes the user's answer to
 * three caller-supplied actions. The constructor builds the window and popup and starts a
 * 15-second countdown. Callers then set the actions with SetButtonAction, can fill in the device
 * names, and call ActivateWifiTypeSelectPopup to display it. A click runs the matching action, a
 * touch-up on the window runs the cancel action, Home or Back closes without running any action,
 * and countdown expiry runs the don't-switch action. Each of these paths ends in
 * DeactivateWifiTypeSelectPopup, which clears the shared MCPopupBase.popupIsShowing flag and
 * disposes the window and popup.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MultiControlApp.Common;
using MultiControlApp.Util;
using Tizen.NUI.BaseComponents;

namespace MultiControlApp.Popups
{
    public class WifiTypeSelectPopup
    {
        /// <summary>
        /// Button indexes in the popup: SWITCH, DONT_SWITCH and CANCEL are 0, 1 and 2, matching the
        /// order used by SetButtonText and by the switch in OnButtonEvent.
        /// </summary>
        enum ButtonAction
        {
            SWITCH = 0,
            DONT_SWITCH,
            CANCEL,
            MAX
        }

        private PopupBottom wifiTypeSelectPopup;
        private Window windowForWifiTypeSelectPopup;
        /// <summary>
        /// Callbacks set by SetButtonAction; each stays null until then.
        /// </summary>
        private Action RunSwitch;
        private Action RunDontSwitch;
        private Action CancelConnecting;
        /// <summary>
        /// Single countdown shared by construction, hover, non-click button events and every close
        /// path; 15000 ms means the popup closes itself 15 seconds after the last start.
        /// </summary>
        private Timer timer = null;

        public WifiTypeSelectPopup(Tizen.NUI.BaseComponents.View currentFocusedView)
        {
            Bind();
            CreatePopupComponent();
            if (timer == null)
            {
                timer = new Timer(15000);
                timer.Tick += OnPopupTimerTick;
            }
            timer.Start();
        }

        /// <summary>
        /// Runs when the countdown expires and treats no answer as the don't-switch choice, then
        /// closes. Returning true would keep the timer repeating, but DeactivateWifiTypeSelectPopup
        /// stops it.
        /// </summary>
        private bool OnPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            Logger.Info("WifiTypeSelectPopup Destroy invoke");
            RunDontSwitch?.Invoke();
            DeactivateWifiTypeSelectPopup();
            return true;
        }

        protected void CreatePopupComponent()
        {
            if (windowForWifiTypeSelectPopup == null)
            {
                // A separate window lets the popup be raised above the app; the transparency
                // leaves only the popup visible.
                windowForWifiTypeSelectPopup = new Window();
                windowForWifiTypeSelectPopup.BackgroundColor = Color.Transparent;
                windowForWifiTypeSelectPopup.SetTransparency(true);
            }

            // Window-level handlers: keys close, hover restarts the countdown, and touch-up
            // cancels.
            windowForWifiTypeSelectPopup.KeyEvent += Window_KeyEvent;
            windowForWifiTypeSelectPopup.HoverEvent += OnHoverEvent;
            windowForWifiTypeSelectPopup.TouchEvent += OnTouchEvent;
            // The message starts with placeholder device names until SetDevicesName replaces it.
            wifiTypeSelectPopup = new PopupBottom("P_PopupSmallBottom_01")
            {
                Name = "WifiTypeSelect Popup",
                TitleText = "WifiDirect Connection",
                MessageText = OSDTextHelper.WifiTypeSelectText("<<GUEST_DEVICE>>", "<<HOST_DEVICE>>"),
                ButtonCount = 3
            };
            // Centers the popup in the window: with a 1920-wide window and a 1200-wide popup,
            // PositionX = (1920 - 1200) / 2 = 360, and PositionY follows the same rule vertically.
            wifiTypeSelectPopup.PositionX = (windowForWifiTypeSelectPopup.Size.Width - wifiTypeSelectPopup.Size.Width) / 2;
            wifiTypeSelectPopup.PositionY = (windowForWifiTypeSelectPopup.Size.Height - wifiTypeSelectPopup.Size.Height) / 2;
            wifiTypeSelectPopup.SetButtonText((int)ButtonAction.SWITCH, MultiControlAppResources.TextResources.Resources.COM_SID_SELECT_NETWROK_SPEAEKR_SWITCH);
            wifiTypeSelectPopup.SetButtonText((int)ButtonAction.DONT_SWITCH, MultiControlAppResources.TextResources.Resources.TV_SID_MC_CEAUG_DON_T_SWITCH);
            wifiTypeSelectPopup.SetButtonText((int)ButtonAction.CANCEL, MultiControlAppResources.TextResources.Resources.COM_SID_CANCEL);

            wifiTypeSelectPopup.UpdateLayout();
            wifiTypeSelectPopup.ButtonEvent += OnButtonEvent;
            FocusManager.Instance.SetCurrentFocusView(wifiTypeSelectPopup);
        }

        private void Window_KeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Home and Back on key-down close the popup without running any of the three actions.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Home")
            {
                DeactivateWifiTypeSelectPopup();
            }
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                DeactivateWifiTypeSelectPopup();
            }
        }

        public void ActivateWifiTypeSelectPopup()
        {
            Logger.Start($"WifiTypeSelectPopup IsShowing : {MCPopupBase.popupIsShowing}");
            // Only one popup may be visible at a time. If another popup holds the shared flag,
            // this call only stops the countdown.
            if (MCPopupBase.popupIsShowing)
            {
                timer.Stop();
                return;
            }

            // Claims the shared flag before showing; DeactivateWifiTypeSelectPopup releases it.
            MCPopupBase.popupIsShowing = true;
            windowForWifiTypeSelectPopup.Add(wifiTypeSelectPopup);
            windowForWifiTypeSelectPopup.Raise();
            SetFocus();
        }

        public void SetDevicesName(string guestDeviceName, string hostDeviceName)
        {
            // Must be called before the popup is closed, because closing sets wifiTypeSelectPopup
            // to null.
            wifiTypeSelectPopup.MessageText = OSDTextHelper.WifiTypeSelectText(guestDeviceName, hostDeviceName);
        }

        bool Timer_Tick(object source, Timer.TickEventArgs e)
        {
            Logger.Info("timer over");
            RunDontSwitch?.Invoke();
            DeactivateWifiTypeSelectPopup();
            return false;
        }

        public void DeactivateWifiTypeSelectPopup()
        {
            Logger.Start("START");
            // Releases the shared flag first, then removes the popup before disposing it and the
            // window. Both fields are left null and the popup is only built in the constructor, so
            // a closed instance cannot be shown again.
            MCPopupBase.popupIsShowing = false;
            windowForWifiTypeSelectPopup.Remove(wifiTypeSelectPopup);
            wifiTypeSelectPopup.Dispose();
            wifiTypeSelectPopup = null;
            windowForWifiTypeSelectPopup.Dispose();
            windowForWifiTypeSelectPopup = null;
            timer.Stop();
        }

        private void Bind()
        {
            Logger.Start("START");
        }

        private void OnHoverEvent(object sender, Window.HoverEventArgs e)
        {
            if (e.Hover != null)
            {
                Logger.Info($"Popup Timer Reset - On Popup Window Hover {e.Hover.GetState(0)}");
            }
            // Any hover, with or without details, restarts the 15-second countdown.
            timer.Start();
        }

        private void OnTouchEvent(object sender, Window.TouchEventArgs e)
        {
            Logger.Info("Touch Event Outside Popup - Cancel Connecting");
            // Only the Up state closes the popup and cancels the
            // connection. CancelConnecting must already be set through SetButtonAction, because it
            // is invoked without a null check.
            PointStateType state = e.Touch.GetState(0);
            if (state == PointStateType.Up)
            {
                CancelConnecting.Invoke();
                DeactivateWifiTypeSelectPopup();
            }
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start("START");
            if (e.EventType == PopupBase.EventTypes.Click)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                // Indexes follow ButtonAction; any other index throws before the popup is closed.
                switch (e.ButtonIndex)
                {
                    case ((int)ButtonAction.SWITCH):
                        RunSwitch?.Invoke();
                        break;

                    case ((int)ButtonAction.DONT_SWITCH):
                        RunDontSwitch?.Invoke();
                        break;

                    case ((int)ButtonAction.CANCEL):
                        CancelConnecting?.Invoke();
                        break;

                    default:
                        throw new System.InvalidOperationException("invalid button");
                }
                // Closes after whichever action ran.
                DeactivateWifiTypeSelectPopup();
            }
            else
            {
                Logger.Info("Popup Timer Reset");
                // Any button event other than a click counts as activity and restarts the
                // countdown.
                timer.Start();
            }
        }

        protected void SetFocus()
        {
            Logger.Start("START");
            // Puts focus on the first button, SWITCH.
            wifiTypeSelectPopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Actions are stored in button order: switch, don't switch, cancel; set them before the
        /// popup is activated.
        /// </summary>
        public void SetButtonAction(Action button1, Action button2, Action button3)
        {
            RunSwitch = button1;
            RunDontSwitch = button2;
            CancelConnecting = button3;
        }
    }
}
