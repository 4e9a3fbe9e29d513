// Stand-in for the CoBA terms-and-conditions (disclaimer) helper: agreed when the device store says
// "disclaimer/agreed=true" (a write of it tells the registered listeners); a launch of the terms page
// is written to the log as a launch request.
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public interface IDisclaimerChangedListener
    {
        void OnDisclaimerChanged(object arg);
    }

    public class Disclaimer
    {
        private readonly List<IDisclaimerChangedListener> listeners = new List<IDisclaimerChangedListener>();

        private static readonly Disclaimer instance = new Disclaimer();

        public static Disclaimer GetInstance() => instance;

        public Disclaimer()
        {
            DeviceStore.Watch("disclaimer/agreed", key =>
            {
                IDisclaimerChangedListener[] all;
                lock (listeners) { all = listeners.ToArray(); }
                foreach (var listener in all) listener.OnDisclaimerChanged(null);
            });
        }

        public void RegisterEventHandler(IDisclaimerChangedListener listener)
        {
            lock (listeners) { if (!listeners.Contains(listener)) listeners.Add(listener); }
        }

        public void UnregisterEventHandler(IDisclaimerChangedListener listener)
        {
            lock (listeners) { listeners.Remove(listener); }
        }

        public enum LaunchType
        {
            Full,
            Simple,
            MANDATORY,
            RETAIL,
        }

        public bool IsDisclaimerAgreeDefault() => DeviceStore.GetBool("disclaimer/agreed");

        public void Launch(LaunchType type)
        {
            var request = new AppControl { ApplicationId = "org.tizen.smarthub-disclaimer", Operation = "http://tizen.org/appcontrol/operation/default" };
            request.ExtraData.Add("launch_type", type.ToString());
            AppControl.SendLaunchRequest(request);
        }

        public void Launch(LaunchType type, object param1, object param2, object param3) => Launch(type);
    }
}
