/*
 * Entry point and lifecycle handling for a transparent-window application. OnCreate compares the
 * default voice assistant with an expected ID and requests exit on a mismatch. Init then starts
 * components in sequence (message ports, app data, view, voice framework handlers, message
 * connection) and subscribes to the exit event. Incoming app controls either toggle the voice view
 * through "wake_up" or show a toast through "Toast". Pausing and the exit event only lower the
 * window, while OnTerminate releases the native hint library and then each manager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Service.CNCapsule
{
    class Program : FluxApplication
    {
        private static readonly string callerID = CommonDefine.APP_ID;
        private static Program myProgram = new Program();

        /// <summary>
        /// Native function bound from a shared library at a fixed absolute path. It is called only
        /// from OnTerminate.
        /// </summary>
        [DllImport("/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/lib/libhints-recommender-api.so", EntryPoint = "releaseVoiceHint")]
        internal static extern void releaseVoiceHint();

        public Program() : base(Tizen.NUI.NUIApplication.WindowMode.Transparent)
        {
            Logger.Log("");
        }

        /// <summary>
        /// Asks the current application to exit through the platform's Application object.
        /// </summary>
        public static void ExitApp()
        {
            Logger.Log("exit.");
            Tizen.Applications.Application.Current.Exit();
        }

        protected override void OnCreate()
        {
            Logger.Log("");
            if (TVStatusGetter.Instance.GetDefaultVaAppId() != CommonDefine.BIXBY_VA_APP_ID)
            {
                Logger.Log("current VA is not bixby. exit");
                ExitApp();
            }

            // base.OnCreate runs before Init, so the managers start after the base application has
            // completed its own create step.
            base.OnCreate();
            Init();
        }

        private void Init()
        {
            Logger.Log("");

            // All steps share one try block. If any step throws, the remaining steps are skipped
            // and the app requests exit.
            try
            {
                ComponentEntry.Initialize();
                MessagePortManager.Instance.Init();
                AppTabPresenter.Instance.GetAppData();
                ViewManager.Instance.Init();
                BixbyManager.Instance.Init();
                MessageConnectionStub.Instance.Init();
                // The subscription comes last, so the exit event raised by SendVoiceCommand
                // reaches OnExitProgram only after every earlier step has succeeded.
                EventMediator.ListenEvent(Events.EVENT_EXIT_PROGRAM, new _EventHandler(OnExitProgram));
            }
            catch (global::System.Exception e)
            {
                Logger.Log("Catch Exception : " + e);
                ExitApp();
            }
        }

        /// <summary>
        /// Handling the exit event only lowers the window; it does not call ExitApp.
        /// </summary>
        private void OnExitProgram(object o)
        {
            Logger.Log("");
            ViewManager.Instance.LowerWindow();
        }

        /// <summary>
        /// Visits the ExtraData keys in order. A "wake_up" key ends processing, while a "Toast" key
        /// lets the loop continue to later keys.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Log("");
            var app_control = e.ReceivedAppControl;
            if (app_control != null)
            {
                var appID = app_control.CallerApplicationId;
                Logger.Log("appID: " + appID);
                if (app_control.ExtraData != null)
                {
                    IEnumerable<string> keys = app_control.ExtraData.GetKeys();
                    if (keys != null)
                    {
                        foreach (string key in keys)
                        {
                            Logger.Log("key:" + key);
                            if (key == "wake_up")
                            {
                                string isShow = app_control.ExtraData.Get(key) as string;
                                // A missing or non-string value ends handling of the whole
                                // request, including keys not yet visited.
                                if (isShow == null) return;
                                // "1" shows the voice view and "0" hides it. Any other value
                                // changes nothing but still ends the request.
                                if (isShow == "1")
                                {
                                    Logger.Log("FarField VoiceApp Show.....");
                                    ViewManager.Instance.HandleVoiceAppShow(true);
                                }
                                else if (isShow == "0")
                                {
                                    Logger.Log("FarField VoiceApp Hide.....");
                                    ViewManager.Instance.HandleVoiceAppHide(true);
                                }
                                return;

                            }
                            else if (key == "Toast")
                            {
                                string toastType = app_control.ExtraData.Get(key) as string;
                                if (toastType == null) return;
                                // Only "NoWakeUp" shows a toast, using the text resource, popup
                                // type and 3000 given here. Other toast values are ignored.
                                if (toastType == "NoWakeUp")
                                {
                                    Logger.Log("NoWakeUp Toast Show.....");
                                    ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE,
                                        CommonDefine.toastPopupType.NoWakeup, 3000);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The window is lowered before the base pause handler runs.
        /// </summary>
        protected override void OnPause()
        {
            Logger.Log("");
            ViewManager.Instance.LowerWindow();
            base.OnPause();
        }

        protected override void OnResume()
        {
            Logger.Log("");
            base.OnResume();
        }

        /// <summary>
        /// Releases the native hint library first, then the view, message ports, voice framework
        /// and message connection. An exception in any step skips the remaining steps, including
        /// base.OnTerminate.
        /// </summary>
        protected override void OnTerminate()
        {
            try
            {
                Logger.Log("");
                releaseVoiceHint();
                ViewManager.Instance.Finish();
                MessagePortManager.Instance.Release();
                BixbyManager.Instance.Release();
                MessageConnectionStub.Instance.Finish();
                base.OnTerminate();
            }
            catch (global::System.Exception e)
            {
                Logger.Log("Catch Exception : " + e);
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            Logger.Log("");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Log("");
            base.OnLocaleChanged(e);
        }

        /// <summary>
        /// Exceptions that escape Run are only logged, so Main still returns normally.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                Logger.Log("main function");
                if (myProgram != null)
                {
                    Logger.Log("myProgram runing");
                    myProgram.Run(args);
                }
            }
            catch (global::System.Exception e)
            {
                Logger.Log("Catch Exception : " + e);
            }
        }
    }
}
