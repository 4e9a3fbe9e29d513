/*
 * Shows short toast messages in a dimmed full-window layer, reads each one aloud through the TTS
 * wrapper, and hides it after three seconds, through one shared instance. ShowView either queues
 * messages so they appear one after another, or shows a single message only when nothing is on
 * screen. In queue mode the head of the queue is the popup on screen, and the timer handler steps
 * through the queue until it is empty. Each shown popup gets a fresh layer and root layout, which
 * RemovePopupFromLayer takes down again. DestroyView disposes the popups, the queue and the timer.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class BillingToastPopup
    {
        public static BillingToastPopup Instance
        {
            get
            {
                return ToastInstance;
            }
        }

        static BillingToastPopup ToastInstance = new BillingToastPopup();
        private Layer layer;
        private RootLayout rootLayout;
        private PopupToast toastPopup;
        /// <summary>
        /// Popups waiting to be shown in queue mode; the head is the popup currently on screen, and
        /// it stays queued until its timer tick.
        /// </summary>
        private Queue<PopupToast> myqueue;
        private Timer timer;
        bool isNeedEnqueue = true;

        private BillingToastPopup()
        {
            myqueue = new Queue<PopupToast>();
        }

        public void ShowView(string text, bool needEnqueue = true, string style = "P_PopupToast_01")
        {
            BillingLogger.Info();

            // The timer handler reads this flag again, so the mode of the latest call that can show
            // a popup decides how the popup on screen is retired.
            if (needEnqueue || toastPopup == null)
            {
                isNeedEnqueue = needEnqueue;
            }
            if (isNeedEnqueue)
            {
                PopupToast tmpPopup = GetPopupToast(text, style);

                if (myqueue != null && tmpPopup != null)
                {
                    myqueue.Enqueue(tmpPopup);
                    BillingLogger.Info("Enqueue !!! Count = " + myqueue.Count);
                }

                // A count of 1 means the popup just added is alone, so no queued popup is showing
                // and it is shown at once. With a larger count it waits. For example, three quick
                // calls show A and keep B and C; each three-second tick then advances by one.
                if (myqueue?.Count == 1)
                {
                    BillingLogger.Info();

                    // A popup shown in non-queue mode may still be on screen. It is taken down
                    // with its layer first, so AddPopupToLayer below does not stack a second
                    // layer.
                    if (toastPopup != null)
                    {
                        RemovePopupFromLayer(toastPopup);
                        toastPopup.Hide();
                        toastPopup.Dispose();
                    }

                    toastPopup = myqueue.Peek();
                    toastPopup.Show();
                    toastPopup.RaiseToTop();
                    TtsForToastPopup(toastPopup.MessageText);

                    StartTimer();
                    AddPopupToLayer(toastPopup);
                }
            }
            else
            {
                // In non-queue mode a call made while any popup is on screen is dropped rather
                // than stored.
                if (toastPopup == null)
                {
                    toastPopup = GetPopupToast(text, style);
                    toastPopup.Show();
                    toastPopup.RaiseToTop();
                    TtsForToastPopup(toastPopup.MessageText);

                    StartTimer();
                    AddPopupToLayer(toastPopup);
                }
            }
        }

        private PopupToast GetPopupToast(string text, string style = "P_PopupToast_01")
        {
            PopupToast popupToast = new PopupToast(style)
            {
                MessageText = text,
            };

            // Sizes are in the layout's units: every popup is 39 wide. The default style is 10
            // high with a maximum of 110 by 10, and any other style is 16 high and may grow to 110
            // by 64.
            popupToast.UnitSizeWidth = 39;
            popupToast.UnitSizeHeight = (style == "P_PopupToast_01") ? 10 : 16;
            int maxHeight = (style == "P_PopupToast_01") ? 10 : 64;
            popupToast.MaximumUnitSize = new UnitSize(110, maxHeight);

            return popupToast;
        }

        public void DestroyView()
        {
            BillingLogger.Info();
            if (toastPopup != null)
            {
                if (layer != null)
                {
                    RemovePopupFromLayer(toastPopup);
                }

                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }

            // Waiting popups are disposed along with the one on screen, so calling ShowView
            // afterwards starts from an empty queue.
            foreach (var element in myqueue)
            {
                element?.Dispose();
            }
            myqueue.Clear();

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
            BillingLogger.Info();
            // Only one timer exists at a time, so showing a new popup restarts the three-second
            // countdown instead of adding a second tick.
            StopTimer();

            timer = new Timer(3000);
            timer.Tick += AutoHideToastPopupTimer;
            timer.Start();
        }

        private void AddPopupToLayer(PopupToast toastPopup)
        {
            toastPopup.UpdateLayout();

            // Every call builds a new layer, so each call must be matched by RemovePopupFromLayer
            // before the next one, or the old layer stays in the window.
            layer = new Layer();
            // The layer consumes touch, so input does not reach views below while a toast is up.
            // The root layout fills the window and is dimmed, and the toast sits at its bottom
            // centre.
            layer.SetTouchConsumed(true);
            Window.Instance.AddLayer(layer);

            rootLayout = new RootLayout(layer);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
            rootLayout.LayoutParam.Align = Aligns.BOTTOM_CENTER;
            rootLayout.Add(toastPopup);

            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();
        }

        private void RemovePopupFromLayer(PopupToast toastPopup)
        {
            if (layer != null)
            {
                if (rootLayout != null)
                {
                    rootLayout.Remove(toastPopup);
                    layer.Remove(rootLayout);
                    rootLayout.Dispose();
                    rootLayout = null;
                }

                Window.Instance.RemoveLayer(layer);

                layer.Dispose();
                layer = null;
            }
        }

        private void StopTimer()
        {
            BillingLogger.Info();
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AutoHideToastPopupTimer;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// The tick handler's return value decides whether the timer keeps running. It returns true
        /// only while queued popups remain, so the same timer fires again three seconds later for
        /// the next one.
        /// </summary>
        private bool AutoHideToastPopupTimer(object source, EventArgs e)
        {
            BillingLogger.Info();
            if (isNeedEnqueue)
            {
                // Drops the popup that was just on screen. The next popup is swapped into the
                // existing root layout instead of building a new layer.
                myqueue.Dequeue();

                if (myqueue.Count > 0)
                {
                    rootLayout.Remove(toastPopup);
                    toastPopup.Dispose();
                    toastPopup = null;
                    toastPopup = myqueue.Peek();

                    toastPopup.ShowWithAppearAnimation();
                    TtsForToastPopup(toastPopup.MessageText);
                    rootLayout.Add(toastPopup);

                    rootLayout.UpdateLayout();
                    rootLayout.RaiseToTop();
                    return true;
                }

                // The queue is now empty, so the layer is removed and the timer stops once false
                // is returned.
                RemovePopupFromLayer(toastPopup);
                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }
            else
            {
                RemovePopupFromLayer(toastPopup);
                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }

            return false;
        }

        private void TtsForToastPopup(string ttsText)
        {
            BillingLogger.Info();
            com.quavilor.tv.CSBilling.Core.TtsWrapper.Instance.Play(ttsText, false);
        }
    }
}
