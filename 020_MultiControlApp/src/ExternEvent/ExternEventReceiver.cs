/*
 * Base for receivers that watch system state; the constructor calls Init before the derived
 * constructor body runs, so Init cannot rely on values that body assigns.
 */
using System;

namespace MultiControlApp.ExternEvent
{
    internal abstract class ExternEventReceiver
    {
        protected Action<int, string> CallBack;
        protected Action<EventType, int, string> income = (t, a, b) => { };

        public EventType ExternEventType { get; protected set; } = EventType.UNKNOWN;

        public ExternEventReceiver()
        {
            Init();
        }

        protected abstract void Init();

        public abstract void Dispose();
    }
}
