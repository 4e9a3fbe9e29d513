/*
 * Shows a centered "Downloading" popup with a loading indicator and one Cancel button, in its own
 * transparent window, while a file downloads. The constructor builds everything, and
 * ActivateFileDownloadProgressPopup adds it to the window only when the shared
 * MCPopupBase.popupIsShowing flag is clear. Clicking Cancel runs the callback set by
 * SetButtonAction and then closes the popup. Home or Back closes it without running that callback.
 * DeactivateFileDownloadProgressPopup disposes the popup and window, and any exception it hits is
 * caught and logged rather than thrown.
 */
using MultiControlApp.Common;
using MultiControlApp.Popups;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static global::MultiControlApp.Popups.FileDownloadProgressPopup;

namespace MultiControlApp.Popups
{
    public class FileDownloadProgressPopup
    {
        /// <summary>
        /// Assigned by SetButtonAction and run on a Cancel click. Null makes Cancel a close-only
        /// button.
        /// </summary>
        private System.Action CancelDownloading;

        /// <summary>
        /// Process popup Loading
        /// </summary>
        private Loading loading;

        /// <summary>
        /// Process popup
        /// </summary>
        private PopupBottom fileDownloadProgressPopup = null;

        /// <summary>
        /// window for the Process popup
        /// </summary>
        private Window windowForFileDownloadProgressPopup = null;
        /// <summary>
        /// All UI is built at construction, so activation only has to attach and raise it.
        /// </summary>
        public FileDownloadProgressPopup(Tizen.NUI.BaseComponents.View currentFocusedView)
        {
            Bind();
            CreatePopupComponent();
        }

        /// <summary>
        /// Create the component of Process popup.
        /// </summary>
        protected void CreatePopupComponent()
        {
            // On a fresh instance the field is null, so a new window is made transparent both by
            // its background color and by SetTransparency.
            if (windowForFileDownloadProgressPopup == null)
            {
                windowForFileDownloadProgressPopup = new Window();
                windowForFileDownloadProgressPopup.BackgroundColor = Tizen.NUI.Color.Transparent;

                // Makes the window background transparent
                windowForFileDownloadProgressPopup.SetTransparency(true);
            }

            // Add KeyEvent.
            windowForFileDownloadProgressPopup.KeyEvent += Window_KeyEvent;

            // The loading indicator with the "Downloading" text becomes the popup's custom
            // content.
            loading = new Tizen.TV.FLUX.Component.Loading("C_Loading_01")
            {
                Text1 = "Downloading",
                UnitSize = new UnitSize(75, 20),
            };
            // ButtonAction.MAX is 1, so the popup has a single button at index 0, CANCEL.
            fileDownloadProgressPopup = new PopupBottom("P_PopupSmallBottom_01")
            {
                Name = "FileDonwloadProgress Popup",
                ButtonCount = (int)ButtonAction.MAX,
                CustomContent = loading,
                CustomHeight = 20,
            };
            // Centers the popup horizontally. For example, widths of 1920 and 800 give PositionX =
            // (1920 - 800) / 2 = 560.
            fileDownloadProgressPopup.PositionX = (windowForFileDownloadProgressPopup.Size.Width - fileDownloadProgressPopup.Size.Width) / 2;
            fileDownloadProgressPopup.PositionY = (windowForFileDownloadProgressPopup.Size.Height - fileDownloadProgressPopup.Size.Height) / 2;

            fileDownloadProgressPopup.SetButtonText((int)ButtonAction.CANCEL, "Cancel");

            fileDownloadProgressPopup.ButtonEvent += OnButtonEvent;
            // The layout is updated after the button text and event handler are set.
            fileDownloadProgressPopup.UpdateLayout();
            // Focus is set on the popup at construction, before it is added to any window.
            FocusManager.Instance.SetCurrentFocusView(fileDownloadProgressPopup);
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
                // Home or Back on key-down closes the popup; CancelDownloading is not run.
                if (e.Key.KeyPressedName == "XF86Home")
                {
                    DeactivateFileDownloadProgressPopup();
                }
            }

            //If a key was pressed.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    DeactivateFileDownloadProgressPopup();
                }
            }
        }

        /// <summary>
        /// Activate the Process popup.
        /// </summary>
        public void ActivateFileDownloadProgressPopup()
        {
            Logger.Start($"FileDonwloadProgress popupIsShowing : {MCPopupBase.popupIsShowing}");
            // While another popup holds the shared flag, this call leaves the popup hidden.
            if (MCPopupBase.popupIsShowing)
            {
            }
            else
            {
                // The flag is set first, so other flag-checking popups will refuse to show until
                // deactivation clears it.
                MCPopupBase.popupIsShowing = true;
                windowForFileDownloadProgressPopup.Add(fileDownloadProgressPopup);
                windowForFileDownloadProgressPopup.Raise();
                SetFocus();
            }
        }

        /// <summary>
        /// Safe to call more than once: the null checks skip the parts already released, and any
        /// thrown exception is logged, not rethrown.
        /// </summary>
        public void DeactivateFileDownloadProgressPopup()
        {
            try
            {
                Logger.Start();
                // The shared flag is cleared first, so it is reset even if the disposal below
                // fails.
                MCPopupBase.popupIsShowing = false;
                if (fileDownloadProgressPopup != null)
                {
                    windowForFileDownloadProgressPopup?.Remove(fileDownloadProgressPopup);
                    fileDownloadProgressPopup.Dispose();
                    fileDownloadProgressPopup = null;
                }
                // Disposing the window means this instance cannot be shown again.
                windowForFileDownloadProgressPopup?.Dispose();
                windowForFileDownloadProgressPopup = null;
            }
            catch (Exception ex)
            {
                // The exception's message and stack trace go to the info log, and the caller
                // continues normally.
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// UI reference binding for key event
        /// </summary>
        private void Bind()
        {
            Logger.Start();
        }

        /// <summary>
        /// PopupBase.ButtonEventHandler for fileDownloadProgressPopup.
        /// </summary>
        /// <param name="sender">The object send an event.</param>
        /// <param name="e">The event argument.</param>
        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            // Event types other than ButtonClicked are ignored.
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                switch (e.ButtonIndex)
                {
                    case (int)ButtonAction.CANCEL:                        
                        CancelDownloading?.Invoke();
                        break;
                    default:
                        // An index other than 0 throws here, so the deactivation below is skipped.
                        throw new InvalidOperationException("invalid button");
                }

                // Runs only after the cancel callback has returned.
                DeactivateFileDownloadProgressPopup();
            }
        }

        /// <summary>
        /// Set the focus to the popup or buttons inside the popup
        /// </summary>
        protected void SetFocus()
        {
            Logger.Start();
            // Focuses the only button, Cancel.
            fileDownloadProgressPopup.FocusedButtonIndex = (int)ButtonAction.CANCEL;
        }

        /// <summary>
        /// Overwrites the earlier callback. Null is allowed because the callback is invoked with a
        /// null check.
        /// </summary>
        public void SetButtonAction(System.Action button1)
        {
            CancelDownloading = button1;
        }

        /// <summary>
        /// CANCEL is index 0, and MAX is the button count.
        /// </summary>
        private enum ButtonAction
        {
            CANCEL,

            MAX
        }
    }
}
