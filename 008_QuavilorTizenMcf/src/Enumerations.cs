using System;

namespace Quavilor.Tizen.Mcf
{
    public enum ServiceState
    {
        Unavailable = 0,
        Available = 1,
        Invalid = -1,
    }

    public enum ServiceType
    {
        AutoSwitch = 1,
        Handoff = 3,
        Client = 6,
    }

    /// <summary>
    /// default(NetworkType) is BT, not NotSelected, so an unset value must be set to NotSelected
    /// explicitly.
    /// </summary>
    public enum NetworkType
    {
        NotSelected = -1,
        BT = 0,
        WiFi = 1,
    }

    public enum FrameVersion
    {
        Unknown = 0,
        Version1 = 1,
        Version2 = 2,
        Version3 = 3,
    }

    public enum TrafficType
    {
        Normal = 0,
        MaxThroughput = 1,
        LowDelay = 2,
    }

    public enum ScanDuty
    {
        LowEnergy = 0,
        Balanced = 1,
        LowLatency = 2,
    }

    public enum NetworkRole
    {
        Unknown = -1,
        Sta = 0,
        P2p_GO = 1,
        P2p_GC = 2,
    }

    public enum WiFiState
    {
        Off = 0,
        Activated = 1,
        Connected = 2,
        Unknown = 3,
    }

    public enum PeerStatus
    {
        Connected = 0,
        Connecting = 1,
        Disconnected = 2,
    }

    public enum ScreenState
    {
        Off = 0,
        On = 1,
        Locked = 2,
        Unknown = 3,
    }

    /// <summary>
    /// Here too the zero default is PointToPoint, not NotSelected.
    /// </summary>
    public enum NetworkTopology
    {
        NotSelected = -1,
        PointToPoint = 0,
        Star = 1,
    }

    public enum MessageType
    {
        TCP = 0x00000000,
        UDP = 0x00000001,
    }

    /// <summary>
    /// Members occupy separate bits, so they combine with |; Invalid is zero, so HasFlag(Invalid)
    /// is always true, and Any covers every defined bit.
    /// </summary>
    [Flags]
    public enum WiFiType
    {
        Invalid = 0x00000000,
        Ap = 0x00000001,
        P2p = 0x00000004,
        ApSwitching = 0x00000010,
        Any = 0x000000FF,
    }

    public enum FileStatus
    {
        Idle = 0,
        Requesting = 1,
        Accepted = 2,
        Denied = 3,
        Sending = 4,
        Requested = 5,
        Receiving = 6,
        Canceled = 7,
        Success = 8,
        Failed = 9,
        Closed = 10,
    }

    public enum SessionStatus
    {
        Busy = 0,
        Idle = 1,
    }

    /// <summary>
    /// Every failure code is negative and None is zero, so any result below zero marks an error.
    /// </summary>
    public enum McfErrorCode
    {
        None = 0x00000000,

        InvalidOperation = -38,
        InvalidParameter = -22,
        OutOfMemory = -12,
        PermissionDenined = -13,
        IOError = -5,
        NoData = -61,

        NotSupported = -1073741822,
        InternalError = -1073741825,
        LowerVersion = -1073741826,
        NoDevice = -1073741827,
    }
}
