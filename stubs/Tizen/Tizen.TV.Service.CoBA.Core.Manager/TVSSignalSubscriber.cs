// Stand-in for the CoBA core's TV-service signal subscriber: keeps listeners per signal; Notify (the TV service) calls them.
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public interface ITvsSignalListener
    {
        void OnTvsSignalReceived(SignalType signal);
    }

    public interface ITvsSignalEventListener
    {
    }

    public class TVSSignalSubscriber
    {
        private readonly Dictionary<SignalType, List<ITvsSignalListener>> listeners = new Dictionary<SignalType, List<ITvsSignalListener>>();

        public void Subscribe(SignalType signal, ITvsSignalListener listener)
        {
            if (!listeners.TryGetValue(signal, out var list))
            {
                listeners[signal] = list = new List<ITvsSignalListener>();
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        public void Unsubscribe(SignalType signal, ITvsSignalListener listener)
        {
            if (listeners.TryGetValue(signal, out var list))
            {
                list.Remove(listener);
            }
        }

        public void SubscribeForNoDelayedNotification(SignalType signal, ITvsSignalListener listener) => Subscribe(signal, listener);

        public void UnsubscribeForNoDelayedNotification(SignalType signal, ITvsSignalListener listener) => Unsubscribe(signal, listener);
    }
}
