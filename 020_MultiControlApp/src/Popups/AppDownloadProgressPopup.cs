/*
 * Shows a small centered popup with a loading indicator and a single Cancel button while an app
 * installs, in a transparent window of its own. The constructor builds the window and popup right
 * away, but nothing is added to the window until ActivateAppDownloadProgressPopup runs. Activation
 * is gated by the static MCPopupBase.popupIsShowing flag, which this class shares with the other
 * popups. Clicking Cancel runs the callback passed to SetButtonAction and then closes the popup.
 * Home and Back close it without running that callback. Closing disposes both the popup and the
 * window, so each instance can be shown only once.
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
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MultiControlApp.Popups
{
    public class AppDownloadProgressPopup
    {
        /// <summary>
        /// Set by SetButtonAction and run only when the Cancel button is clicked. While it is null,
        /// Cancel just closes the popup.
        /// </summary>
        private System.Action CancelDownloading;

        /// <summary>
        /// Process popup Loading
        /// </summary>
        private Loading loading;

        /// <summary>
        /// Process popup
        /// </summary>
        private PopupBottom appDownloadProgressPopup = null;

        /// <summary>
        /// window for the Process popup
        /// </summary>
        private Window windowForAppDownloadProgressPopup = null;
        /// <summary>
        /// Builds the whole UI at once, so the object is ready but hidden until activation.
        /// </summary>
        public AppDownloadProgressPopup(Tizen.NUI.BaseComponents.View currentFocusedView)
        {
            // Bind only logs its entry, so the order of these two calls does not change the
            // result.
            Bind();
            CreatePopupComponent();
        }

        /// <summary>
        /// Create the component of Process popup.
        /// </summary>
        protected void CreatePopupComponent()
        {
            // On a new instance the field is always null, so a fresh transparent window is created
            // here.
            if (windowForAppDownloadProgressPopup == null)
            {
                windowForAppDownloadProgressPopup = new Window();
                windowForAppDownloadProgressPopup.BackgroundColor = Tizen.NUI.Color.Transparent;

                // Makes the window background transparent
                windowForAppDownloadProgressPopup.SetTransparency(true);
            }

            // Add KeyEvent.
            windowForAppDownloadProgressPopup.KeyEvent += Window_KeyEvent;

            // The loading indicator is placed inside the popup as its custom content, and its text
            // reads "installing" from the resources.
            loading = new Tizen.TV.FLUX.Component.Loading("C_Loading_01")
            {
                Text1 = Resources.COM_SID_INSTALLING,
                UnitSize = new UnitSize(75, 20),
            };
            // ButtonCount is ButtonAction.MAX, which is 1, so the popup has one button at index 0,
            // CANCEL.
            appDownloadProgressPopup = new PopupBottom("P_PopupSmallBottom_01")
            {
                Name = "AppDownloadProgressPopup Popup",
                ButtonCount = (int)ButtonAction.MAX,
                CustomContent = loading,
                CustomHeight = 20,
            };
            // Centers the popup in its window. For example, a window 1920 wide and a popup 1000
            // wide give PositionX = (1920 - 1000) / 2 = 460.
            appDownloadProgressPopup.PositionX = (windowForAppDownloadProgressPopup.Size.Width - appDownloadProgressPopup.Size.Width) / 2;
            appDownloadProgressPopup.PositionY = (windowForAppDownloadProgressPopup.Size.Height - appDownloadProgressPopup.Size.Height) / 2;

            // The layout is updated before the button text and event are set, and the text is
            // applied to the already laid-out popup.
            appDownloadProgressPopup.UpdateLayout();

            appDownloadProgressPopup.SetButtonText((int)ButtonAction.CANCEL, "Cancel");

            appDownloadProgressPopup.ButtonEvent += OnButtonEvent;
            // Focus goes to the popup as soon as it is built, even though it is not yet in the
            // window.
            FocusManager.Instance.SetCurrentFocusView(appDownloadProgressPopup);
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
                // Home and Back on key-down both close the popup; CancelDownloading is not run on
                // this path.
                if (e.Key.KeyPressedName == "XF86Home")
                {
                    DeactivateAppDownloadProgressPopup();
                }
            }

            //If a key was pressed.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    DeactivateAppDownloadProgressPopup();
                }
            }
        }

        /// <summary>
        /// Activate the Process popup.
        /// </summary>
        public void ActivateAppDownloadProgressPopup()
        {
            Logger.Start($"AppDownloadProgress popupIsShowing : {MCPopupBase.popupIsShowing}");
            // If any popup using the shared flag is already showing, this call does nothing and
            // the popup stays hidden.
            if (MCPopupBase.popupIsShowing)
            {
            }
            else
            {
                // The flag is set before the popup is added, so any other popup that checks it
                // from now on will not show.
                MCPopupBase.popupIsShowing = true;
                windowForAppDownloadProgressPopup.Add(appDownloadProgressPopup);
                windowForAppDownloadProgressPopup.Raise();
                SetFocus();
            }
        }

        /// <summary>
        /// Clears the shared flag unconditionally, even if this popup was never activated. The null
        /// checks make a second call harmless.
        /// </summary>
        public void DeactivateAppDownloadProgressPopup()
        {
            Logger.Start();
            MCPopupBase.popupIsShowing = false;
            if (appDownloadProgressPopup != null)
            {
                windowForAppDownloadProgressPopup?.Remove(appDownloadProgressPopup);
                appDownloadProgressPopup.Dispose();
                appDownloadProgressPopup = null;
            }
            // The window is disposed along with the popup, so this instance cannot be activated
            // again. A new instance is needed.
            windowForAppDownloadProgressPopup?.Dispose();
            windowForAppDownloadProgressPopup = null;           
        }

        /// <summary>
        /// UI reference binding for key event
        /// </summary>
        private void Bind()
        {
            Logger.Start();
        }

        /// <summary>
        /// PopupBase.ButtonEventHandler for appDownloadProgressPopup.
        /// </summary>
        /// <param name="sender">The object send an event.</param>
        /// <param name="e">The event argument.</param>
        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            // Only ButtonClicked events are acted on; other button event types are ignored.
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                switch (e.ButtonIndex)
                {
                    case (int)ButtonAction.CANCEL:                       
                        CancelDownloading?.Invoke();
                        break;
                    default:
                        // Any index other than CANCEL throws before reaching the deactivation
                        // below, so the popup stays open.
                        throw new InvalidOperationException("invalid button");
                }

                // Runs after the callback, so the popup closes only after the cancel action has
                // returned.
                DeactivateAppDownloadProgressPopup();
            }
        }

        /// <summary>
        /// Set the focus to the popup or buttons inside the popup
        /// </summary>
        protected void SetFocus()
        {
            Logger.Start();
            // Index 0 is the only button, so the Cancel button gets focus once the popup is shown.
            appDownloadProgressPopup.FocusedButtonIndex = (int)ButtonAction.CANCEL;
        }

        /// <summary>
        /// Replaces any earlier callback. Passing null leaves Cancel as a close-only button.
        /// </summary>
        public void SetButtonAction(System.Action button1)
        {
            CancelDownloading = button1;
        }

        /// <summary>
        /// The member order sets the button indices: CANCEL is 0, and MAX equals the number of
        /// buttons.
        /// </summary>
        private enum ButtonAction
        {
            CANCEL,

            MAX
        }
    }
}
