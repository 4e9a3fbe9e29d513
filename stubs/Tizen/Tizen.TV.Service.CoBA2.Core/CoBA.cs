// Stand-in for the CoBA framework's entry: Initialize keeps the start data; Start runs the program on
// the stand-in host (a NUI program): its callbacks (bpiMain) are called through its life, the launch
// request is handed over as AppControlEventArgs, and each component class the program added is made
// as a root component and run (see Component). The presentation library named in the start data is
// not loaded here.
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA2.Core
{
    public static class CoBA
    {
        private static CoBAApplication app;
        private static readonly List<Component> roots = new List<Component>();

        public static CoBAInitData InitData { get; private set; }

        public static void Initialize(CoBAInitData initData, long startTime = 0)
        {
            InitData = initData;
            if (!string.IsNullOrEmpty(initData?.logTag)) FSLogger.SetLogTag(initData.logTag);
            Log.Write("I", "COBA", "Initialize " + initData?.packageName);
        }

        public static void Start(string[] args)
        {
            app = new CoBAApplication();
            app.Run(args);
        }

        public static void Finish()
        {
            foreach (Component root in roots) root.OnExit();
            roots.Clear();
            Log.Write("I", "COBA", "Finish");
        }

        /// <summary>The program is hidden: it is paused, as when the platform hides its window.</summary>
        internal static void Pause() => app?.Hide();

        internal static void RunRoots()
        {
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();
            foreach (string classId in manager.ClassIds)
            {
                Component root = manager.Create(null, classId);
                roots.Add(root);
                root.OnPrepare();
                root.Run();
            }
        }

        private sealed class CoBAApplication : NUIApplication
        {
            private bool shown;

            private BPIMain Main => InitData?.bpiMain;

            protected override void OnCreate()
            {
                base.OnCreate();
                Main?.OnCreate();
                RunRoots();
                BPIFactory.GetInstance().RaiseEvent(BPIEvent.READY);
            }

            protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
            {
                base.OnAppControlReceived(e);
                var control = new Dictionary<string, string>();
                foreach (var pair in e.ReceivedAppControl.ExtraData) control[pair.Key] = pair.Value?.ToString();
                Main?.OnAppControlReceived(new AppControlEventArgs
                {
                    CallerAppId = e.ReceivedAppControl.CallerApplicationId,
                    receivedApp = e.ReceivedAppControl,
                    control = control,
                });
            }

            protected override void OnResume()
            {
                base.OnResume();
                Main?.OnResume();
                shown = true;
                Main?.OnShow();
                foreach (Component root in roots) root.OnShow();
            }

            protected override void OnPause()
            {
                Hide();
                base.OnPause();
            }

            internal void Hide()
            {
                if (!shown) return;
                shown = false;
                Main?.OnHide();
                Main?.OnPause();
            }

            protected override void OnLowMemory(LowMemoryEventArgs e)
            {
                Main?.OnLowMemory();
            }

            protected override void OnLocaleChanged(LocaleChangedEventArgs e)
            {
                Main?.OnLocaleChanged(e.Locale);
                BPIFactory.GetInstance().RaiseEvent(BPIEvent.LANGUAGE_CHANGE);
                BPIFactory.GetInstance().RaiseEvent(BPIEvent.LANGUAGE_CHANGED);
            }

            protected override void OnTerminate()
            {
                Main?.OnTerminate();
                base.OnTerminate();
            }
        }
    }
}
