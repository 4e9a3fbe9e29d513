// Stand-in for the CoBA platform interface's program callbacks: CoBA.Start calls them through the
// program's life.
// Stand-in for the CoBA business-plug-in interface's module that the service app runs, and its launch arguments.
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI
{
    public interface BPIMain
    {
        void OnCreate();
        void OnPause();
        void OnResume();
        void OnShow();
        void OnHide();
        void OnLowMemory();
        void OnTerminate();
        void OnAppControlReceived(AppControlEventArgs e);
        void OnLocaleChanged(string changedLocale);
        void OnTerminate();
        void OnLowMemory();
        void OnLocaleChanged(string locale);
        void OnAppControlReceived(AppControlEventArgs args);
    }

    public class AppControlEventArgs
    {
        public ReceivedAppControl receivedApp;
        public string CallerAppId;
        public Dictionary<string, string> control;
    }
}
