/*
 * Builds and sends KPI event logs for the SSO nudge. Init records the calling app id and the nudge
 * count from the received app control. It also reads the wizard mode from vconf to set the
 * from-type, falling back to "SSO_ALONE_SETUP". These values live in static fields shared by every
 * call, so Init (or SetCaller) must run first for descriptions to carry them. SendEventLog looks
 * the category up in KpiItems for an event name and a description builder, then passes name,
 * category and description to AddEventLogSync under the "sso" service name.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Logger;
using Tizen.TV.System;

using Tizen.Applications;
using NUI = Tizen.NUI;




namespace NudgeService.Common.KPI
{
     /// <summary>
     /// A one-argument delegate. Inside this namespace it is found before System.Func, so the
     /// Func&lt;string&gt; in KpiItems means a builder that takes the caller's input string.
     /// </summary>
     public delegate TResult Func<out TResult>(string input);

     public enum KPICategory
     {
         PG061,
     }
     public enum WizardTypeEnum
     {
         WIZARD_PNP = 0,
         WIZARD_INIT_SETUP,
         WIZARD_TERMS_SETUP,
         WIZARD_SMARTHUB_SETUP,
         WIZARD_HOTPLUG_SETUP,
         WIZARD_SSO_SETUP,
         WIZARD_SSO_ALONE_SETUP,
         WIZARD_FULL_SSO_SETUP,
     }

    public class SSOKPILog
    {
        private static string LOG_SERVICE_NAME = "sso";
        private static string LOG_CS_NAME = "customizationservice";
        private static long startTime = 0;

        private static string Caller;
        /// <summary>
        /// Starts as "-1". Init overwrites it through TryGet's out parameter when ExtraData is
        /// non-null, and it is written into descriptions as nudge_no.
        /// </summary>
        private static string launchCount = "-1";
        private static string fromType;

        public static void SetCaller(string caller)
        {
            Logger.Start();
            Caller = caller;
            Logger.End();
        }

        public static string GetCaller()
        {
            Logger.Start();
            try
            {
                return Caller;
            }
            catch (Exception e)
            {
                Logger.Err(e.Message);
                return null;
            }
        }

        public static void Init(ReceivedAppControl appControl)
        {
            Logger.Start();
            if (appControl != null)
            {
                Caller = appControl.CallerApplicationId;
                // With the null-conditional, a null ExtraData skips TryGet and leaves launchCount
                // unchanged.
                appControl.ExtraData?.TryGet("NUDGE_COUNT_FOR_BUNDLE", out launchCount);
                Logger.Info("caller " + Caller + " launch count " + launchCount);
            }

            // The wizard mode is read on every Init, even when appControl is null, so fromType is
            // always set after Init returns.
            fromType = Tizen.TV.System.Vconf.GetString("memory/wizard/wizard_mode");
            if (WizardTypeMode.IsBelong(fromType))
                Logger.Info("launch by wizard");
            else
                fromType = "SSO_ALONE_SETUP";
            Logger.Info("from type is [" + fromType + "]");


            Logger.End();
        }



        public static void SendEventLog(KPICategory eEvent, string input = null)
        {
            Logger.Info("");

            // The event is sent synchronously on the calling thread.
            SendLogSync(ref eEvent, input);

        }




        private static string GetFromType()
        {
            string FromType = "fromtype=" + fromType;
            return FromType;
        }

        private static string GetLaunchType()
        {
            string launchType = "";
            // For example, Caller "A" and fromType "SSO_ALONE_SETUP" give
            // "from=A;fromtype=SSO_ALONE_SETUP".
            launchType += "from=" + Caller + ";";
            launchType += GetFromType();
            return launchType;
        }
        private static string GetLaunchTypeAppName()
        {
            string launchType = "";
            launchType += "appname=" + Caller + ";";
            launchType += GetFromType();
            return launchType;
        }


        private static string GetEVCategory(KPICategory EVID)
        {
            string EVCategory = EVID.ToString();
            return EVCategory;
        }

        private static string GetEVEventName(KPICategory EVID)
        {
            // An unregistered category yields an empty name, but SendLogSync still sends the log.
            if (!KpiItems.ContainsKey(EVID))
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }

            string EVEventName = KpiItems[EVID].Key;
            return EVEventName;
        }

        private static string GetEVDescription(KPICategory EVID, string input = null)
        {
            if (!KpiItems.ContainsKey(EVID))
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }

            // If the builder is null, the description is null rather than empty.
            string strDesc = KpiItems[EVID].Value?.Invoke(input);
            return strDesc;
        }
        /// <summary>
        /// Maps each category to its event name and description builder. PG061 is the only entry,
        /// so every other category gets empty name and description.
        /// </summary>
        private static Dictionary<KPICategory, KeyValuePair<string, Func<string>>> KpiItems = new Dictionary<KPICategory, KeyValuePair<string, Func<string>>>()
        {
            {KPICategory.PG061, KeyValuePair.Create<string, Func<string>>(ConstDefinesSub.PG061KPIName, GetLoginNudge)},
        };

        private static void SendLogSync(ref KPICategory eEvent, string input = null)
        {
            Logger.Info("");

            string EVEventName = GetEVEventName(eEvent);
            string EVCategory = GetEVCategory(eEvent);
            string EVDescription = GetEVDescription(eEvent, input);

            Logger.Info(string.Format("[Name] = {0}, [Category] = {1}, [Description] = {2}", EVEventName, EVCategory, EVDescription));
            // Logger exceptions are caught and logged here, so a failed KPI send never propagates
            // to the caller.
            try
            {
                Logger.Err("Try AddEventLogSync");
                Tizen.TV.Logger.Logger.AddEventLogSync(
                   SSOKPILog.LOG_SERVICE_NAME,
                   EVEventName,
                   EVCategory,
                   EVDescription);
            }

            catch (System.Exception e)
            {
                Logger.Err("KPI module exception = " + e.Message);
            };

        }

        public static string GetDefaultDesc(string inputs)
        {
            // Produces, for example, "{from=A;fromtype=F}" from Caller "A" and fromType "F".
            string strDesc = "{";

            strDesc += GetLaunchType() + "}";
            return strDesc;
        }

        private static string GetLoginNudge(string input)
        {
            // With input "x", launchCount "3", Caller "A" and fromType "F", this yields
            // "{x;nudge_no=3;from=A;fromtype=F}".
            string strDesc = "{" + input
            + ";nudge_no=" + launchCount + ";"
            + GetLaunchType() + "}";
            return strDesc;
        }





    }
}
