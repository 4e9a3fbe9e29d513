/*
 * Wraps a tuning utility plug-in loaded at runtime through UtilityPlugInFactory and exposed as an
 * eagerly created singleton. The private constructor runs Init once, which stores the plug-in or
 * leaves it null; nothing else calls Init, so a failed load is never retried. Every public method
 * builds an argument array and calls plugin.CallAPI with an operation name. It then converts the
 * returned object to a channel list, service ID, channel number or success flag. A null plug-in or
 * any exception from the call or conversion is logged and mapped to a fallback: null lists, 0 IDs,
 * an empty string, false, or -1 for major and minor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    internal class TuneWrapper
    {
        private TuneWrapper()
        {
            SearchLogger.Log();
            Init();
        }

        public static TuneWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Instance field initializers have already run when the constructor calls this, so bInit
        /// is false and the load is attempted; the catch leaves plugin null on any factory
        /// exception.
        /// </summary>
        private void Init()
        {
            try
            {
                SearchLogger.E();
                if (!bInit)
                {
                    SearchLogger.Log();

                    plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn(
                            "SAFTuneUtilPlugin",
                            "com.quavilor.tv.SAFCommonPlugin",
                            "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFTuneUtilPlugin.dll",
                            "SAFTuneUtilPlugin.dll",
                            "Tizen.TV.Service.TuneUtilPlugin.TuneUtilPlugin");

                    // bInit only records the outcome; the public methods test plugin itself for
                    // null.
                    if (null == plugin)
                    {
                        SearchLogger.Log("Create TunePlugin failed.");
                        bInit = false;
                    }
                    else
                    {
                        SearchLogger.Log("Create TunePlugin success.");
                        bInit = true;
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
            }
        }

        public List<string> GetChannelNumberList()
        {
            List<string> result;

            if (plugin != null)
            {
                try
                {
                    result = new List<string>();
                    // The plug-in result is cast straight to List<string>; a different type throws
                    // InvalidCastException, which the catch turns into null, while a null result
                    // is returned as is.
                    result = (List<string>)this.plugin.CallAPI("GetChannelNumberList", null);

                    if (result != null && result.Count > 0)
                    {
                        SearchLogger.Log(" GetChannelNumberList get channel is success used slive api channelcount: " + result.Count);
                    }

                    return result;
                }
                catch (Exception e)
                {
                    SearchLogger.E(e.Message);
                    return null;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return null;
            }
        }

        public List<string> GetSourceIdList()
        {
            List<string> result;

            if (plugin != null)
            {
                try
                {
                    result = new List<string>();
                    // Same contract as GetChannelNumberList: null on failure, and a null or empty
                    // list from the plug-in is passed through unchanged.
                    result = (List<string>)this.plugin.CallAPI("GetSourceIdList", null);

                    if (result != null && result.Count > 0)
                    {
                        SearchLogger.Log(" GetSourceIDList get channel is success used slive api channelcount: " + result.Count);
                    }

                    return result;
                }
                catch (Exception e)
                {
                    SearchLogger.E(e.Message);
                    return null;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return null;
            }
        }

        public ulong GetServiceIDBYProgramID(string programSourceID)
        {
            if (plugin != null)
            {
                try
                {
                    object[] arg = new object[1];
                    arg[0] = programSourceID;
                    object ret = this.plugin.CallAPI("GetServiceIDBYProgramSourceID", arg);
                    SearchLogger.Log("result: " + (ret != null ? ret.ToString() : null));
                    // A null or non-numeric reply makes ulong.Parse throw, which is caught below,
                    // so 0 stands for both a failed lookup and an ID that parses to 0; for
                    // example, a reply of "123" yields 123.
                    ulong sid =   ulong.Parse(ret != null ? ret.ToString() : null, CultureInfo.InvariantCulture);
                    return sid;
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return 0;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return 0;
            }
        }

        public void GetMajroAndMinor(string serviceID, out int major, out int minor)
        {
            // Both outputs start at -1, so the null-plugin, null-reply and exception paths all
            // report -1.
            major = -1;
            minor = -1;
            if (plugin != null)
            {
                try
                {
                    object[] arg = new object[1];
                    arg[0] = serviceID;
                    Dictionary<string, int> number = (Dictionary<string, int>)this.plugin.CallAPI("GetMajorAndMinorBYServiceID", arg);
                    if (number == null)
                    {
                        return;
                    }

                    // TryGetValue writes 0, not -1, when a key is missing, so a reply holding only
                    // "major" gives minor 0.
                    number.TryGetValue("major", out major);
                    number.TryGetValue("minor", out minor);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
            }
        }

        public string GetChannelNumber(string serviceID)
        {
            if (plugin != null)
            {
                try
                {
                    // The reply is converted with ToString; a null reply returns null, while a
                    // missing plug-in or an exception returns an empty string.
                    string iChannelNumber = this.plugin.CallAPI("GetChannelNumber", new string[] { serviceID })?.ToString();
                    return iChannelNumber;
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return "";
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return "";
            }
        }

        public ulong GetServiceIDForTVPLUS(string serviceID, string providerId)
        {
            if (plugin != null)
            {
                try
                {
                    object[] arg = new object[2];
                    arg[0] = serviceID;
                    arg[1] = providerId;
                    string ret = this.plugin.CallAPI("GetTVPLUSServiceID", arg)?.ToString();
                    SearchLogger.Log("result: " + (ret != null ? ret.ToString() : null));
                    // Here the null check happens in the ?. chain on the call; a null string still
                    // makes Parse throw, and the method returns 0.
                    ulong sid = ulong.Parse(ret, CultureInfo.InvariantCulture);
                    return sid;
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return 0;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return 0;
            }
        }

        public bool SetTVPlusTune(string tcServiceID, string providerID, string serviceID, string linkType, string programID, string title)
        {
            if (plugin != null)
            {
                try
                {
                    object[] arg = new object[6];
                    arg[0] = tcServiceID;
                    arg[1] = providerID;
                    arg[2] = serviceID;
                    arg[3] = linkType;
                    arg[4] = programID;
                    arg[5] = title;
                    // bool.TryParse accepts "true" in any letter case and yields false for null or
                    // any other text, so a null reply reads as a failed tune.
                    bool.TryParse(this.plugin.CallAPI("SetTVPlusChannel", arg)?.ToString(), out var ret);
                    SearchLogger.Log("SetTVPlusTune  ret = " + ret.ToString());
                    return ret;
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return false;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return false;
            }
        }

        public void SetTuneWithAOVChecking(string channelNumber, string sourceId)
        {
            if (plugin != null)
            {
                try
                {
                    object[] arg = new object[2];
                    arg[0] = channelNumber;
                    arg[1] = sourceId;

                    // The reply is discarded; the caller gets no success or failure result, and
                    // only exceptions are logged.
                    this.plugin.CallAPI("SetTuneWithAOVChecking", arg);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
            }
        }

        /// <summary>
        /// Built by the type's static initializer, so the plug-in loads once, before Instance first
        /// returns.
        /// </summary>
        private static TuneWrapper instance = new TuneWrapper();
        private bool bInit = false;
        private IUtilityPlugInBase plugin = null;

        public bool IsUsedCacheMap;
    }
}
