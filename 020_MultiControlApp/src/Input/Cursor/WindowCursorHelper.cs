/*
 * Lets input code raise mouse events to whoever subscribes, through one lazily created instance.
 * It also converts platform mouse button and motion values to the app's ButtonType and ActionType.
 * The Deliver methods invoke their events directly, so subscribers must be attached first; raising
 * an event with none attached throws NullReferenceException. It also toggles cursor visibility on
 * the NUI window.
 */
using MultiControlApp.MultiControl;
using Tizen.TV.Application.Window;

namespace MultiControlApp.Input.Cursor
{
    internal delegate void CursorMoveEventHandler(int x, int y);
    internal delegate void CursorDeltaEventHandler(int x, int y);
    /// <summary>
    /// The string and int edge delegates back two separate events, so a subscriber must attach to
    /// the one matching the Deliver overload its caller uses.
    /// </summary>
    internal delegate void CursorReachEdgeEventHandler(int x, int y, string whereToGo);
    internal delegate void CursorReachEdgeEventHandler_(int x, int y, int whereToGo);
    internal delegate void CursorButtonEventHandler(int state, int button);
    /// <summary>
    /// Returns an int, but DeliverMouseWheelKeyEvent discards the result.
    /// </summary>
    internal delegate int CursorWheelEventHandler(int xDir, int yDir);

    internal sealed class WindowCursorHelper
    {
        private static WindowCursorHelper _instance;
        public event CursorMoveEventHandler MouseMoveEvent;
        public event CursorDeltaEventHandler MouseDeltaEvent;
        public event CursorReachEdgeEventHandler MouseEdgeEvent;
        public event CursorReachEdgeEventHandler_ MouseEdgeEvent_;
        public event CursorButtonEventHandler MouseButtonEvent;
        public event CursorWheelEventHandler MouseWheelEvent;

        /// <summary>
        /// Set by GrabLock and cleared by GrabUnlock; those methods only record the flag and log.
        /// </summary>
        private bool isLocked = false;

        private WindowCursorHelper()
        {
        }

        private void Instance_MousePointerGrabEvent(object sender, object e)
        {
            if (MouseMoveEvent != null)
            {
            }
        }


        //////////////////////////////////////////////////////////////////
        //                             INTERFACE                        //
        //////////////////////////////////////////////////////////////////

        public static WindowCursorHelper Instance
        {
            get
            {
                // Created on first access; the private constructor makes this property the only
                // way to obtain an instance.
                if (_instance == null)
                    _instance = new WindowCursorHelper();
                return _instance;
            }
        }

        public void GrabLock()
        {
            Common.Logger.Debug("!!!! dummy");
            isLocked = true;
        }


        public void GrabUnlock()
        {
            Common.Logger.Debug("!!!! dummy");
            isLocked = false;
        }


        public void DeliverMouseDeltaMoveEvent(int x, int y)
        {
            MouseDeltaEvent(x, y);
        }

        public void DeliverMouseEdgeEvent(int x, int y, string whereToGo)
        {
            MouseEdgeEvent(x, y, whereToGo);
        }

        /// <summary>
        /// This overload raises MouseEdgeEvent_, not MouseEdgeEvent.
        /// </summary>
        public void DeliverMouseEdgeEvent(int x, int y, int direction)
        {
            MouseEdgeEvent_(x, y, direction);
        }

        public void DeliverMouseWheelKeyEvent(int x)
        {
            Common.Logger.Info("value : " + x.ToString());
            // A positive value scrolls with yDir -1, and zero or a negative value scrolls with
            // yDir 1; for example, 3 delivers (0, -1), while 0 delivers (0, 1).
            if (x > 0)
            {
                MouseWheelEvent(0, -1);
            }
            else
            {
                MouseWheelEvent(0, 1);
            }
        }

        public void DeliverMouseKeyEvent(int state, int button)
        {
            MouseButtonEvent(state, button);
        }

        public ActionType ConvertPlatformButtonMotionValue(Data.MouseMotion value)
        {
            Common.Logger.Info("value : " + value.ToString());
            // Only Down maps to ActionType.Down; every other motion, including unknown ones,
            // becomes Up.
            switch (value)
            {
                case Data.MouseMotion.Up: return ActionType.Up;
                case Data.MouseMotion.Down: return ActionType.Down;
                default: return ActionType.Up;
            }
        }

        public ButtonType ConvertPlatformButtonTypeValue(Data.MouseButtonType value)
        {
            switch (value)
            {
                case Data.MouseButtonType.LEFT:
                    return ButtonType.Left;

                case Data.MouseButtonType.MIDDLE:
                    return ButtonType.Middle;

                case Data.MouseButtonType.RIGHT:
                    return ButtonType.Right;

                // Unrecognized buttons fall back to Left.
                default:
                    return ButtonType.Left;
            }
        }

        public void SetCursorVisible()
        {
            Tizen.NUI.Window.Instance.CursorVisibleSet(true);
        }

        public void SetCursorUnvisible()
        {
            Common.Logger.Debug("");
            Tizen.NUI.Window.Instance.CursorVisibleSet(false);
        }
    }
}
