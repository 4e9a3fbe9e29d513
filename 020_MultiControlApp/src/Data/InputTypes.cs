namespace MultiControlApp.Data
{
    /// <summary>
    /// Second byte of a 'C' packet; the values are the platform's pointer states (down 0, up 1).
    /// </summary>
    public enum MouseMotion : byte
    {
        Down = 0,
        Up = 1,
    }

    /// <summary>
    /// Third byte of a 'C' packet; the values are the platform's mouse buttons (primary 1,
    /// secondary 2, tertiary 3).
    /// </summary>
    public enum MouseButtonType : byte
    {
        LEFT = 1,
        RIGHT = 2,
        MIDDLE = 3,
    }

    public enum MouseScrollType
    {
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

    /// <summary>
    /// Marks the objects that go as PARAM of a main-channel message.
    /// </summary>
    public interface IMCRequestParameter
    {
    }

    /// <summary>
    /// Message names go on the wire as text (MSG); a name that does not parse reads as FAILURE.
    /// </summary>
    public enum MCMessageType
    {
        FAILURE,
        REQUEST_CONNECT,
        DEVICE_INFORMATION,
        DEVICE_LAYOUT_CHANGED,
        FOCUS_DEVICE_CHANGED,
        CLIPBOARD_SYNC,
        REQUEST_FILE,
        DRAG_DROP,
        NETWORK_INFORMATION,
        NETWORK_PERFORMANCE,
        STATUS_INFORMATION,
        WALLPAPER_INFORMATION,
        AP_SWITCHING_ASK,
        AP_SWITCHING_REPLY,
        MSG_ALIVE_CHECK,
        MSG_ACK_ALIVE_CHECK,
    }

    public enum MCPacketType
    {
        REQ,
        NOTI,
    }
}
