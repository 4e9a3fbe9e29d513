/*
 * Defines the role, its states and the triggers, plus callbacks for role changes, connection
 * cancelling and detected gestures; each enum starts at 0.
 */
using MultiControlApp.Common;

namespace MultiControlApp.MultiControl
{
    public enum Role
    {
        /// <summary>
        /// NOTHING is 0, so it is the default value of an unset Role.
        /// </summary>
        NOTHING,
        HOST,
        GUEST,
    }

    public enum RoleState
    {
        WaitInvitation,
        ReviewInvitation,
        TryToBeHost,
        TryToBeGuest,
        BecameHost,
        BecameGuest,
    }

    public enum Trigger
    {
        Invite,
        ReceiveInvitation,
        RefuseInvitation,
        AcceptInvitation,
        RejectInvitation,
        SayHello,
        Sorry,
        Welcome,
        BeRefused,
        Waiting,
        BreakUp,
    }

    public delegate void RoleChangeEvent(Role before, Role after);

    public delegate void RequestCancelConnecting();

    public delegate void GestureDetectedEvent(AreaDirection direction, int x, int y);
}
