// Stand-in for the TV UI framework's component: a focusable part with an Execute event (fired on
// Return while it has focus), an OnKey hook and its own focus look (SetFocus/KillFocus).
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

// Stand-in for the TV UI framework's Component: the kind of view a list's bridge creates and binds.
namespace Tizen.TV.FLUX.Component
{
    public class Component : ComponentBase
    {
        private static int lastId;

        public class ExecuteEventArgs : EventArgs
        {
        }

        public event EventHandler<ExecuteEventArgs> Execute;

        public uint ID { get; } = (uint)++lastId;

        /// <summary>True while the component shows its focused look.</summary>
        public bool Focused { get; private set; }

        public virtual bool OnKey(Key key) => false;

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down) return false;
            if (OnKey(e.Key)) return true;
            if (e.Key.KeyPressedName == "Return" && Execute != null && !Disabled)
            {
                Execute(this, new ExecuteEventArgs());
                return true;
            }
            return false;
        }

        public void SetFocus() => Focused = true;

        public void KillFocus() => Focused = false;
    }
}
