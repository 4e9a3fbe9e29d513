/*
 * State machine for this device's role in a multi-control session, kept as a lazily created
 * singleton. The transition table maps a state and trigger pair to the next state. GetNext looks a
 * pair up and throws on any pair that is not listed. MoveNext applies the result, derives the role
 * (host, guest or none) from the new state and raises RoleChangedEvent. Extra string data can be
 * attached to the current state and is cleared on every move. The owner sets getCount, and its
 * result decides whether trying for a new role keeps the current one.
 */
using MultiControlApp.Common;
using System;
using System.Collections.Generic;

namespace MultiControlApp.MultiControl
{
    public sealed class MyRole
    {
        private class StateTransition
        {
            private readonly RoleState currentState;
            private readonly Trigger Trigger;

            public StateTransition(RoleState currentState, Trigger command)
            {
                this.currentState = currentState;
                this.Trigger = command;
            }

            /// <summary>
            /// Equality and the hash both cover state and trigger, so a newly built pair finds the
            /// matching key in transitions.
            /// </summary>
            public override bool Equals(object obj)
            {
                StateTransition other = obj as StateTransition;
                return other != null && this.currentState == other.currentState && this.Trigger == other.Trigger;
            }

            public override int GetHashCode()
            {
                return 17 + 31 * currentState.GetHashCode() + 31 * this.Trigger.GetHashCode();
            }
        }

        public const int GuestLastMessageTime = 70;
        public const int HostLastMessageTime = 60;

        public RoleState CurrentState { get; private set; }
        public Role CurrentRole { get; private set; }

        public event RoleChangeEvent RoleChangedEvent;

        private Dictionary<StateTransition, RoleState> transitions;
        private static MyRole _instance;
        private Role previousRole = Role.NOTHING;

        /// <summary>
        /// Holds at most one value per state; MoveNext clears it on every call, so only data set
        /// since the last move survives.
        /// </summary>
        private Dictionary<RoleState, string> stateExtraData = new Dictionary<RoleState, string>();

