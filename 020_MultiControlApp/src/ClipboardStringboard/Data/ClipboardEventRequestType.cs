/*
 * Enumerates the kinds of request a clipboard event can carry.
 */
using Tizen.TV.FLUX;

namespace MultiControlApp.ClipboardStringboard.Data
{
    public enum ClipboardEventRequestType
    {
        None = 0,
        Register = 1,
        Deregister = 2
    }
}
