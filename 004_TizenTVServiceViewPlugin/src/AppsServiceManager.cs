/*
 * Invokes a named service once it reports ready, waiting for readiness inside a task sent through
 * ATThreadManager.SendTaskToWorkerThread. The task checks readiness up to RETRY_MAX_NUM times,
 * sleeping between failed checks. On success it calls ServiceManager.InvokeService directly or,
 * when useMainthread is set, through ATThreadManager.SendTaskToMainThread. If the service never
 * reports ready, it launches a system toast with a localized try-again text. IsViewPluginReady
 * performs a single readiness check without waiting.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.ViewPlugin
{
    public class AppsServiceManager : Singleton<AppsServiceManager>
    {
        /// <summary>
        /// With these values a service that never becomes ready is checked 20 times with a
        /// one-second sleep after each failure, so the toast appears after about 20 seconds.
        /// </summary>
        private readonly int RETRY_MAX_NUM = 20;
        private readonly int RETRY_SLEEP_TIME_MSEC = 1000;

        private AppsServiceManager()//禁止外部创建
        {
        }
        public void InvokeService(string command, Dictionary<string, string> param, ServiceManager.ReplyCallback replyCB = null, bool useMainthread = false)
        {
            VPATLogger.Error("");
            // SendTaskToWorkerThread runs this inline when the caller is not on the main thread,
            // so such a caller is blocked for the whole retry period.
            WorkerTask _sendViewPlugin_Parallel = (object o) =>
            {
                VPATLogger.Error("");
                int retryNubm = 1;
                bool findServiceReady = false;
                do
                {
                    if (Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().IsServiceReady(command))
                    {
                        findServiceReady = true;
                        if (useMainthread)
                        {
                            // command, param and replyCB are captured by the lambda; the loop
                            // breaks right after this call either way.
                            Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread((FSEventManager.Object s) =>
                            {
                                VPATLogger.Error("Debug for #SendTaskToMainThread# start, command = ", command);
                                Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().InvokeService(command, param, replyCB);
                                VPATLogger.Error("Debug for #SendTaskToMainThread# end,  function : InvokeService");
                            }, null, false, FSEventManager.Priority.High, false);
                        }
                        else
                        {
                            VPATLogger.Error("Invoke Service command : ", command);
                            Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().InvokeService(command, param, replyCB);
                        }
                        break;
                    }
                    else
                    {
                        // The sleep comes before the counter is incremented, so it also runs after
                        // the 20th failed check. Trace: the count goes from 1 to 21, then the loop
                        // exits.
                        Thread.Sleep(RETRY_SLEEP_TIME_MSEC);
                        VPATLogger.Error("service is not ready, command & retryNubm : ", command + " & " + retryNubm++.ToString());
                    }
                } while (retryNubm <= RETRY_MAX_NUM);

                // The toast text comes from AppsLanguageResources.GetText, which shows the raw SID
                // if the language resources were never loaded.
                if (!findServiceReady)
                {
                    AppControl _appControl = new AppControl();
                    _appControl.ApplicationId = "org.tizen.alert-syspopup";
                    _appControl.ExtraData.Add("type", "toast");
                    _appControl.ExtraData.Add("text", AppsLanguageResources.GetText("TV_SID_FEATURE_CURRENTLY_UNAVAIL_TRY_AGAIN"));
                    _appControl.ExtraData.Add("timeout", "5");
                    _appControl.ExtraData.Add("app_name", "com.quavilor.tv.store");
                    Singleton<AppsLaunchUtil>.GetInstance().LaunchApp(_appControl, null);
                }
                return null;
            };
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(_sendViewPlugin_Parallel);
        }

        public bool IsViewPluginReady(string command)
        {
            bool result = Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().IsServiceReady(command);
            VPATLogger.Error("command : " + command + " & Is Service Ready? " + result.ToString());
            return result;
        }
    }
}
