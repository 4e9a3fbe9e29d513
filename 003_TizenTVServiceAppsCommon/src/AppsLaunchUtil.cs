/*
 * Launches applications and retries up to MAX_TRY_NUM times, with no delay between attempts. The
 * AppControl overload calls AppControl.SendLaunchRequest and treats rejected, failed and timed-out
 * launches as retryable. The name overload uses AppLauncher.LaunchAppWithResult and retries while
 * it returns false. Both overloads fall back to ReplyCallback, which only logs the launch result,
 * when the caller supplies no reply callback.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsLaunchUtil : Singleton<AppsLaunchUtil>
    {
        /// <summary>
        /// With 5, a launch that keeps failing is attempted five times: num climbs from 1 to 5
        /// after each failure, and the loop stops once it reaches 5.
        /// </summary>
        private readonly int MAX_TRY_NUM = 5;//如果拉起失败，最多重试次数

        public AppsLaunchUtil()
        {
        }

        /// <summary>
        /// Returns true on the first accepted request. Returns false if appControl is null or all
        /// attempts throw one of the three caught exception types. Any other exception type leaves
        /// the method on the first attempt, without a retry.
        /// </summary>
        public bool LaunchApp(AppControl appControl, AppControlReplyCallback replyCB = null)
        {
            if (appControl == null)
            {
                AppsCommonLogger.Error("app control instance is null", AppsCommonDefine.LogParam);
                return false;
            }

            if (replyCB == null)
            {
                replyCB = ReplyCallback;
            }

            int num = 0;
            bool bRet = false;

            AppsCommonLogger.Error("Launch :", appControl.ApplicationId, AppsCommonDefine.LogParam);

            do
            {
                try
                {
                    AppControl.SendLaunchRequest(appControl, replyCB);

                    bRet = true;
                    break;
                }
                catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
                {
                    AppsCommonLogger.Error(e.Message, AppsCommonDefine.LogParam);
                }
                catch (Tizen.Applications.Exceptions.LaunchFailedException e)
                {
                    AppsCommonLogger.Error(e.Message, AppsCommonDefine.LogParam);
                }
                catch (global::System.TimeoutException e)
                {
                    AppsCommonLogger.Error(e.Message, AppsCommonDefine.LogParam);
                }

                // The retry message is also logged after the final failed attempt, even though no
                // further attempt follows.
                num++;
                AppsCommonLogger.Error("launch app failed, retry launch (retry num :)", num.ToString(), AppsCommonDefine.LogParam);

            } while (num < MAX_TRY_NUM);

            return bRet;
        }

        private void ReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            AppsCommonLogger.Error("result of app control launch : ", FSLogger.GetEnumName(result), AppsCommonDefine.LogParam);
        }

        /// <summary>
        /// Returns nothing, so a caller can't tell whether any attempt succeeded; exhausting the
        /// retries is only logged.
        /// </summary>
        public void LaunchApp(string launchAppName, Dictionary<string, string> payLoad = null, AppControlReplyCallback replyCB = null)
        {
            if (replyCB == null)
            {
                replyCB = ReplyCallback;
            }

            int num = 0;
            AppsCommonLogger.Error("Launch ", launchAppName, AppsCommonDefine.LogParam);

            do
            {
                // The boolean result is mapped to 1 or 0, and any nonzero value ends the loop as a
                // success.
                int resum = AppLauncher.LaunchAppWithResult(launchAppName, payLoad, bConfirm: false, (AppControlReplyCallback?)replyCB) ? 1 : 0;
                if (resum != 0)
                {
                    break;
                }

                num++;
                AppsCommonLogger.Error("launch app failed, retry launch (retry num :)", num.ToString(), AppsCommonDefine.LogParam);

            } while (num < MAX_TRY_NUM);
        }
    }
}
