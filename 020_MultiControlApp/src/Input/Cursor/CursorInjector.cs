/*
 * Drives a Tizen TV virtual mouse to place, move, click and scroll the local cursor. Positioning
 * methods read the screen size from DeviceProfile. They either push the cursor against the
 * top-left corner with a negative full-screen move and then move again, or move by an offset from
 * a point the caller supplies. MoveToEdge pushes the cursor far past one edge. Button enums are
 * converted to platform values through the shared WindowCursorHelper before they are sent.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using Tizen.TV.UIFW;

namespace MultiControlApp.Input.Cursor
{
    internal class CursorInjector
    {
        private Tizen.TV.Application.Window.VirtualMouse virtualMouse;
        private WindowCursorHelper cursorHelper;
        private readonly string MOUSE_NAME = "MultiControlMouse";
        /// <summary>
        /// Counts MoveMouse calls so only one call in degreeDamper (30) is logged: calls 0, 30, 60
        /// and so on, because the counter is post-incremented.
        /// </summary>
        private uint logDamper = 0;
        private readonly uint degreeDamper = 30;
        /// <summary>
        /// Static, so SetPosition and StartInject are serialized across all instances; the move,
        /// button and wheel methods below do not take this lock.
        /// </summary>
        private static readonly object sendLock = new object();

        public CursorInjector(WindowCursorHelper cursorHelper)
        {
            this.cursorHelper = cursorHelper;
            virtualMouse = new Tizen.TV.Application.Window.VirtualMouse(MOUSE_NAME);
        }

        ~CursorInjector()
        {
            virtualMouse = null;
            cursorHelper = null;
        }

        public void SetPosition(int x, int y)
        {
            lock (sendLock)
            {
                int width = DeviceProfile.Instance.ScreenWidth;
                int height = DeviceProfile.Instance.ScreenHeight;
                Logger.Info($"{-width} {-height} {x} {y}");
                // Moving by minus the full screen size first pins the cursor at the top-left
                // corner, so the next Move lands at (x, y) measured from there, whatever the
                // earlier position was.
                virtualMouse.Move(-width, -height, 1);
                virtualMouse.Move(x, y, 1);
            }
        }

        /// <summary>
        /// setting mouse absolute position
        /// </summary>
        public void StartInject(int x, int y)
        {
            Logger.Start("START");
            lock (sendLock)
            {
                virtualMouse.Move(x, y, 1);
            }
        }

        public void StopInject()
        {
            Logger.Start("START");
        }

        public void MoveMouse(int x, int y)
        {
            if (logDamper++ % degreeDamper == 0)
            Logger.Info($"Move x[{x}] y[{y}]");
            virtualMouse.Move(x, y, 1);
        }

        public void DoButton(MouseMotion motion, MouseButtonType buttonType)
        {
            Logger.Info($"Button mo[{motion}] ty[{buttonType}]");
            // Both the button type and the motion go through the helper's conversions, so the
            // order of arguments to Send is button first, then motion.
            virtualMouse.Send(cursorHelper.ConvertPlatformButtonTypeValue(buttonType), cursorHelper.ConvertPlatformButtonMotionValue(motion));
        }

        public void DoWheel(int delta)
        {
            virtualMouse.Wheel(delta);
        }

        /// <summary>
        /// It's reset to set mouse position center which state current local device.
        /// </summary>
        public void MoveToCenter()
        {
            Logger.Debug("");
            int w = DeviceProfile.Instance.ScreenWidth;
            int h = DeviceProfile.Instance.ScreenHeight;
            virtualMouse.Move(-1 * w, -1 * h, 1);
            // For a 1920x1080 screen this is Move(-1920, -1080) and then Move(960, 540), which
            // leaves the cursor at the centre.
            virtualMouse.Move(w / 2, h / 2, 1);
        }

        public void MoveToCenter(int initX, int initY)
        {
            int halfWidth = DeviceProfile.Instance.ScreenWidth / 2;
            int halfHeight = DeviceProfile.Instance.ScreenHeight / 2;
            Logger.Debug($"x:{initX}, y:{initY}, hw:{halfWidth}, hh:{halfHeight}");
            // One offset move from the caller's point: on 1920x1080 with init (100, 200) it moves
            // by (860, 340), and it reaches the centre only if the cursor really is at (initX,
            // initY).
            virtualMouse.Move(halfWidth - initX, halfHeight - initY, 1);
        }

        /// <summary>
        /// It's use to visual mouse can't access in screen after loss mouse so to make sense about loosing mouse.
        /// </summary>
        /// <param name="direction">Edge to move the mouse to</param>
        public void MoveToEdge(AreaDirection direction)
        {
            Logger.Debug("");
            switch (direction)
            {
                // 10000 exceeds the screen size on either axis, so the cursor is pushed against
                // that edge; any other direction value leaves the cursor where it is.
                case AreaDirection.Left: virtualMouse.Move(-10000, 0, 1); break;
                case AreaDirection.Right: virtualMouse.Move(10000, 0, 1); break;
                case AreaDirection.Top: virtualMouse.Move(0, -10000, 1); break;
                case AreaDirection.Bottom: virtualMouse.Move(0, 10000, 1); break;
            }
        }
    }
}
