/*
 * Delegate signatures for screen-edge and mouse-button notifications that carry coordinates and
 * codes.
 */
namespace MultiControlApp.Input.Cursor
{
    internal delegate void EdgeEventHandler(int x, int y, string whereToGo);

    internal delegate void EdgeEventHandler_(int x, int y, int direction);

    internal delegate void MouseButtonEventHandler(int motion, int type);
}
