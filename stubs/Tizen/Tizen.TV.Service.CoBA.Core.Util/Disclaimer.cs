// Stand-in for the CoBA terms-and-conditions (disclaimer) helper: agreed when the device store says
// "disclaimer/agreed=true"; a launch of the terms page is written to the log as a launch request.
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public class Disclaimer
    {
        public enum LaunchType
        {
            Full,
            Simple,
        }

        public bool IsDisclaimerAgreeDefault() => DeviceStore.GetBool("disclaimer/agreed");

        public void Launch(LaunchType type)
        {
            var request = new AppControl { ApplicationId = "org.tizen.smarthub-disclaimer", Operation = "http://tizen.org/appcontrol/operation/default" };
            request.ExtraData.Add("launch_type", type.ToString());
            AppControl.SendLaunchRequest(request);
        }
    }
}
