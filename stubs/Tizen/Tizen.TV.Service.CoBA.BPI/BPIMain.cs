// Stand-in for the CoBA business-plug-in interface's module that the service app runs, and its launch arguments.
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI
{
    public interface BPIMain
    {
        void OnCreate();
        void OnTerminate();
        void OnLowMemory();
        void OnLocaleChanged(string locale);
        void OnAppControlReceived(AppControlEventArgs args);
        void OnPause() { }
        void OnResume() { }
        void OnShow() { }
        void OnHide() { }
    }

    public class AppControlEventArgs
    {
        public ReceivedAppControl receivedApp;
        public string CallerAppId;
        public Dictionary<string, string> control;
    }
}
