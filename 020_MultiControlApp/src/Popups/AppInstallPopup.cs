/*
 * Asks the user whether to install an app, with Install and Cancel buttons in a centered popup
 * inside its own transparent window. The constructor builds the popup without message text.
 * ActivateInstallPopup fills in the text from the given app id and shows the popup, but only when
 * the shared MCPopupBase.popupIsShowing flag is clear. A button click runs the matching callback
 * from SetButtonAction and then closes the popup. Home or Back closes it without running either
 * callback. Closing disposes the popup and the window, so each instance is shown at most once.
 */
using MultiControlApp.Common;
using MultiControlApp.Popups;
using MultiControlApp.Util;
using MultiControlAppResources.TextResources;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MultiControlApp.Popups
{
    public class AppInstallPopup
    {
        /// <summary>
        /// Process popup
        /// </summary>
        private PopupBottom installPopup = null;

        /// <summary>
        /// window for the Process popup
        /// </summary>
        private Window windowForInstallPopup = null;

        /// <summary>
        /// Run when Install (index 0) is clicked. Null means clicking it only closes the popup.
        /// </summary>
        private System.Action InstallSwitch;
        /// <summary>
        /// Run when Cancel (index 1) is clicked. It defaults to null through SetButtonAction's
        /// optional parameter.
        /// </summary>
        private System.Action CancelSwitch;
        public AppInstallPopup(Tizen.NUI.BaseComponents.View currentFocusedView)
        {
            Bind();
            CreatePopupComponent();
        }

        /// <summary>
        /// Create the component of Process popup.
        /// </summary>
        protected void CreatePopupComponent()
        {
            // The window is created here only when the field is null, which is always the case on
            // a fresh instance.
            if (windowForInstallPopup == null)
            {
                windowForInstallPopup = new Window();
                windowForInstallPopup.BackgroundColor = Tizen.NUI.Color.Transparent;

                // Makes the window background transparent
                windowForInstallPopup.SetTransparency(true);
            }

            // Add KeyEvent.
            windowForInstallPopup.KeyEvent += Window_KeyEvent;

            // ButtonCount is ButtonAction.MAX, which is 2: INSTALL at index 0 and CANCEL at index
            // 1.
            installPopup = new PopupBottom("P_PopupSmallBottom_01")
            {
                Name = "Install Popup",
                ButtonCount = (int)ButtonAction.MAX
            };
            // Centers the popup using integer halves of the size difference. For example, a height
            // of 1080 and a popup of 400 give PositionY = 340.
            installPopup.PositionX = (windowForInstallPopup.Size.Width - installPopup.Size.Width) / 2;
            installPopup.PositionY = (windowForInstallPopup.Size.Height - installPopup.Size.Height) / 2;

            installPopup.SetButtonText((int)ButtonAction.INSTALL, Resources.COM_SID_INSTALL);
            installPopup.SetButtonText((int)ButtonAction.CANCEL, Resources.COM_SID_CANCEL);

            installPopup.UpdateLayout();
            installPopup.ButtonEvent += OnButtonEvent;

            FocusManager.Instance.SetCurrentFocusView(installPopup);
        }

        /// <summary>
        /// Key event handler for processProgressPopup.
        /// </summary>
        /// <param name="sender">The object send an event.</param>
        /// <param name="e">The event argument.</param>
        private void Window_KeyEvent(object sender, Window.KeyEventArgs e)
        {
            //If a key was pressed.
            if (e.Key.State == Key.StateType.Down)
            {
                // Home or Back on key-down closes the popup without running InstallSwitch or
                // CancelSwitch.
                if (e.Key.KeyPressedName == "XF86Home")
                {
                    DeactivateInstallPopup();
                }
            }

            //If a key was pressed.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    DeactivateInstallPopup();
                }
            }
        }

        /// <summary>
        /// Activate the Process popup.
        /// </summary>
        public void ActivateInstallPopup(string appId)
        {
            Logger.Start($"Install popup IsShowing : {MCPopupBase.popupIsShowing}");
            // When another popup has set the shared flag, the request is dropped and the message
            // text is not set.
            if (MCPopupBase.popupIsShowing)
            {
            }
            else
            {
                MCPopupBase.popupIsShowing = true;
                // The message is built from appId at show time, so the popup is laid out again
                // after the text changes.
                installPopup.MessageText = OSDTextHelper.InstallPopupText(appId);
                installPopup.UpdateLayout();

                windowForInstallPopup.Add(installPopup);
                windowForInstallPopup.Raise();

                // Focus lands on Install (index 0), so pressing Enter right away starts the
                // install action.
                SetFocus();
            }
        }

        /// <summary>
        /// Deactivate the Process popup.
        /// </summary>
        public void DeactivateInstallPopup()
        {
            Logger.Start();
            // Clears the shared flag even if this popup was never shown.
            MCPopupBase.popupIsShowing = false;
            windowForInstallPopup.Remove(installPopup);
            installPopup.Dispose();
            installPopup = null;
            windowForInstallPopup.Dispose();
            windowForInstallPopup = null;
        }

        /// <summary>
        /// UI reference binding for key event
        /// </summary>
        private void Bind()
        {
            Logger.Start();
        }

        /// <summary>
        /// PopupBase.ButtonEventHandler for installPopup.
        /// </summary>
        /// <param name="sender">The object send an event.</param>
        /// <param name="e">The event argument.</param>
        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                switch (e.ButtonIndex)
                {
                    // Each callback runs before the popup closes.
                    case (int)ButtonAction.INSTALL:                           
                        InstallSwitch?.Invoke();
                        break;
                    case (int)ButtonAction.CANCEL:                        
                        CancelSwitch?.Invoke();
                        break;
                    default:
                        // An unknown index throws here and skips the deactivation below.
                        throw new InvalidOperationException("invalid button");
                }

                DeactivateInstallPopup();
            }
        }

        /// <summary>
        /// Set the focus to the popup or buttons inside the popup
        /// </summary>
        protected void SetFocus()
        {
            Logger.Start();
            installPopup.FocusedButtonIndex = (int)ButtonAction.INSTALL;
        }

        /// <summary>
        /// button1 becomes the Install action and button2 the Cancel action. Either one may be
        /// null.
        /// </summary>
        public void SetButtonAction(System.Action button1, System.Action button2 = null)
        {
            InstallSwitch = button1;
            CancelSwitch = button2;
        }

        /// <summary>
        /// Member order gives the button indices passed to SetButtonText and FocusedButtonIndex,
        /// and MAX equals the button count.
        /// </summary>
        private enum ButtonAction
        {
            INSTALL,

            CANCEL,

            MAX
        }
    }
}
