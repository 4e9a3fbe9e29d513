// Stand-in for the platform's application event receiver: Received is raised on the main loop for
// each event published under its name (see ApplicationEventManager.Publish). A new run drops the
// receivers of the run before; one that gets a Received handler again in the new run takes part again.
using System;
using System.Collections.Generic;

namespace Tizen.Applications.EventManager
{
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

    public class EventReceiver
    {
        private static readonly List<EventReceiver> receivers = new List<EventReceiver>();

        public EventReceiver(string eventName)
        {
            EventName = eventName;
            lock (receivers) { receivers.Add(this); }
        }

        private EventHandler<EventManagerEventArgs> received;

        public event EventHandler<EventManagerEventArgs> Received
        {
            add
            {
                received += value;
                lock (receivers) { if (!receivers.Contains(this)) receivers.Add(this); }
            }
            remove
            {
                received -= value;
            }
        }

        public string EventName { get; }

        internal static void Clear()
        {
            lock (receivers) { receivers.Clear(); }
        }

        internal static List<EventReceiver> For(string eventName)
        {
            var found = new List<EventReceiver>();
            lock (receivers)
            {
                foreach (var receiver in receivers)
                {
                    if (receiver.EventName == eventName) found.Add(receiver);
                }
            }
            return found;
        }

        internal void Raise(Bundle data) => received?.Invoke(this, new EventManagerEventArgs(EventName, data));
    }
}
