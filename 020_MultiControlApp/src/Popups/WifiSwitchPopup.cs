/*
 * Shows a two-button OK/Cancel dialog in a separate transparent window, asking to switch the Wi-Fi
 * type between a guest and a host device. The constructor builds the window and popup.
 * SetDevicesName replaces the placeholder names, and SetButtonAction supplies the callbacks run on
 * OK and Cancel. ActivateWifiSwitchPopup adds the popup to its window only when the static
 * popupIsShowing flag shared with MCPopupBase is false. A button click runs the matching callback
 * and then DeactivateWifiSwitchPopup disposes the popup and its window. Home and Back close the
 * dialog without running either callback.
 */
using System;
using Component = Tizen.TV.FLUX.Component;
using NUI = Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.Applications;
using System.Numerics;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using MultiControlApp.Common;
using MultiControlApp.Util;

namespace MultiControlApp.Popups
{
    public class WifiSwitchPopup
    {
        /// <summary>
        /// Values match button indexes: 0 is OK and 1 is Cancel. MAX equals the button count, 2.
        /// </summary>
        private enum ButtonAction
        {
            OK = 0,
            CANCEL = 1,
            MAX
        }

        private Tizen.TV.FLUX.Component.PopupBottom wifiSwitchPopup;
        private NUI.Window windowForWifiSwitchPopup;
        private Action OkSwitch;
        private Action CancelSwitch;
        public WifiSwitchPopup(NUI.BaseComponents.View currentFocusedView)
        {
            Bind();
            CreatePopupComponent();
        }

        protected void CreatePopupComponent()
        {
            if (windowForWifiSwitchPopup == null)
            {
                // A separate transparent window holds the dialog, so it shows without relying on
                // the main app window.
                windowForWifiSwitchPopup = new NUI.Window(null,false);
                windowForWifiSwitchPopup.BackgroundColor = NUI.Color.Transparent;
                windowForWifiSwitchPopup.SetTransparency(true);
            }
            windowForWifiSwitchPopup.KeyEvent += Window_KeyEvent;
            wifiSwitchPopup = new Tizen.TV.FLUX.Component.PopupBottom("P_PopupSmallBottom_01")
            { Name = "WifiSwitch Popup", ButtonCount = 2};
            // The message starts with placeholder device names until SetDevicesName replaces them.
            wifiSwitchPopup.MessageText = OSDTextHelper.WifiTypeSwitchText("<<GUEST_DEVICE>>", "<<HOST_DEVICE>>");
            // Centers the popup in its window; for a 1920-wide window and a 1000-wide popup,
            // PositionX is (1920 - 1000) / 2 = 460.
            wifiSwitchPopup.PositionX = (windowForWifiSwitchPopup.Size.Width - wifiSwitchPopup.Size.Width) / 2;
            wifiSwitchPopup.PositionY = (windowForWifiSwitchPopup.Size.Height - wifiSwitchPopup.Size.Height) / 2;
            wifiSwitchPopup.SetButtonText((int)ButtonAction.OK, MultiControlAppResources.TextResources.Resources.COM_TV_SID_OK);
            wifiSwitchPopup.SetButtonText((int)ButtonAction.CANCEL, MultiControlAppResources.TextResources.Resources.COM_SID_CANCEL);

            wifiSwitchPopup.UpdateLayout();
            wifiSwitchPopup.ButtonEvent += OnButtonEvent;
            NUI.FocusManager.Instance.SetCurrentFocusView(wifiSwitchPopup);
        }

        private void Window_KeyEvent(object sender, NUI.Window.KeyEventArgs e)
        {
            if (e.Key.State == NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Home")
            {
                DeactivateWifiSwitchPopup();
            }
            if (e.Key.State == NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                DeactivateWifiSwitchPopup();
            }
        }

        /// <summary>
        /// Must be called before DeactivateWifiSwitchPopup, which sets wifiSwitchPopup to null.
        /// </summary>
        public void SetDevicesName(string guestDeviceName, string hostDeviceName)
        {
            wifiSwitchPopup.MessageText = OSDTextHelper.WifiTypeSwitchText(guestDeviceName,hostDeviceName);
        }

        public void ActivateWifiSwitchPopup()
        {
            Logger.Start($"WifiSwitch popupIsShowing :{MCPopupBase.popupIsShowing} ");
            // Shares the MCPopupBase flag, so this dialog and any MCPopupBase popup never show at
            // the same time; a blocked call returns without adding the popup.
            if (MCPopupBase.popupIsShowing == true)
            {
                return;
            }
            MCPopupBase.popupIsShowing = true;
            windowForWifiSwitchPopup.Add(wifiSwitchPopup);
            windowForWifiSwitchPopup.Raise();
            SetFocus();
        }

        /// <summary>
        /// Clears the shared flag and disposes both popup and window, leaving the fields null, so a
        /// new instance is needed to show the dialog again.
        /// </summary>
        public void DeactivateWifiSwitchPopup()
        {
            Logger.Start();
            MCPopupBase.popupIsShowing = false;
            windowForWifiSwitchPopup.Remove(wifiSwitchPopup);
            wifiSwitchPopup.Dispose();
            wifiSwitchPopup = null;
            windowForWifiSwitchPopup.Dispose();
            windowForWifiSwitchPopup = null;
        }

        private void Bind()
        {
            Logger.Start();
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                // Button 0 runs OkSwitch and button 1 runs CancelSwitch, each only if a callback
                // was set; any other index throws before the dialog closes.
                switch ((ButtonAction)e.ButtonIndex)
                {
                    case ButtonAction.OK:
                        OkSwitch?.Invoke();
                        break;
                    case ButtonAction.CANCEL:
                        CancelSwitch?.Invoke();
                        break;
                    default:
                        throw new InvalidOperationException($"invalid button");
                }
                // The callback runs before the dialog is torn down, so it can still see this
                // popup's window.
                DeactivateWifiSwitchPopup();
            }
        }

        protected void SetFocus()
        {
            Logger.Start();
            // Index 0 makes OK the initially focused button.
            wifiSwitchPopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// button1 is run for OK and button2 for Cancel; either may be null.
        /// </summary>
        public void SetButtonAction(Action button1, Action button2)
        {
            OkSwitch = button1;
            CancelSwitch = button2;
        }
    }
}
