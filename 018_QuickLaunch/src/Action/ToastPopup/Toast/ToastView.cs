/*
 * Shows a timed on-screen message. The constructor builds a hidden root layout on the window's
 * default layer, holding one non-focusable popup toast with the message, and creates a timer for
 * the given length. ShowToast reveals the layout, hooks the timer's tick and starts it, moves
 * focus to the root, and speaks the message through the TTS manager. When the timer fires,
 * HideToast raises OnToastPopupHide and then disposes the view, tearing down the toast, the layout
 * and the timer. After that the instance holds no UI and cannot be shown again.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

using QuickLaunch.TTS;

namespace QuickLaunch.Action.ToastPopup.Toast
{
    internal class ToastView : global::System.IDisposable
    {
        public delegate void OnToastPopupEventDelegate();
        /// <summary>
        /// Starts as an empty lambda, so HideToast can raise it even when no one has subscribed.
        /// </summary>
        public event OnToastPopupEventDelegate OnToastPopupHide = () => { };

        private RootLayout rootLayout;
        private PopupToast toast;
        private string message;
        private uint timeout;
        private Timer timer;

        /// <summary>
        /// Timeout defaults to 3000, passed straight to the NUI timer, which counts in
        /// milliseconds, so the default is three seconds.
        /// </summary>
        public ToastView(string message, uint timeout = 3000)
        {
            this.message = message;
            this.timeout = timeout;
            CreateUI();
            CreateTimer();
        }

        private void CreateUI()
        {
            rootLayout = new RootLayout(Tizen.NUI.Window.Instance.GetDefaultLayer(), LayoutTypes.Flux)
            {
                Name = "CommonPopupVew",
                BackgroundColor = Utility.Hex2Color(0x10171A, 0f),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true
            };

            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.Center;

            toast = new PopupToast("P_PopupToast_01")
            {
                UnitSize = new UnitSize(110, 10),
                Focusable = false,
                MessageText = message
            };
            rootLayout.Add(toast);

            // The layout stays hidden until ShowToast; UpdateLayout applies the layout parameters
            // set above.
            rootLayout.Hide();
            rootLayout.UpdateLayout();
        }

        public void ShowToast()
        {
            if (null != rootLayout)
            {
                rootLayout.Show();
            }

            if (null != timer)
            {
                // The tick handler is attached here rather than in CreateTimer, so a toast that is
                // built but never shown never hides itself.
                timer.Tick += OnToastTimerTick;
                timer.Start();
            }

            // Focus goes to the focusable root layout because the toast itself is created
            // non-focusable.
            FocusManager.Instance.SetCurrentFocusView(rootLayout);

            Singleton<TTSManager>.GetInstance().Play(message);
        }

        public void HideToast()
        {
            OnToastPopupHide();
            Dispose();
        }

        private bool OnToastTimerTick(object source, Timer.TickEventArgs e)
        {
            Log.E("OnToastTimerTick");
            HideToast();
            // Returning false tells the NUI timer not to repeat, so this tick hides the toast
            // once.
            return false;
        }

        private void CreateTimer()
        {
            timer = new Timer(timeout);
        }

        /// <summary>
        /// Each member is nulled after release, so a second call does nothing more.
        /// </summary>
        public void Dispose()
        {

            if (null != toast)
            {
                toast.Dispose();
                toast = null;
            }

            if (null != rootLayout)
            {
                rootLayout.Hide();
                rootLayout.Dispose();
                rootLayout = null;
            }

            if (null != timer)
            {
                // The timer is stopped and unhooked before disposal so no tick can reach a view
                // that is already torn down.
                timer.Stop();
                timer.Tick -= OnToastTimerTick;
                timer.Dispose();
                timer = null;
            }
        }
    }
}
