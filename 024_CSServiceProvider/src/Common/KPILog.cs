/*
 * Builds key=value description strings for setup-wizard page visits and choices, and writes each
 * one as a single event log entry under a common category, with a screen ID and a page ID. Page
 * logs measure whole seconds from a KpiData start time to the moment of sending and record how the
 * page was left. Event logs record the values the user selected. The current wizard entry mode is
 * turned into a control type label that goes into the page text. The five methods that write log
 * entries each catch and log their own exceptions, so a logging failure never reaches their
 * callers.
 */
using System;
using CSServiceProvider.Common;
using Tizen.TV.Logger;
using Tizen.Applications;

namespace CSServiceProvider.Common
{
    /// <summary>
    /// Holds the timing of one page. startPageTime is set to the current UTC time when the object
    /// is built, and SendKpiCommonPageLog fills in endPageTime. The shared Instance takes its start
    /// time when this class is first initialized, not when a page opens.
    /// </summary>
    public class KpiData
    {
        public DateTime startPageTime;
        public DateTime endPageTime;
        public NextStepType nextStepType;

        public KpiData()
        {
            Reset();
        }

        /// <summary>
        /// Resets only the start time; endPageTime and nextStepType keep their values.
        /// </summary>
        void Reset()
        {
            startPageTime = DateTime.UtcNow;
        }

        public static readonly KpiData Instance = new KpiData();
    }

    public class CSSPKPILog
    {
        /// <summary>
        /// One shared instance is created eagerly and returned by Instance. The constructor is
        /// public, so other instances can still be created.
        /// </summary>
        private static CSSPKPILog instance = new CSSPKPILog();
        public DateTime startPageTime;

        public static CSSPKPILog Instance
        {
            get
            {
                return instance;
            }
        }

        public CSSPKPILog()
        {
            SPLog.Info();
        }

        public DateTime GetPageStartTime()
        {
            return startPageTime;
        }

        /// <summary>
        /// Writes its result into strText through ref and returns early, leaving strText unchanged,
        /// when the control type is empty. Duration is in whole seconds, truncated by the ulong
        /// cast, so 95.8 s becomes 95. Example result: {du=95;type=init;terminate=skip}. As a side
        /// effect it sets kpiData.endPageTime.
        /// </summary>
        public void SendKpiCommonPageLog(ref string strText, NextStepType nextStepType, KpiData kpiData)
        {
            string strControlType = GetControlType(CCommonUtil.wizardEntryMode.ToString());

            if (string.IsNullOrEmpty(strControlType))
            {
                SPLog.Err("dont need sent kpi");
                return;
            }

            string strTerminateType = string.Empty;
            strTerminateType = GetTerminateType(nextStepType);

            kpiData.endPageTime = DateTime.UtcNow;
            ulong duration = (ulong)(kpiData.endPageTime - kpiData.startPageTime).TotalSeconds;

            string strDuration = string.Empty;
            strDuration += String.Format("{0}", duration);

            strText = "{du=";
            strText += strDuration;
            strText += ";";
            strText += "type=";
            strText += strControlType;
            strText += ";";
            strText += "terminate=";
            strText += strTerminateType;
            strText += "}";

            SPLog.Err("strText:" + strText);
        }

        /// <summary>
        /// Success, skip and back each map to a fixed word; any other step type gives "others".
        /// </summary>
        string GetTerminateType(NextStepType nextStepType)
        {
            string strTerminateType;
            switch (nextStepType)
            {
                case NextStepType.NEXT_STEP_SUCESS:
                    strTerminateType = "complete";
                    break;
                case NextStepType.NEXT_STEP_SKIP:
                    strTerminateType = "skip";
                    break;
                case NextStepType.NEXT_STEP_BACK:
                    strTerminateType = "previous";
                    break;
                default:
                    strTerminateType = "others";
                    break;
            }
            return strTerminateType;
        }

