/*
 * Keeps one shared toast, created and attached to the popup parent on the first ShowView and
 * reused after that. Each ShowView replaces the message and cancels any pending hide. It then
 * starts a new hide timer unless the toast type is eUpdating or eStartUpdate. Those two stay until
 * HideView or a later toast with a timed type.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The toast over the pages that tells how an app update goes; it closes by itself after a
    /// while, except while the update is still running.
    /// </summary>
    public class ToastPopupView
    {
        /// <summary>
        /// Milliseconds for the NUI Timer, so 5000 is five seconds.
        /// </summary>
        public const uint SHOW_TIME = 5000;

        public static ToastPopupView Instance { get; } = new ToastPopupView();

        private PopupToast toast = null;
        private Timer hideTimer = null;

        public void ShowView(string message, CommonDefines.ToastType type)
        {
            if (toast == null)
            {
                toast = new PopupToast("P_PopupToast_01") { Name = "ToastPopupView" };
                CommonFunctions.GetPopupParent()?.Add(toast);
            }
            toast.MessageText = message;
            toast.Show();
            // The old timer is cancelled before a new one starts. A toast shown at 0 s and
            // replaced at 3 s therefore hides at 8 s, not 5 s.
            StopTimer();
            if (type != CommonDefines.ToastType.eUpdating && type != CommonDefines.ToastType.eStartUpdate)
            {
                hideTimer = new Timer(SHOW_TIME);
                hideTimer.Tick += OnHideTimerTick;
                hideTimer.Start();
            }
        }

        public void HideView()
        {
            StopTimer();
            toast?.Hide();
        }

        private bool OnHideTimerTick(object source, Timer.TickEventArgs e)
        {
            HideView();
            // Returning false tells the NUI Timer not to tick again.
            return false;
        }

        private void StopTimer()
        {
            if (hideTimer != null)
            {
                hideTimer.Tick -= OnHideTimerTick;
                hideTimer.Stop();
                hideTimer = null;
            }
        }
    }
}
