// Stand-in for the CoBA platform library's timer: fires on the main loop's clock and repeats while
// its handler returns true.
using Tizen.Applications;

// Stand-in for the CoBA business-plug-in library's timer and its listener.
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

        public CSTimer(uint interval)
        {
            this.interval = interval;
        }

        public void SetHandler(ITimer timerHandler) => handler = timerHandler;

        public void Start()
        {
            Stop();
            entry = MainLoop.AddTimer(interval, Fire);
        }

        private void Fire()
        {
            entry = null;
            if (handler != null && handler.OnTimer() && entry == null) entry = MainLoop.AddTimer(interval, Fire);
        }

        public void Stop(bool force = false)
        {
            if (entry != null) MainLoop.RemoveTimer(entry);
            entry = null;
        }
    }

    public class BPILibrary
    {
        public CSTimer GetTimer(uint interval) => new CSTimer(interval);
    public abstract class CSTimer
    {
        public abstract void Delete();
        public abstract void SetHandler(ITimer timer);
    }
}
