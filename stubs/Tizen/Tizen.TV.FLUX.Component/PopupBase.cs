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

        public PopupBase()
        {
        }
    }
}
