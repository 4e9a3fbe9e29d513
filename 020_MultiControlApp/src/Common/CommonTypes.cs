/*
 * Holds shared types: a native-style callback delegate for an account view result, and small enums
 * for activation, screen edge direction and auto-connection.
 */
namespace MultiControlApp.Common
{
    /// <summary>
    /// The handle-sized userData value is handed back to the receiver as given, along with integer
    /// success and state codes.
    /// </summary>
    internal delegate void AccountViewResult(nint userData, int success, int state);

    public enum Activation
    {
        ENABLE = 0,
        DISABLE = 1
    }

    public enum AreaDirection
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }

    public enum AutoConnection
    {
        ALWAYS = 0,
        OFF = 1
    }
}
