// Stand-in for the TV's downloadable-app manager: install and cancel requests go to the store
// app, so they are written to standard error; nothing is downloaded, so no progress is reported.
using System;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public class InstallControl
    {
        public InstallControl(string appId)
        {
            AppId = appId;
        }

        public string AppId { get; }
    }

    public class AppManager
    {
        public enum CallBackEventType
        {
            WAS_EVENT_DOWNLOAD_PROGRESS,
            WAS_EVENT_DOWNLOAD_FAILED,
            WAS_EVENT_DOWNLOAD_SUCCESS,
            WAS_EVENT_DOWNLOAD_CANCELED,
            WAS_EVENT_INSTALL_START,
            WAS_EVENT_INSTALL_PROGRESS,
            WAS_EVENT_INSTALL_SUCCESS,
            WAS_EVENT_INSTALL_FALIED,
        }

        public enum ErrorCodeEnum
        {
            NONE,
        }

        public delegate void InstallCallback(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorCode, IntPtr userData);

        public int InstallApp(AppControl appControl, InstallCallback callback, IntPtr userData)
        {
            Log.Write("I", "APPCONTROL", "install request extra={" + appControl?.ExtraData + "}");
            return 0;
        }

        public int CancelDownload(InstallControl control, InstallCallback callback)
        {
            Log.Write("I", "APPCONTROL", "cancel install request id=" + control?.AppId);
            return 0;
        }
    }
}
