/*
 * Base for objects that push app values outward; Init runs from the base constructor, before any
 * derived constructor body, to set ExternEventType.
 */
namespace MultiControlApp.ExternEvent
{
    internal abstract class ExternEventSender
    {
        public EventType ExternEventType { get; protected set; } = EventType.UNKNOWN;

        public ExternEventSender()
        {
            Init();
        }

        protected abstract void Init();
        public abstract void Dispose();
        public abstract void SendTo(object data);
        public abstract void BroadCast(object data);
    }
}
