/*
 * Bridges cursor events from WindowCursorHelper to the rest of the app. StartMonitoring attaches
 * handlers that relay edge and button events through this class's own events, send raw deltas and
 * wheel input through the McfMultiControlMessage singleton, and feed X deltas to a CursorWatcher.
 * StopMonitoring detaches the same handlers, so each start should be paired with one stop. The
 * class also tests points against the screen's pixel bounds, which are read from DeviceProfile and
 * refreshed by UpdateOrientation, and matches boundary hits against the layout's cross areas.
 */
using System;
using Tizen.TV.UIFW;

using MultiControlApp.Common;
using MultiControlApp.MultiControl;
using MultiControlApp.MCF;

namespace MultiControlApp.Input.Cursor
{
    internal sealed class CursorMonitor
    {
        private WindowCursorHelper cursorHelper;

        /// <summary>
        /// The minimum bounds are fixed at 0, while the maximum bounds hold the last pixel index on
        /// each axis and change on rotation.
        /// </summary>
        private readonly int boundaryMinX;
        private readonly int boundaryMinY;
        private int boundaryMaxX;
        private int boundaryMaxY;
        private CursorWatcher watcher;

        private readonly McfMultiControlMessage mcfMultiControlMessage;

        public event EdgeEventHandler ReachEdge;
        public event EdgeEventHandler_ ReachEdge_;
        public event MouseButtonEventHandler MouseButtonStateChanged;

        private uint logDamper = 0;
        private readonly uint degreeDamper = 30;
        public CursorMonitor(WindowCursorHelper cursorHelper)
        {
            this.cursorHelper = cursorHelper;
            mcfMultiControlMessage = McfMultiControlMessage.Instance;
            boundaryMinX = boundaryMinY = 0;
            boundaryMaxX = DeviceProfile.Instance.ScreenWidth - 1;
            boundaryMaxY = DeviceProfile.Instance.ScreenHeight - 1;
            // The watcher gets a 50-pixel swing threshold, a count of 9 swings and a 1000 ms
            // window.
            watcher = new CursorWatcher(50, 9, 1000);
        }

        ~CursorMonitor()
        {
            cursorHelper = null;
        }

        /// <summary>
        /// Main: listen motion mouse and send SNAP-MC protocol
        /// </summary>
        public void StartMonitoring()
        {
            // C# events keep duplicate subscriptions, so calling StartMonitoring twice without
            // StopMonitoring delivers every event twice.
            cursorHelper.MouseDeltaEvent += CursorHelper_MouseDeltaEvent;
            cursorHelper.MouseEdgeEvent += CursorHelper_MouseEdgeEvent;
            cursorHelper.MouseEdgeEvent_ += CursorHelper_MouseEdgeEvent_;
            cursorHelper.MouseButtonEvent += CursorHelper_MouseButtonEvent;
            // Wheel input bypasses this class and goes straight to the message sender.
            // StopMonitoring removes it because a delegate built from the same instance and method
            // compares equal.
            cursorHelper.MouseWheelEvent += mcfMultiControlMessage.SendWheelMessage;
        }

        private void CursorHelper_MouseButtonEvent(int motion, int type)
        {
            // Passes the raw int motion and type through unchanged to subscribers.
            MouseButtonStateChanged.Invoke(motion, type);
        }

        private void CursorHelper_MouseEdgeEvent_(int x, int y, int direction) => ReachEdge_.Invoke(x, y, direction);

        private void CursorHelper_MouseEdgeEvent(int x, int y, string whereToGo) => ReachEdge.Invoke(x, y, whereToGo);

        private void CursorHelper_MouseDeltaEvent(int x, int y)
        {
            // Only the X delta feeds the shake watcher; both deltas are then sent as a raw move.
            watcher.PushDeltaX(x);
            mcfMultiControlMessage.SendMouseRawMoveEvent(x,y);
        }

        /// <summary>
        /// It stops all listen mouse motion and send snap-mc message.
        /// </summary>
        public void StopMonitoring()
        {
            cursorHelper.MouseDeltaEvent -= CursorHelper_MouseDeltaEvent;
            cursorHelper.MouseEdgeEvent -= CursorHelper_MouseEdgeEvent;
            cursorHelper.MouseEdgeEvent_ -= CursorHelper_MouseEdgeEvent_;
            cursorHelper.MouseButtonEvent -= CursorHelper_MouseButtonEvent;
            cursorHelper.MouseWheelEvent -= mcfMultiControlMessage.SendWheelMessage;
        }

        /// <summary>
        /// It detect whether mouse cross the boundary px.
        /// </summary>
        public bool IsReachBoundary(int x, int y, out AreaDirection areaDirection)
        {
            // Right is also the out value when no edge is hit, so callers must check the return
            // value. On 1920x1080 (maxX 1919), (1919, 500) gives Right and true, and (500, 500)
            // gives false.
            areaDirection = AreaDirection.Right;
            // Edges are checked in the order Left, Top, Right, Bottom, so a corner reports the
            // first match. All four edges also accept the border pixel
            // itself.
            if (x <= boundaryMinX)
            {
                areaDirection = AreaDirection.Left;
                return true;
            }
            else if (y <= boundaryMinY)
            {
                areaDirection = AreaDirection.Top;
                return true;
            }
            else if (x >= boundaryMaxX)
            {   // crossed Right Boundary
                areaDirection = AreaDirection.Right;
                return true;
            }
            else if (y >= boundaryMaxY)
            {   // crossed bottom boundary
                areaDirection = AreaDirection.Bottom;
                return true;
            }
            return false;
        }

