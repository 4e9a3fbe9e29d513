/*
 * Runs as a Tizen service application. OnCreate first checks the device feature configuration and
 * exits without restarting when multi-control is unsupported. Otherwise it builds the helper
 * objects, passes its own handlers in as callbacks, and starts a 30-second heartbeat. SES update
 * results, enable-status changes and SSO sign-in app controls all lead to a launch through the one
 * shared MultiControlLauncher. Main creates the service, runs it, and logs any exception that
 * escapes Run.
 */
using MultiControlService.Common;
using System;
using Tizen.Applications;
using Tizen.Applications.EventManager;

namespace Com.Quavilor.TV.MultiControlService
{
    public class MultiControlService : ServiceApplication
    {
        private const string OPERATION_DEFAULT = "http://tizen.org/appcontrol/operation/default";
        private const string OPERATION_SSO = "http://developer.quavilor.com/tizen/metadata/support-account-wakeup";
        private const string SSO_POWER_ON_SIGN_IN = "POWER_ON_SI";
        private const string SSO_SIGN_IN = "SIGN_IN";

        /// <summary>
        /// These fields stay null when OnCreate exits early, which is why the handlers below reach
        /// them through null checks or the ?. operator.
        /// </summary>
        private SesUpdateChecker sesUpdateChecker;
        private HDMIEventReceiver hdmiEventReceiver;
        private MultiControlLauncher mcLauncher;
        private DeviceNameUpdateChecker deviceNameUpdateChecker;
        private MCEnableStatusManager mcEnableStatusManager;

        /// <summary>
        /// No access modifier is given, so the constructor is private and only Main creates the
        /// service.
        /// </summary>
        MultiControlService() : base()
        {
            Logger.Start();
        }

        ~MultiControlService()
        {
            Logger.Start();
        }

        /// <summary>
        /// This function is used to start something before main loop starts.
        /// </summary>
        protected override void OnCreate()
        {
            Logger.Info("OnCreate is called");
            // The support check runs before any component is built, so an unsupported device
            // registers no watchers and never calls base.OnCreate.
            if( !DeviceProfile.Instance.IsMultiControlSupported() )
            {
                Logger.Error("Not Support MultiControl. ExitWithoutRestarting");
                ExitWithoutRestarting();
                return;
            }

            // mcLauncher is assigned after this line, so a callback fired before then does nothing
            // because of the ?. in OnChangeSesUpdateStatus.
            sesUpdateChecker = new SesUpdateChecker(OnChangeSesUpdateStatus);
            mcLauncher = new MultiControlLauncher();
            deviceNameUpdateChecker = new DeviceNameUpdateChecker();


            hdmiEventReceiver = new HDMIEventReceiver();

            mcEnableStatusManager = new MCEnableStatusManager(OnMCEnableStatusChanged);
            // Init returns the HeartBeat singleton so Start can be chained; 30 seconds is the
            // largest interval Start accepts.
            HeartBeat.Instance.Init(Tizen.Applications.Application.Current.Version,  "/").Start(30);
            
            base.OnCreate();

        }

        public void OnMCEnableStatusChanged()
        {
             mcLauncher?.LaunchWakeUp(LaunchType.None);
        }

       
        /// <summary>
        /// Complete and Fail both cause the same SESUpdated launch, and any other status is
        /// ignored.
        /// </summary>
        public void OnChangeSesUpdateStatus(SesUpdateStatus status)
        {
            if (status == SesUpdateStatus.Complete)
                mcLauncher?.Launch(LaunchType.SESUpdated);

            if (status == SesUpdateStatus.Fail)
                mcLauncher?.Launch(LaunchType.SESUpdated);

        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Info("OnAppControlRecevied is called");

            // These early returns also skip base.OnAppControlReceived.
            if (e.ReceivedAppControl == null) return;

            if (mcLauncher == null) return;

            Logger.Info(e.ReceivedAppControl.Operation?.ToString());

            if (OPERATION_SSO.Equals(e.ReceivedAppControl.Operation))
            {
                string event_type = string.Empty;
                // The == true comparison treats a null result from the ?. chain as not found.
                if (e.ReceivedAppControl?.ExtraData?.TryGet("event_type", out event_type) == true)
                    OnAppControlSSO(event_type);
            }

            base.OnAppControlReceived(e);
        }

        private void OnAppControlSSO(string eventType)
        {
            Logger.Info("SSO Event : " + eventType);
            // Only SIGN_IN triggers a wake-up launch; any other event type is only logged.
            if (SSO_SIGN_IN.Equals(eventType)) mcLauncher?.LaunchWakeUp(LaunchType.None);
        }

        protected override void OnTerminate()
        {
            Logger.Info("OnTerminate is called");

            base.OnTerminate();
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            Logger.Info("");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Info("");
            base.OnLocaleChanged(e);
        }

        private static void Main(string[] args)
        {
            try
            {
                Logger.Info("## MultiControl Service Main start ##");
                MultiControlService app = new MultiControlService();

                app.Run(args);
            }
            catch (Exception ex)
            {
                Logger.Error("Fail to Run : " + ex.Message);
            }
        }
    }
}
