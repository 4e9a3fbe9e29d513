/*
 * Defines the value sets the Mcf binding uses for service, session, network, Wi-Fi, traffic, scan,
 * file-transfer, confirm and failure states and for error codes. Several enums give two names to
 * one value, so both names compare equal and Enum.ToString may return either; where -1 is a
 * sentinel, default() yields the zero member instead.
 */
using System;

namespace Quavilor.Tizen.Mcf
{
    public enum ServiceState
    {
        Unavailable = 0,
        Available = 1,
        Ready = 2,
        Invalid = -1,
    }

    /// <summary>
    /// Values skip 2, 4 and 5, so casting those integers gives an unnamed value for which
    /// Enum.IsDefined returns false.
    /// </summary>
    public enum ServiceType
    {
        AutoSwitch = 1,
        Handoff = 3,
        Client = 6,
        MultiControl = 7,
    }

    public enum NetworkType
    {
        /// <summary>
        /// Because BT is zero, default(NetworkType) reads as BT rather than NotSelected.
        /// </summary>
        NotSelected = -1,
        BT = 0,
        WiFi = 1,
        Wifi = WiFi,
        WiFiDirect = 2,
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
        SECURED = 3,
        PRIORITIZED = 4,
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

    public enum NetworkTopology
    {
        NotSelected = -1,
        PointToPoint = 0,
        Star = 1,
        Mesh = 2,
    }

    public enum MessageType
    {
        TCP = 0x00000000,
        UDP = 0x00000001,
        /// <summary>
        /// DATA and RAW_INPUT are aliases: MessageType.DATA == MessageType.TCP and RAW_INPUT equals
        /// UDP.
        /// </summary>
        DATA = TCP,
        RAW_INPUT = UDP,
    }

    /// <summary>
    /// Members are single bits that combine with |, for example Ap | Station is 0x3. Any (0xFF)
    /// covers the low eight bits. NotSelected (-1) sets every bit of the int, so HasFlag with any
    /// member is true for it. HasFlag(Invalid) is true for every value because Invalid is zero.
    /// </summary>
    [Flags]
    public enum WiFiType
    {
        NotSelected = -1,
        Invalid = 0x00000000,
        Ap = 0x00000001,
        Station = 0x00000002,
        P2p = 0x00000004,
        DirectClient = 0x00000008,
        ApSwitching = 0x00000010,
        Infra = 0x00000020,
        Local = 0x00000040,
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
        Downloading = 11,
        Downloaded = 12,
    }

    public enum SessionStatus
    {
        Invalid = -1,
        /// <summary>
        /// Busy is zero, so default(SessionStatus) reads as Busy rather than Invalid or Idle.
        /// </summary>
        Busy = 0,
        Idle = 1,
    }

    public enum McfErrorCode
    {
        None = 0x00000000,
        Success = None,

        /// <summary>
        /// Every named error is negative and None is zero, so a raw code can be tested against
        /// zero. The pairs PermissionDenined/PermissionDenied, IOError/IoError and
        /// NoDevice/DeviceNotFounded each share one value.
        /// </summary>
        InvalidOperation = -38,
        InvalidParameter = -22,
        OutOfMemory = -12,
        PermissionDenined = -13,
        PermissionDenied = PermissionDenined,
        IOError = -5,
        IoError = IOError,
        NoData = -61,

        NotSupported = -1073741822,
        InternalError = -1073741825,
        LowerVersion = -1073741826,
        NoDevice = -1073741827,
        DeviceNotFounded = NoDevice,
    }

    public enum ContextType
    {
        MultiControl = 1,
    }

    public enum CommandType
    {
        Invalid = 0,
        Request = 1,
        Response = 2,
    }

    /// <summary>
    /// Whether receiving an offered file waits for the platform's own confirmation first: No receives
    /// it at once at the given path. An offer is refused with Session.CancelFile.
    /// </summary>
    public enum FileConfirm
    {
        No = 0,
        Yes = 1,
    }

    /// <summary>
    /// Accept is zero: ResponseConnection accepts on zero and sends every other value as a deny code.
    /// </summary>
    public enum ConfirmType
    {
        Accept = 0,
        Reject = 1,
        Busy = 2,
    }

    public enum FailReason
    {
        /// <summary>
        /// None is zero, so default(FailReason) means no failure is recorded.
        /// </summary>
        None = 0,
        Unclassified = 1,
        AuthFail = 2,
        Busy = 3,
        Cancel = 4,
        DeviceNotFound = 5,
        DuplicatedConnection = 6,
        NoSession = 7,
        NotSameAP = 8,
        PeerBusy = 9,
        PeerNoSession = 10,
        PeerOtherConnection = 11,
        PeerReject = 12,
        PeerUnavailableNetwork = 13,
        SocketException = 14,
        Timeout = 15,
        UnAvailableNetwork = 16,
    }

    public enum DeviceType
    {
        Unknown = 0,
        Phone = 1,
        Tablet = 2,
        Watch = 3,
        Tv = 4,
        Pc = 5,
        Projector = 6,
        Monitor = 7,
        Sm = 8,
    }

    public enum ApStatus
    {
        SameAp = 0,
        DifferentAp = 1,
        NotConnected = 2,
    }
}
