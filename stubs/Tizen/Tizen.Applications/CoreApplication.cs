// Stand-in for the platform's CoreApplication: Run(args) builds the launch request from the
// command line and drives the lifecycle on the stand-in host's main loop.
using System;

namespace Tizen.Applications
{
    public class CoreApplication : Application
    {
        public event EventHandler Created;
        public event EventHandler Terminated;
        public event EventHandler<AppControlReceivedEventArgs> AppControlReceived;

        public override void Run(string[] args)
        {
            base.Run(args);
            DeviceStore.LoadForRun();
            EventManager.EventReceiver.Clear();
            MainLoop.Reset();
            // A change of the locale language (systemsettings/LocaleLanguage) is the platform's locale change.
            DeviceStore.Watch("systemsettings/LocaleLanguage", key => OnLocaleChanged(new LocaleChangedEventArgs(DeviceStore.GetString(key))));
            // "app pause" / "app resume": the program goes to the background and comes back.
            MainLoop.AddCommand("app", line =>
            {
                if (line.Trim() == "pause") HostPause();
                else if (line.Trim() == "resume") HostResume();
            });
            OnPreCreate();
            OnCreate();
            OnAppControlReceived(new AppControlReceivedEventArgs(ReceivedAppControl.FromArguments(args)));
            HostResume();
            MainLoop.Run();
            HostEnd();
            HostPause();
            OnTerminate();
            DeviceStore.FinishedRuns++;
        }

        protected virtual void OnPreCreate()
        {
        }

        protected virtual void OnCreate()
        {
            Created?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            AppControlReceived?.Invoke(this, e);
        }

        protected virtual void OnTerminate()
        {
            Terminated?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnLocaleChanged(LocaleChangedEventArgs e)
        {
        }

        protected virtual void OnLowMemory(LowMemoryEventArgs e)
        {
        }

        protected virtual void OnDeviceOrientationChanged(DeviceOrientationEventArgs e)
        {
        }

        internal virtual void HostResume()
        {
        }

        internal virtual void HostPause()
        {
        }

        /// <summary>The run has ended (Exit or end of input), before OnPause and OnTerminate.</summary>
        internal virtual void HostEnd()
        {
        }
    }
}
