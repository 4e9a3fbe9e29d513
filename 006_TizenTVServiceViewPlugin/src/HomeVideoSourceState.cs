/*
 * Source states passed to IAutoPlayable.OnSourceStateChange; None is zero, and only Update is
 * negative.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    internal enum HomeVideoSourceState
    {
        Update = -1,
        None = 0,
        SignalOk = 1,
        NoSignal = 2,
        AudioChannel = 3,
        NotSupport = 4,
        Setting = 5,
        NoSignalWithLoading = 6
    }
}
