// Stand-in for NUI's Timer: ticks on the main loop's clock (moved by "wait N").
using System;

namespace Tizen.NUI
{
    public class Timer : BaseHandle
    {
        private object handle;

        public Timer(uint milliSec)
        {
            Interval = milliSec;
        }

        public class TickEventArgs : EventArgs
        {
        }

        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        /// <summary>
        /// Setting Interval here only changes later schedules, so a running timer keeps its old
        /// wait; in NUI, setting a new interval restarts the timer.
        /// </summary>
        public uint Interval { get; set; }

        public bool IsRunning() => handle != null;

        public void Start()
        {
            Stop();
            Schedule();
        }

        public void Stop()
        {
            if (handle != null) Tizen.Applications.MainLoop.RemoveTimer(handle);
            handle = null;
        }

        private void Schedule()
        {
            object mine = null;
            mine = handle = Tizen.Applications.MainLoop.AddTimer(Interval, () =>
            {
                if (handle != mine) return;
                handle = null;
                bool again = false;
                var tick = Tick;
                if (tick != null)
                {
                    foreach (EventHandlerWithReturnType<object, TickEventArgs, bool> h in tick.GetInvocationList())
                    {
                        again = h(this, new TickEventArgs());
                    }
                }
                if (again && handle == null && !disposed) Schedule();
            });
        }

        protected override void Dispose(DisposeTypes type)
        {
            Stop();
            base.Dispose(type);
        }
    }
}
