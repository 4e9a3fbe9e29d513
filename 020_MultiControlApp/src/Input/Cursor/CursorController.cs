/*
 * Moves the cursor between this screen and neighbouring devices and keeps the per-edge windows in
 * step with the layout. A CursorMonitor reports edge hits and real button presses; an edge hit is
 * matched against the LayoutManager cross areas to pick a target device and entry point, and
 * GoOver then converts that point, sends a focus-change event through FocusHandler and records the
 * hand-off in lastInfo. Positions coming back from the MCF side go through Received and Unlock,
 * which use lastInfo to release the EdgeWindow holding the cursor. edgeWindowList keeps one (in
 * use, window) slot per AreaDirection, indexed by the enum's integer value, and CreateEdgeWindow
 * and the Destroy methods keep it in step with the cross areas. Injected moves, buttons and wheel
 * events go through CursorInjector, and MouseButtonAdjuster tracks the button state on both sides.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MCF;
using MultiControlApp.MultiControl;
using Tizen.NUI;

namespace MultiControlApp.Input.Cursor
{
    /// <summary>
    /// this class is the center of the cursor control.
    /// all other related classes must be managed by this class
    /// </summary>
    internal sealed class CursorController
    {
        private readonly MultiController multiController;
        private FocusHandler _focusHandler;
        /// <summary>
        /// Fetches FocusHandler.Instance on first use and caches it, so the singleton is first
        /// looked up when a focus-change event is sent, not when the controller is built.
        /// </summary>
        private FocusHandler MyFocusHandler
        {
            get
            {
                if (_focusHandler == null)
                    _focusHandler = FocusHandler.Instance;

                return _focusHandler;
            }
        }

        private readonly WindowCursorHelper cursorHelper;
        private readonly CursorMonitor cursorMonitor;
        private readonly CursorInjector cursorInjector;

        /// <summary>
        /// The constructor also hands this calibrator to mcfAgent as its input-message handler.
        /// </summary>
        private CursorCalibrator cursorCalibrator;
        private MouseButtonAdjuster mouseButtonAdjuster;

        private DragAndDropManager dragAndDropManager;

        private McfMultiControlMessage mcfMultiControlMessage;
        private McfAgent mcfAgent;

        /// <summary>
        /// While false, CursorMonitor_ReachEdge_ ignores edge hits. ComeBackWithoutMouse clears it
        /// and EnableCheckReachEdgeWithDelay sets it back one second later.
        /// </summary>
        private bool isActivateEdgeCheck = true;
        private bool isStarted = false;
        /// <summary>
        /// True while another device owns the cursor. SetSentCursorToOthers sets it and
        /// SetComeBackCursorToMine clears it. GoCenter and RecallCursor act only when it is true;
        /// HideCursor and Recallee act only when it is false.
        /// </summary>
        private bool sentCursorToOthers = false;

        /// <summary>
        /// Holds the direction and position of the last hand-off. Unlock and UnlockGoTo return
        /// without acting while it is not valid.
        /// </summary>
        private readonly EventHorizon lastInfo = new EventHorizon();

        // 4 Directions. Count of AreaDirection Enum
        private readonly List<(bool, EdgeWindow)> edgeWindowList = new List<(bool, EdgeWindow)>();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="multiController">MultiController</param>
        public CursorController(MultiController multiController)
        {
            Logger.Info();

            this.multiController = multiController;

            // get singleton instance
            mcfAgent = McfAgent.Instance;

            dragAndDropManager = DragAndDropManager.Instance;

            mcfMultiControlMessage = McfMultiControlMessage.Instance;

            mouseButtonAdjuster = MouseButtonAdjuster.Instance;
            // Button events that the adjuster synthesizes come back through
            // GenerateSelfMouseButtonEvent and are injected on this screen.
            mouseButtonAdjuster.generateSelfMouseButtonEvent = GenerateSelfMouseButtonEvent;

            //set up the window cursor helper
            cursorHelper = WindowCursorHelper.Instance;

            //set up the cursor monitor which detect when cursor reach the edge
            cursorMonitor = new CursorMonitor(cursorHelper);
            // The monitor and the injector share the WindowCursorHelper singleton.
            cursorInjector = new CursorInjector(cursorHelper);

            cursorMonitor.ReachEdge += CursorMonitor_ReachEdge;
            cursorMonitor.ReachEdge_ += CursorMonitor_ReachEdge_;
            cursorMonitor.MouseButtonStateChanged += CursorMonitor_MouseButtonStateChanged;

            // setup cursor calibrator
            cursorCalibrator = new CursorCalibrator(this, mcfAgent);
            // This is a plain assignment, so it replaces any handler set on the message handler
            // before.
            mcfAgent.messageHandler.GetInputMessage = cursorCalibrator.GetInputMessage;

            // Adds one (false, null) slot per AreaDirection value, so every later
            // edgeWindowList[(int)direction] lookup needs the enum values to run from 0 with no
            // gaps.
            for (int i = 0; i < Enum.GetValues(typeof(AreaDirection)).Length; i++)
            {
                edgeWindowList.Add((false, null));
            }
        }

        public void SendMouseEvent(MouseMotion motion, MouseButtonType button)
        {
            // With no connected device, nothing is logged or sent.
            if (mcfAgent.connectedDevices.Count <= 0)
            {
                return;
            }

            Logger.Info($"motion ---> {motion}, and button ---> {button}");

            mcfMultiControlMessage.SendMouseButtonMessage(motion, button);
        }

        private void CursorMonitor_MouseButtonStateChanged(int motion, int type)
        {
            Logger.Info($"motion {motion}, type {type}");

            // The monitor passes raw ints. They are cast to MouseMotion and MouseButtonType here,
            // and any motion other than Down or Up is only logged.
            switch ((MouseMotion)motion)
            {
                case MouseMotion.Down:
                    // The adjuster records the real press before the message goes out, so its
                    // state already includes this press when the remote side answers.
                    mouseButtonAdjuster.HandleRealMouseButtonEvent(MouseMotion.Down, (MouseButtonType)type);
                    SendMouseEvent(MouseMotion.Down, (MouseButtonType)type);
                    break;
                case MouseMotion.Up:
                    mouseButtonAdjuster.HandleRealMouseButtonEvent(MouseMotion.Up, (MouseButtonType)type);
                    SendMouseEvent(MouseMotion.Up, (MouseButtonType)type);
                    break;
                default:
                    Logger.Error("Unknown State");
                    break;
            }
        }

        /// <summary>
        /// Picks a target device and entry point for a cursor that hit edge direction. Only cross
        /// areas with the same direction are considered, and the one whose span along that edge is
        /// nearest to the cursor wins.
        /// </summary>
        private void CursorMonitor_ReachEdge_(int x, int y, int direction)
        {
            // While the pause set by ComeBackWithoutMouse lasts, this hit is dropped and no
            // hand-off happens.
            if (!isActivateEdgeCheck)
            {
                Logger.Info("edge check is paused");
                return;
            }

            // convert the cursor position
            // find whether crossArea is found or not
            List<CrossArea> crossAreaList = LayoutManager.Instance.GetCrossAreaList();

            string candidateDevice = null;

            int candidateX = x;
            int candidateY = y;
            // A gap of -1 means no candidate yet. Any real gap is 0 or more, so the first matching
            // area always replaces it.
            int gap = -1;

            var scale = DeviceProfile.Instance.MyScale;
            int scaledX = (int)Math.Round(x * scale);
            int scaledY = (int)Math.Round(y * scale);
            // Everything below is compared in scaled pixels. With scale 2, x = 959 gives scaledX
            // 1918 and the inner padding becomes 20.
            int scaledPadding = (int)Math.Round(10f * scale);

            crossAreaList.ForEach(crossArea =>
            {
                // if the direction is not matched, skip
                if ((int)crossArea.direction != direction)
                    return;

                // the fit is found .. no need to more.
                if (gap == 0)
                {
                    Logger.Info("found fit");
                }
                else
                {
                    // scale coordinate of landscape screen's link information
                    // if the current cursor is on a landscape screen, then the link information stored in crossArea are all in landscpae mode
                    // For example, if there is very large LFD visible, the effective boundary is long offset from 0. and the length of boundary is long than the screen
                    AreaDirection cadirection = crossArea.direction;
                    int landScape = LayoutManager.Instance.Hashify[(int)cadirection];
                    // When the Hashify entry for this direction is above 1, the span is rebuilt
                    // from deviceidto_crossareastart and deviceidto_panellength for the area's
                    // device and then multiplied by scale. Top and Right rebuild the Y span; Left
                    // and Bottom rebuild the X span.
                    if (landScape > 1)
                    {
                        // for horizontal ones, the start & end position have to be changed
                        // for vertical ones, the start & end position have not to be changed
                        if (cadirection == AreaDirection.Top || cadirection == AreaDirection.Right)
                        {
                            crossArea.start.Y = ((System.Drawing.Point)LayoutManager.Instance.deviceidto_crossareastart[crossArea.deviceID]).Y;
                            crossArea.end.Y = crossArea.start.Y + (int)LayoutManager.Instance.deviceidto_panellength[crossArea.deviceID];

                            // Unlike the cursor values above, these are truncated, not rounded, so
                            // the ends can differ by one pixel from Math.Round.
                            crossArea.start.Y = (int)(crossArea.start.Y * scale);
                            crossArea.end.Y = (int)(crossArea.end.Y * scale);
                        }
                        else
                        {
                            crossArea.start.X = ((System.Drawing.Point)LayoutManager.Instance.deviceidto_crossareastart[crossArea.deviceID]).X;
                            crossArea.end.X = crossArea.start.X + (int)LayoutManager.Instance.deviceidto_panellength[crossArea.deviceID];

                            crossArea.start.X = (int)(crossArea.start.X * scale);
                            crossArea.end.X = (int)(crossArea.end.X * scale);
                        }
                    }

                    switch (crossArea.direction)
                    {
                        case AreaDirection.Left:
                        case AreaDirection.Right:
                            Logger.Info($"d:{crossArea.direction}, Y:{y}, scaledY:{scaledY}, casY:{crossArea.start.Y}, caeY:{crossArea.end.Y}");
                            // Left and Right edges compare along Y. Example at scale 1, span
                            // 200..800: scaledY 100 gives gap 100 and target Y 210; scaledY 900
                            // gives gap 100 and target Y 790; scaledY 500 fits with gap 0 and
                            // keeps Y 500.
                            if (crossArea.start.Y >= scaledY)
                            {
                                //find the smallest gap
                                if (gap < 0 || crossArea.start.Y - scaledY < gap)
                                {
                                    gap = crossArea.start.Y - scaledY;
                                    candidateDevice = crossArea.deviceID;
                                    candidateX = scaledX;
                                    candidateY = crossArea.start.Y + scaledPadding;
                                }
                            }
                            else if (crossArea.end.Y <= scaledY)
                            {
                                if (gap < 0 || scaledY - crossArea.end.Y < gap)
                                {
                                    gap = scaledY - crossArea.end.Y;
                                    candidateDevice = crossArea.deviceID;
                                    candidateX = scaledX;
                                    candidateY = crossArea.end.Y - scaledPadding;
                                }
                            }
                            else
                            {
                                gap = 0;
                                candidateX = scaledX;
                                candidateY = scaledY;
                                Logger.Info($"LR:fit {scaledY}");
                                candidateDevice = crossArea.deviceID;
                            }
                            break;
                        case AreaDirection.Top:
                        case AreaDirection.Bottom:
                            Logger.Info($"d:{crossArea.direction}, X:{x}, scaledX:{scaledX}, casX:{crossArea.start.X}, caeX:{crossArea.end.X}");
                            // Top and Bottom edges apply the same nearest-span rule along X. When
                            // the cursor is outside the span, the target X is moved inward by
                            // scaledPadding from the nearer end.
                            if (crossArea.start.X >= scaledX)
                            {
                                //find the smallest gap
                                if (gap < 0 || crossArea.start.X - scaledX < gap)
                                {
                                    gap = crossArea.start.X - scaledX;
                                    candidateDevice = crossArea.deviceID;
                                    candidateX = crossArea.start.X + scaledPadding;
                                    candidateY = scaledY;
                                }
                            }
                            else if (crossArea.end.X <= scaledX)
                            {
                                //find the smallest gap
                                if (gap < 0 || scaledX - crossArea.end.X < gap)
                                {
                                    gap = scaledX - crossArea.end.X;
                                    candidateDevice = crossArea.deviceID;
                                    candidateX = crossArea.end.X - scaledPadding;
                                    candidateY = scaledY;
                                }
                            }
                            else
                            {
                                gap = 0;
                                candidateX = scaledX;
                                candidateY = scaledY;
                                Logger.Info($"TB:fit {x}");
                                candidateDevice = crossArea.deviceID;
                            }
                            break;
                    }
                }
            });

            // When no area matches, candidateDevice stays null and candidateX/Y stay at the
            // unscaled x and y, and GoOver is still called with them.
            Logger.Debug($"x:{candidateX}, y:{candidateY}, dv:{candidateDevice}");
            GoOver(candidateX, candidateY, candidateDevice, (AreaDirection)direction);
        }

        private void CursorMonitor_ReachEdge(int x, int y, string toDeviceId)
        {
            Logger.Info();
        }

        /// <summary>
        /// Marks that this device owns the cursor again and expires lastInfo, so a later Unlock or
        /// UnlockGoTo returns early until the next hand-off.
        /// </summary>
        private void SetComeBackCursorToMine()
        {
            sentCursorToOthers = false;
            lastInfo.Expire();
        }

        /// <summary>
        /// Records the hand-off. The stored position and direction are what Unlock and RecallCursor
        /// use later.
        /// </summary>
        private void SetSentCursorToOthers(Position2D position, AreaDirection direction)
        {
            sentCursorToOthers = true;
            lastInfo.Employ(direction, position);
        }

        private bool GetSentCursorToOthers()
        {
            return sentCursorToOthers;
        }

        /// <summary>
        /// Hands the cursor to toDeviceId. The point is in this screen's scaled pixels and is
        /// converted to MCF coordinates before it is sent.
        /// </summary>
        private void GoOver(int x, int y, string toDeviceId, AreaDirection direction)
        {
            Logger.Info($"last x[{x}] y[{y}] togo[{toDeviceId}] dr[{direction}]");

            // get window size
            float scale = DeviceProfile.Instance.MyScale;
            // Clamp bounds are the screen size times scale. For example, a width of 1920 at scale
            // 1.5 gives maxX 2880.
            int maxX = (int)Math.Round(DeviceProfile.Instance.ScreenWidth * scale);
            int maxY = (int)Math.Round(DeviceProfile.Instance.ScreenHeight * scale);

            Logger.Debug($"maxX, maxY = {maxX},{maxY}");

            // Clamping keeps the point in [0, maxX] by [0, maxY]. Example: x = -4 becomes 0, and x
            // = 3000 becomes 2880 with the bounds above.
            if (x < 0) x = 0;
            if (y < 0) y = 0;

            if (x > maxX) x = maxX;
            if (y > maxY) y = maxY;

            //translate coodinates.
            LayoutManager.Instance.ConvertToMCFScreenNoScale(x, y, out int myX, out int myY);

            Logger.Info($"scaled myX [{myX}], myY [{myY}]");

            // A drag that started on this monitor sends its data to the target before focus moves.
            // The flag is then cleared, so the data goes out once per drag.
            if (dragAndDropManager.outGoingStartDragFromMonitor)
            {
                dragAndDropManager.SendDraggedData(toDeviceId);
                dragAndDropManager.outGoingStartDragFromMonitor = false;
            }

            //send
            FocusDeviceChangedInfo info = new FocusDeviceChangedInfo(toDeviceId, myX, myY, 0);
            MyFocusHandler.SendFocusDeviceChangedEvent(info);

            //current's job
            SetSentCursorToOthers(new Position2D(x, y), direction);
            //step 4
            cursorMonitor.StartListenMotion();
        }

        /// <summary>
        /// Does the same hand-off as GoOver without clamping or conversion, so x and y must already
        /// be MCF coordinates. The same values are stored in lastInfo.
        /// </summary>
        private void GoOverDirectly(int x, int y, string toDeviceId, AreaDirection direction)
        {
            Logger.Info($"MCF postion x[{x}] y[{y}] togo[{toDeviceId}]");

            if (dragAndDropManager.outGoingStartDragFromMonitor)
            {
                dragAndDropManager.SendDraggedData(toDeviceId);
                dragAndDropManager.outGoingStartDragFromMonitor = false;
            }

            //send
            FocusDeviceChangedInfo info = new FocusDeviceChangedInfo(toDeviceId, x, y, 0);
            MyFocusHandler.SendFocusDeviceChangedEvent(info);

            //current's job
            SetSentCursorToOthers(new Position2D(x, y), direction);
            //step 4
            cursorMonitor.StartListenMotion();
        }

        private void SelfFocusChangeBack(int x, int y, string deviceId)
        {
            Logger.Info($"{x}, {y}, {deviceId}");

            // Sends a focus event naming deviceId at x, y, then clears the hand-off state so the
            // cursor counts as local again.
            FocusDeviceChangedInfo info = new FocusDeviceChangedInfo(deviceId, x, y, 0);
            MyFocusHandler.SendFocusDeviceChangedEvent(info);

            SetComeBackCursorToMine();
        }

        /// <summary>
        /// Runs as fire-and-forget async void. Callers return at once, and the flag turns back on
        /// about 1000 ms later.
        /// </summary>
        private async void EnableCheckReachEdgeWithDelay()
        {
            await Task.Delay(1000);
            Logger.Info($"isActivateEdgeCheck true");
            isActivateEdgeCheck = true;
        }

        public void Received(int x, int y)
        {
            // myx, myy is calculated from removed other device's width or height due to device orientation changing.
            LayoutManager.Instance.ConvertToMyScreen(x, y, out int myX, out int myY);
            Logger.Info($"{x}, {y} -> myX {myX}, myY {myY}");

            Unlock(myX, myY);
        }

        /// <summary>
        /// Recover from locked state
        /// </summary>
        [Obsolete]
        private void Unlock_legacy(int x, int y)
        {
            try
            {
                // Takes the first boundary direction reported for the point and falls back to the
                // second when the first slot holds no window, then unlocks that window.
                cursorMonitor.IsReachBoundarySub(x, y, out AreaDirection firstDirection, out AreaDirection secondDirection);
                Logger.Debug("1st : " + firstDirection.ToString() + " 2nd : " + secondDirection.ToString());

                AreaDirection transcation = firstDirection;
                if (!edgeWindowList[(int)firstDirection].Item1)
                    transcation = secondDirection;

                EdgeWindow choosed = edgeWindowList[(int)transcation].Item2;

                //call edge to release itslef
                choosed.UnlockCursor(x, y);

                //get my cursor back
                SetComeBackCursorToMine();
            }
            catch (Exception ex)
            {
                Logger.Error("fail to find EdgeWindow ex = " + ex.Message + "stack " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Frees the edge window recorded in lastInfo. When the return point lies on that same
        /// edge, the window is unlocked at the point. Otherwise the window gets the old and new
        /// positions plus the window at the first boundary direction.
        /// </summary>
        private void Unlock(int x, int y)
        {
            try
            {
                // IsReachBoundarySub gives up to two boundary directions for the point; a corner
                // can touch two edges.
                cursorMonitor.IsReachBoundarySub(x, y, out AreaDirection firstDirection, out AreaDirection secondDirection);
                Logger.Debug("1st : " + firstDirection.ToString() + " 2nd : " + secondDirection.ToString());

                if (lastInfo.isValid == false)
                {
                    Logger.Error("No last lock information");
                    return;
                }

                if (edgeWindowList[(int)lastInfo.lastDirection].Item1 == false)
                {
                    Logger.Error(lastInfo.lastDirection.ToString() + " is not used");
                    return;
                }

                Logger.Info($"{x}, {y}, last locked : {lastInfo.lastDirection.ToString()}");

                EdgeWindow choosed = edgeWindowList[(int)lastInfo.lastDirection].Item2;

                if (lastInfo.lastDirection == firstDirection || lastInfo.lastDirection == secondDirection)
                {
                    choosed.UnlockCursor(x, y);
                }
                else
                {
                    EdgeWindow another = edgeWindowList[(int)firstDirection].Item2;
                    choosed.UnlockCursorOthers(lastInfo.lastPosition.X, lastInfo.lastPosition.Y, x, y, another);
                }

                // Runs only after one of the unlock calls returns. If an exception is thrown
                // first, it is logged and the hand-off state stays set.
                SetComeBackCursorToMine();
            }
            catch (Exception ex)
            {
                Logger.Error("fail to find EdgeWindow ex = " + ex.Message + "stack " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Brings the cursor back and moves it to goX, goY. Window work is passed to
        /// MainthreadInvoker, and the hand-off state is cleared after Invoke returns.
        /// </summary>
        private void UnlockGoTo(int x, int y, int goX, int goY)
        {
            try
            {
                if (lastInfo.isValid == false)
                {
                    Logger.Error("No last lock information");
                    return;
                }

                Logger.Info($"{x}, {y}, {lastInfo.lastDirection.ToString()}");

                if (edgeWindowList[(int)lastInfo.lastDirection].Item1 == false)
                {
                    Logger.Error(lastInfo.lastDirection.ToString() + " is not used");
                    return;
                }

                EdgeWindow edge = edgeWindowList[(int)lastInfo.lastDirection].Item2;

                MainthreadInvoker.Instance.Invoke(() =>
                {
                    // The recovery window is created before the unlock, and its effect is shown
                    // after the move is injected.
                    RecoveryWindow window = new RecoveryWindow();
                    edge.UnlockCursorGoTo(x, y, goX, goY);

                    int convertX, convertY;
                    // Turns the target into a move for the injector that depends on the edge the
                    // cursor comes back from. The result is injected as a mouse move.
                    GetDeltaToCenter(goX, goY, out convertX, out convertY, edge);

                    SetMouseMoveEvent(convertX, convertY);
                    window.ShowRecoveryEffect();
                });

                SetComeBackCursorToMine();
            }
            catch (Exception ex)
            {
                Logger.Error("fail to find EdgeWindow ex = " + ex.Message + "stack " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Turns a target point into a move depending on the edge's direction. Only one axis is
        /// kept; the other is set to 0.
        /// </summary>
        private void GetDeltaToCenter(int x, int y, out int convertX, out int convertY, EdgeWindow edge)
        {
            convertX = x;
            convertY = y;
            var direction = edge.Direction;
            Logger.Info($"x is {x}   y is {y}");
            Logger.Info("Recovery Edge's direction is " + direction.ToString());

            // Example with target (960, 540): Right gives (-959, 0), Bottom gives (0, -539), Left
            // gives (955, 0) and Top gives (0, 535). Any other direction returns the point
            // unchanged.
            if (direction == AreaDirection.Right)
            {
                convertX = convertX * (-1);
                convertX = convertX + 1;
                convertY = 0;
            }
            else if (direction == AreaDirection.Bottom)
            {
                convertY = convertY * (-1);
                convertY = convertY + 1;
                convertX = 0;
            }
            else if (direction == AreaDirection.Left)
            {
                convertY = 0;
                convertX = convertX - 5;
            }
            else if (direction == AreaDirection.Top)
            {
                convertX = 0;
                convertY = convertY - 5;
            }
        }

        public void ComeBackWithoutMouse(int x, int y)
        {
            // The cursor is taken back and injected at x, y. Edge checks pause for one second, so
            // edge hits during that time start no new hand-off.
            SetComeBackCursorToMine();
            Logger.Info($"isActivateEdgeCheck false");
            isActivateEdgeCheck = false;
            cursorInjector.StartInject(x, y);

            EnableCheckReachEdgeWithDelay();
        }

        public void Start()
        {
            Logger.Info("already start ? " + isStarted.ToString());

            // A second Start while running does nothing, so monitoring is started only once.
            if (isStarted)
                return;

            cursorMonitor.StartMonitoring();

            //set flag
            isStarted = true;
        }

        public void Stop()
        {
            //set flag
            isStarted = false;
            cursorMonitor.StopListenMotion();
            cursorMonitor.StopMonitoring();
            cursorInjector.StopInject();
        }

        public void SetMouseMoveEvent(int x, int y)
        {
            cursorInjector.MoveMouse(x, y);
        }

        public void SetMouseButtonEvent(MouseMotion motion, MouseButtonType buttonType)
        {
            // Drag-and-drop version 2 or higher goes through SetMouseButtonEventV2. Older versions
            // inject every button event as it comes.
            if (DeviceProfile.Instance.DragAndDropVersion >= 2)
            {
                SetMouseButtonEventV2(motion, buttonType);
            }
            else
            {
                Logger.Info($"Set motion{motion}, type{buttonType}");

                mouseButtonAdjuster.HandleMCFMouseButtonEvent(motion, buttonType);
                cursorInjector.DoButton(motion, buttonType);
            }
        }

        public void SetMouseButtonEventV2(MouseMotion motion, MouseButtonType buttonType)
        {
            Logger.Info($"Set motion{motion}, type{buttonType}");

            mouseButtonAdjuster.HandleMCFMouseButtonEvent(motion, buttonType);

            // A left-button release during a drag whose source event is Start performs the drop
            // instead of injecting the release. Every other event is injected after the adjuster
            // has seen it.
            if ((buttonType == MouseButtonType.LEFT) && (motion == MouseMotion.Up) && (dragAndDropManager.DragSourceEvent == DragSourceEventType.Start))
            {
                dragAndDropManager.PerformDrop();
                Logger.Info("LeftButton Up && Drag Source Event [Start]. No generate button event.");
            }
            else
            {
                cursorInjector.DoButton(motion, buttonType);
            }
        }

        // self APP's mouseButtonAdjuser generates mouse button event
        public void GenerateSelfMouseButtonEvent(MouseMotion motion, MouseButtonType buttonType)
        {
            // Used as the adjuster's callback, so buttons it decides to generate reach the
            // injector without going through the adjuster again.
            Logger.Info($"Generate motion{motion}, type{buttonType}");

            cursorInjector.DoButton(motion, buttonType);
        }

        public void SetMouseWheelEvent(MouseScrollType mouseScrollType, int delta)
        {
            // Only the delta reaches the injector. Scroll types other than the four listed are
            // dropped.
            if (mouseScrollType == MouseScrollType.UP || mouseScrollType == MouseScrollType.DOWN)
                cursorInjector.DoWheel(delta);
            else if (mouseScrollType == MouseScrollType.LEFT || mouseScrollType == MouseScrollType.RIGHT)
                cursorInjector.DoWheel(delta);
        }
        public bool IsTargetDeviceAligned(string deviceId)
        {
            // Returns true when any cross area carries deviceId. The whole list is scanned even
            // after a match.
            Logger.Info("111 Check if Device ID = >> " + deviceId + "Is Aligned or not");

            List<CrossArea> crossAreaList = LayoutManager.Instance.GetCrossAreaList();

            Logger.Info("111 Cross Area List Count" + crossAreaList.Count);

            AreaDirection direction = AreaDirection.Left;
            bool aligned = false;
            crossAreaList.ForEach(crossArea =>
            {
                Logger.Info("111 Cross Area Device ID  :" + crossArea.deviceID + "Direction = " + crossArea.direction.ToString() + "To be searched Device ID : " + deviceId);
                if (crossArea.deviceID.Equals(deviceId))
                {
                    Logger.Info("111 : Device found aligned Direction :" + direction.ToString());
                    aligned = true;
                }
            });

            return aligned;
        }
        public AreaDirection FindTargetDeviceDirection(string deviceId)
        {
            Logger.Info("==== Find Direction of Device ID(" + deviceId + ") ====");

            List<CrossArea> crossAreaList = LayoutManager.Instance.GetCrossAreaList();

            // Because the scan does not stop, the last matching area decides the direction when a
            // device appears more than once. Left is only a placeholder, since a missing device
            // throws.
            AreaDirection direction = AreaDirection.Left;
            bool found = false;
            crossAreaList.ForEach(crossArea =>
            {
                Logger.Info($"ID : {crossArea.deviceID} / Direction : {crossArea.direction}");
                if (crossArea.deviceID.Equals(deviceId))
                {
                    direction = crossArea.direction;
                    found = true;
                }
            });

            if (found)
                return direction;
            else
                throw new InvalidOperationException("not found!!!!!");
        }

        public void DestroySpecificEdgeWindow(string deviceId)
        {
            Logger.Info("device Id: " + deviceId);
            // If the device has no cross area, the exception from FindTargetDeviceDirection
            // reaches the caller and no slot changes.
            AreaDirection dir = FindTargetDeviceDirection(deviceId);

            EdgeWindow edgeWindow = edgeWindowList[(int)dir].Item2;
            // The slot is freed before the window is closed. The null-conditional Close handles a
            // slot that had no window.
            edgeWindowList[(int)dir] = (false, null);
            edgeWindow?.Close();
            LayoutManager.Instance.PrintCrossArea();
        }

        //this function should be called with windowsystem's mainthread
        public void DestroyAllEdgeWindow()
        {
            // Closes every open edge window synchronously and frees its slot, then empties the
            // LayoutManager's cross-area list itself.
            foreach (AreaDirection dir in Enum.GetValues(typeof(AreaDirection)))
            {
                var edge = edgeWindowList[(int)dir].Item2;
                if (edgeWindowList[(int)dir].Item1)
                {
                    edgeWindowList[(int)dir] = (false, null);

                    //this function close the window syncronously
                    edge.CloseInCurrentThread();
                }
            }

            LayoutManager.Instance.GetCrossAreaList()?.Clear();
        }

        public void CreateEdgeWindow()
        {
            //update edge window
            List<CrossArea> crossAreaList = new List<CrossArea>(LayoutManager.Instance.GetCrossAreaList());

            // Marks which of the four directions still have a cross area; any open window for an
            // unmarked direction is closed afterwards.
            var edgeDirection = new bool[4];

            crossAreaList.ForEach(crossArea =>
            {
                edgeDirection[(int)crossArea.direction] = true;
                // A direction that already has a window keeps it; a second area in the same
                // direction adds nothing.
                if (edgeWindowList[(int)crossArea.direction].Item1)
                {
                    Logger.Info(crossArea.direction.ToString() + " is already using");
                    return;
                }

                try
                {
                    EdgeWindow window = new EdgeWindow(crossArea.direction, crossArea.direction.GetLandScapePivotDirection());

                    window.Show();
                    Logger.Info(crossArea.direction.ToString() ?? "");

                    //update
                    edgeWindowList[(int)crossArea.direction] = (true, window);
                }
                catch (Exception ex)
                {
                    Logger.Error("ex = " + ex.Message + "stack " + ex.StackTrace);
                }
            });

            //close the edge window which is unused
            foreach (AreaDirection dir in Enum.GetValues(typeof(AreaDirection)))
            {
                if (edgeDirection[(int)dir]) continue;
                if (edgeWindowList[(int)dir].Item1)
                {
                    //this edge is not used any more
                    //so remove it from window
                    Logger.Info(dir.ToString() + " not use anymore");

                    var edge = edgeWindowList[(int)dir].Item2;

                    // If the window being removed holds the cursor, ownership is reset first, so a
                    // removed edge cannot leave the cursor marked as away.
                    if (edge.IsLocked)
                    {
                        SetComeBackCursorToMine();
                    }

                    edgeWindowList[(int)dir] = (false, null);
                    edge.CloseInCurrentThread();
                }
            }
        }

        public void UpdateOrientation()
        {
            cursorMonitor.UpdateOrientation();
        }

        public EdgeWindow GetEdgeWindow(string DeviceID, AreaDirection direction)
        {
            // Looks up the slot by direction only and returns null when that slot holds no window.
            if (edgeWindowList[(int)direction].Item1)
            {
                return edgeWindowList[(int)direction].Item2;
            }
            else
            {
                return null;
            }
        }

        public bool IsExistEdgeWindow(AreaDirection direction)
        {
            return edgeWindowList[(int)direction].Item1;
        }

        public void StartDragFromEdge(DragDropInfo dragDropInfo, EdgeWindow edgeWindow)
        {
            // Passes the window's ForcePerformDrop as the drop callback, then tells the adjuster
            // that a drag is coming in.
            dragAndDropManager.ProcessDragInfo(dragDropInfo, edgeWindow, edgeWindow.ForcePerformDrop);
            mouseButtonAdjuster.HandleIncomingDrag();
        }

        public EdgeWindow GetEdgeWindowTemp()
        {
            // Returns the first open edge window in enum order, or null when none is open.
            foreach (AreaDirection dir in Enum.GetValues(typeof(AreaDirection)))
            {
                if (edgeWindowList[(int)dir].Item1)
                {
                    return edgeWindowList[(int)dir].Item2;
                }
            }
            return null;
        }

        public void GoCenter()
        {
            // Re-centres only while another device owns the cursor; otherwise nothing happens.
            if (!GetSentCursorToOthers()) return;

            cursorInjector?.MoveToCenter();
        }

        /// <summary>
        /// trigger recall
        /// the downstream MCF will response you with auto change focus device event
        /// Must excute in MainThread!!!
        /// </summary>
        public void RecallCursor(string deviceId)
        {
            Logger.Info("trigger recall. expect cursor come back to me.");
            if (!GetSentCursorToOthers())
            {
                //no cursor in here.
                Logger.Info("not go over yet. I have cursor");
                return;
            }
            //get window size
            int convertedX = lastInfo.lastPosition.X;
            int convertedY = lastInfo.lastPosition.Y;
            int screenWidth = DeviceProfile.Instance.ScreenWidth / 2;
            int screenHeight = DeviceProfile.Instance.ScreenHeight / 2;
            UnlockGoTo(convertedX, convertedY, screenWidth, screenHeight);
            SelfFocusChangeBack(screenWidth, screenHeight, deviceId);
        }

        public void HideCursor()
        {
            // The cursor is hidden only while this device still owns it.
            if (GetSentCursorToOthers())
            {
                //no cusor in here
                Logger.Debug("no cursor here");
                return;
            }
            cursorHelper.SetCursorUnvisible();
        }

        /// <summary>
        /// Handles a recall from another device while the cursor is local. The recaller's edge
        /// window gets SelfLock, the cursor is moved to that edge, and the edge midpoint is
        /// recorded as the hand-off point.
        /// </summary>
        public void Recallee(string recaller)
        {
            Logger.Info("From : " + recaller);
            if (GetSentCursorToOthers())
            {
                //no cusor in here
                Logger.Debug("no cursor here");
                return;
            }

            //get window size
            int screenWidth = DeviceProfile.Instance.ScreenWidth;
            int screenHeight = DeviceProfile.Instance.ScreenHeight;

            try
            {
                AreaDirection dir = FindTargetDeviceDirection(recaller);

                EdgeWindow edgeWindow = edgeWindowList[(int)dir].Item2;
                edgeWindow.SelfLock = true;

                cursorInjector?.MoveToEdge(dir);

                //x,y is calculated from sender's point.
                Position2D p = dir switch
                {
                    AreaDirection.Left => new Position2D(0, screenHeight / 2),
                    AreaDirection.Right => new Position2D(screenWidth, screenHeight / 2),
                    AreaDirection.Top => new Position2D(screenWidth / 2, 0),
                    AreaDirection.Bottom => new Position2D(screenWidth / 2, screenHeight),
                    _ => throw new ArgumentOutOfRangeException(nameof(dir))
                };

                Logger.Info(p.X.ToString() + ", " + p.Y.ToString());
                SetSentCursorToOthers(p, dir);
            }
            catch (Exception ex)
            {
                // An unknown recaller throws in FindTargetDeviceDirection; it is logged here and
                // the cursor stays marked as local.
                Logger.Error(ex.GetType().ToString() + " ex = " + ex.Message + ex.StackTrace);
            }
        }

        public void LogEdgeWindowStatus()
        {
            Logger.Info("==================================================");
            Logger.Info($"EdgeWindow Info");
            foreach (AreaDirection dir in Enum.GetValues(typeof(AreaDirection)))
            {
                Logger.Info("------------------------------------");
                Logger.Info($"direction : {dir}");
                var use = edgeWindowList[(int)dir].Item1;
                Logger.Info($"inuse     : {use}");

                // Slots not in use have no window, so only their direction and flag are logged.
                if (!use)
                {
                    //skip
                    continue;
                }

                var edge = edgeWindowList[(int)dir].Item2;
                Logger.Info("title     : " + edge.Title);
                Logger.Info($"lock      : {edge.IsLocked}");
                Logger.Info($"position  : {edge.WindowPosition.X}, {edge.WindowPosition.Y}");
                Logger.Info($"w & h     : {edge.WindowSize.Width}, {edge.WindowSize.Height}");
                Logger.Info("------------------------------------");
            }
            Logger.Info("==================================================");
        }

        public void SendFocusChangeManually(string deviceId, int x, int y)
        {
            var edge = GetEdgeWindowTemp();
            // x and y go out unconverted. The direction is taken from the first open edge window,
            // or is Left when no edge window is open.
            GoOverDirectly(x, y, deviceId, edge?.Direction ?? AreaDirection.Left);
        }
    }
}
