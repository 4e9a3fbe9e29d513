// Stand-in for the CoBA business-plug-in interface's listener for entity events.
namespace Tizen.TV.Service.CoBA.BPI
{
    public interface OnBPIListener
    {
    }
}
