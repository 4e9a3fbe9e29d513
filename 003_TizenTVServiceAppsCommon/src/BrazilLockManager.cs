using System;
using System.Globalization;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// When country is BR, some app action will be different with other country.
    /// BrazilLockManager will help manager this app action.
    /// </summary>
    public class BrazilLockManager
    {
        /// <summary>
        /// Instance.
        /// </summary>
        private static BrazilLockManager instance = new BrazilLockManager();

        /// <summary>
        /// BrazilLockManager Instance.
        /// </summary>
        public static BrazilLockManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// BrazilLockManager Construction.
        /// </summary>
        public BrazilLockManager()
        {
            AppsCommonLogger.Error(string.Empty);
        }

        /// <summary>
        /// Init the manager, need register call back to manage action.
        /// </summary>
        public void Init()
        {
            AppsCommonLogger.Error(string.Empty);

            if (IsAgeLockSupport())
            {
                // Registration happens once, here. If age lock is unsupported when Init runs,
                // later changes to the age lock setting are not observed.
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_AGE_LOCK, new Vconf.VconfCallBack(OnAgeLockChanged));
            }
        }

        /// <summary>
        /// Called when the age lock setting changes.
        /// </summary>
        /// <param name="node">changed node</param>
        /// <param name="userData">user data</param>
        private void OnAgeLockChanged(nint node, nint userData)
        {
            AppsCommonLogger.Error(" ");
            // The tile refresh is handed to the worker thread instead of running inside the
            // setting-change callback.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((o) =>
            {
                AppTileDataManager.Instance.UpdatePropertyForAgeLimit();
                return null;
            });
        }

        /// <summary>
        /// check the device is age lock supported or not
        /// </summary>
        /// <returns>True : age lock supported \ False :age lock not supported</returns>
        public bool IsAgeLockSupport()
        {
            bool ret = false;

            // Support holds in Brazil or when the device reports any non-empty IsAgeLock value.
            // LFD models are excluded in both cases.
            if (IsBrazilCountry() || !string.IsNullOrEmpty(AppsDeviceInfo.Instance.IsAgeLock))
            {
                if (AppsCommonFunction.IsLFDModel() == false)
                {
                    ret = true;
                    AppsCommonLogger.Error("IsAgeLockSupport = " + ret);
                }
            }

            return ret;
        }

        /// <summary>
        /// check country is brazil or not
        /// </summary>
        /// <returns>True : is brazil country \ False : is not brazil country</returns>
        public bool IsBrazilCountry()
        {
            bool ret = false;

            // The country code is read again on every call. Only the exact, case-sensitive "BR"
            // counts.
            string countryCode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE, true);
            AppsCommonLogger.Info("IsBrazilCountry() = " + countryCode);
            if (countryCode == "BR")
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// check the age lock popup needs to be shown or not
        /// </summary>
        /// <returns>True : need show popup \ False : not need show popup</returns>
        public bool IsNeedShowPopup()
        {
            AppsCommonLogger.Error(string.Empty);
            bool ret = false;

            if (IsAgeLockSupport())
            {
                string vconfAgeLimit = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK, true);
                // Null, empty and "OFF" all mean no age limit is set.
                if (vconfAgeLimit == string.Empty || string.IsNullOrEmpty(vconfAgeLimit) || vconfAgeLimit == "OFF")
                {
                    ret = false;
                    AppsCommonLogger.Error("No need display lock image~");
                }
                else
                {
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the same result as IsNeedAgeLock for the same input.
        /// </summary>
        public bool IsNeedShowLockImage(string appAge)
        {
            bool ret = false;
            if (IsNeedAgeLock(appAge))
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// check the app is need show age lock image or not
        /// </summary>
        /// <param name="appAge">the age attribute which needs to be compared.</param>
        /// <returns>True : need lock image \ False : not need lock image</returns>
        public bool IsNeedAgeLock(string appAge)
        {
            AppsCommonLogger.Info("appAge : " + appAge);
            try
            {
                if (appAge == string.Empty || string.IsNullOrEmpty(appAge))
                {
                    return false;
                }

                // A non-numeric age throws FormatException, which the catch below turns into
                // false. An age of 0 is treated as unrated and never locked.
                int intAppAge = int.Parse(appAge, CultureInfo.InvariantCulture);
                if (intAppAge == 0)
                {
                    return false;
                }
                if (IsAgeLockSupport())
                {
                    string vconfAgeLimit = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK, true);
                    if (vconfAgeLimit == string.Empty || string.IsNullOrEmpty(vconfAgeLimit) || vconfAgeLimit == "OFF")
                    {
                        AppsCommonLogger.Error("No need age lock ");
                        return false;
                    }
                    else
                    {
                        // Only the first two characters of the setting are read as the limit:
                        // "16..." gives 16. A value shorter than two characters throws and ends up
                        // as false.
                        string vconfAge = vconfAgeLimit.Substring(0, 2);
                        int intVconfAge = int.Parse(vconfAge, CultureInfo.InvariantCulture);

                        AppsCommonLogger.Error("vconfAgeLimit & appAge : " + intVconfAge + " & " + intAppAge);
                        // The comparison is inclusive. With a limit of 16, an app rated 16 or 18
                        // is locked and an app rated 14 is not.
                        if (intAppAge >= intVconfAge)
                        {
                            AppsCommonLogger.Error("need age lock");
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // Any parse or read failure leaves the app unlocked.
                AppsCommonLogger.Error("exception : " + ex.ToString());
                return false;
            }
        }
    }
}
