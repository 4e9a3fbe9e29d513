/*
 * Identifies the launcher's app items, with None as the default zero value.
 */
namespace QuickLaunch.Apps.Model
{
    public enum AppsItemName
    {
        None,
        Color,
        ControlUI,
        ConnectedDevice,
        QuickSettings,
        SmartThings,
        NotDefined = None,
        /// <summary>
        /// App1 to App4 are aliases that share the values of ControlUI through SmartThings, so they
        /// compare equal to them.
        /// </summary>
        App1 = ControlUI,
        App2 = ConnectedDevice,
        App3 = QuickSettings,
        App4 = SmartThings
    }
}
