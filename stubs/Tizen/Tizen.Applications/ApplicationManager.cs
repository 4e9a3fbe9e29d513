// Stand-in for the application framework's ApplicationManager: an app runs when the device store
// holds "running/<app id>=true"; this process is the app "application/id"; terminating an app is
// written to standard error.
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
            return DeviceStore.GetBool("running/" + applicationId);
        }

        public static void TerminateBackgroundApplication(ApplicationRunningContext context)
        {
            Console.Error.WriteLine("TERMINATE: " + context.ApplicationId);
            DeviceStore.Set("running/" + context.ApplicationId, false);
        }
    }

    public class ApplicationRunningContext : IDisposable
    {
        public enum AppState
        {
            Undefined,
            Foreground,
            Background,
            Service,
            Terminated,
        }

        public ApplicationRunningContext(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        public AppState State => ApplicationManager.IsRunning(ApplicationId) ? AppState.Background : AppState.Terminated;

        public void Dispose()
        {
        }
    }
}
