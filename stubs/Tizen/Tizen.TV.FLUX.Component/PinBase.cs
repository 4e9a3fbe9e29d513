// Stand-in for the TV UI framework's PIN entry: digit keys fill its places one by one; each digit
// raises PinInputEvent with the count entered so far. The tree shows its message and the places
// (* entered, - empty).
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PinBase : ComponentBase
    {
        private readonly List<int> pins = new List<int>();

        public PinBase(string presetName, int pinCount)
        {
            Preset = presetName;
            PinCount = pinCount;
            Focusable = true;
        }

        public event EventHandler<int> PinInputEvent;

        public int PinCount { get; }
        public string MessageText { get; set; } = "";

        public int[] GetInputtedPins() => pins.ToArray();

        public void ResetPins() => pins.Clear();

        internal override string TreeText => MessageText + " [" + new string('*', pins.Count) + new string('-', PinCount - pins.Count) + "]";

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            string name = e.Key.KeyPressedName ?? "";
            if (e.Key.State != Key.StateType.Down || name.Length != 1 || name[0] < '0' || name[0] > '9') return false;
            if (pins.Count >= PinCount) return true;
            pins.Add(name[0] - '0');
            PinInputEvent?.Invoke(this, pins.Count);
            return true;
        }
    }
}
