// Stand-in for the CoBA framework's entry: Initialize keeps the start data; Start runs the program on
// the stand-in host (a NUI program): its callbacks (bpiMain) are called through its life, the launch
// request is handed over as AppControlEventArgs, and each component class the program added is made
// as a root component and run (see Component). The presentation library named in the start data is
// not loaded here. Initialize loads each package of the component manager's loading order (see
// LoadPackages): the package's first class is its category, made as a root after the program's own.
// The presentation's selections come as input lines: "coba select ID" (the component of that id or
// class is selected on its current element), "coba menu ID N" (item N of its current element's menu).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
        private static readonly HashSet<string> packageChildren = new HashSet<string>();

        public static CoBAInitData InitData { get; private set; }

        static CoBA()
        {
            MainLoop.AddCommand("coba", line =>
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2) return;
                Component target = Component.Live().Find(c => c.ID == words[1] || c.ClassID == words[1]);
                if (target == null) return;
                if (words[0] == "select") target.OnSelected(target.CurrentElement);
                else if (words[0] == "menu" && words.Length > 2 && int.TryParse(words[2], out int index)
                    && target.CurrentElement?.Menu != null && index >= 0 && index < target.CurrentElement.Menu.Count)
                {
                    target.CurrentElement.Menu[index].OnSelected();
                }
            });
        }

        public static void Initialize(CoBAInitData initData, long startTime = 0)
        {
            InitData = initData;
            if (!string.IsNullOrEmpty(initData?.logTag)) FSLogger.SetLogTag(initData.logTag);
            Log.Write("I", "COBA", "Initialize " + initData?.packageName);
            LoadPackages();
        }

        /// <summary>
        /// Loads each package of the loading order from the program's folder: the DLL whose assembly
        /// metadata "CoBAPackage" names the package (its csproj: <c>&lt;AssemblyMetadata
        /// Include="CoBAPackage" Value="package id" /&gt;</c>); its <see cref="IComponentFactory"/>
        /// adds the package's component classes. A package not in the folder is logged and skipped.
        /// </summary>
        private static void LoadPackages()
        {
            var byPackage = new Dictionary<string, Assembly>();
            foreach (string path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    Assembly assembly = Assembly.LoadFrom(path);
                    foreach (var meta in assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
                    {
                        if (meta.Key == "CoBAPackage") byPackage[meta.Value] = assembly;
                    }
                }
                catch (Exception)
                {
                    // not a managed assembly
                }
            }
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();
            foreach (string package in manager.LoadingOrder)
            {
                if (!byPackage.TryGetValue(package, out Assembly assembly))
                {
                    Log.Write("I", "COBA", "package " + package + " not installed");
                    continue;
                }
                int before = manager.ClassIds.Count;
                var cvm = new ComponentVersionManager();
                foreach (Type type in assembly.GetTypes())
                {
                    if (!typeof(IComponentFactory).IsAssignableFrom(type) || type.IsAbstract) continue;
                    ((IComponentFactory)Activator.CreateInstance(type)).GetComponents(ref cvm);
                }
                for (int i = before + 1; i < manager.ClassIds.Count; i++) packageChildren.Add(manager.ClassIds[i]);
                Log.Write("I", "COBA", "package " + package + " loaded: " + string.Join(", ", cvm.Agents.Keys));
            }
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
                if (packageChildren.Contains(classId)) continue;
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
