/*
 * Holds the provider-setup screen state as SettingViewInfo records, and keeps three shared static
 * records in CommonData: a current one, a primary one and a secondary one. SettingViewInfo can be
 * reset to defaults, compared on a subset of its fields, and filled group by group from another
 * instance through its Set methods. SetCacheMsoConfig writes into the primary record.
 * GetCacheMsoConfig returns a new record filled from the primary or secondary one through
 * VconfUtil.ObjectCopy, so callers never get the shared instance itself. PKG_PATH looks up the
 * package root once and caches it.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider.Common
{
    /// <summary>
    /// Mutable record of one setup view's choices. As Reset sets them, the strings start empty and
    /// the enums start at their none, no-source or primary values.
    /// </summary>
    public class SettingViewInfo
    {
        public string strTvSource = "";
        public string strCityZipCode = "";
        public string strCityName = "";
        public string strHeadEnd = "";
        public string strHeadEndCity = "";
        public string strProviderName = "";
        public string strMbrName = "";
        public string strDeviceType = "";
        public string strGuideAct = "";
        public string strLineUpID = "";
        public string strMsoName = "";
        public string strMsoId = "";
        public string strMsoType = "";
        public string strPopupMethod = "";

        public AntennaMode antennaMode;
        public ServiceMode serviceMode;
        public LiveContentActivity liveActivityID;
        public TvSourceType eTvSourceType;
        public Source eTvSource;
        public bool bClrZipCode;
        public bool bAllLocSelected;

        public SettingViewInfo()
        {
            // Calling Reset here gives a new instance the same defaults as a reset one.
            Reset();
        }
        public void Reset()
        {
            SPLog.Start();
            liveActivityID = LiveContentActivity.Primary;
            strTvSource = "";
            strCityZipCode = "";
            strCityName = "";
            strHeadEnd = "";
            strHeadEndCity = "";
            strProviderName = "";
            strMbrName = "";
            strDeviceType = "";
            strGuideAct = "";
            strLineUpID = "";
            strMsoName = "";
            strMsoId = "";
            strMsoType = "";
            strPopupMethod = "";
            bClrZipCode = false;
            bAllLocSelected = false;
            eTvSourceType = TvSourceType.eTvSourceNone;
            eTvSource = Source.NoSource;
            antennaMode = AntennaMode.NoConnection;
            serviceMode = ServiceMode.NoSvc;
        }

        /// <summary>
        /// This overload takes a SettingViewInfo, so it is chosen only when the argument's static
        /// type is SettingViewInfo. A null argument is logged and yields false. Only twelve of the
        /// twenty-one fields are compared: the MBR name, guide action, lineup ID, the three MSO
        /// fields, popup method and both flags are ignored. Two records that differ only in those
        /// fields compare equal.
        /// </summary>
        public bool Equals(SettingViewInfo value)
        {
            if (value == null)
            {
                SPLog.Err("null reference.");
                return false;
            }

            return liveActivityID == value.liveActivityID &&
                   eTvSourceType == value.eTvSourceType &&
                   strTvSource == value.strTvSource &&
                   strHeadEnd == value.strHeadEnd &&
                   strHeadEndCity == value.strHeadEndCity &&
                   strCityZipCode == value.strCityZipCode &&
                   eTvSource == value.eTvSource &&
                   antennaMode == value.antennaMode &&
                   serviceMode == value.serviceMode &&
                   strDeviceType == value.strDeviceType &&
                   strCityName == value.strCityName &&
                   strProviderName == value.strProviderName;


        }
        /// <summary>
        /// Each Set method copies one field group from viewInfo and leaves the other fields
        /// untouched, so a record can be built up group by group: common state here, then zip code,
        /// source and lineup below.
        /// </summary>
        public void SetCommonInfo(SettingViewInfo viewInfo)
        {
            liveActivityID = viewInfo.liveActivityID;
            strGuideAct = viewInfo.strGuideAct;
            strPopupMethod = viewInfo.strPopupMethod;
            bClrZipCode = viewInfo.bClrZipCode;
            antennaMode = viewInfo.antennaMode;
            serviceMode = viewInfo.serviceMode;
        }
        public void SetZipCodeInfo(SettingViewInfo viewInfo)
        {
            strCityZipCode = viewInfo.strCityZipCode;
            strCityName = viewInfo.strCityName;
            bAllLocSelected = viewInfo.bAllLocSelected;
        }
        public void SetSourceInfo(SettingViewInfo viewInfo)
        {
            strTvSource = viewInfo.strTvSource;
            eTvSourceType = viewInfo.eTvSourceType;
            eTvSource = viewInfo.eTvSource;
        }
        /// <summary>
        /// This group includes strLineUpID, strMbrName and the MSO fields, which Equals does not
        /// compare.
        /// </summary>
        public void SetLineUpInfo(SettingViewInfo viewInfo)
        {
            strHeadEnd = viewInfo.strHeadEnd;
            strHeadEndCity = viewInfo.strHeadEndCity;
            strProviderName = viewInfo.strProviderName;
            strMbrName = viewInfo.strMbrName;
            strDeviceType = viewInfo.strDeviceType;
            strLineUpID = viewInfo.strLineUpID;
            strMsoName = viewInfo.strMsoName;
            strMsoId = viewInfo.strMsoId;
            strMsoType = viewInfo.strMsoType;
        }
    }

    public class CommonData
    {
        /// <summary>
        /// Stays null until PKG_PATH gets a non-null package. If the lookup result is null, the
        /// field stays null and the next read looks the package up again.
        /// </summary>
        static private string pkg_path = null;
        public static readonly string PKG_ID = CommonDefines.CsSp_AppID;
        /// <summary>
        /// App root directory
        /// </summary>
        public static string PKG_PATH {
            get {
                if (pkg_path == null)
                {
                    var pkg = PackageManager.GetPackage(PKG_ID);
                    pkg_path = pkg?.RootPath;
                }
                return pkg_path;
            }
        }
        public static SettingViewInfo curSettingViewInfo;
        public static SettingViewInfo primarySettingViewInfo;
        public static SettingViewInfo secondarySettingViewInfo;
        /// <summary>
        /// Runs before any static member of CommonData is used, so the three shared records are
        /// non-null from the first access unless a caller assigns null to these public fields.
        /// </summary>
        static CommonData()
        {
            SPLog.Start();
            curSettingViewInfo = new SettingViewInfo();
            primarySettingViewInfo = new SettingViewInfo();
            secondarySettingViewInfo = new SettingViewInfo();

        }
        public static void SetCacheMsoConfig(SettingViewInfo SettingInfo)
        {
            try
            {
                SPLog.Start();
                // A second-popup yes only records that answer on the primary cache and keeps its
                // other fields. Any other value replaces the whole primary record. A null
                // SettingInfo throws here and ends in the catch block, which leaves the cache
                // unchanged.
                if (SettingInfo.strPopupMethod == CommonDefines.Change_Provider_SecondPopup_Yes)
                {
                    SPLog.Err("only update strPopupMethod field");
                    primarySettingViewInfo.strPopupMethod = CommonDefines.Change_Provider_SecondPopup_Yes;
                }
                else
                {
                    // Returns every primary field to its default before the copy.
                    primarySettingViewInfo.Reset();
                    VconfUtil.ObjectCopy(primarySettingViewInfo, SettingInfo);
                }
                SPLog.Err($"strCityZipCode = {primarySettingViewInfo.strCityZipCode},bAllLocSelected = {primarySettingViewInfo.bAllLocSelected},strPopupMethod = {primarySettingViewInfo.strPopupMethod}");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Get cache config parameter
        /// </summary>
        public static SettingViewInfo GetCacheMsoConfig(LiveContentActivity eActivity = LiveContentActivity.Primary)
        {
            // Created before the try block, so the caller still gets a non-null record even when
            // the copy throws.
            SettingViewInfo viewInfo = new SettingViewInfo();
            try
            {
                SPLog.Err($"activityID:{eActivity}");

                // Secondary reads the secondary record; Primary and any other enum value read the
                // primary record.
                if (eActivity == LiveContentActivity.Primary)
                {
                    VconfUtil.ObjectCopy(viewInfo, primarySettingViewInfo);
                }
                else if (LiveContentActivity.Secondary == eActivity)
                {
                    VconfUtil.ObjectCopy(viewInfo, secondarySettingViewInfo);
                }
                else
                {
                    VconfUtil.ObjectCopy(viewInfo, primarySettingViewInfo);
                }

                SPLog.Err($"strTvSource = {viewInfo.strTvSource},strProviderName = {viewInfo.strProviderName},strCityZipCode = {viewInfo.strCityZipCode}");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
            return viewInfo;
        }
    }
}
