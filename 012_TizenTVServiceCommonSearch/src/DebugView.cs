/*
 * Shows accumulated debug text in a yellow 800x500 panel on the default window layer and hides it
 * after a period of inactivity. ShowDebugInfo appends to the shared data buffer, creates the
 * background and label on first use, and restarts a one-shot timer. When that timer fires, or when
 * HideDebugInfo is called directly, both views are removed and disposed and the buffer goes back
 * to just the version header. Text therefore piles up across calls until the panel is hidden.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;

namespace Tizen.TV.Service.CommonSearch {
    class DebugView {
        public static readonly DebugView Instance = new DebugView();
        /// <summary>
        /// Timer interval in milliseconds: 30000 hides the panel 30 seconds after the latest
        /// ShowDebugInfo call.
        /// </summary>
        private static readonly uint HideTimerInterval = 30000;
        View bgView;
        TextLabel strContent;
        Timer showTimer = null;
        string data = "Search Version: " + FunctionProvider.Instance.GetCommonSearchVer() + "\n\n";

        public DebugView() {}

        public void ShowDebugInfo(string showInfo) {
            SearchLogger.Log("-----start");

            // Text is appended, not replaced, so every message since the last hide stays visible.
            data += (showInfo + "\n\n");

            // The background must exist before CreateContentView, because the label is added to
            // it.
            if (bgView == null)
                CreateBgView();

            if (strContent == null) {
                CreateContentView();
            }

            strContent.Text = data;

            // Any running timer is stopped and unsubscribed, so only one countdown exists and each
            // call restarts the full 30 seconds.
            if (showTimer != null) {
                showTimer.Stop();
                showTimer.Tick -= ShowTimerTick;
                showTimer.Dispose();
                showTimer = null;
            }

            showTimer = new Timer(HideTimerInterval);
            showTimer.Tick += ShowTimerTick;
            showTimer.Start();

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// The timer is cleared here before HideDebugInfo runs, so that method's own timer cleanup
        /// is skipped.
        /// </summary>
        private bool ShowTimerTick(object source, EventArgs e) //if you return true, the timer will continue to go off
        {
            showTimer.Stop();
            showTimer.Dispose();
            showTimer = null;

            HideDebugInfo();

            return false;
        }

        public void HideDebugInfo() {
            SearchLogger.Log("-----start");

            if (showTimer != null) {
                showTimer.Stop();
                showTimer.Tick -= ShowTimerTick;
                showTimer.Dispose();
                showTimer = null;
            }
            // Teardown errors are only logged, so the buffer reset below still happens.
            try {
                if (bgView != null) {
                    // The label is removed and disposed before its parent background.
                    if (strContent != null) {
                        bgView.Remove(strContent);
                        strContent.Hide();
                        strContent.Dispose();
                        strContent = null;
                    }

                    bgView.Focusable = false;

                    NUIApplication.GetDefaultWindow().GetDefaultLayer().Remove(bgView);
                    bgView.Dispose();
                    bgView = null;
                }
            } catch (Exception e) {
                SearchLogger.Log("-----error : " + e);
            }
            data = "Search Version: " + FunctionProvider.Instance.GetCommonSearchVer() + "\n\n";

            SearchLogger.Log("-----end");
        }

        private void CreateBgView() {
            bgView = new View();
            bgView.Size2D = new Size2D(800, 500);
            bgView.Position2D = new Position2D(500, 0);
            bgView.BackgroundColor = new Color(1.0f, 1.0f, 0.0f, 1.0f);
            bgView.ClippingMode = ClippingModeType.ClipChildren;

            NUIApplication.GetDefaultWindow().GetDefaultLayer().Add(bgView);
            bgView.RaiseToTop();
            bgView.Show();
            bgView.Focusable = false;
            bgView.Name = "TvDebugBgView";
        }

        private void CreateContentView() {
            strContent = new TextLabel();
            strContent.PositionUsesPivotPoint = true;
            strContent.ParentOrigin = ParentOrigin.TopLeft;
            strContent.PivotPoint = PivotPoint.TopLeft;
            strContent.Position2D = new Position2D(0, 0);
            // The label is 5 pixels smaller than the 800x500 background, which clips its children.
            strContent.Size2D = new Size2D(795, 495);
            strContent.MultiLine = true;

            strContent.PointSize = 11.0f;
            strContent.TextColor = Color.Black;
            strContent.VerticalAlignment = VerticalAlignment.Top;
            strContent.HorizontalAlignment = HorizontalAlignment.Begin;
            bgView.Add(strContent);
            strContent.RaiseToTop();
        }
    }
}
