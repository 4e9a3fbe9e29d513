namespace MultiControlApp.Common
{
    /// <summary>
    /// Second byte of a 'K' packet.
    /// </summary>
    public enum KeyMotionType : byte
    {
        KeyDown = 0,
        KeyUp = 1,
    }

    public enum ConfigurationState
    {
        Unload,
        CreateUI,
        Showing,
        Pause,
        Resume,
        Hijeck,
        StateTransition,
    }

    public enum StateTrigger
    {
        Launch,
        Show,
        SetDone,
        OnPause,
        OnResume,
        OnResumeFromGuide,
        BackgroundConnected,
        ForceDone,
    }

    public enum ConfigurationActivity
    {
        None,
    }

    public enum Simulator
    {
        OFF = 0,
        ON = 1,
    }

    public enum GuestDirection
    {
        NONE = 0,
    }

    public enum KeyCommand
    {
        Invalid,
        Up,
        Down,
        Left,
        Right,
        Click,
        BackPress,
    }

    public enum DeviceStatus
    {
        None,
        FlipFolded,
        CoverClosed,
        PcSleep,
        ByProximity,
        WakeUpPrevention,
        ScreenOff,
    }

    public enum MCConnectionState
    {
        Disconnected,
        ConnectedAsHost,
        ConnectedAsGuest,
    }

    public enum ScanBy
    {
        Unknown,
        HostSetting,
        GestureConnection,
    }

    public enum SsoLoginStatus
    {
        Logout,
        Login,
    }

    public delegate void SsoLoginEventHandler(SsoLoginStatus status, object data);

    public delegate void MultiControlEventHandler();

    /// <summary>
    /// Builds one KPI message (Add… then PackMessage) and posts it (Send); a sender that logs
    /// nothing keeps these defaults.
    /// </summary>
    public interface ILogSender
    {
        ILogSender AddCopy(DeviceType fromDeviceType, string contentType) => this;
        ILogSender AddDrag(DeviceType fromDeviceType, DeviceType toDeviceType, string contentType) => this;
        ILogSender AddAppId(string fgAppId) => this;
        ILogSender AddError(string error) => this;
        ILogSender PackMessage() => this;
        void Send() { }
        void ConnectionEstablish() { }
        void ConnectionWithDraw(DeviceType host, System.Collections.Generic.List<DeviceType> guests) { }
    }


    public enum SsoAccountViewLaunchResult
    {
        OK,
        Unsupported,
    }

    /// <summary>
    /// The sign-in account view's state as the platform reports it, passed on unchanged.
    /// </summary>
    public enum SsoAccountViewState
    {
    }

    /// <summary>
    /// STATUS codes of a STATUS_INFORMATION message; DeviceStatus has the same values.
    /// </summary>
    public enum DeviceStatusEx
    {
        SCREEN_ON,
        FLIP_FOLD,
        COVER_CLOSED,
        PC_SLEEP,
        BY_PROXIMITY,
        WAKEUP_PREVENTION,
        SCREEN_OFF,
    }

    /// <summary>
    /// The Multi Control switch as vconf db/multicontrol/enable holds it.
    /// </summary>
    public enum CheckState
    {
        CHECK_OFF = 0,
        CHECK_ON = 1,
    }

    /// <summary>
    /// Keyboard scan codes as a peer sends them in 'K' packets; logged by value.
    /// </summary>
    public enum ScanCodeMap
    {
    }
}
