// Stand-in for the TV UI framework's button base: focusable, with a selected flag and per-state
// values; focus gained or lost calls OnFocusGained/OnFocusLost.
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ButtonBase : Component
    {
        public enum CapsuleTypes
        {
            Common,
            ONE_SIDE_FILLED,
            BOTH_SIDE_FILLED,
            NONE,
            BOTH,
            PAIR,
            Adaptive,
        }

        public ButtonBase(string preset = "C_ButtonBasicText_01", string name = null, CapsuleTypes capsuleType = CapsuleTypes.Common)
        {
            Preset = preset;
            Name = name ?? "";
            CapsuleType = capsuleType;
            Focusable = true;
            FocusGained += OnViewFocusGained;
            FocusLost += OnViewFocusLost;
        }

        public CapsuleTypes CapsuleType { get; }
        public bool Selected { get; set; }
        public ComponentState State { get; } = new ComponentState();

        /// <summary>Adds a view that belongs to the button but is not one of its elements.</summary>
        public void Attach(View view) => Add(view);

        private void OnViewFocusGained(object sender, EventArgs e) => OnFocusGained();

        private void OnViewFocusLost(object sender, EventArgs e) => OnFocusLost();

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (!disposed)
            {
                FocusGained -= OnViewFocusGained;
                FocusLost -= OnViewFocusLost;
            }
            base.Dispose(type);
        }
    }
}
