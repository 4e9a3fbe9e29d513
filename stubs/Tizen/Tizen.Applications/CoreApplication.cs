// Stand-in for the platform's CoreApplication: Run(args) builds the launch request from the
// command line and drives the lifecycle on the stand-in host's main loop.
using System;
using System.Linq;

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
            // The platform's events as input lines: "launch k=v …" (a further launch request), "pause", "resume",
            // "lowmemory", "locale xx_YY" (the locale language changes) and "event NAME k=v …" (an application event).
            MainLoop.AddCommand("launch", line => OnAppControlReceived(new AppControlReceivedEventArgs(ReceivedAppControl.FromArguments(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))));
            MainLoop.AddCommand("pause", _ => HostPause());
            MainLoop.AddCommand("resume", _ => HostResume());
            MainLoop.AddCommand("lowmemory", _ => OnLowMemory(new LowMemoryEventArgs()));
            MainLoop.AddCommand("locale", line => DeviceStore.Set("systemsettings/LocaleLanguage", line.Trim()));
            MainLoop.AddCommand("event", line =>
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var data = new Bundle();
                foreach (string pair in words.Skip(1))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0) data.AddItem(pair.Substring(0, eq), pair.Substring(eq + 1));
                }
                if (words.Length > 0) EventManager.ApplicationEventManager.Publish(words[0], data);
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
