// Stand-in for the TV UI framework's animation: nothing moves; when its duration has passed on the
// main loop's clock, each animated property takes its end value and Finished is raised.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public class FluxAnimation : Animation
    {
        private readonly List<KeyValuePair<object, KeyValuePair<string, object>>> targets = new List<KeyValuePair<object, KeyValuePair<string, object>>>();
        private object timer;

        public FluxAnimation(int durationMilliSeconds)
        {
            Duration = durationMilliSeconds;
        }

        public event EventHandler Finished;

        public int Duration { get; set; }

        public override States State => timer == null ? States.Stopped : States.Playing;

        public void AnimateTo(FluxView view, string property, object destinationValue, AlphaFunction alphaFunction = null)
        {
            targets.Add(new KeyValuePair<object, KeyValuePair<string, object>>(view, new KeyValuePair<string, object>(property, destinationValue)));
        }

        public void Play()
        {
            Stop();
            timer = MainLoop.AddTimer(Duration, () =>
            {
                timer = null;
                ApplyEnd();
                Finished?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Stop(EndActions action = EndActions.Cancel)
        {
            if (timer == null) return;
            MainLoop.RemoveTimer(timer);
            timer = null;
            if (action == EndActions.StopFinal) ApplyEnd();
        }

        private void ApplyEnd()
        {
            foreach (var target in targets)
            {
                var property = target.Key.GetType().GetProperty(target.Value.Key);
                if (property == null || !property.CanWrite) continue;
                object value = target.Value.Value;
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                {
                    value = Convert.ChangeType(value, property.PropertyType);
                }
                property.SetValue(target.Key, value);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            Stop();
            base.Dispose(type);
        }
    }
}
