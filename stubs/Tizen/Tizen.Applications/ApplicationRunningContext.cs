// Stand-in for the platform's running-application context: the state of another app comes from the
// device store ("appstate/" and the app id: Foreground, Background, Service or Terminated); an app
// with no state there is not running (Undefined).
using System;

namespace Tizen.Applications
{
    public class ApplicationRunningContext : IDisposable
    {
        public enum AppState
        {
            Undefined = 0,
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

        public AppState State => Enum.TryParse(DeviceStore.GetString("appstate/" + ApplicationId), out AppState state) ? state : AppState.Undefined;

        /// <summary>Ending another app is a request to it: written to standard error.</summary>
        public void Terminate() => Log.Write("I", "APPCONTROL", "terminate " + ApplicationId);

        public void Dispose()
        {
        }
    }
}