        public static MyRole Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MyRole();
                return _instance;
            }
        }

        private MyRole()
        {
            CurrentState = RoleState.WaitInvitation;
            CurrentRole = Role.NOTHING;

            // BreakUp in WaitInvitation or ReviewInvitation loops back to the same state so that
            // MoveNext can reset the role. BecameGuest and BecameHost can only leave through
            // Waiting.
            transitions = new Dictionary<StateTransition, RoleState>
            {
                { new StateTransition(RoleState.WaitInvitation, Trigger.Invite), RoleState.TryToBeHost},
                { new StateTransition(RoleState.WaitInvitation, Trigger.ReceiveInvitation), RoleState.ReviewInvitation},
                { new StateTransition(RoleState.WaitInvitation, Trigger.BreakUp), RoleState.WaitInvitation},

                { new StateTransition(RoleState.ReviewInvitation, Trigger.RefuseInvitation), RoleState.WaitInvitation},
                { new StateTransition(RoleState.ReviewInvitation, Trigger.AcceptInvitation), RoleState.TryToBeGuest},
                { new StateTransition(RoleState.ReviewInvitation, Trigger.BreakUp), RoleState.ReviewInvitation},

                { new StateTransition(RoleState.TryToBeGuest, Trigger.SayHello), RoleState.BecameGuest},
                { new StateTransition(RoleState.TryToBeGuest, Trigger.Sorry), RoleState.WaitInvitation},
                
                { new StateTransition(RoleState.BecameGuest, Trigger.Waiting), RoleState.WaitInvitation},
                
                { new StateTransition(RoleState.BecameHost, Trigger.Waiting), RoleState.WaitInvitation},

                { new StateTransition(RoleState.TryToBeHost, Trigger.BeRefused), RoleState.WaitInvitation},
                { new StateTransition(RoleState.TryToBeHost, Trigger.Welcome), RoleState.BecameHost},
            };
        }
        public RoleState GetNext(Trigger command)
        {
            StateTransition transition = new StateTransition(CurrentState, command);
            Logger.Info($"{command.ToString()}");

            RoleState nextState;
            // Any pair that is not in the table throws, and the message names the current state
            // and the trigger.
            if (!transitions.TryGetValue(transition, out nextState))
                throw new Exception("Invalid transition: " + CurrentState + " -> " + command);
            return nextState;
        }

        //현재 State에 해당하는 extra data 추가
        public void SetExtraData(string value)
        {
           //동일한 key가 들어오진 않을거라 생각하나, 예외 케이스에 강하도록 Add를 사용
            stateExtraData.Add(CurrentState, value);
        }

        /// <summary>
        /// Throws InvalidOperationException when no value was set for that state since the last
        /// move; SetExtraData's Add throws ArgumentException on a second value for the same state.
        /// </summary>
        public void GetExtraData(RoleState currentState, out string value)
        {
            if (!stateExtraData.TryGetValue(currentState, out value))
                throw new InvalidOperationException("No Data");
        }

        public RoleState MoveNext(Trigger command)
        {
            // Cleared before the transition, so even an invalid trigger drops the data.
            stateExtraData.Clear();
            RoleState previousState = CurrentState;
            // An invalid trigger is only logged. CurrentState stays as it was and the switch below
            // still runs for it; e.g. Sorry while in BecameHost keeps BecameHost and raises
            // RoleChangedEvent again with HOST to HOST.
            try
            {
                CurrentState = GetNext(command);
            }
            catch(Exception ex)
            {
                Logger.Error($"State is invalid {ex.Message} {ex.StackTrace}"); 
            }
            switch (CurrentState)
            {
                case RoleState.BecameGuest:
                    previousRole = CurrentRole;
                    CurrentRole = Role.GUEST;
                    // Invoked without a null check, so a subscriber must be attached before any
                    // move that reaches this point.
                    RoleChangedEvent.Invoke(previousRole, CurrentRole);
                    break;
                case RoleState.BecameHost:
                    previousRole = CurrentRole;
                    CurrentRole = Role.HOST;
                    RoleChangedEvent.Invoke(previousRole, CurrentRole);
                    break;
                case RoleState.TryToBeHost:
                case RoleState.TryToBeGuest:
                    previousRole = CurrentRole;
                    // If getCount reports, for example, 2 connected devices, the current role is
                    // kept; with 0, or with no getCount set, the role becomes NOTHING. The event
                    // fires in both cases.
                    int count = getCount?.Invoke() ?? 0;
                    if (count > 0)
                    {
                        Logger.Info($"Current Role:{CurrentRole}, already exist connected device. [{count}]");
                    }
                    else
                    {
                        CurrentRole = Role.NOTHING;
                    }
                    RoleChangedEvent.Invoke(previousRole, CurrentRole);
                    break;
                case RoleState.WaitInvitation:
                    // RefuseInvitation, Sorry, Waiting and BeRefused also lead here but keep the
                    // current role; only BreakUp resets it to NOTHING.
                    if (command == Trigger.BreakUp)
                    {
                        previousRole = CurrentRole;
                        CurrentRole = Role.NOTHING;
                        RoleChangedEvent.Invoke(previousRole, CurrentRole);
                    }
                    break;
                case RoleState.ReviewInvitation:
                    if (command == Trigger.BreakUp)
                    {
                        previousRole = CurrentRole;
                        CurrentRole = Role.NOTHING;
                        RoleChangedEvent.Invoke(previousRole, CurrentRole);
                    }
                    break;
            }
            Logger.Info($"prv {previousState} -> cur {CurrentState}, prv {previousRole} -> cur {CurrentRole}");
            return CurrentState;
        }
        /// <summary>
        /// Set by the owner to report how many devices are connected; when left null, the count is
        /// taken as 0.
        /// </summary>
        public System.Func<int> getCount;
    }
}
