// Stand-in for the CoBA business-plug-in interface's life-cycle events and their delegate.
namespace Tizen.TV.Service.CoBA.BPI
{
    public enum BPIEvent
    {
        LOAD,
        UNLOAD,
        READY,
        LANGUAGE_CHANGE,
        LANGUAGE_CHANGED,
        EASY_LANGUAGE_NOTEASY_CHANGED,
        BPIEventFocusChanged,
        Show,
        Hide,
        Resume,
        Draw,
        ShowStart,
        ShowEnd,
        AppLifecycle,
        CompleteAppLifecycle,
    }

    public delegate void BPIEventDelegate(BPIEvent bpiEvent);
}
