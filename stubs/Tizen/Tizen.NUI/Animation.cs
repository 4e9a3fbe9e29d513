// Stand-in for NUI's Animation: Play sets the animated properties to their end values at once (on
// the main loop) and raises Finished; nothing moves on screen.
using System;
using System.Collections.Generic;
using System.Reflection;

// Stand-in for NUI's Animation base and its end actions.
namespace Tizen.NUI
{
    public class Animation : BaseHandle
    {
        private readonly List<Action> targets = new List<Action>();

        public Animation(int durationMilliSeconds)
        {
            Duration = durationMilliSeconds;
        }

        public enum States
        {
            Stopped,
            Playing,
            Paused,
        }

        public int Duration { get; set; }
        public States State { get; private set; } = States.Stopped;

        public event EventHandler Finished;

        public void AnimateTo(object target, string property, object destinationValue, AlphaFunction alphaFunction = null)
        {
            targets.Add(() =>
            {
                PropertyInfo info = target?.GetType().GetProperty(property);
                if (info != null) info.SetValue(target, Convert.ChangeType(destinationValue, info.PropertyType));
            });
        }

        public void Play()
        {
            State = States.Playing;
            Tizen.Applications.MainLoop.Post(() =>
            {
                if (State != States.Playing) return;
                foreach (var set in targets) set();
                State = States.Stopped;
                Finished?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Stop() => State = States.Stopped;

        public void Clear() => targets.Clear();
    }

    public class AlphaFunction
    {
        public enum BuiltinFunctions
        {
            Default,
            Linear,
            EaseInOut,
        }

        public AlphaFunction(BuiltinFunctions function)
        {
            Function = function;
        }

        public BuiltinFunctions Function { get; }
        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
        }
    }
}
