// Stand-in for the CoBA platform interface's event listener and its events.
namespace Tizen.TV.Service.CoBA.BPI
{
    public enum BPIEvent
    {
        READY,
        LANGUAGE_CHANGE,
        BPIEventFocusChanged,
    }

// Stand-in for the CoBA business-plug-in interface's listener of life-cycle events.
namespace Tizen.TV.Service.CoBA.BPI
{
    public interface OnBPIListener
    {
        void OnBPIEvent(BPIEvent e);
    }
}
