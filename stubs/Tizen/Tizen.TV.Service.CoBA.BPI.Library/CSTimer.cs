// Stand-in for the CoBA business-plug-in library's timer and its listener: the timer fires on the
// main loop's clock and repeats while its handler returns true.
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI.Library
{
    public interface ITimer
    {
        bool OnTimer();
    }

    public class CSTimer
    {
        private readonly uint interval;
        private ITimer handler;
        private object entry;

        public CSTimer()
        {
        }

        public CSTimer(uint interval)
        {
            this.interval = interval;
        }

        public virtual void SetHandler(ITimer timer) => handler = timer;

        public virtual void Start()
        {
            Stop();
            entry = MainLoop.AddTimer(interval, Fire);
        }

        private void Fire()
        {
            entry = null;
            if (handler != null && handler.OnTimer() && entry == null) entry = MainLoop.AddTimer(interval, Fire);
        }

        public virtual void Stop(bool force = false)
        {
            if (entry != null) MainLoop.RemoveTimer(entry);
            entry = null;
        }

        public virtual void Delete() => Stop();
    }

    /// <summary>The library the stand-in platform interface gives: loop timers.</summary>
    public class BPILibrary : LibraryBase
    {
        public override CSTimer GetTimer(uint ms) => new CSTimer(ms);
    }
}
