// Stand-in for the view-plug-in framework's repeat key watch: tells when a held key starts and stops repeating.
using System;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class RepeatKeyManager
    {
        public enum EventType
        {
            KeyDown,
            KeyUp,
        }

        public class RepeatKeyEventArgs : EventArgs
        {
            public EventType EventType { get; set; }
        }

        public static RepeatKeyManager Instance { get; } = new RepeatKeyManager();

        public event EventHandler<RepeatKeyEventArgs> RepeatKeyEvent;
    }
}
