/*
 * Shows a transparent window that does not take focus and covers the landscape screen, 6 pixels in
 * from each edge unless a geometry is given. It plays a cursor-recovery effect: an image shrinks
 * from 83 to 28 units while fading in, holds, then shrinks to 0 and fades out. When the fade-out
 * finishes, the window destroys itself. Hover events inside the window move the image by the
 * pointer's movement since the last event. Close and Dispose send their teardown to the main
 * thread through MainthreadInvoker.
 */
using MultiControlApp.Common;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MultiControlApp.Input.Cursor
{
    public class RecoveryWindow : Window
    {
        private bool _disposed = false;
        private readonly bool HAS_FOCUS_INITIALLY = false;

        private Rectangle windowInfo;
        /// <summary>
        /// Read from DeviceProfile when the object is created; they set the default geometry and
        /// the starting cursor position.
        /// </summary>
        int landScapeWidth = DeviceProfile.Instance.GetLandScapeWidth();
        int landScapeHeight = DeviceProfile.Instance.GetLandScapeHeight();
        private int recoveryWindowOffset = 6;

        private ImageBox focusview;
        private FluxAnimation containerInAnimation;
        private FluxAnimation containerOutAnimation;

        /// <summary>
        /// Milliseconds the out animation waits before it shrinks and fades the image.
        /// </summary>
        private readonly int containerOutStartTime = 3000;

        /// <summary>
        /// Last pointer position in screen coordinates; hover handling moves the image by the
        /// difference from this value.
        /// </summary>
        private Position screenPosition;

        public RecoveryWindow(Rectangle winGeometry) : base("Cusor Recovery Window", new Rectangle(winGeometry.X, winGeometry.Y, winGeometry.Width, winGeometry.Height), false)
        {
            windowInfo = winGeometry;
            InitializeWindow();
        }

        public RecoveryWindow() : base((Rectangle)null, false)
        {
            // Inset on every side. Example: for a 1920x1080 landscape size this gives (6, 6, 1908,
            // 1068).
            windowInfo = new Rectangle(recoveryWindowOffset, recoveryWindowOffset, landScapeWidth - 2 * recoveryWindowOffset, landScapeHeight - 2 * recoveryWindowOffset);
            InitializeWindow();
        }

        private void InitializeWindow()
        {
            BackgroundColor = Color.Transparent;

            SetAcceptFocus(HAS_FOCUS_INITIALLY);

            Logger.Info($"x {windowInfo.X} y {windowInfo.Y} w {windowInfo.Width}, h {windowInfo.Height}, Title {Title}");
            WindowPosition = new Position2D(windowInfo.X, windowInfo.Y);
            WindowSize = new Size2D(windowInfo.Width, windowInfo.Height);
            // The input region is in window coordinates and covers the whole window, so hover
            // events anywhere inside it reach Windowview_HoverEvent.
            SetInputRegion(new Rectangle(0, 0, windowInfo.Width, windowInfo.Height));
            SetTransparency(true);

            InitializeFocusView();
            HoverEvent += Windowview_HoverEvent;

            this.Add(focusview);
            CreateAnimation();
            // Starts at the screen centre, the same point where the image first sits through its
            // centre pivot and parent origin.
            screenPosition = new Position(landScapeWidth / 2f, landScapeHeight / 2f, 0);
        }

        private void InitializeFocusView()
        {
            focusview = new ImageBox()
            {
                BackgroundColor = Color.Transparent,
                UnitSizeWidth = 83,
                UnitSizeHeight = 83,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                CellHorizontalAlignment = HorizontalAlignmentType.Center,
                CellVerticalAlignment = VerticalAlignmentType.Center,
                ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "CursorV_effect.png",
            };
        }

        private void CreateAnimation()
        {
            containerInAnimation = new FluxAnimation(500);
            containerInAnimation.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
            containerInAnimation.Finished += ContainerInAnimation_Finished;

            // Lasts 3400 ms; only the final 400 ms animate, so the image stays visible for 3
            // seconds after the in animation.
            containerOutAnimation = new FluxAnimation(containerOutStartTime + 400);
            containerOutAnimation.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
            containerOutAnimation.Finished += ContainerOutAnimation_Finished;

            ComposeInAnimation();
        }

        /// <summary>
        /// The out animation is composed only now, so its starting opacity of 1 is set after the
        /// fade-in and not before it.
        /// </summary>
        private void ContainerInAnimation_Finished(object sender, EventArgs e)
        {
            // open effect finished

            ComposeOutAnimation();
            containerOutAnimation.Play();
        }

        private void ComposeInAnimation()
        {
            focusview.UnitSizeWidth = 83;
            focusview.UnitSizeHeight = 83;

            // Shrinks the image from 83 to 28 units over 0–500 ms, with the ease-out-back curve
            // set in CreateAnimation.
            containerInAnimation.AnimateTo(focusview, "UnitSizeHeight", 28, 0, 500);
            containerInAnimation.AnimateTo(focusview, "UnitSizeWidth", 28, 0, 500);

            focusview.Opacity = 0.0f;
            // Opacity starts at 0 so adding 1 ends fully visible.
            containerInAnimation.AnimateBy(focusview, "Opacity", 1.0f, new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutSine));
        }

        private void ComposeOutAnimation()
        {
            // Size reaches 0 from 3000 to 3400 ms. Opacity drops by 1 over 3000–3250 ms, so the
            // image is invisible before it finishes shrinking.
            containerOutAnimation.AnimateTo(focusview, "UnitSizeHeight", 0, containerOutStartTime, (containerOutStartTime + 400));
            containerOutAnimation.AnimateTo(focusview, "UnitSizeWidth", 0, containerOutStartTime, (containerOutStartTime + 400));

            focusview.Opacity = 1.0f;
            containerOutAnimation.AnimateBy(focusview, "Opacity", -1, containerOutStartTime, (containerOutStartTime + 250), new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutSine));
        }

        /// <summary>
        /// Starts the sequence: the in animation, then the out animation, then Destroy when the out
        /// animation finishes.
        /// </summary>
        public void ShowRecoveryEffect()
        {
            Show();
            containerInAnimation.Play();
            Logger.Info($"PositionXY = ({focusview.PositionX} , {focusview.PositionY}) : UnitPositionXY = ({focusview.UnitPositionX} , {focusview.UnitPositionY})");
        }

        private void ContainerOutAnimation_Finished(object sender, EventArgs e)
        {
            Destroy();
        }

        /// <summary>
        /// Hide and Dispose run on the main thread in separate try blocks, so an exception from
        /// Hide still lets Dispose run.
        /// </summary>
        public void Close()
        {
            Logger.Debug("+" + this.Title);
            MainthreadInvoker.Instance.Invoke(() =>
            {
                try
                {
                    Logger.Info("destroy - " + this.Title);
                    Hide();
                }
                catch
                {
                    Logger.Error("hiding " + this.Title);
                }
                try
                {
                    Dispose();
                    Logger.Debug("destoryed in main thread");
                }
                catch (Exception ex)
                {
                    Logger.Error("ex = " + ex.Message + "stack " + ex.StackTrace);
                }
            });
            Logger.Debug("-" + this.Title);
        }

        ~RecoveryWindow()
        {
            Logger.Start("START");
            // Passing false means the finalizer skips releasing windowInfo and only reaches the
            // base disposal.
            Dispose(false);
            Logger.End("END");
        }

        private void Windowview_HoverEvent(object source, Window.HoverEventArgs e)
        {
            // Each listed state moves the image by the same delta. Example: last (960, 540),
            // pointer at (1000, 500) moves the image by (40, -40) and records (1000, 500).
            // Interrupted only logs; other states are ignored.
            switch (e.Hover.GetState(0))
            {
                case PointStateType.Started:
                case PointStateType.Finished:
                case PointStateType.Motion:
                case PointStateType.Leave:
                    {
                        float deltaX = e.Hover.GetScreenPosition(0).X;
                        float deltaY = e.Hover.GetScreenPosition(0).Y;
                        Logger.Info($"PositionXY = ({focusview.PositionX} , {focusview.PositionY}) : UnitPositionXY = ({focusview.UnitPositionX} , {focusview.UnitPositionY}) : deltaXY = ({deltaX} , {deltaY})");
                        focusview.Position = focusview.Position + new Position(deltaX - screenPosition.X, deltaY - screenPosition.Y, 0);
                        screenPosition = new Position(deltaX, deltaY, 0);
                        break;
                    }
                case PointStateType.Interrupted:
                    {
                        Logger.Info($"interrupted");
                        break;
                    }
            }
        }
        protected override void Dispose(bool disposing)
        {
            Logger.Info($"+{this.Title} {disposing} _disposed {_disposed}");
            // Repeated calls return here, including a call from the finalizer after an explicit
            // Close.
            if (_disposed) return;
            Action action = () =>
            {
                Logger.Debug("+" + Title + " disposing");
                if (disposing)
                {
                    // release all unmanaged objects allocated by aforementioned instances defined by this application.
                    try
                    {
                        windowInfo?.Dispose();
                        windowInfo = null;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"ex = {ex.Message}" + $"stack {ex.StackTrace}");
                    }
                }
                Logger.Debug("base");
                base.Dispose(disposing);
                Logger.Debug("-" + Title + " disposing");
            };
            // Runs the teardown directly on the main thread; otherwise it is handed to
            // MainthreadInvoker.
            if (MainthreadInvoker.IsMainThread())
            {
                action();
            }
            else
            {
                MainthreadInvoker.Instance.Invoke(action);
            }
            // Set right after the action is run or handed off, so a second call during that window
            // also returns early.
            _disposed = true;
            Logger.Info($"-{this.Title} {disposing} _disposed {_disposed}");
        }
    }
}
