// Stand-in for the TV UI framework's component: a component base with an Execute event (Return on it).
using System;
using System.Collections.Generic;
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
