namespace QuickLaunch.Apps.Model
{
    /// <summary>
    /// None is 0, so a default AppsItemName means no item is set.
    /// </summary>
    public enum AppsItemName
    {
        None,
        Color,
        ControlUI,
        ConnectedDevice,
        QuickSettings,
        SmartThings
    }
}
