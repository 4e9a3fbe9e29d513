// Stand-in for the set-up wizard program: its launch request names an activity package
// ("package=", a DLL in this program's folder) and the activity ("activity="); it forks that
// activity, gives it the default layer, and enters it at its first page (or at "page=").
// A standard input line "wizard NAME" clicks the wizard's own object NAME (Components) on the
// page showing; "sleep N" holds the loop N seconds of real time, so that server replies the
// activity waits for come back before the next line. The activity hears the wizard's pause,
// resume and end. A phone that sets the TV up and other programs reach it by input lines:
// "mobile MESSAGE" (a phone's message, to the showing page if it is one of the activity's mobile
// pages), "pagemsg FROM MESSAGE" (a message to the showing page), "message FROM MESSAGE" (a message
// to the activity); a reply is logged ("I/WIZARD: reply …"). "bnr restore" asks the TV's
// backup-and-restore service for a restore.
using System;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Bnr;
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
            MainLoop.AddCommand("sleep", seconds =>
            {
                double.TryParse(seconds.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double s);
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(s));
            });
            MainLoop.AddCommand("mobile", message =>
            {
                if (activity != null && activity.MobilePageList.TryGetValue(activity.CurrentPageName, out IWizardMobilePage page)) page.OnMessageFromMobile(message.Trim());
            });
            MainLoop.AddCommand("pagemsg", line =>
            {
                string[] words = line.Trim().Split(' ', 2);
                string reply = "";
                if (activity == null || !activity.ProdPageList.TryGetValue(activity.CurrentPageName, out IWizardProdPage page)) return;
                page.OnPageMessage(words[0], words.Length > 1 ? words[1] : "", ref reply);
                Log.Info("WIZARD", "reply " + reply);
            });
            MainLoop.AddCommand("message", line =>
            {
                string[] words = line.Trim().Split(' ', 2);
                string reply = "";
                bool handled = activity?.OnMessageReceived(words[0], words.Length > 1 ? words[1] : "", ref reply) ?? false;
                Log.Info("WIZARD", "reply " + handled + " " + reply);
            });
            MainLoop.AddCommand("bnr", action =>
            {
                if (action.Trim() == "restore") Bnr.RequestRestore();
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
