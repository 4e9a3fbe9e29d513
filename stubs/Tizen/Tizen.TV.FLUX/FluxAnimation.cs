// Stand-in for the TV UI framework's animation: nothing moves; Finished is raised by the main loop
// when Duration has passed after Play.
using System;
using Tizen.Applications;

namespace Tizen.TV.FLUX
{
    public class FluxAnimation : IDisposable
    {
        public FluxAnimation(int durationMilliSeconds = 0)
        {
            Duration = durationMilliSeconds;
        }

        public int Duration { get; set; }

        public event EventHandler Finished;

        private object timer;

        public void Play()
        {
            Stop();
            timer = MainLoop.AddTimer(Duration, () =>
            {
                timer = null;
                Finished?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Stop()
        {
            if (timer != null) MainLoop.RemoveTimer(timer);
            timer = null;
        }

        public void Clear()
        {
        }

        public void Dispose()
        {
        }
    }
}
