// Stand-in for the SAF event mediator: named events with handlers; Trigger calls them in the order they were added.
using System.Collections.Generic;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public static class EventMediator
    {
        private static readonly Dictionary<string, List<_EventHandler>> handlers = new Dictionary<string, List<_EventHandler>>();

        public static void On(string eventName, _EventHandler handler)
        {
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<_EventHandler>();
                list.Add(handler);
            }
        }

        public static void Remove(string eventName, _EventHandler handler)
        {
            lock (handlers)
            {
                if (handlers.TryGetValue(eventName, out var list)) list.Remove(handler);
            }
        }

        /// <summary>Removes every handler of the event.</summary>
        public static void Remove(string eventName)
        {
            lock (handlers)
            {
                handlers.Remove(eventName);
            }
        }

        public static void Trigger(string eventName, object data = null)
        {
            List<_EventHandler> current;
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out var list)) return;
                current = new List<_EventHandler>(list);
            }
            foreach (var handler in current)
            {
                handler(data);
            }
        }
    }
}
