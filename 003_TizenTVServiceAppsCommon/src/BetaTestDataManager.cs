/*
 * Holds process-wide beta-test state: a dictionary of beta apps keyed by app id, a built-in app
 * map and a few strings, all public and filled by callers. The query methods answer from that
 * dictionary alone. The change handler compares it with the WAS beta-group vconf and drops
 * installed beta apps whose id no longer appears there. The package-name lookup can call
 * WasWrapper.GetPackageNameFromWas and read the entry again.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Tizen.TV.Service.AppsCommon
{
    public class BetaTestDataManager
    {
        public Dictionary<string, BetaTestAppInfo> betaAppDictionary = new Dictionary<string, BetaTestAppInfo>();
        public string BetaTermsInformation = "";
        public string tempActivateCode = "";
        public Dictionary<string, string> BuiltInAppDictionary = new Dictionary<string, string>();

        private static BetaTestDataManager instance = new BetaTestDataManager();

        public static BetaTestDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        private BetaTestDataManager()
        {
        }

        /// <summary>
        /// Ignores both pointer arguments. Does nothing when the dictionary is empty or the vconf
        /// read returns null. Presence is a substring test, so an id that appears inside a longer
        /// id in the vconf string counts as still present. Apps not found there are removed only if
        /// their beta version is marked installed.
        /// </summary>
        private void OnWasAppChanged(global::System.IntPtr node, global::System.IntPtr userData)
        {
            AppsCommonLogger.Error("");

            if (betaAppDictionary.Count > 0)
            {
                string wasInfo = VconfWrapper.GetString(AppsCommonDefine.DB_WAS_BTGID, true);
                AppsCommonLogger.Error("'db/was/btgid' value :" + wasInfo);
                foreach (KeyValuePair<string, BetaTestAppInfo> w in betaAppDictionary)
                {
                    string curBetaAppID = w.Key;
                    if (wasInfo != null)
                    {
                        int idx = wasInfo.IndexOf(curBetaAppID);
                        AppsCommonLogger.Error("idx = " + idx);
                        if (idx > -1)
                        {
                            AppsCommonLogger.Error("the cur appId " + curBetaAppID + " is still in vconf.");
                        }
                        else if (IsBetaVersionInstalled(curBetaAppID))
                        {
                            AppsCommonLogger.Error("cur appId " + curBetaAppID + " has been removed from vconf in WAS side, need refesh store ");
                            RemoveBetaTestApp(curBetaAppID);
                        }
                        else
                        {
                            AppsCommonLogger.Error("The beta version of cur appId " + curBetaAppID + " has not installed.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removing an id that is not in the dictionary does nothing.
        /// </summary>
        public void RemoveBetaTestApp(string appid)
        {
            AppsCommonLogger.Error("RemoveBetaTestApp appid = " + appid);
            if (betaAppDictionary.ContainsKey(appid))
            {
                betaAppDictionary.Remove(appid);
            }
        }

        /// <summary>
        /// Returns false both for ids not in the dictionary and for entries whose beta version is
        /// not marked installed.
        /// </summary>
        public bool IsBetaVersionInstalled(string appID)
        {
            if (betaAppDictionary.ContainsKey(appID) &&
                betaAppDictionary[appID].IsBetaVersionInstalled)
            {
                AppsCommonLogger.Error("BetaVersion Installed");
                return true;
            }
            else
            {
                AppsCommonLogger.Error("BetaVersion not Install");
                return false;
            }
        }

        public bool IsBetaTestApp(string appID)
        {
            if (betaAppDictionary.ContainsKey(appID))
            {
                AppsCommonLogger.Error("This is BetaTestApp");
                return true;
            }
            return false;
        }

        /// <summary>
        /// An app counts as built-in only when builtinApp is exactly "Y". Any other value, or an
        /// unknown id, gives false.
        /// </summary>
        public bool IsBuiltInApp(string appID)
        {
            if (betaAppDictionary.ContainsKey(appID) && (betaAppDictionary[appID].builtinApp == "Y"))
            {
                AppsCommonLogger.Error(appID + " is Built-in app");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the stored package name of a built-in app. When that name is empty, which
        /// includes every non-built-in app, it calls WasWrapper.GetPackageNameFromWas and reads the
        /// entry again. A null id, or an id missing from the dictionary, throws inside the try, and
        /// the method returns an empty string.
        /// </summary>
        public string GetNativeAppPackageName(string appID)
        {
            AppsCommonLogger.Error("appID = " + appID);
            string packageName = "";
            try
            {
                if (IsBuiltInApp(appID))
                {
                    packageName = betaAppDictionary[appID].packageName;
                }

                if (string.IsNullOrEmpty(packageName))
                {
                    AppsCommonLogger.Error("packageName is null,  try get it again.");
                    WasWrapper.GetPackageNameFromWas();
                    packageName = betaAppDictionary[appID].packageName;
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            AppsCommonLogger.Error("packageName = " + packageName);
            return packageName;
        }
    }

    /// <summary>
    /// Per-app beta record whose strings start empty and whose flags start false. The manager
    /// compares builtinApp with "Y" and reads IsBetaVersionInstalled.
    /// </summary>
    public class BetaTestAppInfo
    {
        public string appid = "";
        public string betaTargetGroupTag = "";
        public string betaAppGuide = "";
        public string builtinApp = "";
        public string packageName = "";
        public string activationcode = "";
        public bool NormalAppSupported = false;
        public string NormalAppVersion = "";
        public string BetaAppVersion = "";
        public bool IsBetaVersionInstalled = false;

        public BetaTestAppInfo()
        {
        }
    }
}
