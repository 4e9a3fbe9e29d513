/*
 * Runs the full-screen search application and hosts its search UI as a plug-in. The constructor
 * picks the plug-in: for country code CN it tries a CN plug-in from two library paths and then a
 * built-in instance, and if none of these gives one it loads the general plug-in. OnCreate sets up
 * the UI framework, builds the root view and hands it to the plug-in with a hide callback;
 * app-control, pause, resume and terminate events are passed on to the plug-in. While the app is
 * resumed it disables a set of settings-menu items under its caller ID, and it removes them on
 * pause and terminate. Main flags preloading from the launch arguments before running the single
 * static instance, and Streamline wraps native profiling calls behind a switch.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System.Information;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Uix.InputMethodManager;


namespace Tizen.TV.Service.SearchAll
{
    class Program : FluxApplication
    {
        /// <summary>
        /// Identity passed to the plug-in and used as the owner key when the settings-menu items
        /// are disabled and removed again.
        /// </summary>
        private static readonly string callerID = "com.quavilor.tv.searchall";
        /// <summary>
        /// Stays null if every load attempt fails, so each lifecycle handler checks it before use.
        /// </summary>
        private UIPlugIn commonSearch = null;
        /// <summary>
        /// Static initializers run before Main, so this constructor and its plug-in choice finish
        /// before Main has read the launch arguments.
        /// </summary>
        private static Program myProgram = new Program();
        private delegate void idleCallbackFunctionDelegate();
        private Delegate idleEventDelegate;
        /// <summary>
        /// Set only by Main from the launch arguments, and read in OnCreate to skip building the UI
        /// for CN.
        /// </summary>
        private static bool isPreLoading = false;
        private string countryCode;

        public Program() : base(NUIApplication.WindowMode.Maximized, false) {
            SearchLogger.Log("init Program");
            // countryCode has not been assigned at this point, so it logs empty and the branch
            // below always reads the locale country from system settings.
            SearchLogger.Log("countryCode: " + countryCode);
            if (string.IsNullOrEmpty(countryCode))
            {
                SystemSettings.GetValueString(SystemSettingsKey.LocaleCountry, out countryCode);
                SearchLogger.Log("countryCode: " + countryCode);
            }

            // CN branding provides CNCommonsearch
            if (countryCode == "CN")
            {
                // Any exception while loading the CN plug-in sets it to null, so control falls
                // through to the general plug-in below.
                try
                {
                    FunctionProvider.Instance.PerformanceCheck("ON_CREATE_CNCOMMONSEARCH_START");
                    string pluginName = "CNCommonSearchPlugin";
                    string appID = "com.quavilor.tv.cnsearch";
                    string path = "/opt/usr/apps/com.quavilor.tv.cnsearch/shared/lib/net6.0-tizen8.0/CNCommonSearch.dll";
                    string dllName = "CNCommonSearch.dll";
                    string nameSpace = "Tizen.TV.Service.CNCommonSearch.CommonSearch";
                    commonSearch = UIPlugInFactory.Instance.CreateUIPlugIn(pluginName, appID, path, dllName, nameSpace);
                    // A null result from the first path leads to a second attempt with the same
                    // names from another library directory.
                    if (commonSearch == null)
                    {
                        path = "/opt/usr/apps/com.quavilor.tv.cnsearch/shared/lib/netcoreapp2.0/CNCommonSearch.dll";
                        SearchLogger.Log("CNsearch.dll path ==> " + path);
                        commonSearch = UIPlugInFactory.Instance.CreateUIPlugIn(pluginName, appID, path, dllName, nameSpace);
                    }

                    // When neither library path gives a plug-in, the instance returned by
                    // CNCommonSearchPlugin.GetInstance is used.
                    if(commonSearch == null)
                    {
                        commonSearch = CNCommonSearchPlugin.GetInstance();
                    }
                    FunctionProvider.Instance.PerformanceCheck("ON_CREATE_CNCOMMONSEARCH_END");
                }
                catch (Exception e)
                {
                    SearchLogger.Log("error " + e);
                    commonSearch = null;
                }
            }

            // Reached for every non-CN country and for CN when all CN attempts gave null or threw.
            if (commonSearch == null)
            {
                string pluginName = "CommonSearchPlugin";
                string appID = "com.quavilor.tv.searchall";
                string path = "/opt/usr/apps/com.quavilor.tv.searchall/shared/res/CommonSearch.dll";
                string dllName = "CommonSearch.dll";
                string nameSpace = "Tizen.TV.Service.CommonSearch.CommonSearch";
                FunctionProvider.Instance.PerformanceCheck("ON_CREATE_COMMONSEARCH_START");
                commonSearch = UIPlugInFactory.Instance.CreateUIPlugIn(pluginName, appID, path, dllName, nameSpace);
                FunctionProvider.Instance.PerformanceCheck("ON_CREATE_COMMONSEARCH_END");
            }
        }

        protected override void OnCreate()
        {
            FunctionProvider.Instance.PerformanceCheck("ON_CREATE_START");
            FunctionProvider.Instance.PerformanceCheck("INIT_FLUX_START");
            // The framework setup calls here run before base.OnCreate, and ComponentEntry.CleanUp
            // in OnTerminate undoes them.
            UIConfig.SupportPointingMode = UIConfig.PointingMode.Hybrid;
            global::Tizen.TV.FLUX.Component.ComponentEntry.Initialize();
            global::Tizen.TV.FLUX.Component.Extension.ComponentExtensionEntry.Initialize();
            FunctionProvider.Instance.PerformanceCheck("INIT_FLUX_END");
            base.OnCreate();

            SearchLogger.Log("base.OnCreate() finished");
            // The window stays hidden after creation and is only revealed when the plug-in's Show
            // runs on an app-control request.
            Window.Instance.Hide();
            FluxView rootLayout = null;
            // don't create ui when preloading CN service due to out of memory issue !!!
            if (isPreLoading == true && (countryCode == "CN"))
            {
                SearchLogger.Log("----- CN do not preload UI --------");
            }
            else {
            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_START");
            try {
                // A failed construction is logged and leaves rootLayout null; Init is still called
                // with it.
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer()) {
                    Name = "rootLayout",
                    LayoutParam = {
                        Align = Aligns.Horizontal
                    }
                };
            } catch (Exception e) {
                SearchLogger.Log("----- error : " + e);
            }
            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_END");
            }

            Window.Instance.BackgroundColor = Color.Transparent;
            // start to create common search size
            if (commonSearch != null) {
                FunctionProvider.Instance.PerformanceCheck("CREATE_COMMON_SEARCH_START");
                // HideSearchHandler is registered here as the plug-in's hide callback, so the
                // plug-in can end the app.
                commonSearch.Init(rootLayout, callerID, HideSearchHandler);
                // end to create common search size
                FunctionProvider.Instance.PerformanceCheck("CREATE_COMMON_SEARCH_END");
            }
            idleEventDelegate = new idleCallbackFunctionDelegate(IdleCallbackFunction);
            FunctionProvider.Instance.PerformanceCheck("ON_CREATE_END");
        }

        /// <summary>
        /// Default arguments allow calls with or without sender data. It stops the video player if
        /// running, lowers and hides the window, then exits; any exception is logged and the app
        /// stays alive.
        /// </summary>
        public void HideSearchHandler(object sender=null, object data=null) {
            try {
                SearchLogger.Log("search all hiden callback");
                TerminateVideoPlayerApp();
                Window.Instance.Lower();
                Window.Instance.Hide();
                Exit();
            } catch(Exception e) {
                SearchLogger.Log("got exception error : " + e.Message);
            }
        }

        /// <summary>
        /// SetData runs before Show so the plug-in displays the content of the request just
        /// received; each new request repeats both steps.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FunctionProvider.Instance.PerformanceCheck("ON_APP_CONTROL_RECEIVED_START");
            SearchLogger.Log("OnAppControlReceived");
            if(commonSearch != null) {
                commonSearch.SetData(e);
            }
            if (commonSearch != null) {
                commonSearch.Show(null);
            }
            FunctionProvider.Instance.PerformanceCheck("ON_APP_CONTROL_RECEIVED_END");
        }

        /// <summary>
        /// After pausing the plug-in, removes the menu items disabled under callerID so the
        /// settings menu is whole while search is in the background.
        /// </summary>
        protected override void OnPause()
        {
            SearchLogger.Log("OnPause");
            base.OnPause();

            if (commonSearch != null) {
                commonSearch.Pause(null);
            }
            try {
                global::System.Diagnostics.Debug.WriteLine("enable menu item start");
                SearchLogger.Log("enable menu item start");
                global::Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname(callerID);
                global::System.Diagnostics.Debug.WriteLine("enable menu item end");
                SearchLogger.Log("enable menu item end");
            } catch (Exception e) {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Removes the items already registered under callerID and then disables the nine keys
        /// listed, passing the array length as the count. In lite mode it also prelaunches the
        /// input method, and a failure there is logged and ignored.
        /// </summary>
        private void IdleCallbackFunction() {
            SearchLogger.Log("disable menu item start");
            global::Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname(callerID);
            string[] disableMenuItems = new string[] { "picturesize", "3d", "pip", "resetpicture", "broadcasting", "setup", "osd-language", "self-diagnosis-reset", "sm-zoom-to-fill" };
            global::Tizen.TV.Service.Settings.Settings.DisableItemsByList(disableMenuItems, disableMenuItems.Length, callerID);
            SearchLogger.Log("disable menu item end");

            if (FunctionProvider.Instance.IsLiteMode()) {
                SearchLogger.Log("it is lite mode, need to preload IME");
                FunctionProvider.Instance.PerformanceCheck("IMEMANAGER_PRELAUNCH_IME_START");
                try {
                    Manager.PrelaunchIME();
                } catch (Exception e) {
                    SearchLogger.Log("Catch Exception : " + e.ToString());
                }
                FunctionProvider.Instance.PerformanceCheck("IMEMANAGER_PRELAUNCH_IME_END");
            } else {
                SearchLogger.Log("it is not lite mode, not need to preload IME");
            }
        }

        /// <summary>
        /// Runs the menu-disabling step on every resume, which reverses the removal done in
        /// OnPause.
        /// </summary>
        protected override void OnResume() {
            FunctionProvider.Instance.PerformanceCheck("ON_RESUME_START");
            SearchLogger.Log("OnResume");
            base.OnResume();
            SearchLogger.Log("base.OnResume finished");
            if (commonSearch != null) {
                commonSearch.Resume(null);
            }

            IdleCallbackFunction();
            FunctionProvider.Instance.PerformanceCheck("ON_RESUME_END");
        }

        /// <summary>
        /// Stops the video player app only when it is running; the using block disposes the running
        /// context after the terminate call. Exceptions are logged and not rethrown.
        /// </summary>
        public static void TerminateVideoPlayerApp() {
            try {
                SearchLogger.E("terminate video app");

                string videoplayer = "org.tizen.mycontent-video-player-tv";
                bool videoplayerExist = ApplicationManager.IsRunning(videoplayer);
                SearchLogger.E("videoplayerExist = [" + videoplayerExist + "]");

                if (videoplayerExist == true) {
                    using (ApplicationRunningContext context = new ApplicationRunningContext(videoplayer)) {
                        SearchLogger.E(context.ApplicationId + "state is " + context.State);
                        ApplicationManager.TerminateBackgroundApplication(context);
                    }
                }
            } catch (Exception e) {
                SearchLogger.E("exceptin:" + e);
            }
        }

        /// <summary>
        /// Destroys the plug-in and clears the recycler only if a plug-in exists, then removes the
        /// disabled menu items. CleanUp and base.OnTerminate sit outside the try, so they run even
        /// if an earlier step throws.
        /// </summary>
        protected override void OnTerminate()
        {
            SearchLogger.Log("OnTerminate");
            try {
                if (commonSearch != null) {
                    commonSearch.Destroy(null);
                    commonSearch = null;
                    global::Tizen.TV.FLUX.Component.Extension.Recycler.Instance.ClearAll();
                }

                global::System.Diagnostics.Debug.WriteLine("enable menu item start");
                SearchLogger.Log("enable menu item start");
                global::Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname(callerID);
                global::System.Diagnostics.Debug.WriteLine("enable menu item end");
                SearchLogger.Log("enable menu item end");
            } catch (Exception e) {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
            global::Tizen.TV.FLUX.Component.ComponentEntry.CleanUp();
            base.OnTerminate();
            SearchLogger.Log("OnTerminate end");
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            SearchLogger.Log("OnLowMemory");
            base.OnLowMemory(e);
        }

        /// <summary>
        /// A menu-language change closes the app instead of updating the UI; a later launch builds
        /// a new instance whose constructor reads the country setting again.
        /// </summary>
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            SearchLogger.Log("menu language changed");
            try {
                SearchLogger.Log("Exit searchall.");
                TerminateVideoPlayerApp();
                Exit();
            } catch (Exception ex) {
                SearchLogger.Log("got exception error : " + ex.Message);
            }
        }


                /// <summary>
                /// Starts the component pre-initialization before Run, then searches the launch
                /// arguments for preload markers.
                /// </summary>
                static void Main(string[] args)
        {
            try {
                Streamline.Instance.AnnotateSetup();
                FunctionProvider.Instance.PerformanceCheck("MAIN");
                
                FunctionProvider.Instance.PerformanceCheck("PreInitializeAsync_START");
                global::Tizen.TV.FLUX.Component.ComponentEntry.PreInitializeAsync();
                FunctionProvider.Instance.PerformanceCheck("PreInitializeAsync_END");
                // The arguments are joined with " // " so one substring search covers them all;
                // for example, args {"a", "preloading"} give "a // preloading", which sets the
                // flag.
                string str = string.Join(" // ", args);
                SearchLogger.Log("args = " + str);
                foreach (var arg in args) {
                    SearchLogger.Log(arg);
                }

                if (str.Contains("preloading") == true)
                {
                    isPreLoading = true;
                }

                // Either of two argument forms, one of them the plain standby URI, also counts as
                // a preload launch.
                if (str.Contains("PAAAAAEEAAAQAAAAX19BUFBfU1ZDX1VSSV9fABwAAABwb3dlcjovL1BPV0VSX1NUQVRFX1NUQU5EQlkA") == true || str.Contains("power://POWER_STATE_STANDBY") == true)
                {                                
                    SearchLogger.Log("power://POWER_STATE_STANDBY flag is detected! preloading first!");
                    isPreLoading = true;
                }

                SearchLogger.Log("main function preloading == " + isPreLoading);               
                if (myProgram != null) {
                    SearchLogger.Log("myProgram runing");
                    // Run drives the lifecycle overrides above; an exception that escapes it is
                    // logged in the catch below and Main then returns.
                    myProgram.Run(args);
                }
            } catch (Exception e) {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }
    }
    /// <summary>
    /// Single shared instance whose methods forward to the native annotation library only while
    /// IS_SUPPORT_DS5 is true. That field starts false, and any exception from the native call is
    /// logged rather than thrown.
    /// </summary>
    public class Streamline
    {
        public static readonly Streamline Instance = new Streamline();
        private bool IS_SUPPORT_DS5 = false;

        public void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string tag)
        {
            try
            {
                if (IS_SUPPORT_DS5)
                {
                    Interop.SearchStreamline.AnnotateChannelColor(channel, annotateColor, tag);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }
        public void AnnotateChannelEnd(uint channel)
        {
            try
            {
                if (IS_SUPPORT_DS5)
                {
                    Interop.SearchStreamline.AnnotateChannelEnd(channel);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }
        public void AnnotateSetup()
        {
            try
            {
                if (IS_SUPPORT_DS5)
                {
                    SearchLogger.Log("");
                    Interop.SearchStreamline.AnnotateSetup();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }
        public void AnnotateEnd()
        {
            try
            {
                if (IS_SUPPORT_DS5)
                {
                    Interop.SearchStreamline.AnnotateEnd();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        /// <summary>
        /// The value is passed unchanged as a 32-bit argument to the native AnnotateChannelColor.
        /// </summary>
        public enum AnnotateColor : uint
        {
            Blue = 0xFFB5001B
        }

    }
    /// <summary>
    /// Native entry points declared through P/Invoke, grouped by the library each comes from.
    /// </summary>
    internal static class Interop
    {
        internal static class CAPI
        {
            /// <summary>
            /// Binds the C library's setenv; the bool is passed as the overwrite flag.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("libc", EntryPoint = "setenv")]
            public static extern int setenv(string name, string value, bool overwrite);
        }

        internal static class HWClockLog
        {
            /// <summary>
            /// Binds an entry point named prctl in the listed library, marshalling the string
            /// argument as a null-terminated ANSI string.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
            public static extern int prctl(int opt, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)] string input, int size);
        }

        internal static class SearchStreamline
        {
            /// <summary>
            /// Absolute path shared by the four declarations below, all using the cdecl calling
            /// convention.
            /// </summary>
            public const string libstreamline_annotate = "/usr/lib/libstreamline_annotate.so";

            [global::System.Runtime.InteropServices.DllImport(libstreamline_annotate, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelColor(uint channel, Streamline.AnnotateColor annotateColor, string str);

            [global::System.Runtime.InteropServices.DllImport(libstreamline_annotate, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelEnd(uint channel);

            [global::System.Runtime.InteropServices.DllImport(libstreamline_annotate, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern void AnnotateSetup();

            [global::System.Runtime.InteropServices.DllImport(libstreamline_annotate, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern void AnnotateEnd();
        }

    }    
}
