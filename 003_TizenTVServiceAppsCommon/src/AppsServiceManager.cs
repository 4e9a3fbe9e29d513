/*
 * Invokes a named CoBA service once it reports ready. InvokeService goes through
 * ATThreadManager.SendTaskToWorkerThread, so when called from the main thread the wait happens on
 * a worker thread; called from any other thread, it blocks that caller during the wait. The task
 * polls IsServiceReady once a second. When the service is ready, it invokes it either directly or
 * via SendTaskToMainThread, depending on useMainthread. If the service never becomes ready, a
 * toast popup is launched through AppsLaunchUtil instead.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsServiceManager : Singleton<AppsServiceManager>
    {
        private readonly int RETRY_MAX_NUM = 20;
        private readonly int RETRY_SLEEP_TIME_MSEC = 1000;

        private AppsServiceManager()
        {

        }

        /// <summary>
        /// Returns right away on the queued path. The service reply reaches the caller only through
        /// replyCB.
        /// </summary>
        public void InvokeService(string command, Dictionary<string, string> param, Tizen.TV.Service.CoBA.Core.ServiceManager.ReplyCallback replyCB = null, bool useMainthread = false)
        {
            AppsCommonLogger.Error("", AppsCommonDefine.LogParam);

            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                (object o) =>
                {
                    AppsCommonLogger.Error("", AppsCommonDefine.LogParam);
                    // num starts at 1 and grows after each one-second sleep, and the loop runs
                    // while num is 20 or less. That gives at most 20 readiness checks and about 20
                    // seconds of sleeping before the service is judged unavailable.
                    int num = 1;
                    bool bServiceReady = false;
                    do
                    {
                        if (Singleton<CoBA.Core.ServiceManager>.GetInstance().IsServiceReady(command))
                        {
                            bServiceReady = true;

                            if (useMainthread)
                            {
                                // The main-thread hop passes null as its data; command, param and
                                // replyCB reach the callback through the closure instead.
                                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread(
                                    (FSEventManager.Object s) =>
                                    {
                                        AppsCommonLogger.Error("Debug for #SendTaskToMainThread# start, command = ", command, AppsCommonDefine.LogParam);
                                        Singleton<CoBA.Core.ServiceManager>.GetInstance().InvokeService(command, param, replyCB);
                                        AppsCommonLogger.Error("Debug for #SendTaskToMainThread# end,  function : InvokeService", AppsCommonDefine.LogParam);
                                    }, null);
                            }
                            else
                            {
                                AppsCommonLogger.Error("Invoke Service command : ", command, AppsCommonDefine.LogParam);
                                Singleton<CoBA.Core.ServiceManager>.GetInstance().InvokeService(command, param, replyCB);
                            }
                            // The loop stops after the first successful invoke, so the service is
                            // called at most once per request.
                            break;
                        }
                        // The sleep comes after a failed check, so a service that is ready at once
                        // is invoked with no delay.
                        global::System.Threading.Thread.Sleep(RETRY_SLEEP_TIME_MSEC);
                        AppsCommonLogger.Error("service is not ready, command & retryNubm : ", command + " & " + num++, AppsCommonDefine.LogParam);
                    } while (num <= RETRY_MAX_NUM);

                    if (bServiceReady == false)
                    {
                        // The toast is an alert-syspopup launch. Its extras give the type, a
                        // localized message, a timeout of "5" and the app name shown with it.
                        AppControl appControl = new AppControl();
                        appControl.ApplicationId = "org.tizen.alert-syspopup";
                        appControl.ExtraData.Add("type", "toast");
                        appControl.ExtraData.Add("text", AppsLanguageResources.GetText("TV_SID_FEATURE_CURRENTLY_UNAVAIL_TRY_AGAIN"));
                        appControl.ExtraData.Add("timeout", "5");
                        appControl.ExtraData.Add("app_name", "com.quavilor.tv.store");
                        Singleton<AppsLaunchUtil>.GetInstance().LaunchApp(appControl);
                    }
                    // The worker delegate has a return value, but nothing is reported back, so
                    // null is returned.
                    return null;
                }, null);
        }

        /// <summary>
        /// A single readiness check with no waiting or retry, unlike InvokeService.
        /// </summary>
        public bool IsViewPluginReady(string command)
        {
            bool bIsReady = Singleton<CoBA.Core.ServiceManager>.GetInstance().IsServiceReady(command);
            AppsCommonLogger.Error("command : " + command + " & Is Service Ready? " + bIsReady, AppsCommonDefine.LogParam);
            return bIsReady;
        }
    }
}
