// Stand-in for the CoBA platform interface's event listener and its events.
namespace Tizen.TV.Service.CoBA.BPI
{
    public enum BPIEvent
    {
        READY,
        LANGUAGE_CHANGE,
        BPIEventFocusChanged,
    }

    public interface OnBPIListener
    {
        void OnBPIEvent(BPIEvent e);
    }
}
