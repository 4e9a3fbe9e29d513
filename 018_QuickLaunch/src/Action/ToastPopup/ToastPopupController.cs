/*
 * Singleton that keeps at most one toast view and one two-button popup alive, replacing any
 * existing one before it shows a new one. Listeners learn about shows and hides through
 * OnToastPopupEvent and about popup button presses through OnPopupButton. When a toast's timer
 * expires, the path is ToastView.HideToast, then OnToastHide, then this class's HideToast, which
 * raises the hide event. ShowQuickLaunchToast does not use the local views. It clears them, asks
 * the system alert popup to show the text, and hides the app.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;


using QuickLaunch.Action.ToastPopup.Popup;
using QuickLaunch.Action.ToastPopup.Toast;
using QuickLaunch.Action.AppLaunch;
using static QuickLaunch.Action.ToastPopup.Popup.TwoButtonPopupView;
using QuickLaunch.LifeCycle;

namespace QuickLaunch.Action.ToastPopup
{
    internal class ToastPopupController : Singleton<ToastPopupController>
    {

        public delegate void OnToastPopupEventDelegate(bool show, ToastPopupType type, string message = "");
        public event OnToastPopupEventDelegate OnToastPopupEvent = (show, type, s) => { };

        private ToastView toast;

        /// <summary>
        /// Holds the last message and is used only in log lines.
        /// </summary>
        private string toastName;

        public delegate void OnPopupButtonEvent(int index, TwoButtonPopupType type);
        public event OnPopupButtonEvent OnPopupButton = (index, type) => { };

        private TwoButtonPopupView twoButtonPopup;

        public void Initialize()
        {

        }

        public void Terminate()
        {
            Clear();
        }

        /// <summary>
        /// Handlers are detached before hiding, so clearing raises no hide events.
        /// </summary>
        private void Clear()
        {
            if (null != toast)
            {
                toast.OnToastPopupHide -= this.OnToastHide;
                toast.HideToast();
            }

            if (null != twoButtonPopup)
            {
                twoButtonPopup.OnCompleted -= this.OnPopupComplete;
                twoButtonPopup.HidePopup();
                twoButtonPopup.Dispose();
                twoButtonPopup = null;
            }
        }

        public void ShowPopup(Dictionary<string, string> payLoad, TwoButtonPopupType type)
        {
            Log.E("ShowPopup");

            // A popup that is already open is torn down silently, without a hide event, before the
            // new one is shown.
            if (null != twoButtonPopup)
            {
                twoButtonPopup.OnCompleted -= this.OnPopupComplete;
                twoButtonPopup.HidePopup();
                twoButtonPopup.Dispose();
                twoButtonPopup = null;
            }

            twoButtonPopup = new TwoButtonPopupView(payLoad, type);
            twoButtonPopup.OnCompleted += this.OnPopupComplete;
            twoButtonPopup.ShowPopup();
            OnToastPopupEvent(true, ToastPopupType.CommonPopup);
        }

        private void HidePopup()
        {
            Log.E("HidePopup");

            if (null != twoButtonPopup)
            {
                twoButtonPopup.OnCompleted -= this.OnPopupComplete;
                twoButtonPopup.HidePopup();
                twoButtonPopup.Dispose();
                twoButtonPopup = null;
            }
            OnToastPopupEvent(false, ToastPopupType.CommonPopup);
        }

        /// <summary>
        /// Listeners receive the button index first, and only then is the popup disposed and the
        /// hide event raised.
        /// </summary>
        private void OnPopupComplete(int index, TwoButtonPopupView.TwoButtonPopupType type)
        {
            Log.E($"{index}");

            OnPopupButton(index, type);
            HidePopup();
        }

        public void ShowToast(string message, uint timeout = 3000)
        {
            toastName = message;

            Log.E("ShowToast [" + toastName + "]");

            // Detaching first stops the old toast's hide from reaching OnToastHide, so no hide
            // event is raised before the show event for the new toast.
            if (null != toast)
            {
                toast.OnToastPopupHide -= this.OnToastHide;
                toast.HideToast();
            }

            toast = new ToastView(message, timeout);
            toast.OnToastPopupHide += this.OnToastHide;
            toast.ShowToast();
            OnToastPopupEvent(true, ToastPopupType.CommonToast);
        }

        private void OnToastHide()
        {
            Log.E("OnToastHide [" + toastName + "]");
            HideToast();
        }

        /// <summary>
        /// The hide event is raised even when no toast exists.
        /// </summary>
        public void HideToast()
        {
            if (null != toast)
            {
                toast.OnToastPopupHide -= this.OnToastHide;
                toast.HideToast();
            }
            OnToastPopupEvent(false, ToastPopupType.CommonToast);

        }

        /// <summary>
        /// The timeout travels as text in the payload, so 3000 becomes "3000". The app id is sent
        /// as "app_name".
        /// </summary>
        public void ShowQuickLaunchToast(string message, int timeout = 3000)
        {
            Log.E("ShowQuickLaunchToast " + message);
            // Local toasts and popups are removed first, because the app is hidden right after the
            // launch.
            Clear();

            Dictionary<string, string> payLoad = new Dictionary<string, string>();
            payLoad.Add("type", "toast");
            payLoad.Add("text", message);
            payLoad.Add("timeout", timeout.ToString());
            payLoad.Add("app_name", Application.Current.ApplicationInfo.ApplicationId);
            AppLauncher.LaunchAlertSysPopup(payLoad, ToastPopupConstants.ToastPopupType.None);
            Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.QLToast, true);
        }
    }
}
