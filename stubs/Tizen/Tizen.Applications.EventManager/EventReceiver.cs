// Stand-in for the platform's event receiver: an event published by CustomEventPublisher reaches
// the Received handlers of every receiver of its name on the main loop. A new run drops the
// receivers of the run before.
using System;
using System.Collections.Generic;

namespace Tizen.Applications.EventManager
{
    public class EventReceiver
    {
        private static readonly List<EventReceiver> receivers = new List<EventReceiver>();
        private readonly string eventName;

        public EventReceiver(string eventName)
        {
            this.eventName = eventName;
            lock (receivers) { receivers.Add(this); }
        }

        public event EventHandler<EventManagerEventArgs> Received;

        internal static void Clear()
        {
            lock (receivers) { receivers.Clear(); }
        }

        internal static void Deliver(string eventName, Bundle eventData)
        {
            List<EventReceiver> targets;
            lock (receivers) { targets = receivers.FindAll(r => r.eventName == eventName); }
            foreach (var receiver in targets)
            {
                MainLoop.Post(() => receiver.Received?.Invoke(receiver, new EventManagerEventArgs(eventName, eventData)));
            }
        }
    }

    public class EventManagerEventArgs : EventArgs
    {
        public EventManagerEventArgs(string name, Bundle data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; }
        public Bundle Data { get; }
    }
}
