// Stand-in for the TV UI framework's component: a focusable part that raises Execute when the
// remote's Return key is pressed on it, and tells focus and state changes.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

// Stand-in for the TV UI framework's Component: the kind of view a list's bridge creates and binds.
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

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public event EventHandler<ExecuteEventArgs> Execute;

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
