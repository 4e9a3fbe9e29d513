// Stand-in for the CoBA platform interface's program callbacks: CoBA.Start calls them through the
// program's life.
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
    }
}
