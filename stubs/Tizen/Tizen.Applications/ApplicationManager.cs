// Stand-in for the application framework's ApplicationManager: an app runs when its device store
// state ("appstate/<app id>", see ApplicationRunningContext) is Foreground, Background or Service;
// this process is the app "application/id"; terminating an app is written to standard error.
using System;

namespace Tizen.Applications
{
    public static class ApplicationManager
    {
        public static string GetAppId(int processId)
        {
            return DeviceStore.GetString("application/id");
        }

        public static bool IsRunning(string applicationId)
        {
            var state = new ApplicationRunningContext(applicationId).State;
            return state == ApplicationRunningContext.AppState.Foreground || state == ApplicationRunningContext.AppState.Background || state == ApplicationRunningContext.AppState.Service;
        }

        public static void TerminateBackgroundApplication(ApplicationRunningContext context)
        {
            Console.Error.WriteLine("TERMINATE: " + context.ApplicationId);
            DeviceStore.Set("appstate/" + context.ApplicationId, ApplicationRunningContext.AppState.Terminated.ToString());
        }
    }
}
