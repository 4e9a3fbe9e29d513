/*
 * Creates a thin transparent window along one screen edge that grabs relative mouse motion and
 * raises GestureDetected when the pointer keeps pushing outward past that edge. The constructor
 * must run Init before GetWindowInfo, since the strip rectangle is computed from the landscape
 * sizes that Init sets. InitializeWindow then places the window, adds the inner view, creates the
 * shell and KVM service objects and starts the motion grab. Resized recomputes the strip for the
 * current orientation and renews the grab. Motion events add up outward X movement, and Dispose
 * releases the grab, handlers and owned objects.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.WindowSystem.Shell;
using MultiControlApp.Common;
using MultiControlApp.ExternEvent;

namespace MultiControlApp.MultiControl
{
    internal class GestureListenWindow : Window
    {
        /// <summary>
        /// Raised with this window's Direction and an edge point once enough outward motion has
        /// built up.
        /// </summary>
        public event GestureDetectedEvent GestureDetected;
        public event RequestCancelConnecting CancelConnecting;

        /// <summary>
        /// Strip bounds from GetWindowInfo; recomputed on resize and disposed with the window.
        /// </summary>
        private Rectangle windowInfo;
        public AreaDirection Direction { get; set; }
        /// <summary>
        /// Used for the first placement only; Resized places the strip from the landscape pivot of
        /// Direction instead.
        /// </summary>
        public AreaDirection RotatePivotDirection { get; set; }

        /// <summary>
        /// Strip thickness, in the same units as the DeviceProfile screen sizes.
        /// </summary>
        private readonly int thickness = 10;
        /// <summary>
        /// Accumulated outward X movement must exceed this, strictly, to count as a gesture.
        /// </summary>
        private readonly int gestureRecogintionThreshold = 3000;
        public Tizen.NUI.BaseComponents.View windowView = null;

        private OrientationDegree curOrientation;
        private int maxWidth;
        private int maxHeight;
        /// <summary>
        /// The longer screen side is always stored as the width, whatever the profile reports.
        /// </summary>
        private int landscapeWidth;
        private int landscapeHeight;

        /// <summary>
        /// Running total of outward X movement since the last reset; accumulatedY is only ever
        /// reset.
        /// </summary>
        private int accumulatedX = 0;
        private int accumulatedY = 0;

        private TizenShell tzShell;
        private KVMService kvmService;

        /// <summary>
        /// Number of thousands of accumulatedX already logged, so each 1000, 2000 and 3000 crossing
        /// is logged once.
        /// </summary>
        private int acc1000hit = 0;

        private readonly MyRole myRole;
        public GestureListenWindow(AreaDirection direction, AreaDirection rotatePivot) : base(null, false)
        {
            myRole = MyRole.Instance;

            // Init must come first: GetWindowInfo reads landscapeWidth and landscapeHeight, which
            // stay zero until Init sets them.
            Init();
            Direction = direction;
            RotatePivotDirection = rotatePivot;

            Logger.Info($"{Direction}");

            curOrientation = EventNotifier.Instance.Proxy.GetOrientationDegree();
            windowInfo = GetWindowInfo(rotatePivot);
            InitializeWindow();
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Start($"{Title} {(disposing ? "disposing" : string.Empty)} {(Disposed ? "Disposed" : string.Empty)}");
            // The Disposed guard makes a second call skip cleanup, but base.Dispose still runs
            // every time.
            if (!Disposed)
            {
                if (disposing)
                {
                    // The grab and handlers are released before the objects they use are disposed
                    // and nulled.
                    RelativeMotionUnGrab();
                    MouseRelativeEvent -= GestureListenWindow_MouseRelativeEvent;
                    Resized -= GestureListenWindow_Resized;

                    Remove(windowView);
                    windowView.Dispose();
                    windowInfo.Dispose();
                    kvmService.Dispose();
                    tzShell.Dispose();

                    windowView = null;
                    windowInfo = null;

                    kvmService = null;
                    tzShell = null;

                    Logger.Debug("destroyed");
                }
            }

            base.Dispose(disposing);
            Logger.End(Title ?? "");
        }

        ~GestureListenWindow()
        {
            // The finalizer only logs; all cleanup happens in Dispose(true).
            Logger.Error(Title + " destructor");
        }

        private Rectangle GetWindowInfo(AreaDirection rotatePivot)
        {
            int x = 0;
            int y = 0;
            int w;
            int h;

            // Example on a 1920x1080 screen: Right gives (1910, 0, 10, 1080), and Bottom in any
            // orientation other than 90 or 270 gives (0, 1070, 1920, 10).
            switch (rotatePivot)
            {
                case AreaDirection.Right:
                    x = landscapeWidth - thickness;
                    w = thickness;
                    h = landscapeHeight;
                    break;

                case AreaDirection.Left:
                    w = thickness;
                    h = landscapeHeight;
                    break;

                case AreaDirection.Top:
                    // At 90 or 270 degrees the Top edge becomes a vertical strip as tall as the
                    // landscape width; at 270 it sits at x = landscapeHeight - thickness.
                    if (curOrientation == OrientationDegree.Degree_90)
                    {
                        w = thickness;
                        h = landscapeWidth;
                    }
                    else if (curOrientation == OrientationDegree.Degree_270)
                    {
                        x = landscapeHeight - thickness;
                        w = thickness;
                        h = landscapeWidth;
                    }
                    else
                    {
                        w = landscapeWidth;
                        h = thickness;
                    }
                    break;

                case AreaDirection.Bottom:
                    if (curOrientation == OrientationDegree.Degree_90)
                    {
                        x = landscapeHeight - thickness;
                        w = thickness;
                        h = landscapeWidth;
                    }
                    else if (curOrientation == OrientationDegree.Degree_270)
                    {
                        w = thickness;
                        h = landscapeWidth;
                    }
                    else
                    {
                        y = landscapeHeight - thickness;
                        w = landscapeWidth;
                        h = thickness;
                    }
                    break;

                default:
                    // Any value other than the four edges throws, failing construction or resize.
                    throw new InvalidOperationException();
            }

            return new Rectangle(x, y, w, h);
        }

        private void Init()
        {
            maxWidth = landscapeWidth = DeviceProfile.Instance.ScreenWidth;
            maxHeight = landscapeHeight = DeviceProfile.Instance.ScreenHeight;

            // Swap so a 1080x1920 profile gives landscapeWidth 1920 and landscapeHeight 1080.
            if (landscapeWidth < landscapeHeight)
            {
                var tempVal = landscapeWidth;
                landscapeWidth = landscapeHeight;
                landscapeHeight = tempVal;
            }
        }

        private void InitializeWindow()
        {
            AddAvailableOrientation(WindowOrientation.Portrait);
            AddAvailableOrientation(WindowOrientation.PortraitInverse);
            AddAvailableOrientation(WindowOrientation.Landscape);
            AddAvailableOrientation(WindowOrientation.LandscapeInverse);

            curOrientation = EventNotifier.Instance.Proxy.GetOrientationDegree();

            BackgroundColor = Color.Transparent;

            SetAcceptFocus(false);

            Title = "GestureListen_" + Direction.ToString();

            Logger.Info($"x {windowInfo.X} y {windowInfo.Y} w {windowInfo.Width}, h {windowInfo.Height}, Title {Title}");

            WindowPosition = new Position2D(windowInfo.X, windowInfo.Y);
            WindowSize = new Size2D(windowInfo.Width, windowInfo.Height);

            InitializeView();

            // Shell and KVM service are created after the window is placed, owned by this window
            // and released in Dispose.
            tzShell = new TizenShell();
            kvmService = new KVMService(tzShell, this);

            Rectangle interactiveRegion = new Rectangle(windowInfo.X, windowInfo.Y, -1, -1);
            SetInputRegion(interactiveRegion);
            
            // A landscape pivot outside the four edges grabs with PointerBoundary.None.
            PointerBoundary boundary = AreaDirectionEx.GetLandScapePivotDirection(Direction) switch
            {
                AreaDirection.Left => PointerBoundary.Left,
                AreaDirection.Right => PointerBoundary.Right,
                AreaDirection.Top => PointerBoundary.Top,
                AreaDirection.Bottom => PointerBoundary.Bottom,
                _ => PointerBoundary.None,
            };
            RelativeMotionGrab(boundary);
            MouseRelativeEvent += GestureListenWindow_MouseRelativeEvent;
            Resized += GestureListenWindow_Resized;
        }

        private void GestureListenWindow_Resized(object sender, ResizedEventArgs e)
        {
            // The grab is dropped before the window moves and taken again with the new boundary at
            // the end.
            RelativeMotionUnGrab();

            Logger.Info($"x {windowInfo.X} y {windowInfo.Y} w {windowInfo.Width}, h {windowInfo.Height}, Title {Title}");
            // Orientation is re-read so GetWindowInfo picks the strip shape for the new rotation.
            curOrientation = EventNotifier.Instance.Proxy.GetOrientationDegree();

            var pivot = AreaDirectionEx.GetLandScapePivotDirection(Direction);
            windowInfo = GetWindowInfo(pivot);

            var posi = new Position2D(windowInfo.X, windowInfo.Y);
            WindowPosition = posi;
            var size = new Size2D(windowInfo.Width, windowInfo.Height);
            WindowSize = size;
            // The inner view is resized too, so it keeps matching the window.
            windowView.Size2D = size;
            posi.Dispose();

            PointerBoundary boundary = pivot switch
            {
                AreaDirection.Left => PointerBoundary.Left,
                AreaDirection.Right => PointerBoundary.Right,
                AreaDirection.Top => PointerBoundary.Top,
                AreaDirection.Bottom => PointerBoundary.Bottom,
                _ => PointerBoundary.None,
            };
            RelativeMotionGrab(boundary);
            Logger.Info($"{GetCurrentOrientation()} {curOrientation} x {WindowPosition.X} y {WindowPosition.Y} w {WindowSize.Width} h {WindowSize.Height}");
        }

        private void GestureListenWindow_MouseRelativeEvent(object sender, MouseRelativeEventArgs e)
        {
            // A missing DiffPosition or UnaccelatedPosition counts as 0, so such an event adds
            // nothing and resets the total.
            float diffX = e.MouseRelative.DiffPosition?.X ?? 0;
            float diffY = e.MouseRelative.DiffPosition?.Y ?? 0;
            float UnaccX = e.MouseRelative.UnaccelatedPosition?.X ?? 0;
            float UnaccY = e.MouseRelative.UnaccelatedPosition?.Y ?? 0;

            // check wrong value
            if (UnaccX < -1000 && UnaccY < -1000)
            {
                Logger.Info($"{Title} DiffPos ({diffX}, {diffY}), UnaccPos ({UnaccX},{UnaccY}) wrong value");
                // Returning here neither adds to nor resets the running total.
                return;
            }

            // Only outward motion counts: Left needs negative diffX, Right positive; any other
            // motion, and every event for Top or Bottom, resets the total to 0.
            if (Direction == AreaDirection.Left && diffX < 0)
                accumulatedX += (int)(-diffX);
            else if (Direction == AreaDirection.Right && diffX > 0)
                accumulatedX += (int)diffX;
            else
                accumulatedX = 0;

            // Going 500, 1200, 1800, 2500 logs at 1200 (acc1000hit 1) and at 2500 (acc1000hit 2),
            // not at 1800; dropping under 1000 clears the count.
            if ((accumulatedX >= 3000 && acc1000hit < 3)
                || (accumulatedX >= 2000 && acc1000hit < 2)
                || (accumulatedX >= 1000 && acc1000hit < 1))
            {
                acc1000hit = accumulatedX / 1000;
                Logger.Info($"{Title} DiffPos ({diffX}, {diffY}), UnaccPos ({UnaccX},{UnaccY}) AccumX {accumulatedX}");
            }
            else if (accumulatedX < 1000)
                acc1000hit = 0;

            // E.g. three Right events of diffX 1200: the total reaches 3600, exceeds 3000, resets
            // and raises the gesture.
            if (accumulatedX > gestureRecogintionThreshold)
            {
                // Both totals reset before the role check, so a guest's motion is discarded as
                // well.
                accumulatedX = accumulatedY = 0;
                // Guests only log; other roles call CatchGesture at x = 0 for Left, else
                // landscapeWidth - 1, and y = landscapeHeight / 2, e.g. (1919, 540) for Right on
                // 1920x1080.
                if (myRole.CurrentRole == Role.GUEST)
                {
                    Logger.Info($"I'm Guest. So do not catch gesture.");
                }
                else
                    CatchGesture(Direction == AreaDirection.Left ? 0 : landscapeWidth - 1, landscapeHeight >> 1);
            }
        }

        private void InitializeView()
        {
            Logger.Debug("+");
            // The inner view takes the strip size and the window's transparent color at half
            // opacity.
            windowView = new Tizen.NUI.BaseComponents.View()
            {
                Name = "GestureListenInnerView",
                Size2D = new Size2D(windowInfo.Width, windowInfo.Height),
                BackgroundColor = BackgroundColor,
                Opacity = 0.5f,
            };
            Add(windowView);
        }

        private void CatchGesture(int x, int y)
        {
            Logger.Info($"Gesture Recognition !! at the {x}, {y}");
            // Invoke throws NullReferenceException if no handler is attached, so a subscriber must
            // be in place before motion arrives.
            GestureDetected.Invoke(Direction, x, y);
        }

        private void CancelConnect()
        {
            // CancelConnecting also needs a handler attached before this runs.
            CancelConnecting.Invoke();
        }
    }
}
