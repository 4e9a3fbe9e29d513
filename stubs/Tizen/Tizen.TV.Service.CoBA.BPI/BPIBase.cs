// Stand-in for the CoBA business-plug-in interface: what plug-ins call on the view database implementation
// that BPIFactory loads.
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.BPI
{
    public interface BPIBase
    {
        int MainThreadID();
        void Pause();
        void RegisterEvent(OnBPIListener listener);
        void UnregisterEvent(OnBPIListener listener);
        void RegisterWidget(ExternalWidget widget);
        void UnregisterWidget(ExternalWidget widget);
        RemoteType RemoteType();
        void ShowToastPopup(ToastPopup toastPopup);
        void VisibleChange(bool visible, bool ani = true, DimType type = DimType.Full, bool keepVisible = false);
        LibraryBase GetLibrary();
        void RegisterApp(BPIMain app);
        void RunApplication(string[] args);
        object AddItem(object parent, Entity entity);
        bool UpdateItem(object curr, Entity entity);
        bool RemoveItem(object curr);
        object InsertItem(object parent, object previous, Entity entity);
        bool MoveItem(object parent, object previous, object curr);
    }
}
