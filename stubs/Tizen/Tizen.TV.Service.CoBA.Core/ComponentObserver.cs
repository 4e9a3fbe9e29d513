// Stand-in for the CoBA core's component observer: listeners subscribed with a mask are told of the
// components' notifications.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    public enum CompEventType
    {
        FOCUS,
        SELECT,
    }

    public enum CompNotifyType
    {
        RUN,
        RELOAD_VIEW,
    }

    public static class Mask
    {
        public static class NotifyType
        {
            public const uint Run = 1;
        }
    }

    public interface IComponentListener
    {
        bool OnCompPreCondition(CompEventType eventType, object obj);
        void OnCompPostCondition(CompEventType eventType, object obj);
        void OnCompNotify(CompNotifyType notifyType, object obj);
    }

    public class ComponentObserver
    {
        private readonly List<KeyValuePair<IComponentListener, uint>> listeners = new List<KeyValuePair<IComponentListener, uint>>();

        public void SubscribeListener(IComponentListener listener, uint mask)
        {
            lock (listeners) { listeners.Add(new KeyValuePair<IComponentListener, uint>(listener, mask)); }
        }

        public void UnsubscribeListener(IComponentListener listener, uint mask)
        {
            lock (listeners) { listeners.RemoveAll(p => p.Key == listener); }
        }

        /// <summary>Tells the listeners of a component's notification (each one subscribed at all is told).</summary>
        public void Notify(CompNotifyType type, Component component)
        {
            KeyValuePair<IComponentListener, uint>[] all;
            lock (listeners) { all = listeners.ToArray(); }
            foreach (var pair in all) pair.Key.OnCompNotify(type, component);
        }
    }
}
