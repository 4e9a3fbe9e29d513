// Stand-in for the CoBA business-plug-in interface's toast request.
namespace Tizen.TV.Service.CoBA.BPI
{
    public class ToastPopup
    {
    }
}
