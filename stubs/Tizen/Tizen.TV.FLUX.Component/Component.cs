// Stand-in for the TV UI framework's Component: the kind of view a list's bridge creates and binds;
// Return pressed on it raises Execute, and its state changes raise StateChanged.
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

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && !Disabled && Execute != null)
            {
                Execute(this, new ExecuteEventArgs());
                return true;
            }
            return false;
        }
    }
}
