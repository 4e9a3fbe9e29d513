namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The install events a page reads from the "eventType" of an install event's data.
    /// </summary>
    public static class AppsInstallState
    {
        public const string EVENT_DOWNLOAD_START = CommonDefines.CallbackEvent.DOWNLOAD_START;
        public const string EVENT_DOWNLOAD_CANCELED = CommonDefines.CallbackEvent.DOWNLOAD_CANCELED;
        public const string EVENT_DOWNLOAD_FAILED = CommonDefines.CallbackEvent.DOWNLOAD_FAILED;
        public const string EVENT_INSTALL_SUCCESS = CommonDefines.CallbackEvent.INSTALL_SUCCESS;
        public const string EVENT_INSTALL_FAILED = CommonDefines.CallbackEvent.INSTALL_FAILED;
    }

    /// <summary>
    /// Events the store sends to its own application.
    /// </summary>
    public static class AppStoreEvents
    {
        public const string EVENT_EXIT_APP = CommonDefines.EVENT_EXIT_APP;
    }

    /// <summary>
    /// A change in the set of installed apps: an app added or removed.
    /// </summary>
    public class ChangeItem
    {
        public string appId;
        public CommonDefines.ChangeType changeType;
    }
}
