// Stand-in for the set-up wizard program: its launch request names an activity package
// ("package=", a DLL in this program's folder) and the activity ("activity="); it forks that
// activity, gives it the default layer, and enters it at its first page (or at "page=").
// A standard input line "wizard NAME" clicks the wizard's own object NAME (Components) on the
// page showing; "pause N" holds the loop N seconds of real time, so that server replies the
// activity waits for come back before the next line. The activity hears the wizard's pause,
// resume and end.
using System;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Wizard;

namespace WizardHost
{
    internal sealed class WizardApp : NUIApplication
    {
        private WizardActivity activity;

        protected override void OnCreate()
        {
            base.OnCreate();
            MainLoop.AddCommand("wizard", name =>
            {
                if (Enum.TryParse(name.Trim(), out Components obj)) activity?.ClickObject(obj);
            });
            MainLoop.AddCommand("pause", seconds =>
            {
                double.TryParse(seconds.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double s);
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(s));
            });
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            if (activity != null)
            {
                activity.OnAppControlReceived(e);
                return;
            }
            var extra = e.ReceivedAppControl.ExtraData;
            extra.TryGet("package", out string package);
            extra.TryGet("activity", out string activityId);
            extra.TryGet("page", out string page);
            WizardActivityAgent agent = WizardActivityLoader.Load(package)?.Get(activityId ?? "");
            if (agent == null)
            {
                Log.Error("WIZARD", "no activity " + activityId + " in " + package);
                Exit();
                return;
            }
            activity = agent.Fork();
            activity.OnCreate(Window.Instance.GetDefaultLayer());
            activity.Start(string.IsNullOrEmpty(page) ? null : page);
        }

        protected override void OnResume()
        {
            base.OnResume();
            activity?.OnResume();
        }

        protected override void OnPause()
        {
            activity?.OnPause();
            base.OnPause();
        }

        protected override void OnTerminate()
        {
            activity?.OnDestory();
            base.OnTerminate();
        }

        private static void Main(string[] args)
        {
            new WizardApp().Run(args);
        }
    }
}
