/*
 * Shows one toast popup at a time through a shared singleton. ShowView builds the popup on first
 * use and shows it above other content on a fresh window layer. It then speaks the text and arms a
 * five-second timer. When the timer fires, or DestroyView is called, the popup is detached from
 * its layer, hidden and disposed and the field cleared, so the next ShowView builds a new one.
 */
using System.Net.NetworkInformation;

using Tizen.NUI;
using Tizen.TV.FLUX.Component;

using CSServiceProvider.Common;

namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// Show toast popup.
    /// </summary>
    class CSSPToast
    {
        static CSSPToast ToastInstance = new CSSPToast();
        /// <summary>
        /// Get singleton instance.
        /// </summary>
        public static CSSPToast Instance
        {
            get
            {
                return ToastInstance;
            }
        }

        private Layer layer = null;
        private PopupToast toastPopup = null;
        private Timer timer = null;
        // Timer is used to auto close popup after 5 sec.

        /// <summary>
        /// Constructor.
        /// </summary>
        private CSSPToast()
        {
        }

        /// <summary>
        /// Show toast popup.
        /// </summary>
        public void ShowView(string text)
        {
            SPLog.Info();
            // The message text and unit sizes are applied only when the popup is built; a call
            // made while a popup still exists reuses it with the text it was built with.
            if (toastPopup == null)
            {
                toastPopup = new PopupToast("P_PopupToast_01")
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                    MessageText = text,
                    UnitSizeWidth = 60,
                    UnitSizeHeight = 10,
                };
            }
            toastPopup.Show();
            toastPopup.RaiseToTop();

            // Restarting the timer on each call pushes the auto close back to five seconds from
            // the latest ShowView.
            StartTimer();
            AddPopupToLayer(toastPopup);
            TtsUtil.Instance.Play(text);
        }

        /// <summary>
        /// Destroy popup.
        /// </summary>
        public void DestroyView()
        {
            SPLog.Info();

            if (toastPopup != null)
            {
                // RemovePopupFromLayer uses layer without a null check, so it is only called while
                // a layer is set.
                if (layer != null)
                {
                    RemovePopupFromLayer(toastPopup);
                }
                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AutoHideToastPopupTimer;
                timer.Dispose();
                timer = null;
            }
        }

        private void StartTimer()
        {
            SPLog.Info();
            StopTimer();
            // The interval is in milliseconds, so 5000u gives the five-second auto close.
            timer = new Timer(5000u);
            timer.Tick += AutoHideToastPopupTimer;
            timer.Start();
        }

        private void AddPopupToLayer(PopupToast toastPopup)
        {
            toastPopup.UpdateLayout();
            layer = new Layer();     // no need to dispose after call Window.Instance.RemoveLayer()
            Window.Instance.AddLayer(layer);
            layer.Add(toastPopup);
            layer.RaiseToTop();
        }

        private void RemovePopupFromLayer(PopupToast toastPopup)
        {
            Window.Instance.RemoveLayer(layer);
            layer.Remove(toastPopup);
            layer = null;
        }

        private void StopTimer()
        {
            SPLog.Info();
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AutoHideToastPopupTimer;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning false tells the timer not to fire again. The stopped timer object stays in the
        /// field until StopTimer or DestroyView disposes it. Setting toastPopup to null makes the
        /// next ShowView create a fresh popup.
        /// </summary>
        private bool AutoHideToastPopupTimer(object source, System.EventArgs e)
        {
            SPLog.Info();
            RemovePopupFromLayer(toastPopup);
            toastPopup.Hide();
            toastPopup.Dispose();
            toastPopup = null;
            return false;
        }

        private void TtsForToastPopup(string ttsText)
        {
            SPLog.Info();
        }
    }//class CSSPToast
}
