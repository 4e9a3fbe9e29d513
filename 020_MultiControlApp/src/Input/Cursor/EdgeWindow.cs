/*
 * Creates a thin, transparent window along one screen edge and uses a pointer-constraints lock
 * there to hand the cursor and input over to another device. When the compositor reports a lock,
 * the handler computes a point on the screen edge, delivers it through WindowCursorHelper, grabs
 * the keyboard and hides the cursor. While locked, relative motion, keys, touches and wheel steps
 * are forwarded through WindowCursorHelper and KeyboardShare. The Unlock* methods turn a reported
 * position into a hint and a warp point: Padding pins it to the strip, and RestoreRotationPosition
 * remaps it for 90°/270° rotation. Every constructor computes geometry first and then calls
 * InitializeWindow, which wires the handlers; Close and CloseInCurrentThread undo that wiring and
 * dispose on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.WindowSystem.Shell;
using MultiControlApp.Common;
using MultiControlApp.ExternEvent;
using MultiControlApp.Input.Keyboard;

namespace MultiControlApp.Input.Cursor
{
    public class EdgeWindow : Window
    {
        /// <summary>
        /// Width of the strip across the edge. InputRegion uses only half of it (halfEdgeTickness =
        /// 3). In every constructor that half is the one adjacent to the edge line.
        /// </summary>
        private static readonly int edgeThickness = 6;

        /// <summary>
        /// Equals 3. It is the input-region depth and the margin Padding keeps from each end of the
        /// edge, so clamped positions stay within 4..size-4.
        /// </summary>
        private readonly int halfEdgeTickness = edgeThickness / 2;
        /// <summary>
        /// Absolute window geometry chosen by the constructor. It is applied to
        /// WindowPosition/WindowSize and the inner view, and it is disposed and nulled in
        /// CoreDispose.
        /// </summary>
        private Rectangle windowInfo;
        /// <summary>
        /// Read in InitializeWindow and again on every Resized. RestoreRotationPosition switches on
        /// it, even when converting positions for another EdgeWindow.
        /// </summary>
        private OrientationDegree curOrientation;
        private TizenShell tzShell;
        private KVMService kvmService;
        /// <summary>
        /// Screen size exactly as DeviceProfile reports it. These values place the strips in the
        /// single-direction constructor and clamp the lock position.
        /// </summary>
        private int maxWidth, maxHeight;
        /// <summary>
        /// The same screen size, reordered so width &gt;= height. For example, 1080x1920 becomes
        /// 1280... no: 1080x1920 becomes landscapeWidth 1920 and landscapeHeight 1080. The pivot
        /// constructor and the rotation remap use these.
        /// </summary>
        private int landscapeWidth, landscapeHeight;
        private bool _disposed = false;
        /// <summary>
        /// Sentinel for lockedPositionX/Y while no lock is active.
        /// </summary>
        private const int invalidPosition = -9999;
        private KeyboardShare keyboardShare;
        private DragAndDropManager dragAndDropManager;

        /// <summary>
        /// When true, the next lock event skips DeliverMouseEdgeEvent. SendLockPosition clears it
        /// on both paths, so it suppresses exactly one lock.
        /// </summary>
        public bool SelfLock { get; set; } = false;
        public AreaDirection Direction { get; set; }
        public AreaDirection RotatePivotDirection { get; set; }
        /// <summary>
        /// Empty means edge events are delivered with the Direction as an int; otherwise they are
        /// delivered with this id. Only the CrossArea constructor sets it.
        /// </summary>
        public string targetDeviceId = string.Empty;
        public Tizen.NUI.BaseComponents.View windowView = null;
        /// <summary>
        /// Holds the edge point computed on the last lock, and is reset to invalidPosition on
        /// unlock.
        /// </summary>
        private int lockedPositionX = invalidPosition;
        private int lockedPositionY = invalidPosition;
        /// <summary>
        /// Mirrors the last PointerConstraintsEvent. Wheel, touch and key forwarding return early
        /// while it is false.
        /// </summary>
        public bool IsLocked { get; private set; } = false;
        /// <summary>
        /// Set as soon as an unlock is requested and cleared when the next lock arrives. While set,
        /// relative motion is dropped, so movement that arrives during the unlock is not forwarded.
        /// </summary>
        private bool isPreUnlock = false;
        /* UseCursorLock: variable for using pointer-constraints-locked. This value should be true for product use */
        private readonly bool USE_CURSOR_LOCK = true;
        /// <summary>
        /// Passed to SetAcceptFocus, so the edge strip does not take focus when it is shown.
        /// </summary>
        private readonly bool HAS_FOCUS_INITIALLY = false;
        /// <summary>
        /// Input region in window-local coordinates. Each constructor assigns it before
        /// InitializeWindow applies it with SetInputRegion.
        /// </summary>
        public Rectangle InputRegion { get; private set; }
        public bool isCancelledByKvm = false;


        /// <summary>
        /// The base window receives a new Rectangle copied from winGeometry. The input region
        /// matches the Right-edge layout (x 3..6, full height). Direction is not set here, so the
        /// title and later direction switches use AreaDirection's default value.
        /// </summary>
        public EdgeWindow(Rectangle winGeometry) : base("KVM service Window", new Rectangle(winGeometry.X, winGeometry.Y, winGeometry.Width, winGeometry.Height), false)
        {
            Logger.Info("THIS IS TEST EdgeWindow!!!!");

            Init();
            this.windowInfo = winGeometry;
            InputRegion = new Rectangle(halfEdgeTickness, 0, halfEdgeTickness, windowInfo.Height);

            InitializeWindow();
        }

        /// <summary>
        /// Builds a strip from the cross area's start and end points. Right and Bottom strips are
        /// shifted back by the thickness so they end at start; Left and Top strips begin at start.
        /// Example: Right with start (1920,0) and end (1920,1080) gives x 1914, w 6, h 1080 and
        /// input region (3,0,3,1080).
        /// </summary>
        public EdgeWindow(CrossArea crossArea) : base(null, false)
        {
            // Must run first: it fills the singletons and screen sizes that later steps use.
            Init();

            int x = crossArea.start.X, y = crossArea.start.Y;
            int w = crossArea.end.X - crossArea.start.X, h = crossArea.end.Y - crossArea.start.Y;
            Direction = crossArea.direction;
            targetDeviceId = crossArea.deviceID;
            Logger.Info($"{Direction.ToString()} {x},{y} | {w}, {h} | {targetDeviceId}");

            // Only the four edge directions are accepted; any other value throws before the window
            // is configured.
            switch (Direction)
            {
                case (AreaDirection.Right):
                    x = x - edgeThickness;
                    w = edgeThickness;
                    InputRegion = new Rectangle(halfEdgeTickness, 0, halfEdgeTickness, h);
                    break;
                case (AreaDirection.Left):
                    w = edgeThickness;
                    InputRegion = new Rectangle(0, 0, halfEdgeTickness, h);
                    break;
                case (AreaDirection.Top):
                    h = edgeThickness;
                    InputRegion = new Rectangle(0, 0, w, halfEdgeTickness);
                    break;
                case (AreaDirection.Bottom):
                    y = y - edgeThickness;
                    h = edgeThickness;
                    InputRegion = new Rectangle(0, halfEdgeTickness, w, halfEdgeTickness);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            windowInfo = new Rectangle(x, y, w, h);

            Logger.Debug($"window x : {x}, y : {y}, w : {w}, h : {h}");
            Logger.Debug($"ir x : {InputRegion.X}, y : {InputRegion.Y}, w : {InputRegion.Width}, h : {InputRegion.Height}");

            InitializeWindow();
        }

        /// <summary>
        /// Covers the full length of one physical screen edge using the unswapped screen size, and
        /// sets RotatePivotDirection equal to Direction. Example: Bottom on a 1080x1920 screen
        /// gives y 1914, w 1080, h 6 and input region (0,3,1080,3).
        /// </summary>
        public EdgeWindow(AreaDirection direction) : base(null, false)
        {
            // Init must precede the switch because maxWidth/maxHeight are still zero until it
            // runs.
            Init();

            int x = 0, y = 0;
            int w, h;
            // area sense offset is applied from extern service host.
            Direction = RotatePivotDirection = direction;
            Logger.Info(Direction.ToString());
            switch (Direction)
            {
                case (AreaDirection.Right):
                    x = maxWidth - edgeThickness;
                    w = edgeThickness;
                    h = maxHeight;
                    InputRegion = new Rectangle(halfEdgeTickness, 0, halfEdgeTickness, h);
                    break;
                case (AreaDirection.Left):
                    w = edgeThickness;
                    h = maxHeight;
                    InputRegion = new Rectangle(0, 0, halfEdgeTickness, h);
                    break;
                case (AreaDirection.Top):
                    w = maxWidth;
                    h = edgeThickness;
                    InputRegion = new Rectangle(0, 0, w, halfEdgeTickness);
                    break;
                case (AreaDirection.Bottom):
                    y = maxHeight - edgeThickness;
                    w = maxWidth;
                    h = edgeThickness;
                    InputRegion = new Rectangle(0, halfEdgeTickness, w, halfEdgeTickness);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            windowInfo = new Rectangle(x, y, w, h);

            Logger.Debug($"ir x : {InputRegion.X}, y : {InputRegion.Y}, w : {InputRegion.Width}, h : {InputRegion.Height}");

            InitializeWindow();
        }

        /// <summary>
        /// Places the strip by rotatePivot using the landscape-ordered size. Direction is kept
        /// separately and drives the title, EdgeCommon key, Padding and lock point. Example: pivot
        /// Right on a 1080x1920 screen gives x 1914, w 6, h 1080.
        /// </summary>
        public EdgeWindow(AreaDirection direction, AreaDirection rotatePivot) : base(null, false)
        {
            Init();

            int x = 0, y = 0;
            Direction = direction;
            RotatePivotDirection = rotatePivot;
            Logger.Info(Direction.ToString());
            int w, h;
            // area sense offset is applied from extern service host.
            switch (rotatePivot)
            {
                case (AreaDirection.Right):
                    x = landscapeWidth - edgeThickness;
                    w = edgeThickness;
                    h = landscapeHeight;
                    InputRegion = new Rectangle(halfEdgeTickness, 0, halfEdgeTickness, h);
                    break;
                case (AreaDirection.Left):
                    w = edgeThickness;
                    h = landscapeHeight;
                    InputRegion = new Rectangle(0, 0, halfEdgeTickness, h);
                    break;
                case (AreaDirection.Top):
                    w = landscapeWidth;
                    h = edgeThickness;
                    InputRegion = new Rectangle(0, 0, w, halfEdgeTickness);
                    break;
                case (AreaDirection.Bottom):
                    y = landscapeHeight - edgeThickness;
                    w = landscapeWidth;
                    h = edgeThickness;
                    InputRegion = new Rectangle(0, halfEdgeTickness, w, halfEdgeTickness);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            windowInfo = new Rectangle(x, y, w, h);

            Logger.Debug($"orientation support. ir x : {InputRegion.X}, y : {InputRegion.Y}, w : {InputRegion.Width}, h : {InputRegion.Height}");
            InitializeWindow();
        }

        /// <summary>
        /// Passes every NUI drag event to DragAndDropManager. On Enter it cancels the drag through
        /// both KVMService and the manager. Any exception is logged and swallowed, so a failed drag
        /// never propagates into the window's event dispatch.
        /// </summary>
        private void MonitorDnDEvent(object sender, DragEvent e)
        {
            try
            {
                Logger.Info($"{this.Title} Propagate NUI DragAndDrop Event: {e.DragType}");
                dragAndDropManager.ListenDnDEvent(e);

                if (e.DragType == DragType.Enter)
                {
                    RequestDragCancel();
                }
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// KVM side is cancelled before the local manager.
        /// </summary>
        private void RequestDragCancel()
        {
            Logger.Info("!!!! Drag Cancel !!!!");
            kvmService.CancelDrag();
            dragAndDropManager.RequestCancelDrag();
        }

        /// <summary>
        /// Skipped when the drag started outgoing from this monitor. Otherwise it asks KVM for the
        /// source mime types and requests data in the first one. An empty list makes First throw,
        /// which the catch logs.
        /// </summary>
        private void RequestDragInfo()
        {
            try
            {
                if (!dragAndDropManager.outGoingStartDragFromMonitor)
                {
                    var mimetype = kvmService.GetSourceMimetypes();
                    if (mimetype != null)
                    {
                        Logger.Info("Mimetype ---> " + mimetype.First());
                        kvmService.ReceiveDragData(mimetype.First());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The manager is told the drag started before the data is requested, so its internal drag
        /// state exists when the data arrives.
        /// </summary>
        private void OnKvmDragStarted(object sender, EventArgs e)
        {
            Logger.Info($"{this.Title} Propagate KVM: Drag Started");
            dragAndDropManager.DragStartedInternal();
            RequestDragInfo();
        }

        private void OnKvmDragEnded(object sender, EventArgs e)
        {
            Logger.Info($"{this.Title} Propagate KVM: Drag ended");
            dragAndDropManager.DragEndedInternal();
        }

        /// <summary>
        /// Inner view sized to windowInfo with opacity 0. It copies the window background, which
        /// InitializeWindow has already set to Transparent before calling this.
        /// </summary>
        private void InitializeView()
        {
            Logger.Debug("+");

            windowView = new Tizen.NUI.BaseComponents.View();
            windowView.Name = "EdgeInnerView";
            windowView.Size2D = new Size2D(windowInfo.Width, windowInfo.Height);
            windowView.BackgroundColor = this.BackgroundColor;
            windowView.Opacity = 0.0f;
            this.Add(windowView);
        }

        /// <summary>
        /// Order matters: the geometry is applied before the view is sized from it, and kvmService
        /// is created here before the drag handlers and the EdgeCommon callback use it.
        /// UnsubscribeEvents and CoreDispose rely on that same instance.
        /// </summary>
        private void InitializeWindow()
        {
            this.AddAvailableOrientation(Tizen.NUI.Window.WindowOrientation.Portrait);
            this.AddAvailableOrientation(Tizen.NUI.Window.WindowOrientation.Landscape);
            this.AddAvailableOrientation(Tizen.NUI.Window.WindowOrientation.PortraitInverse);
            this.AddAvailableOrientation(Tizen.NUI.Window.WindowOrientation.LandscapeInverse);
            curOrientation = EventNotifier.Instance.Proxy.GetOrientationDegree();

            this.BackgroundColor = Color.Transparent;
            this.SetAcceptFocus(HAS_FOCUS_INITIALLY);
            this.Title = "EdgeWin_" + Direction.ToString();
            Logger.Info($"x {windowInfo.X} y {windowInfo.Y} w {windowInfo.Width}, h {windowInfo.Height}, Title {this.Title}");
            this.WindowPosition = new Position2D(windowInfo.X, windowInfo.Y);
            this.WindowSize = new Size2D(windowInfo.Width, windowInfo.Height);

            InitializeView();

            DragAndDrop.Instance.AddListener(this, MonitorDnDEvent);

            tzShell = new TizenShell();
            kvmService = new KVMService(tzShell, this);
            // Registers a callback keyed by Direction. When EdgeCommon invokes it, it switches
            // this window's KVM service to secondary selection.
            EdgeCommon.Instance.Add(Direction, () =>
            {
                Logger.Info($"[SecondarySelction] Edge {this.Title} Set");
                kvmService.SetSecondarySelection();
            }
            );

            kvmService.DragStarted += this.OnKvmDragStarted;
            kvmService.DragEnded += this.OnKvmDragEnded;

            // With USE_CURSOR_LOCK true this requests a pointer-constraints lock on the window.
            // Later lock and unlock transitions then arrive through the PointerConstraintsEvent
            // handler attached below.
            SetLockReady();
            this.SetInputRegion(InputRegion);
            this.MouseRelativeEvent += EdgeWindow_MouseRelativeEvent;
            this.MouseInOutEvent += EdgeWindow_MouseInOutEvent;
            this.KeyEvent += EdgeWindow_KeyEvent;
            this.TouchEvent += EdgeWindow_TouchEvent;
            this.WheelEvent += EdgeWindow_WheelEvent;
            this.PointerConstraintsEvent += EdgeWindow_PointerConstraintsEvent;
            var hintResult = this.AddAuxiliaryHint("wm.policy.win.ui.type", "edge");
            Logger.Info($"Hint Added Success : {hintResult}");

            this.Resized += EdgeWindow_Resized;
        }

        /// <summary>
        /// Only the orientation is refreshed, so later unlock remapping follows the current
        /// rotation. windowInfo and InputRegion keep their construction values.
        /// </summary>
        private void EdgeWindow_Resized(object sender, ResizedEventArgs e)
        {
            Logger.Info($"x {windowInfo.X} y {windowInfo.Y} w {windowInfo.Width}, h {windowInfo.Height}, Title {this.Title}");
            curOrientation = EventNotifier.Instance.Proxy.GetOrientationDegree();
            Logger.Info($"{GetCurrentOrientation().ToString()} {curOrientation} w{e.WindowSize.Width} h{e.WindowSize.Height}");
        }

        /// <summary>
        /// Caches the singletons and screen size. Example: a 1080x1920 screen gives maxWidth 1080
        /// and maxHeight 1920, but landscapeWidth 1920 and landscapeHeight 1080.
        /// </summary>
        private void Init()
        {
            Logger.Debug($"cl:{USE_CURSOR_LOCK}/fi:{HAS_FOCUS_INITIALLY}");
            dragAndDropManager = DragAndDropManager.Instance;
            keyboardShare = KeyboardShare.Instance;
            maxWidth = landscapeWidth = DeviceProfile.Instance.ScreenWidth;
            maxHeight = landscapeHeight = DeviceProfile.Instance.ScreenHeight;
            if (landscapeWidth < landscapeHeight)
            {
                var temp = landscapeWidth;
                landscapeWidth = landscapeHeight;
                landscapeHeight = temp;
            }
        }

        /// <summary>
        /// Used for logging only; it does not change any state.
        /// </summary>
        private void EdgeWindow_MouseInOutEvent(object sender, MouseInOutEventArgs e)
        {
            var x = e.MouseInOut.Point.X;
            var y = e.MouseInOut.Point.Y;
            var inOutType = e.MouseInOut.State == MouseInOut.StateType.In ? "[In]" : e.MouseInOut.State == MouseInOut.StateType.Out ? "[Out]" : "[Ambiguos]";
            Logger.Info($"{this.Title} {inOutType}, Pos({x}, {y}) of AbsEdgeWin");
        }

        /// <summary>
        /// On unlock it shows the cursor and resets the stored point. On lock it clears the
        /// pre-unlock flag and projects the reported position onto the screen edge, with the
        /// along-edge coordinate capped at the max size. Example: Left with y 2000 on a 1920-high
        /// screen gives (0,1920). It then sends that point, grabs the keyboard and hides the
        /// cursor.
        /// </summary>
        private void EdgeWindow_PointerConstraintsEvent(object sender, PointerConstraintsEventArgs e)
        {
            IsLocked = e.PointerConstraints.Locked;
            var state = IsLocked ? "LOCK" : "UNLOCK";
            var currentPosition = e.PointerConstraints.Position;
            Logger.Info($"{this.Title}:{state}!!!! Pos({currentPosition.X}, {currentPosition.Y}) of View");
            if (!IsLocked)
            {
                CursorVisibleSet(true);
                lockedPositionX = lockedPositionY = invalidPosition;
            }
            else
            {
                UnsetPreUnlock();
                Logger.Info($"WinPos({windowInfo.X}, {windowInfo.Y}) of Abs, Max W&H({maxWidth}, {maxHeight})");
                int x = 0, y = 0;
                switch (Direction)
                {
                    case (AreaDirection.Left):
                        x = 0;
                        y = currentPosition.Y;
                        if (y > maxHeight) y = maxHeight;
                        break;
                    case (AreaDirection.Right):
                        // must be correct with orientation
                        x = maxWidth;
                        y = currentPosition.Y;
                        if (y > maxHeight) y = maxHeight;
                        break;
                    case (AreaDirection.Top):
                        x = currentPosition.X;
                        if (x > maxWidth) x = maxWidth;
                        y = 0;
                        break;
                    case (AreaDirection.Bottom):
                        x = currentPosition.X;
                        if (x > maxWidth) x = maxWidth;
                        // must be correct with orientation
                        y = maxHeight;
                        break;
                    default:
                        break;
                }
                Logger.Info($"goOver {x}, {y}");
                lockedPositionX = x;
                lockedPositionY = y;

                SendLockPosition(x, y);

                this.KeyboardGrab(DeviceSubClassType.None);
                Logger.Info("Request Cusrsor Hide");
                this.CursorVisibleSet(false);
                Logger.Info("Requested");
            }
        }


        /// <summary>
        /// Only Z is forwarded, and only while locked.
        /// </summary>
        private void EdgeWindow_WheelEvent(object sender, WheelEventArgs e)
        {
            var direction = e.Wheel.Direction;
            var z = e.Wheel.Z;
            Logger.Info($"Wheel {direction}, {z}");
            if (!IsLocked) return;

            WindowCursorHelper.Instance.DeliverMouseWheelKeyEvent(z);
        }

        /// <summary>
        /// Reads only the first touch point. Its state enum is sent as an int together with a
        /// button number: Primary 1, Secondary 2, Tertiary 3, anything else 0. The Down/Up switch
        /// only logs.
        /// </summary>
        private void EdgeWindow_TouchEvent(object sender, TouchEventArgs e)
        {
            MouseButton button = e.Touch.GetMouseButton(0);
            var pointState = e.Touch.GetState(0);
            Logger.Debug($"Button {button}, {pointState}");
            if (!IsLocked) return;
            switch (pointState)
            {
                case PointStateType.Down:
                    Logger.Debug("down");
                    break;
                case PointStateType.Up:
                    Logger.Debug("up");
                    break;
                case PointStateType.Motion:
                    break;
                default:
                    break;
            }
            int btn = button switch
            {
                MouseButton.Secondary => 2,
                MouseButton.Tertiary => 3,
                MouseButton.Primary => 1,
                _ => 0,
            };
            Logger.Debug($"send {(int)pointState}, {btn}");
            WindowCursorHelper.Instance.DeliverMouseKeyEvent((int)pointState, btn);
        }

        /// <summary>
        /// Down goes to KeyboardHook_KeyDown and every other state goes to KeyUp. Both receive
        /// KeyCode minus 8.
        /// </summary>
        private void EdgeWindow_KeyEvent(object sender, KeyEventArgs e)
        {
            Logger.Debug($"dn:{e.Key.DeviceName} kn:{e.Key.KeyPressedName} kc:{e.Key.KeyCode} cls:{e.Key.DeviceClass.ToString()} sub:{e.Key.DeviceSubClass.ToString()}");
            if (!IsLocked) return;
            var keyCode = e.Key.KeyCode;
            var keyPressed = (int)e.Key.State;
            if (keyPressed == (int)Key.StateType.Down)
            {
                keyboardShare.KeyboardHook_KeyDown(keyCode - 8);
            }
            else
            {
                keyboardShare.KeyboardHook_KeyUp(keyCode - 8);
            }
        }
        /// <summary>
        /// Forwards unaccelerated deltas, not absolute positions, and only for Motion states while
        /// no unlock is pending.
        /// </summary>
        private void EdgeWindow_MouseRelativeEvent(object sender, MouseRelativeEventArgs e)
        {
            if (isPreUnlock) return;
            if (e.MouseRelative.State != MouseRelative.StateType.Motion) return;
            int x = (int)e.MouseRelative.UnaccelatedPosition?.X;
            int y = (int)e.MouseRelative.UnaccelatedPosition?.Y;
            WindowCursorHelper.Instance.DeliverMouseDeltaMoveEvent(x, y);
        }

        /// <summary>
        /// A pending SelfLock consumes this lock without sending anything. Otherwise the point is
        /// delivered with targetDeviceId if one is set, or with the Direction value if not.
        /// </summary>
        private void SendLockPosition(int x, int y)
        {
            if (SelfLock)
            {
                Logger.Info("self lock. don't send GoOver");
                SelfLock = false;
                return;
            }
            if (targetDeviceId == string.Empty)
            {
                WindowCursorHelper.Instance.DeliverMouseEdgeEvent(x, y, (int)Direction);
            }
            else
            {
                WindowCursorHelper.Instance.DeliverMouseEdgeEvent(x, y, targetDeviceId);
            }
            SelfLock = false;
        }

        /// <summary>
        /// Uses the same padded and rotated point as both the hint and the warp. The actual unlock
        /// runs later on the main thread.
        /// </summary>
        public void UnlockCursor(int x, int y)
        {
            Padding(x, y, out int padX, out int padY);
            RestoreRotationPosition(padX, padY, out int restoreX, out int restoreY);
            Logger.Info($"[{this.Title}|{curOrientation}|{RotatePivotDirection}] : {x}, {y} => {padX}, {padY} => {restoreX}, {restoreY}");
            RequestUnlock(restoreX, restoreY, restoreX, restoreY);
        }

        /// <summary>
        /// The unlock point is padded and rotated and used as the warp. The go point is
        /// sign-flipped by ConvertPosition and rotated but not padded, then used as the hint.
        /// Everything runs synchronously on the calling thread through RecallCursor.
        /// </summary>
        public void UnlockCursorGoTo(int unlockX, int unlockY, int goX, int goY)
        {
            Padding(unlockX, unlockY, out int padX, out int padY);
            RestoreRotationPosition(padX, padY, out int restoreX, out int restoreY);
            ConvertPosition(goX, goY, out int goConvX, out int goConvY);
            RestoreRotationPosition(goConvX, goConvY, out int restoreGoX, out int restoreGoY);

            Logger.Info($"{unlockX}, {unlockY} => {padX}, {padY}, {this.Title}");
            RecallCursor(restoreGoX, restoreGoY, restoreX, restoreY);
        }

        /// <summary>
        /// The warp point is computed against this edge. The hint is padded and rotated using
        /// otherEdge's Direction and pivot, and it is set on otherEdge's locked pointer, while the
        /// warp still happens in this window.
        /// </summary>
        public void UnlockCursorOthers(int unlockX, int unlockY, int goX, int goY, EdgeWindow otherEdge)
        {
            Padding(unlockX, unlockY, out int padX, out int padY);
            RestoreRotationPosition(padX, padY, out int restoreX, out int restoreY);
            Padding(goX, goY, out int padGoX, out int padGoY, otherEdge);
            RestoreRotationPosition(padGoX, padGoY, out int restoreGoX, out int restoreGoY, otherEdge);
            Logger.Info($"[{this.Title}|{curOrientation}|{RotatePivotDirection}] : warp {unlockX}, {unlockY} => {padX}, {padY} => {restoreX}, {restoreY}");
            Logger.Info($"hint {goX}, {goY} => {padGoX}, {padGoY} => {restoreGoX}, {restoreGoY}");
            RequestUnlock(restoreGoX, restoreGoY, restoreX, restoreY, otherEdge);
        }

        /// <summary>
        /// Pre-unlock is set on the caller's thread right away, so motion is dropped before the
        /// main-thread work runs. That work then shows the cursor, sets the hint on the target
        /// edge, warps the pointer in this window and releases the keyboard.
        /// </summary>
        private void RequestUnlock(int hintX, int hintY, int warpX, int warpY, EdgeWindow edge = null)
        {
            SetPreUnlock();
            MainthreadInvoker.Instance.Invoke(
                () =>
                {
                    Logger.Debug("unlock check running in mainthread");
                    if (edge == null) edge = this;
                    this.CursorVisibleSet(true);
                    Logger.Info($"hint : {edge.Title},{hintX},{hintY} | warp : {warpX},{warpY}");
                    edge.LockedPointerCursorPositionHintSet(hintX, hintY);
                    this.PointerWarp(warpX, warpY);
                    this.KeyboardUnGrab();
                }
            );
        }

        /// <summary>
        /// Same sequence as RequestUnlock, but it runs on the current thread and leaves cursor
        /// visibility unchanged.
        /// </summary>
        private void RecallCursor(int hintX, int hintY, int warpX, int warpY, EdgeWindow edge = null)
        {
            SetPreUnlock();
            Logger.Debug("unlock check running in mainthread");
            if (edge == null) edge = this;
            Logger.Info($"hint : {edge.Title},{hintX},{hintY} | warp : {warpX},{warpY}");
            edge.LockedPointerCursorPositionHintSet(hintX, hintY);
            this.PointerWarp(warpX, warpY);
            this.KeyboardUnGrab();
        }

        /// <summary>
        /// The coordinate across the edge is pinned: Right and Bottom get 1, Left and Top get
        /// edgeThickness-1 (5). The along-edge coordinate is clamped to strictly between 3 and
        /// size-3, using the screen size read at call time. Example: Right, height 1920, y 2
        /// becomes (1,4), and y 1919 becomes (1,1916).
        /// </summary>
        private void Padding(int x, int y, out int convertX, out int convertY, EdgeWindow targetEdge = null)
        {
            convertX = x;
            convertY = y;
            int width = DeviceProfile.Instance.ScreenWidth;
            int height = DeviceProfile.Instance.ScreenHeight;
            if (targetEdge == null)
            {
                targetEdge = this;
            }
            var direction = targetEdge.Direction;

            Logger.Info($"ABS Direction : {direction}, {width}, {height}"); // width height consider current orientation
            if (direction == AreaDirection.Right)
            {
                convertX = 1;
                if (!(convertY > halfEdgeTickness))
                    convertY = halfEdgeTickness + 1;
                if (!(convertY < (height - halfEdgeTickness)))
                    convertY = height - halfEdgeTickness - 1;
            }
            if (direction == AreaDirection.Left)
            {
                convertX = edgeThickness - 1;
                if (!(convertY > halfEdgeTickness))
                    convertY = halfEdgeTickness + 1;
                if (!(convertY < (height - halfEdgeTickness)))
                    convertY = height - halfEdgeTickness - 1;
            }
            if (direction == AreaDirection.Top)
            {
                convertY = edgeThickness - 1;
                if (!(convertX > halfEdgeTickness))
                    convertX = halfEdgeTickness + 1;
                if (!(convertX < (width - halfEdgeTickness)))
                    convertX = width - halfEdgeTickness - 1;
            }
            if (direction == AreaDirection.Bottom)
            {
                convertY = 1;
                if (!(convertX > halfEdgeTickness))
                    convertX = halfEdgeTickness + 1;
                if (!(convertX < (width - halfEdgeTickness)))
                    convertX = width - halfEdgeTickness - 1;
            }
        }

        /// <summary>
        /// At 0° the point is unchanged, and any orientation not handled here also leaves it
        /// unchanged. At 90° and 270° the axes swap using the landscape size, and the across-edge
        /// coordinate is pinned to 1 or 5 by pivot. Example: 90°, pivot Bottom, landscapeWidth
        /// 1920, (1,500) becomes (1420,1); 270°, pivot Right, landscapeHeight 1080, (300,5) becomes
        /// (1,780).
        /// </summary>
        private void RestoreRotationPosition(int x, int y, out int restoreX, out int restoreY, EdgeWindow targetEdge = null)
        {
            restoreX = x;
            restoreY = y;
            if (targetEdge == null)
            {
                targetEdge = this;
            }
            var pivotDirection = targetEdge.RotatePivotDirection;
            switch (curOrientation)
            {
                case OrientationDegree.Degree_0:
                    break;
                case OrientationDegree.Degree_90:
                    if (pivotDirection == AreaDirection.Bottom)
                    {
                        restoreX = landscapeWidth - y;
                        restoreY = 1;
                    }
                    if (pivotDirection == AreaDirection.Top)
                    {
                        restoreX = landscapeWidth - y;
                        restoreY = edgeThickness - 1;
                    }
                    if (pivotDirection == AreaDirection.Right)
                    {
                        restoreX = 1;
                        restoreY = x;
                    }
                    if (pivotDirection == AreaDirection.Left)
                    {
                        restoreX = edgeThickness - 1;
                        restoreY = x;
                    }

                    break;
                case OrientationDegree.Degree_270:
                    if (pivotDirection == AreaDirection.Bottom)
                    {
                        restoreX = y;
                        restoreY = 1;
                    }
                    if (pivotDirection == AreaDirection.Top)
                    {
                        restoreX = y;
                        restoreY = edgeThickness - 1;
                    }
                    if (pivotDirection == AreaDirection.Right)
                    {
                        restoreX = 1;
                        restoreY = landscapeHeight - x;
                    }
                    if (pivotDirection == AreaDirection.Left)
                    {
                        restoreX = edgeThickness - 1;
                        restoreY = landscapeHeight - x;
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Negates x for Right and y for Bottom; Left and Top pass through. Example: Right (200,40)
        /// becomes (-200,40).
        /// </summary>
        private void ConvertPosition(int x, int y, out int convertX, out int convertY)
        {
            convertX = x;
            convertY = y;
            if (Direction == AreaDirection.Right)
            {
                convertX = convertX * -1;
            }
            else if (Direction == AreaDirection.Bottom)
            {
                convertY = convertY * -1;
            }
        }

        /// <summary>
        /// Teardown is queued on the main thread. A Hide failure is logged and does not stop the
        /// rest: unsubscribing, restoring cursor and keyboard, releasing the lock and disposing.
        /// </summary>
        public void Close()
        {
            Logger.Debug("+" + this.Title);
            MainthreadInvoker.Instance.Invoke(
                () =>
                {
                    try
                    {
                        Logger.Info("destroy - " + this.Title);
                        this.Hide();
                    }
                    catch
                    {
                        Logger.Error("hiding " + this.Title);
                    }
                    try
                    {
                        UnsubscribeEvents();
                        EnableHostResources();
                        this.Dispose();
                        Logger.Debug("destoryed in main");

                    }
                    catch (Exception ex)
                    {
                        Logger.Error("ex = " + ex.Message + "stack " + ex.StackTrace);
                    }
                }
            );
            Logger.Debug("-" + this.Title);
        }

        /// <summary>
        /// Same teardown as Close but on the calling thread; any exception in the second block is
        /// logged with the title only.
        /// </summary>
        public void CloseInCurrentThread()
        {
            Logger.Debug("+" + this.Title);
            try
            {
                this.Hide();
            }
            catch
            {
                Logger.Error("hiding " + this.Title);
            }
            try
            {
                UnsubscribeEvents();
                EnableHostResources();
                this.Dispose();
            }
            catch
            {
                Logger.Error(this.Title);
            }
            Logger.Debug("-" + this.Title);
        }

        /// <summary>
        /// Undoes what the lock handler and SetLockReady took: it shows the cursor, releases the
        /// keyboard grab and drops the pointer-constraints lock when USE_CURSOR_LOCK is set.
        /// </summary>
        private void EnableHostResources()
        {
            CursorVisibleSet(true);
            this.KeyboardUnGrab();
            UnsetLockReady();
        }

        /// <summary>
        /// Detaches the handlers attached in InitializeWindow. The EdgeCommon entry for Direction
        /// is removed with a callback that unsets secondary selection.
        /// </summary>
        private void UnsubscribeEvents()
        {
            DragAndDrop.Instance.RemoveListener(this, MonitorDnDEvent);
            kvmService.DragStarted -= this.OnKvmDragStarted;
            kvmService.DragEnded -= this.OnKvmDragEnded;

            EdgeCommon.Instance.Remove(Direction, () =>
            {
                Logger.Info($"[SecondarySelction] Edge {this.Title} Unset");
                kvmService.UnsetSecondarySelection();
            }
            );

            this.MouseInOutEvent -= EdgeWindow_MouseInOutEvent;
            this.MouseRelativeEvent -= EdgeWindow_MouseRelativeEvent;
            this.PointerConstraintsEvent -= EdgeWindow_PointerConstraintsEvent;
            this.KeyEvent -= EdgeWindow_KeyEvent;
            this.TouchEvent -= EdgeWindow_TouchEvent;
            this.WheelEvent -= EdgeWindow_WheelEvent;
        }

        /// <summary>
        /// Finalizer path: Dispose(false) skips releasing the managed members but still reaches
        /// base.Dispose.
        /// </summary>
        ~EdgeWindow()
        {
            Logger.Start("START");
            Dispose(false);
            Logger.End("END");
        }


        /// <summary>
        /// The _disposed guard makes repeated calls no-ops. The work runs inline on the main thread
        /// or is handed to MainthreadInvoker, and _disposed is set right after the handoff.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Info($"+{this.Title} {disposing} _disposed {_disposed}");
            if (_disposed) return;

            if (MainthreadInvoker.IsMainThread())
            {
                CoreDispose(disposing);
            }
            else
            {
                MainthreadInvoker.Instance.Invoke(
                    () =>
                    {
                        CoreDispose(disposing);
                    }
                );
            }
            _disposed = true;
            Logger.Info($"-{this.Title} {disposing} _disposed {_disposed}");
        }

        /// <summary>
        /// With disposing true, windowInfo, kvmService and tzShell are disposed and nulled and
        /// windowView is dropped, with errors only logged. base.Dispose is called either way.
        /// </summary>
        private void CoreDispose(bool disposing)
        {
            Logger.Debug($"+{this.Title} disposing");
            if (disposing)
            {
                try
                {
                    windowInfo?.Dispose();
                    windowInfo = null;
                    kvmService?.Dispose();
                    kvmService = null;
                    tzShell?.Dispose();
                    tzShell = null;
                    windowView = null;
                }
                catch (Exception e)
                {
                    Logger.Error("ex = " + e.Message + "stack " + e.StackTrace);
                }
            }
            Logger.Debug("base");
            base.Dispose(disposing);
            Logger.Debug($"-{this.Title} disposing");
        }

        /// <summary>
        /// USE_CURSOR_LOCK gates whether the window requests the lock at all.
        /// </summary>
        private void SetLockReady()
        {
            if (!USE_CURSOR_LOCK)
            {
                Logger.Info("NOT USE!!!! PointerConstraintsLock");
                return;
            }
            else
            {
                Logger.Info("use PointerConstraintsLock");
                PointerConstraintsLock();
            }
        }

        private void UnsetLockReady()
        {
            if (!USE_CURSOR_LOCK) return;
            PointerConstraintsUnlock();
        }

        /// <summary>
        /// Unlike SetLockReady, this ignores USE_CURSOR_LOCK.
        /// </summary>
        public void EnableLock()
        {
            PointerConstraintsLock();
        }

        /// <summary>
        /// Unlike UnsetLockReady, this ignores USE_CURSOR_LOCK.
        /// </summary>
        public void DisableLock()
        {
            PointerConstraintsUnlock();
        }

        /// <summary>
        /// Cleared only by UnsetPreUnlock in the lock branch of the pointer-constraints handler.
        /// </summary>
        private void SetPreUnlock()
        {
            Logger.Info(" !![SET] [Pre-Unlock]!!");
            isPreUnlock = true;
        }

        private void UnsetPreUnlock()
        {
            Logger.Info(" !![UNSET] [Pre-Unlock]!!");
            isPreUnlock = false;

        }

        /// <summary>
        /// Ends a pending drop through KVM with DropTarget.Reject; any exception is logged instead
        /// of thrown.
        /// </summary>
        public void ForcePerformDrop()
        {
            Logger.Info($"{this.Title}:: Force Drop");
            try
            {
                kvmService.PerformDrop(KVMService.DropTarget.Reject);
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message + "stack " + ex.StackTrace);
            }
        }
    }    
}
