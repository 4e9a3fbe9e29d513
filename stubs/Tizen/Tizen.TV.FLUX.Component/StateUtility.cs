// Stand-in for the TV UI framework's component state names and per-state property values.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public static class StateUtility
    {
        public const string Basic = "Basic";
        public const string Pressed = "Pressed";

        public const string Normal = "Normal";
        public const string NormalFocused = "NormalFocused";
        public const string NormalHovered = "NormalHovered";
        public const string NormalPressed = "NormalPressed";
        public const string StateAll = "StateAll";
        public const string Focused = "Focused";
        public const string Selected = "Selected";
    }

    /// <summary>The values a component takes in each state: kept, nothing animates them.</summary>
    public class ComponentState
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public string CurrentState { get; set; } = StateUtility.Normal;

        public void ChangeStatePropertyValue(string state, string property, object value) => values[state + "/" + property] = value;
    }
}
