// Stand-in for the CoBA business-plug-in interface's listener of life-cycle events.
namespace Tizen.TV.Service.CoBA.BPI
{
    public interface OnBPIListener
    {
        void OnBPIEvent(BPIEvent e);
    }
}
