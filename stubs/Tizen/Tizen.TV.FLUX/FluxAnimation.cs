// Stand-in for the TV UI framework's animation: nothing moves; Finished is raised by the main loop
// when Duration has passed after Play.
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public class FluxAnimation : IDisposable
    {
        public FluxAnimation(int durationMilliSeconds = 0)
        {
            Duration = durationMilliSeconds;
        }

        public int Duration { get; set; }
        public bool Looping { get; set; }
        public AlphaFunction DefaultAlphaFunction { get; set; }
        public Animation.EndActions EndAction { get; set; }

        /// <summary>Nothing moves here: the property keeps its value; the animation's timing is unchanged.</summary>
        public void AnimateTo(View target, string property, object destinationValue, int startTime = 0, int endTime = 0, AlphaFunction alphaFunction = null)
        {
        }

        public void AnimateTo(View target, string property, object destinationValue, AlphaFunction alphaFunction)
        {
        }

        public void AnimateBy(View target, string property, object relativeValue, int startTime = 0, int endTime = 0, AlphaFunction alphaFunction = null)
        {
        }

        public void AnimateBy(View target, string property, object relativeValue, AlphaFunction alphaFunction)
        {
        }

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
