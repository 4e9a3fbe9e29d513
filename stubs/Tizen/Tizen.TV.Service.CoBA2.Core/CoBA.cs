// Stand-in for the CoBA framework's entry: Initialize keeps the start data; Start runs the program on
// the stand-in host (a NUI program): its callbacks (bpiMain) are called through its life, the launch
// request is handed over as AppControlEventArgs, and each component class the program added is made
// as a root component and run (see Component). When the program's folder holds the presentation library
// named in the start data (presentationDllName, 005's ImplViewDB.dll), that library runs the program
// instead: its BPIBase made by Alloc registers the program's callbacks and runs its service app, and the
// components are written through it (see StartPresentation). Initialize loads each package of the
// component manager's loading order (see LoadPackages): the package's first class is its category, made
// as a root after the program's own. What the view reports comes as "coba …" input lines (see Input).
// Stand-in for the CoBA framework's entry: Initialize keeps the start data and loads each package of the
// component manager's loading order (see LoadPackages): the package's first class is its category, made as
// a root after the program's own. Start runs the program on the stand-in host (a NUI program): its
// callbacks (bpiMain) are called through its life, the launch request is handed over as AppControlEventArgs,
// and each root component class is made and run (see Component). When the program's folder holds the
// presentation library named in the start data (presentationDllName, 005's ImplViewDB.dll), that library
// runs the program instead: its BPIBase made by Alloc registers the program's callbacks and runs its service
// app, and the components are written through it (see StartPresentation).
// What the view reports comes as input lines (see Input): "coba select ID" (the component of that id or
// class), "coba move ID FROM TO", "coba menu ID ITEM" (its current element's menu item of that id or index),
// "coba event NAME" (a BPI event to the listeners).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        private static readonly HashSet<string> packageCategories = new HashSet<string>();

        public static CoBAInitData InitData { get; private set; }

        static CoBA()
        {
            MainLoop.AddCommand("coba", Input);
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
                if (manager.ClassIds.Count > before) packageCategories.Add(manager.ClassIds[before]);
                Log.Write("I", "COBA", "package " + package + " loaded: " + string.Join(", ", cvm.Agents.Keys));
            }
            LoadPresentation();
        }

        public static void Start(string[] args)
        {
            if (StartPresentation(args)) return;
            app = new CoBAApplication();
            app.Run(args);
        }

        public static void Finish()
        {
            foreach (Component root in roots) root.OnExit();
            roots.Clear();
            Log.Write("I", "COBA", "Finish");
        }

        /// <summary>
        /// The input line "coba …" stands for what the view reports: "coba select ID" (the component of
        /// that id, or else of that class, is selected), "coba move ID FROM TO" (it moves a child), "coba menu
        /// ID ITEM" (its menu item of that id, or else at that index, is chosen), "coba event NAME" (a
        /// platform event to the listeners).
        /// </summary>
        private static void Input(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2) return;
            if (words[0] == "event")
            {
                BPIFactory.GetInstance().RaiseEvent(Enum.Parse<BPIEvent>(words[1]));
                return;
            }
            Component comp = Component.Live().Find(c => c.ID == words[1] || c.ClassID == words[1]);
            if (comp == null)
            {
                Log.Write("W", "COBA", "no component " + words[1]);
                return;
            }
            switch (words[0])
            {
                case "select":
                    comp.Select(comp.CurrentElement);
                    break;
                case "move" when words.Length > 3:
                    comp.OnMove(int.Parse(words[2]), int.Parse(words[3]));
                    break;
                case "menu" when words.Length > 2:
                    List<MenuItem> menu = comp.CurrentElement?.Menu;
                    MenuItem item = menu?.Find(m => m.ID == words[2])
                        ?? (int.TryParse(words[2], out int index) && menu != null && index >= 0 && index < menu.Count ? menu[index] : null);
                    if (item == null) Log.Write("W", "COBA", "no menu item " + words[2] + " on " + words[1]);
                    item?.OnSelected();
                    break;
            }
        }

        /// <summary>The program is hidden: it is paused, as when the platform hides its window.</summary>
        internal static void Pause() => app?.Hide();

        internal static void RunRoots()
        {
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();
            foreach (string classId in manager.ClassIds)
            {
                if (packageChildren.Contains(classId)) continue;
                // A package's category joins the program's own category (the one plain "….category" component
                // its components made, as Home Media's d/media.category), where there is one; else it is a root.
                List<Component> own = packageCategories.Contains(classId)
                    ? Component.Live().FindAll(c => c.GetType() == typeof(Component) && c.ClassID.EndsWith(".category")) : null;
                if (own?.Count == 1)
                {
                    own[0].AddChild(manager.Create(own[0], classId));
                    continue;
                }
                Component root = manager.Create(null, classId);
                roots.Add(root);
                root.OnPrepare();
                root.Run();
            }
        }

        /// <summary>
        /// Loads the presentation library from the program's folder, as the platform's host does: its
        /// BPIBase and BPIBaseExtension (each made by its static Alloc) take BPIFactory's calls from here on.
        /// </summary>
        private static void LoadPresentation()
        {
            string name = Path.GetFileName(InitData?.presentationDllName ?? "");
            string file = Path.Combine(AppContext.BaseDirectory, name);
            if (name.Length == 0 || !File.Exists(file)) return;
            Assembly assembly = Assembly.LoadFrom(file);
            if (Alloc(assembly, typeof(BPIBase)) is not BPIBase presentation) return;
            Log.Write("I", "COBA", "presentation " + name);
            BPIFactory.SetPresentation(presentation, Alloc(assembly, typeof(BPIBaseExtension)) as BPIBaseExtension);
            // The home shell's common events bring the add-to-home requests.
            BPIFactory.GetExtInstance().SetCommonEventCallback(values => Singleton<AddToHomeManager>.GetInstance().OnCommonEvent(values));
        }

        /// <summary>With a presentation library loaded, the program's callbacks are registered with it and it runs the program.</summary>
        private static bool StartPresentation(string[] args)
        {
            BPIBase presentation = BPIFactory.Presentation;
            if (presentation == null) return false;
            Tizen.TV.Service.CoBA.Common.CustomIPC.Stub.Stub.AddInputLine();
            presentation.RegisterApp(new PresentationMain());
            presentation.RunApplication(args);
            EndProcessAfterMain();
            return true;
        }

        private static object Alloc(Assembly assembly, Type baseType)
        {
            Type type = assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && baseType.IsAssignableFrom(t));
            return type?.GetMethod("Alloc", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes)?.Invoke(null, null);
        }

        /// <summary>
        /// The platform ends the program's process when its run is over, whatever threads the library
        /// left running: a second after the run (Main's last lines), when the program is this process.
        /// </summary>
        private static void EndProcessAfterMain()
        {
            if (Assembly.GetEntryAssembly() != InitData?.bpiMain?.GetType().Assembly) return;
            new global::System.Threading.Thread(() =>
            {
                global::System.Threading.Thread.Sleep(1000);
                Console.Out.Flush();
                Console.Error.Flush();
                Environment.Exit(Environment.ExitCode);
            }) { IsBackground = true }.Start();
        }

        /// <summary>What the presentation's service app calls: the program's callbacks, and the root components run at its creation.</summary>
        private sealed class PresentationMain : BPIMain
        {
            private static BPIMain Main => InitData?.bpiMain;

            public void OnCreate()
            {
                Main?.OnCreate();
                RunRoots();
            }

            public void OnTerminate() => Main?.OnTerminate();
            public void OnLowMemory() => Main?.OnLowMemory();
            public void OnLocaleChanged(string locale) => Main?.OnLocaleChanged(locale);
            public void OnAppControlReceived(AppControlEventArgs args) => Main?.OnAppControlReceived(args);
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
