// Stand-in for the TV UI framework's Component: the kind of view a list's bridge creates and binds;
// Return pressed on it (and not consumed by its key handlers) raises Execute.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Component : ComponentBase
    {
        public class ExecuteEventArgs : EventArgs
        {
        }

        public class StateChangedEventArgs : EventArgs
        {
            public string PreviousState { get; set; }
            public string CurrentState { get; set; }
        }

        public event EventHandler<ExecuteEventArgs> Execute;
        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>Return that no key handler consumed executes the component.</summary>
        internal override bool OnKeyNotConsumed(Key key)
        {
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Return" && !Disabled && Execute != null)
            {
                Execute(this, new ExecuteEventArgs());
                return true;
            }
            return false;
        }
    }
}
