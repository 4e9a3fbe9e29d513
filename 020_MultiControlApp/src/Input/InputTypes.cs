namespace MultiControlApp.Input
{
    public enum ControlDeviceType
    {
        Mouse,
        Keyboard,
    }

    /// <summary>
    /// How a device is connected to: through the access point both are on.
    /// </summary>
    public enum ConnectionType
    {
        AP,
    }
}
