/*
 * Nudge states: NONE is -1, and the rest run 0 to 2.
 */
namespace com.quavilor.tv.NudgeService
{
    internal enum NUDGE_STATE
    {
        NONE = -1,
        ACTIVE = 0,
        WAIT = 1,
        INACTIVE = 2,
    }
}
