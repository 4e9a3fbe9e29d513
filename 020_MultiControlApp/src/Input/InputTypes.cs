namespace MultiControlApp.Input
{
    public enum ControlDeviceType
    {
        Mouse,
        Keyboard,
    }
}
