/*
 * Provides lazily created shared helpers for JSON parsing, input checks, time and reverse OSD,
 * each built on first access and reused after that. It also looks up an installed application's
 * version. GetAPPVersion asks the package manager first and falls back to the downloadable
 * application database when that lookup throws.
 */
using System;
using Tizen.TV.DownloadableApplications;

namespace com.quavilor.tv.CSBilling.Core
{
    public static class Utils
    {
        private static JsonParser jsonParser;
        private static InputValidationChecker inputValidationChecker;
        private static TimeUtil timeUtil;
        private static ReverseOSDUtil reverseOSDUtil;

        /// <summary>
        /// Get JSON Parser Object
        /// </summary>
        public static JsonParser JsonParser
        {
            get
            {
                // Each getter creates its helper only on the first read, and later reads return
                // the same object; the three getters below follow the same pattern.
                if (jsonParser == null)
                {
                    jsonParser = new JsonParser();
                }

                return jsonParser;
            }
        }

        public static InputValidationChecker InputValidationChecker
        {
            get
            {
                if (inputValidationChecker == null)
                {
                    inputValidationChecker = new InputValidationChecker();
                }

                return inputValidationChecker;
            }
        }

        public static TimeUtil Time
        {
            get
            {
                if (timeUtil == null)
                {
                    timeUtil = new TimeUtil();
                }

                return timeUtil;
            }
        }

        public static ReverseOSDUtil ReverseOSD
        {
            get
            {
                if (reverseOSDUtil == null)
                {
                    reverseOSDUtil = new ReverseOSDUtil();
                }

                return reverseOSDUtil;
            }
        }

        public static string GetAPPVersion(string appID)
        {
            string retVal = "";
            // The ApplicationInfo constructor runs outside the try, so a failure there reaches the
            // caller and the fallback is not tried.
            var destApp = new Tizen.Applications.ApplicationInfo(appID);
            if (null != destApp)
            {
                try
                {
                    Tizen.Applications.Package destPackage = Tizen.Applications.PackageManager.GetPackage(destApp.PackageId);
                    if (null != destPackage)
                    {
                        retVal = destPackage.Version;
                    }
                }
                catch (System.Exception e)
                {
                    // appcore-common Package.c, Application.c 에서 unregister 되어 있는 경우 조회할 수 없음.
                    // Downloadableapp 에서 조회
                    BillingLogger.Err("ex.message = " + e.Message);
                    // Reached only when the package lookup throws; the version then comes from the
                    // downloadable application record and stays empty if no record is found.
                    DownloadableApp destDApp = new AppDB().GetDownloadableApp(appID);
                    if (null != destDApp)
                    {
                        retVal = destDApp.Version;
                        BillingLogger.Info(appID + "'s appversion = " + retVal);
                    }
                }
            }
            // destApp is disposed on every path that gets here, including after the fallback.
            destApp.Dispose();
            // Returns an empty string when neither source supplies a version.
            return retVal;
        }
    }
}
