// Stand-in for the CoBA business-plug-in interface's module that the service app runs.
namespace Tizen.TV.Service.CoBA.BPI
{
    public interface BPIMain
    {
        void OnCreate();
        void OnTerminate();
        void OnLowMemory();
        void OnLocaleChanged(string locale);
    }
}
