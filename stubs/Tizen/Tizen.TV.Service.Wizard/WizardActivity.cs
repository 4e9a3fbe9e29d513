// Stand-in for the set-up wizard's activity base and page flow: the wizard shows an activity's TV
// pages in the order the activity listed them, skipping those that ask to be skipped; a page moves
// on, back or out through WizardPageControl; the page hears OnPageChanged once it is shown. Each
// switch is logged ("L/WIZARD: …").
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;

namespace Tizen.TV.Service.Wizard
{
    public class WizardActivity
    {
        public const int VERSION = 1;

        /// <summary>The activity the wizard is showing.</summary>
        internal static WizardActivity Current { get; private set; }

        private IWizardProdPage currentPage;
        private readonly HashSet<IWizardProdPage> created = new HashSet<IWizardProdPage>();
        private readonly List<string> passedPages = new List<string>();

        public WizardActivity(string activityId)
        {
            ActivityId = activityId;
        }

        public string ActivityId { get; }

        public Dictionary<string, IWizardProdPage> ProdPageList { get; } = new Dictionary<string, IWizardProdPage>();

        public Dictionary<string, IWizardMobilePage> MobilePageList { get; } = new Dictionary<string, IWizardMobilePage>();

        /// <summary>The page showing, or "" before the first and after the last.</summary>
        public string CurrentPageName => currentPage?.PageName ?? "";

        public virtual void OnCreate(Layer contentlayer)
        {
            Current = this;
        }

        public virtual void OnDestory()
        {
            foreach (IWizardProdPage page in created)
            {
                page.OnDestroy();
            }
            created.Clear();
            if (Current == this) Current = null;
        }

        public virtual void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual bool OnMessageReceived(string from, string message, ref string reply)
        {
            return false;
        }

        /// <summary>The wizard enters the activity at its first page (or the named one).</summary>
        public void Start(string startPage = null)
        {
            Current = this;
            List<IWizardProdPage> pages = ProdPageList.Values.ToList();
            int index = startPage == null ? 0 : pages.FindIndex(p => p.PageName == startPage);
            Show(index < 0 ? 0 : index, PageMovingDirections.Forward);
        }

        /// <summary>A click on one of the wizard's own objects goes to the page showing.</summary>
        public void ClickObject(Components obj)
        {
            currentPage?.OnWizardObjectClick(obj);
        }

        /// <summary>Once the wizard has left the activity, a page's further requests are ignored.</summary>
        internal void Move(PageMovingDirections direction)
        {
            if (currentPage == null) return;
            List<IWizardProdPage> pages = ProdPageList.Values.ToList();
            int index = pages.IndexOf(currentPage);
            Show(direction == PageMovingDirections.Forward ? index + 1 : index - 1, direction);
        }

        private void Show(int index, PageMovingDirections direction)
        {
            List<IWizardProdPage> pages = ProdPageList.Values.ToList();
            int step = direction == PageMovingDirections.Forward ? 1 : -1;
            while (index >= 0 && index < pages.Count && pages[index].WhetherSkip(direction))
            {
                Log.Write("I", "WIZARD", "skip " + pages[index].PageName);
                index += step;
            }
            IWizardProdPage previous = currentPage;
            if (previous != null)
            {
                previous.OnHide(direction);
                if (direction == PageMovingDirections.Forward) passedPages.Add(previous.PageName);
            }
            if (index < 0 || index >= pages.Count)
            {
                currentPage = null;
                Log.Write("I", "WIZARD", (direction == PageMovingDirections.Forward ? "next" : "back") + " out of " + ActivityId);
                return;
            }
            currentPage = pages[index];
            Log.Write("I", "WIZARD", "show " + currentPage.PageName);
            if (created.Add(currentPage))
            {
                currentPage.OnCreate();
            }
            IWizardProdPage shown = currentPage;
            shown.OnPagePassed(new List<string>(passedPages), direction);
            shown.OnPrepare(direction);
            shown.OnShow(direction);
            // The page-changed notice comes once the page has been shown (its animation is over).
            MainLoop.Post(() => shown.OnPageChanged(shown.PageName, previous?.PageName ?? ""));
        }
    }

    /// <summary>What a page asks of the wizard.</summary>
    public static class WizardPageControl
    {
        public static void GotoNextPage() => MainLoop.Post(() => WizardActivity.Current?.Move(PageMovingDirections.Forward));

        public static void GotoPrevPage() => MainLoop.Post(() => WizardActivity.Current?.Move(PageMovingDirections.Backward));

        public static void ExitApp()
        {
            Log.Write("I", "WIZARD", "exit");
            Tizen.Applications.Application.Current?.Exit();
        }

        public static void ControlObject(Components obj, ComponentControls control)
        {
            Log.Write("I", "WIZARD", obj + " " + control);
        }

        /// <summary>No phone is connected here: the message is only logged.</summary>
        public static void SendMessageToMobile(string message)
        {
            Log.Write("I", "WIZARD", "to mobile: " + message);
        }
    }

    /// <summary>The wizard's set-up values, read from the device store ("wizard/type", "wizard/pages"
    /// separated by ',', "wizard/start_page", "wizard/step", "wizard/step_count", "wizard/restarted").</summary>
    public static class WizardData
    {
        public static int GetWizardType() => DeviceStore.GetInt("wizard/type");

        public static void GetAllPageListFromJson(out List<string> pages)
        {
            pages = DeviceStore.GetString("wizard/pages").Split(',', global::System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static string GetStartPageParameter() => DeviceStore.GetString("wizard/start_page");

        public static int GetCurrentStepNum() => DeviceStore.GetInt("wizard/step");

        public static int GetTotalStepCount() => DeviceStore.GetInt("wizard/step_count");

        public static bool IsOOBERestarted() => DeviceStore.GetBool("wizard/restarted");
    }
}
