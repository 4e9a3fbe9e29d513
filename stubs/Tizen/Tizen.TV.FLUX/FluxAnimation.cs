// Stand-in for the TV UI framework's animation: nothing moves; when its duration has passed on the
// main loop's clock, each animated property takes its end value and Finished is raised.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public class FluxAnimation : Animation
    {
        private readonly List<KeyValuePair<object, KeyValuePair<string, object>>> targets = new List<KeyValuePair<object, KeyValuePair<string, object>>>();
        private object timer;

        public FluxAnimation(int durationMilliSeconds = 0)
        {
            Duration = durationMilliSeconds;
        }

        public event EventHandler Finished;

        public int Duration { get; set; }
        public bool Looping { get; set; }
        public AlphaFunction DefaultAlphaFunction { get; set; }
        public EndActions EndAction { get; set; }

        /// <summary>
        /// startTime, endTime and alphaFunction are not used here: the property jumps to
        /// destinationValue only once the whole Duration has passed, whereas a Tizen.NUI Animation
        /// moves it between startTime and endTime along the alpha function.
        /// </summary>
        public void AnimateTo(View view, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            targets.Add(new KeyValuePair<object, KeyValuePair<string, object>>(view, new KeyValuePair<string, object>(property, destinationValue)));
        }

        /// <summary>A relative move: the property's end value is its value now plus relativeValue.</summary>
        public void AnimateBy(View view, string property, object relativeValue, int startTime = 0, int endTime = 0, AlphaFunction alphaFunction = null)
        {
            var info = view?.GetType().GetProperty(property);
            if (info == null || !info.CanRead) return;
            object current = info.GetValue(view);
            if (current is IConvertible && relativeValue is IConvertible)
            {
                double end = Convert.ToDouble(current) + Convert.ToDouble(relativeValue);
                targets.Add(new KeyValuePair<object, KeyValuePair<string, object>>(view, new KeyValuePair<string, object>(property, end)));
            }
        }

        public void AnimateBy(View view, string property, object relativeValue, AlphaFunction alphaFunction) => AnimateBy(view, property, relativeValue, 0, Duration, alphaFunction);

        public void Clear()
        {
            Stop();
            targets.Clear();
        }

        public override States State => timer == null ? States.Stopped : States.Playing;

        public void AnimateTo(FluxView view, string property, object destinationValue, AlphaFunction alphaFunction = null)
        {
            targets.Add(new KeyValuePair<object, KeyValuePair<string, object>>(view, new KeyValuePair<string, object>(property, destinationValue)));
        }

        /// <summary>
        /// Looping and EndAction are not read here: the timer fires once, whereas a looping
        /// Tizen.NUI Animation starts over when it reaches its end.
        /// </summary>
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
