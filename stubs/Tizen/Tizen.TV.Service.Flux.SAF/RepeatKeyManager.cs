// Stand-in for the SAF repeat-key manager: tells listeners when a held key starts and stops repeating.
using System;

namespace Tizen.TV.Service.Flux.SAF
{
    public class RepeatKeyManager
    {
        public enum EventType
        {
            Start,
            Stop,
        }

        public class RepeatKeyEventArgs : EventArgs
        {
            public EventType EventType { get; set; }
        }

        public static RepeatKeyManager Instance { get; } = new RepeatKeyManager();

        public event EventHandler<RepeatKeyEventArgs> RepeatKeyEvent;
    }
}
