// Stand-in for the TV UI framework's selection component: Return toggles its check state and raises StateChangeEvent.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Selection : Component
    {
        public class StateChangeEventArgs : EventArgs
        {
            public bool CheckState { get; set; }
        }

        public event EventHandler<StateChangeEventArgs> StateChangeEvent;

        public bool CheckState { get; set; }

        internal override string TreeText => CheckState ? "on" : "off";

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && !Disabled)
            {
                CheckState = !CheckState;
                StateChangeEvent?.Invoke(this, new StateChangeEventArgs { CheckState = CheckState });
                return true;
            }
            return base.OnKeyEvent(sender, e);
        }
    }
}
