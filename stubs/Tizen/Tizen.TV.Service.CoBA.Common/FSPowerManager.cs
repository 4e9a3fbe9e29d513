// Stand-in for the CoBA service library's power state watcher: the state is the device store's
// "power/state" (ON when unset; OFF, STANDBY, SUSPEND; NORMAL and Active are other names of ON); a write of it tells the listener.
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSPowerManager
    {
        public enum State
        {
            ON,
            OFF,
            STANDBY,
            SUSPEND,
            UNKNOWN,
            NORMAL = ON,
            PowerStateActive = ON,
            Active = ON,
            Normal = ON,
            Off = OFF,
            Stand_By = STANDBY,
            Suspend = SUSPEND,
            Unknown = UNKNOWN,
        }

        public interface IListener
        {
            void OnPowerChange(State current, State previous);
        }

        private const string Key = "power/state";
        private IListener listener;
        private State last;
        private Action<string> watch;

        public State PowerState()
        {
            string value = DeviceStore.GetString(Key);
            return Enum.TryParse(value, true, out State state) ? state : State.ON;
        }

        public void SetListener(IListener l)
        {
            listener = l;
            last = PowerState();
            if (watch == null)
            {
                watch = k =>
                {
                    State previous = last;
                    last = PowerState();
                    listener?.OnPowerChange(last, previous);
                };
                DeviceStore.Watch(Key, watch);
            }
        }

        public void RemoveListener(IListener l)
        {
            if (listener == l) listener = null;
        }
    }
}
