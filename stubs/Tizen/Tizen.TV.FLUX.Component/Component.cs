// Stand-in for the TV UI framework's Component: the kind of view a list's bridge creates and binds;
// Return on it raises Execute when something listens.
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

        public event EventHandler<ExecuteEventArgs> Execute;

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && Execute != null && !Disabled)
            {
                Execute(this, new ExecuteEventArgs());
                return true;
            }
            return false;
        }
    }
}
