// Stand-in for the TV UI framework's popup base: Return on one of its buttons raises ButtonEvent.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBase : Component
    {
        public enum EventTypes
        {
            ButtonClicked,
            Click,
            Clicked,
        }

        public class ButtonEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            public int ButtonIndex { get; set; }
        }

        public delegate void ButtonEventHandler(object sender, ButtonEventArgs e);

        public event ButtonEventHandler ButtonEvent;

        protected void RaiseButtonEvent(int index) => ButtonEvent?.Invoke(this, new ButtonEventArgs { EventType = EventTypes.ButtonClicked, ButtonIndex = index });

        public PopupBase()
        {
        }

        public string TitleText { get; set; } = "";
        public string MessageText { get; set; } = "";

        internal override string TreeText => string.IsNullOrEmpty(TitleText) ? MessageText : TitleText + ": " + MessageText;
    }
}