        /// <summary>
        /// Logs the common page text under screen L01_LOCATION and page PG024. An exception thrown
        /// while building the text is also caught here.
        /// </summary>
        public void SendKpiPG024PageLog(NextStepType nextStepType, KpiData kpiData)
        {
            try
            {
                string strText = string.Empty;
                SendKpiCommonPageLog(ref strText, nextStepType, kpiData);

                string strScreenID = "L01_LOCATION";
                string strPageID = "PG024";
                string strlogDescription = strText;

                SPLog.Info("logDescription: " + strlogDescription);

                /***** Log: 1 line begin *****/
                Logger.AddEventLogSync("21_tvpnp", strScreenID, strPageID, strlogDescription);
                /***** Log: 1 line end *****/
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Works the same way as the PG024 sender, with only the screen and page IDs changed.
        /// </summary>
        public void SendKpiPG014PageLog(NextStepType nextStepType, KpiData kpiData)
        {
            try
            {
                string strText = string.Empty;
                SendKpiCommonPageLog(ref strText, nextStepType, kpiData);

                string strScreenID = "P02_PROVIDER";
                string strPageID = "PG014";
                string strlogDescription = strText;

                SPLog.Info("logDescription: " + strlogDescription);

                /***** Log: 1 line begin *****/
                Logger.AddEventLogSync("21_tvpnp", strScreenID, strPageID, strlogDescription);
                /***** Log: 1 line end *****/
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Returns without logging when the provider name is null or empty. Unlike the other event
        /// senders, it does not look at the control type. Example text:
        /// {zc=10001;provider=P;device=D;autoselected=true}.
        /// </summary>
        public void SendKpiEvent006Log(string strzipcode, string strprovidername, string strdevicetype, string strautoselected)
        {
            try
            {
                if (string.IsNullOrEmpty(strprovidername))
                {
                    return;
                }
                string strText = string.Empty;
                strText = "{zc=";
                strText += strzipcode;
                strText += ";";
                strText += "provider=";
                strText += strprovidername == "" ? "No service provider" : strprovidername;
                strText += ";";
                strText += "device=";
                strText += strdevicetype;
                strText += ";";
                strText += "autoselected=";
                strText += strautoselected;
                strText += "}";

                SPLog.Err("text:" + strText);

                string strScreenID = "PROVIDER";
                string strPageID = "EV006";
                string strlogDescription = strText;

                SPLog.Info("logDescription: " + strlogDescription);
                Logger.AddEventLogSync("21_tvpnp", strScreenID, strPageID, strlogDescription);

                SPLog.Err("m_SendKpiLog Sent!!!");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Writes the two given values as the other and skip fields, for example {other=1;skip=0},
        /// once a control type is found.
        /// </summary>
        public void SendKpiEvent028Log(string strOther, string strSkip)
        {
            try
            {
                string strControlType = GetControlType(CCommonUtil.wizardEntryMode.ToString());

                if (string.IsNullOrEmpty(strControlType))
                {
                    return;
                }
                string strText = "";
                strText = "{other=";
                strText += strOther;
                strText += ";";
                strText += "skip=";
                strText += strSkip;
                strText += "}";

                SPLog.Err("text:" + strText);

                string strScreenID = "SPTYPE";
                string strPageID = "EV028";
                string strlogDescription = strText;

                SPLog.Info("logDescription: " + strlogDescription);
                Logger.AddEventLogSync("21_tvpnp", strScreenID, strPageID, strlogDescription);

                SPLog.Err("m_SendKpiLog Sent!!!");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Needs a non-empty zip code and a control type. The text has the form
        /// {fnlzip=zip;input=other}.
        /// </summary>
        public void SendKpiEvent082Log(string strZipcode, string strOther)
        {
            try
            {
                if (string.IsNullOrEmpty(strZipcode))
                {
                    return;
                }

                string strControlType = GetControlType(CCommonUtil.wizardEntryMode.ToString());

                if (string.IsNullOrEmpty(strControlType))
                {
                    return;
                }

                string strText = "{fnlzip=";
                strText += strZipcode;
                strText += ";";
                strText += "input=";
                strText += strOther;
                strText += "}";

                SPLog.Err("text: " + strText);

                string strScreenID = "INPUTZIP";
                string strPageID = "EV082";
                string strlogDescription = strText;
                SPLog.Info("logDescription: " + strlogDescription);
                Logger.AddEventLogSync("21_tvpnp", strScreenID, strPageID, strlogDescription);

                SPLog.Err("m_SendKpiLog Sent!!!");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Matches exact enum names as strings, so an entry mode that is renamed or added falls
        /// through to the "menu" default. Because unknown modes also get "menu", the result is
        /// never empty.
        /// </summary>
        private string GetControlType(string wizardEntryType)
        {
            SPLog.Start("wizardEntryType:" + wizardEntryType);
            string type = "";

            if (wizardEntryType == "WIZARD_PNP")
            {
                type = "init";
            }
            else if (wizardEntryType == "WIZARD_INIT_SETUP" || wizardEntryType == "WIZARD_MOBILE_INITIAL_SETUP")
            { 
                type = "menu";
            }
            else if (wizardEntryType == "WIZARD_SMARTHUB_SETUP" || wizardEntryType == "WIZARD_TV_SETUP")
            {
                type = "eden";
            }
            else if (wizardEntryType == "WIZARD_UNIVERSAL_REMOTE_SETUP")
            {
                type = "universal_remote";
            }
            else if (wizardEntryType == "WIZARD_HOTPLUG_SETUP")
            {
                type = "hot_plugin";
            }
            else
            {
                type = "menu";
            }

            SPLog.Err("type:" + type);

            SPLog.End();

            return type;
        }
    }
}
