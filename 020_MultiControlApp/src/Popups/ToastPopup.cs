/*
 * Shows short timed toast messages through one lazily created shared instance. When the app window
 * is visible, the toast goes on its own layer, and a one-line or multi-line template is chosen by
 * measuring the text. When the window is hidden, the message is sent to the system alert popup app
 * instead. A second overload places a toast at a given point over a dimmed root layout and takes
 * focus away while it shows. A single 3-second timer ends every toast by tearing down the layer,
 * layout and toast. It then restores saved focus and, if preCheckFail is set, exits the
 * application.
 */
using NUI = Tizen.NUI;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component;
using Tizen.Applications;
using MultiControlApp.Common;
using MultiControlAppResources.TextResources;
using Tizen.TV.Service.Flux.SAF;

namespace MultiControlApp.Popups
{
    public class ToastPopup : IDisposable
    {
        /// <summary>
        /// Created on first access to Instance, with no locking.
        /// </summary>
        private static ToastPopup instance;
        public static ToastPopup Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastPopup();
                }

                return instance;
            }
        }

        private NUI.Timer timer = null;
        private PopupToast toast = null;
        /// <summary>
        /// When set before a toast ends, DestroyPupup exits the application, so the toast becomes a
        /// last message before shutdown.
        /// </summary>
        public bool preCheckFail = false;
        public bool isPopupShown = false;

        // Layer
        private NUI.Layer layer = null;

        private RootLayout popupRootLayoutForSkinArea;
        private FluxView savedFocus;
        /// <summary>
        /// Set only by the positioned overload; it tells DestroyPupup to restore the focus saved in
        /// savedFocus.
        /// </summary>
        private bool dimPopupDisplay = false;

        private ToastPopup()
        {
            if (timer == null)
            {
                // Interval is in milliseconds, so each toast lasts 3 seconds from timer.Start.
                timer = new NUI.Timer(3000);
                timer.Tick += OnToastPopupTimerTick;
            }
        }

        public void Show(string message)
        {
            // Only one toast at a time; a call while one is shown drops the new message rather
            // than queueing it.
            if (isPopupShown)
            {
                Logger.Info("Already popup Shown");
                return;
            }
            isPopupShown = true;
            // The timer still starts on this path, even though no local toast exists. Its tick is
            // what clears isPopupShown about 3 seconds later, matching the syspopup's own
            // "timeout" of 3.
            if (!NUI.Window.Instance.IsVisible())
            {
                // Show PopUp through Alert Syspopup App
                LaunchAlertSyspopup(message);
                timer.Start();
            }
            else
            {
                Logger.Info("Show Toast MSG : " + message);
                // The line count decides the template in CreatePopup(int). The toast is reused
                // until destroyed, so the template depends on the first message after each
                // teardown.
                int lineCount = GetLineCount(message);
                CreatePopup(lineCount);

                NUI.Window.Instance.AddLayer(layer);
                toast.MessageText = message;
                toast.UpdateLayout();
                toast.Show();
                layer.RaiseToTop();
                timer.Start();
            }
        }

        /// <summary>
        /// PositionX and PositionY give the point the toast is centered on, not its top-left
        /// corner.
        /// </summary>
        public void Show(string message, float PositionX, float PositionY)
        {
            if (isPopupShown)
            {
                Logger.Info("Already SKIN popup Shown");
                return;
            }
            isPopupShown = true;
            dimPopupDisplay = true;
            Logger.Info("Show SKIN Toast MSG : " + message);

            CreatePopup(message, PositionX, PositionY);

            NUI.Window.Instance.AddLayer(layer);
            toast.UpdateLayout();
            toast.Show();
            layer.RaiseToTop();
            // The current focus is saved and then cleared, so keys do not act on the UI under the
            // dimmed toast. DestroyPupup restores it.
            savedFocus = SAFFocusMgr.GetInstance().GetFocus();
            SAFFocusMgr.GetInstance().ClearFocus();
            timer.Start();
        }

        private void CreatePopup(string message, float positionX, float positionY)
        {
            if (layer == null)
            {
                layer = new NUI.Layer()
                {
                    Name = "popupLayer"
                };
                layer.RaiseToTop();
                layer.SetTouchConsumed(true);
                layer.SetHoverConsumed(true);
                layer.Raise();
            }


            if (popupRootLayoutForSkinArea == null)
            {
                popupRootLayoutForSkinArea = new Component.RootLayout(layer, Component.LayoutTypes.UplusLayout)
                { Name = "popupRootLayout" };
            }
            // Applied on every call, including when the root layout already exists.
            popupRootLayoutForSkinArea.ThemeBackgroundColorChip = "CC_Dim50";

            // An existing toast is left unchanged, so its text and position stay as they were when
            // it was created.
            if (toast == null)
            {
                toast = new PopupToast("P_PopupToast_01");
                toast.MessageText = message;
                // Subtracting half the size centers the toast on the point; for positionX 960 and
                // a 400-wide toast, PositionX becomes 760.
                toast.PositionX = positionX - toast.SizeWidth / 2f;
                toast.PositionY = positionY - toast.SizeHeight / 2f;
                popupRootLayoutForSkinArea.Add(toast);
                toast.UpdateLayout();
            }
        }

        public void LaunchAlertSyspopup(string messageText)
        {
            AppControl appControl = new AppControl()
            {
                ApplicationId = "org.tizen.alert-syspopup",
                Operation = AppControlOperations.Default
            };
            // The alert app receives the toast type, the text and a timeout in seconds as extra
            // data.
            appControl?.ExtraData?.Add("type", "toast");
            appControl?.ExtraData?.Add("text", messageText);
            appControl?.ExtraData?.Add("timeout", "3");//3 seconds
            AppControl.SendLaunchRequest(appControl);
        }

        private int GetLineCount(string message)
        {
            // A throwaway text box with the toast's text settings, sized 104 x 10 units, measures
            // how many lines the message wraps to and is disposed right after.
            TextBox tempTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(104, 10),
                MultiLine = true,
                PointSize = Component.Constant.T28,
                HorizontalAlign = NUI.HorizontalAlignment.Begin,
                Text = message,
                TextWeight = "QuavilorOneUI_500"
            };
            int lineCount = tempTextBox.LineCount;
            tempTextBox.Dispose();
            return lineCount;
        }

        private void CreatePopup(int lineCount)
        {
            if (layer == null)
            {
                layer = new NUI.Layer()
                {
                };
            }

            if (toast == null)
            {
                // Two or more lines select template P_PopupToast_03; otherwise P_PopupToast_01 is
                // used.
                if (lineCount > 1)
                {
                    toast = new PopupToast("P_PopupToast_03");
                }
                else
                {
                    toast = new PopupToast("P_PopupToast_01");
                }
                toast.Name = "EdenToast";
                toast.UnitSize = new UnitSize(110, 10);
                toast.Focusable = false;
                toast.PositionUsesPivotPoint = true;
                toast.ParentOrigin = NUI.ParentOrigin.Center;
                toast.PivotPoint = NUI.PivotPoint.Center;
                layer.Add(toast);
                toast.UpdateLayout();
            }
        }

        /// <summary>
        /// Each part is null-checked, so calling this when nothing is shown only runs the
        /// preCheckFail, flag and focus steps.
        /// </summary>
        private void DestroyPupup()
        {
            if (toast != null)
            {
                toast.Dispose();
                toast = null;
            }

            if (layer != null)
            {
                NUI.Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }

            if (popupRootLayoutForSkinArea != null)
            {
                popupRootLayoutForSkinArea.Dispose();
                popupRootLayoutForSkinArea = null;
            }

            if (preCheckFail == true)
            {
                Logger.Error("MultiControl App launch Pre Check Conditions are FAIL, Destroying Application");
                Tizen.Applications.Application.Current.Exit();
            }
            isPopupShown = false;
            // Focus is restored only for the positioned toast, the only path that saved and
            // cleared it.
            if (dimPopupDisplay && savedFocus != null)
                SAFFocusMgr.GetInstance().SetFocus(savedFocus);
            dimPopupDisplay = false;
        }

        public void Dispose()
        {
            DestroyPupup();

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Under NUI Timer semantics, returning true keeps the timer repeating at its interval
        /// rather than stopping after this tick.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, NUI.Timer.TickEventArgs args)
        {
            DestroyPupup();
            return true;
        }
    }
}
