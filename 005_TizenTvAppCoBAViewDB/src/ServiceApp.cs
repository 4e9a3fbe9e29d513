/*
 * A Tizen service application that passes its lifecycle callbacks on to a list of registered
 * BPIMain instances and turns alert-syspopup button replies into handler calls on a stored
 * MessageBox. OnCreate walks the list as it stands at that moment, so RegisterApp must run before
 * creation for an app to get OnCreate. OnAppControlReceived copies the received extra data into a
 * string dictionary, runs message box button handlers, then hands the arguments to every
 * registered app. OnTerminate sends UNLOAD through the BPIStateManager singleton, then terminates
 * the apps and disposes the DBNotifier singleton.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    class ServiceApp : ServiceApplication
    {
        /// <summary>
        /// Receivers of the forwarded callbacks, called in registration order.
        /// </summary>
        List<BPIMain> apps;
        private Delegate idleEventDelegate;
        private delegate void idleCallbackFunctionDelegate();
        CheckShowStatusHandler ShowStatusHandler;
        public event BPIEventDelegate BpiEvent;
        private ServiceApp serviceApp = null;
        private bool IsRegisterPowerCallBack = false;
        private MessageBox messageBox = null;

        public ServiceApp()
        {
            apps = new List<BPIMain>();
        }

        public void Init()
        {
            FSLogger.DebugC("");
        }

        public static bool FileExist(string str)
        {
            return File.Exists(str);
        }

        public void RegisterApp(BPIMain app)
        {
            FSLogger.DebugC("");
            // There is no duplicate check, so registering the same instance twice makes it receive
            // each callback twice.
            this.apps.Add(app);
        }

        protected override void OnCreate()
        {
            FSLogger.DebugC("[PERFORMANCE_TEST]: OnCreate");
            base.OnCreate();
            FSLogger.DebugC("[PERFORMANCE_TEST]: base.OnCreate");

            using (new CheckTime("CT:ServiceApp On Create"))
            {
                FSLogger.DebugC("[PERFORMANCE_TEST]:");
                Init();
                FSLogger.DebugC("[PERFORMANCE_TEST]: Init");

                apps.ForEach(s => s.OnCreate());
            }
            FSLogger.DebugC("[PERFORMANCE_TEST]: ServiceApp.OnCreate - END");
        }

        protected override void OnTerminate()
        {
            using (new CheckDeadlock("OnTerminate"))
            {
                FSLogger.DebugC("OnTerminate");
                // UNLOAD goes out before any registered app's OnTerminate runs and before
                // DBNotifier is disposed.
                Singleton<BPIStateManager>.GetInstance().SendBpiEvent(BPIEvent.UNLOAD);

                GC.SuppressFinalize(this);

                apps.ForEach(s => s.OnTerminate());
                Singleton<DBNotifier>.GetInstance().Dispose();
                base.OnTerminate();
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            FSLogger.DebugC("OnLowMemory ");
            // The apps are notified before the base handler runs here, while OnLocaleChanged calls
            // the base handler first.
            apps.ForEach(s => s.OnLowMemory());
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            FSLogger.DebugC("OnLocaleChanged ");
            base.OnLocaleChanged(e);
            // The locale is passed as a string, or as null when the event carries no locale.
            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FSLogger.DebugC("Service .OnAppControlReceived");
            base.OnAppControlReceived(e);
            var bundle = e.ReceivedAppControl;
            var args = new AppControlEventArgs();
            args.receivedApp = bundle;
            args.CallerAppId = bundle?.CallerApplicationId;
            // Extra data is read only when the received control is an AppControl; otherwise the
            // dictionary stays empty.
            var extraData = (bundle as AppControl)?.ExtraData;
            args.control = new Dictionary<string, string>();
            if (extraData?.GetKeys() != null)
            {
                foreach (string key in extraData?.GetKeys())
                {
                    string tmpValue = null;
                    // If TryGet fails, tmpValue stays null and a null value is stored under the
                    // key.
                    extraData.TryGet(key, out tmpValue);

                    FSLogger.DebugC("=========> {0}, {1}", key, tmpValue);
                    args.control.Add(key, tmpValue);

                    // Only a "button" key from the alert-syspopup caller counts as a message box
                    // reply, and its value is the button index as a string.
                    if ((key == "button") && (bundle?.CallerApplicationId == "org.tizen.alert-syspopup"))
                    {
                        OnMessageBoxSelect(tmpValue);
                    }
                }
            }
            // The apps get the arguments after any button handler has already run.
            apps.ForEach(s => s.OnAppControlReceived(args));
        }

        public void SetServiceAppHander(ref ServiceApp app)
        {
            serviceApp = app;
        }

        public void TriggerBpiEvent(BPIEvent e)
        {
            BpiEvent?.Invoke(e);
        }

        public void SetMessageBoxInstance(MessageBox messageBox)
        {
            this.messageBox = messageBox;
        }

        private void OnMessageBoxSelect(string value)
        {
            try
            {
                FSLogger.DebugC("OnMessageBoxSelect: button index: {0}", value);
                // Without a stored MessageBox the reply is ignored.
                if (messageBox == null)
                {
                    return;
                }
                // Only "0" and "1" are mapped to the first and second button; "2" throws, and so
                // does an index past the end of ListButtons. The catch below logs it, so the reply
                // is dropped.
                switch (value)
                {
                    case "0":
                        messageBox.ListButtons()[0].Handler()?.Invoke();
                        break;
                    case "1":
                        messageBox.ListButtons()[1].Handler()?.Invoke();
                        break;
                    default:
                        throw new Exception("It is not supported ask to alert-syspopup");

                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Callback function names; each constant's value equals its field name.
    /// </summary>
    static class FunctionName
    {
        public const string OnShow = "OnShow";
        public const string OnHide = "OnHide";
        public const string OnFocused = "OnFocused";
        public const string OnUnfocused = "OnUnfocused";
        public const string OnSelected = "OnSelected";
        public const string OnMenuSelected = "OnMenuSelected";
        public const string OnMove = "OnMove";
        public const string OnBPIEvent = "OnBPIEvent";
        public const string InvokeReplyCB = "InvokeReplyCB";
        public const string InvokeMsgBoxButtonCB = "InvokeMsgBoxButtonCB";
        public const string OnCompEvents = "OnCompEvents";
        public const string CommonEvent = "CommonEvent";
    }
}
