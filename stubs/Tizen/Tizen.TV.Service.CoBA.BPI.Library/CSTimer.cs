// Stand-in for the CoBA business-plug-in library's timer and its listener: the timer fires on the
// main loop's clock and repeats while its handler returns true. A library's subclass with its own start
// and stop hooks (static CbStart / CbStop taking an FSEventManager.Object, as 005's CSTimerImpl) has
// them run on the main loop with the timer as user data instead.
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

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
            if (SendHook("CbStart")) return;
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
            if (SendHook("CbStop")) return;
            if (entry != null) MainLoop.RemoveTimer(entry);
            entry = null;
        }

        public virtual void Delete() => Stop();

        private bool SendHook(string name)
        {
            MethodInfo hook = GetType().GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(FSEventManager.Object) });
            if (hook == null) return false;
            FSEventManager.Send(hook.CreateDelegate<FSEventManager.FunctionCallback<FSEventManager.Object>>(), new FSEventManager.Object(this));
            return true;
        }
    }

    /// <summary>The library the stand-in platform interface gives: loop timers.</summary>
    public class BPILibrary : LibraryBase
    {
        public override CSTimer GetTimer(uint ms) => new CSTimer(ms);
    }
}