        /// <summary>
        /// It call when rotation event is detected.
        /// </summary>
        public void UpdateOrientation()
        {
            // The bounds are recomputed from the current DeviceProfile size; after rotating to
            // 1080x1920, maxX becomes 1079 and maxY becomes 1919.
            boundaryMaxX = DeviceProfile.Instance.ScreenWidth - 1;
            boundaryMaxY = DeviceProfile.Instance.ScreenHeight - 1;
        }


        /// <summary>
        /// It detect whether mouse cross the boundary px, sub also.
        /// </summary>
        public void IsReachBoundarySub(int x, int y, out AreaDirection areaDirection, out AreaDirection subAreaDirection)
        {
            areaDirection = AreaDirection.Right;
            subAreaDirection = AreaDirection.Right;
            // The bounds are refreshed on every call, so this method follows rotation even when
            // UpdateOrientation has not been called first.
            UpdateOrientation();
            Logger.Info($"bminX : {boundaryMinX}, bminY : {boundaryMinY}, bmaxX : {boundaryMaxX}, bmaxY : {boundaryMaxY}");

            // The primary edge is chosen in the order Left, Top, Right, Bottom. The sub edge
            // starts equal to it and is switched to a perpendicular edge when the point also lies
            // on that edge. On 1920x1080, (0, 1079) gives Left with sub Bottom, and (1919, 0)
            // gives Top with sub Right.
            if (x <= boundaryMinX)
            {
                areaDirection = subAreaDirection = AreaDirection.Left;
                if (y <= boundaryMinY)
                    subAreaDirection = AreaDirection.Top;

                if (y >= boundaryMaxY)
                    subAreaDirection = AreaDirection.Bottom;
            }
            else if (y <= boundaryMinY)
            {
                areaDirection = subAreaDirection = AreaDirection.Top;
                if (x <= boundaryMinX)
                    subAreaDirection = AreaDirection.Left;

                if (x >= boundaryMaxX)
                    subAreaDirection = AreaDirection.Right;

            }
            else if (x >= boundaryMaxX)
            {   // crossed Right Boundary
                areaDirection = subAreaDirection = AreaDirection.Right;
                if (y <= boundaryMinY)
                    subAreaDirection = AreaDirection.Top;

                if (y >= boundaryMaxY)
                    subAreaDirection = AreaDirection.Bottom;
            }
            else if (y >= boundaryMaxY)
            {   // crossed bottom boundary
                areaDirection = subAreaDirection = AreaDirection.Bottom;
                if (x <= boundaryMinX)
                    subAreaDirection = AreaDirection.Left;

                if (x >= boundaryMaxX)
                    subAreaDirection = AreaDirection.Right;
            }
            else
                throw new Exception("not found direction");
        }

        /// <summary>
        /// To detect whether mouse cross the boundary px and have linked device in direction area
        /// </summary>
        private bool IsReachGate(int x, int y)
        {
            if (!IsReachBoundary(x, y, out var direction)) return false;

            // Keeps only the cross areas on the edge that was hit. FindAll returns an empty list
            // rather than null, so null here means the layout returned no list at all.
            var crossAreaList = LayoutManager.Instance.GetCrossAreaList()?.FindAll(a => a.direction == direction);
            if (crossAreaList == null) return false;

            Logger.Info(direction.ToString());

            // Left and Right hits are matched against each area's Y span, and Top and Bottom hits
            // against its X span. The first area containing the coordinate wins and its device ID
            // is logged.
            bool match(int value)
            {
                CrossArea crossArae;
                for (int i = 0; i < crossAreaList.Count; i++)
                {
                    crossArae = crossAreaList[i];
                    if (LayoutManagerUtil.IsWithin(value, crossArae.start.Y, crossArae.end.Y))
                    {
                        Logger.Info("To : " + crossArae.deviceID);
                        return true;
                    }
                }
                return false;
            }

            bool match1(int value)
            {
                CrossArea crossArae;
                for (int i = 0; i < crossAreaList.Count; i++)
                {
                    crossArae = crossAreaList[i];
                    if (LayoutManagerUtil.IsWithin(value, crossArae.start.X, crossArae.end.X))
                    {
                        Logger.Info("To : " + crossArae.deviceID);
                        return true;
                    }
                }
                return false;
            }


            return direction switch
            {
                AreaDirection.Right => match(y),
                AreaDirection.Left => match(y),
                AreaDirection.Top => match1(x),
                AreaDirection.Bottom => match1(x),
                _ => false,
            };
        }

        public void StartListenMotion()
        {
            // Both grab methods forward to the helper; this class keeps no grab state of its own.
            cursorHelper.GrabLock();
        }

        public void StopListenMotion()
        {
            cursorHelper.GrabUnlock();
        }
    }
}
