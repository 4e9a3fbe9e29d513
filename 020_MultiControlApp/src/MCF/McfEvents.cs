using MultiControlApp.Common;

namespace MultiControlApp.MCF
{
    public enum McfAgentEvent
    {
        SERVICE_AVAILABLE,
        SERVICE_UNAVAILABLE,
        DEVICE_CONNECTING,
        DEVICE_CONNECTED,
        DEVICE_CONNECTED_ACCEPTED,
        DEVICE_DISCONNECTED,
        DEVICE_DISCONNECTED_REJECTED,
        DEVICE_AP_SWITCHING_REJECTED,
        REQUEST_REFUSED,
        NEED_AP_SWITCHING,
        CONNECTION_INTERNAL_ERROR,
    }

    public enum McfProxyEvent
    {
        MCF_AVAILABLE,
        MCF_UNAVAILABLE,
        DEVICE_FOUND,
        DEVICE_LOST,
        DEVICE_CONNECTING,
        DEVICE_CONNECTED,
        DEVICE_CONNECTED_ACCEPTED,
        DEVICE_DISCONNECTED,
        DEVICE_DISCONNECTED_REJECTED,
        REQUEST_REFUSED,
    }

    /// <summary>
    /// Why a link failed, as far as the screens tell the user.
    /// </summary>
    public enum ExtraReason
    {
        NOT_USED,
        NOT_SAME_AP,
        PEER_OTHER_CONNECTION,
    }

    public enum ClientActivity
    {
        HOST_VIEW,
    }

    /// <summary>
    /// data is the peer as (id, address, name, type) or null; extra is the fail reason of a
    /// disconnect.
    /// </summary>
    internal delegate void McfAgentEventHandler(McfAgentEvent mcfEvent, object data, object extra = null);

    internal delegate void McfProxyEventHandler(McfProxyEvent evt, DeviceInfo deviceInfo, ExtraReason reason);

    /// <summary>
    /// The link fail reasons this app tells apart; the values are the framework's FailReason
    /// values.
    /// </summary>
    public enum McfFailReason
    {
        NotSameAp = 8,
        PeerOtherConnection = 11,
    }
}
