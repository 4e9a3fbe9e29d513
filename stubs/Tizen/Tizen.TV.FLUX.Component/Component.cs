// Stand-in for the TV UI framework's Component: the kind of view a list's bridge creates and binds.
// Its key handler gives the key to OnKey; Return (while enabled) that no key handler consumed raises
// Execute, as a pointer click does; SetFocus and KillFocus switch its focused look.
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Component : ComponentBase
    {
        /// <summary>Which inputs (Tap, Hover, ...) the component takes; kept, nothing is disabled here.</summary>
        public global::System.Collections.Generic.Dictionary<string, bool> InputEnabler { get; } = new global::System.Collections.Generic.Dictionary<string, bool>();
        public bool DefaultFocusMotionEnabled { get; set; }
        public bool EnablePropagateState { get; set; }
        public bool ImageBoxVisibility { get; set; }

        private static uint lastId;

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

        public uint ID { get; } = ++lastId;

        /// <summary>True while the component shows its focused look.</summary>
        public bool Focused { get; private set; }

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down) return false;
            return OnKey(e.Key);
        }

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

        /// <summary>A click executes the component as Return does.</summary>
        internal override void Click()
        {
            base.Click();
            if (!Disabled) Execute?.Invoke(this, new ExecuteEventArgs());
        }

        public bool Selected { get; set; }
        public bool RoundCornerEnabled { get; set; }
        public bool TTSEnabled { get; set; } = true;
        public PointingBehaviorMode PointingBehavior { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }

        /// <summary>A property's value in a state: kept, nothing animates it.</summary>
        public void UpdateStateProperty(string state, string property, object value) => stateValues?.ChangeStatePropertyValue(state, property, value);

        private ComponentState stateValues = new ComponentState();

        /// <summary>The component's state and the property values set for each state (null: the component keeps no states).</summary>
        public ComponentState State
        {
            get => stateValues;
            set => stateValues = value;
        }

        public void SetFocus()
        {
            Focused = true;
            if (stateValues != null) stateValues.CurrentState = StateUtility.NormalFocused;
        }

        public void KillFocus()
        {
            Focused = false;
            if (stateValues != null) stateValues.CurrentState = StateUtility.Normal;
        }
    }

    /// <summary>Values of a text box's OverflowOption.</summary>
    public static class OverflowType
    {
        public const int None = 0;
        public const int Marquee = 3;
    }
}
