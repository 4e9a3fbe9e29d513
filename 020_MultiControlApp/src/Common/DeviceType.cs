namespace MultiControlApp.Common
{
    /// <summary>
    /// This app's device classes; KPI logs write the value as two digits.
    /// </summary>
    public enum DeviceType
    {
        DEVICE_TYPE_UNKNOWN = 0,
        DEVICE_TYPE_TV = 1,
        DEVICE_TYPE_PHONE = 2,
        DEVICE_TYPE_TABLET = 3,
        DEVICE_TYPE_PC = 4,
        DEVICE_TYPE_MONITOR = 5,
        DEVICE_TYPE_PROJECTOR = 6,
        DEVICE_TYPE_WATCH = 7,
    }
}
