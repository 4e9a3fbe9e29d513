/*
 * Wraps the Hybridcast live API in a single shared object that stores and reads MSO/provider
 * settings and keeps the MBR activity bindings of set-top-box sources in step with them. Outgoing
 * settings are split between the fixed fields of LiveMSOConfigAttribute and a JSON string in
 * AdditionalInfoWithJsonFormat, and GetMsoConfig rebuilds a SettingViewInfo from both. Init must
 * run first, because it obtains tvLiveApi and then seeds CommonData.curSettingViewInfo, which the
 * other methods read. The cached settings in CommonData (current, primary, secondary) are shared
 * with the rest of the program. Most methods catch and log exceptions instead of passing them to
 * the caller.
 */
using CSServiceProvider.Common;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.System.Mbr;

namespace CSServiceProvider.Model
{
    /// <summary>
    /// Settings written here go to live content activity 0 unless SetMsoConfig is given another
    /// activity, and GetMsoConfig always reads activity 0.
    /// </summary>
    public class SliveProvider
    {
        /// <summary>
        /// Created eagerly, and several methods call through Instance instead of this; both refer
        /// to the same object as long as callers use Instance.
        /// </summary>
        public static SliveProvider Instance { get; } = new SliveProvider();

        /// <summary>
        /// Null until Init succeeds. Calls made with ?. are skipped before then, while calls
        /// without it throw and are logged by the surrounding catch.
        /// </summary>
        ILive? tvLiveApi;

        /// <summary>
        /// S-live instance initialization
        /// </summary>
        public void Init()
        {
            SPLog.Err();
            try
            {
                // This must come first because GetMsoConfig and ReSetRemoteContentEnv, called
                // below, both go through tvLiveApi.
                tvLiveApi = HybridcastAPIFactory.GetLiveAPI();
                // The current setting is created only if missing, so that ObjectCopy and
                // GetLocationInfor get a non-null target; an existing object is reused.
                if (CommonData.curSettingViewInfo == null)
                {
                    CommonData.curSettingViewInfo = new SettingViewInfo();
                }
                // The stored activity-0 configuration is read back and passed to ObjectCopy, with
                // the current setting as the first argument.
                VconfUtil.ObjectCopy(CommonData.curSettingViewInfo, GetMsoConfig());
                // The current setting is passed by ref, so the location helper may replace the
                // object itself as well as its fields.
                CCommonUtil.GetLocationInfor(ref CommonData.curSettingViewInfo);
                // The country check runs last because its reset path reads
                // CommonData.curSettingViewInfo, which must exist by then.
                Instance.ReSetRemoteContentEnv();


            }
            catch (System.Exception e)
            {
                // A failure part way leaves the earlier steps in place; for example, if GetLiveAPI
                // throws, tvLiveApi stays null.
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// This function set the MSO setting information to S-live API
        /// </summary>
        /// <param name="settingInfo">setting information</param>
        /// <param name="eActivity">default 0 </param>
        public void SetMsoConfig(SettingViewInfo settingInfo, LiveContentActivity eActivity = LiveContentActivity.CONTENT_ACTIVITY_0)
        {
            try
            {
                // Serializing and then parsing again yields indented JSON for the log; it does not
                // change settingInfo.
                SPLog.All(JsonNode.Parse(JsonSerializer.Serialize(settingInfo))?.ToString());
                // When the new setting is not of STB type, the activity ID bound to the previously
                // stored source is released, provided CheciIfHdmiSource accepts that source.
                if (settingInfo.eTvSourceType != TvSourceType.eTvSourceStb)
                {
                    SPLog.Err("Not STB.");

                    // This read must happen before SetRemoteContentConfigByActivityID below, which
                    // overwrites the stored activity-0 configuration.
                    SettingViewInfo settingViewInfo = Instance.GetMsoConfig();
                    if (CCommonUtil.CheciIfHdmiSource(settingViewInfo.eTvSource))
                    {
                        SPLog.Err("preSource is STB, delete it.");
                        MBRActivityID activityID = GetActivityIDBySourceID(settingViewInfo.eTvSource);
                        SPLog.Err("DeleteActivityID called !");
                        // A failed deletion is only logged; the new configuration is still
                        // written.
                        if (!tvLiveApi.DeleteActivityID(activityID))
                        {
                            SPLog.Err("Failed to DeleteActivityID !");
                        }
                    }
                }
                LiveMSOConfigAttribute config = new LiveMSOConfigAttribute();
                config.Headend = settingInfo.strHeadEnd;
                config.ZipCode = settingInfo.strCityZipCode;
                config.SourceType = settingInfo.eTvSource;
                config.AntennaMode = settingInfo.antennaMode;
                config.ServiceMode = settingInfo.serviceMode;
                config.DeviceType = settingInfo.strDeviceType;

                // The remaining fields travel as a JSON string. Its key names must match the
                // properties of LiveMSOAdditionInfor that GetMsoConfig deserializes, and enums are
                // stored as ints. strHeadendId duplicates Headend; GetMsoConfig takes the headend
                // from the attribute field.
                JsonObject jsonObj = new JsonObject();
                jsonObj["eTvSource"] = (int)settingInfo.eTvSource;
                jsonObj["strCityName"] = settingInfo.strCityName;
                jsonObj["strMsoName"] = settingInfo.strMsoName;
                jsonObj["strMsoId"] = settingInfo.strMsoId;
                jsonObj["strMsoType"] = settingInfo.strMsoType;
                jsonObj["strMbrName"] = settingInfo.strMbrName;
                jsonObj["strHeadendId"] = settingInfo.strHeadEnd;
                jsonObj["strHeadendCity"] = settingInfo.strHeadEndCity;
                jsonObj["strDeviceType"] = settingInfo.strDeviceType;
                jsonObj["strLineUpID"] = settingInfo.strLineUpID;
                jsonObj["strProviderName"] = settingInfo.strProviderName;
                jsonObj["eTvSourceType"] = (int)settingInfo.eTvSourceType;
                // For RVU the source string is the fixed literal "RVU" instead of one derived from
                // the source and its type.
                if (settingInfo.eTvSourceType == TvSourceType.eTvSourceRVU)
                {
                    SPLog.Err("Set RVU");
                    jsonObj["strTvSource"] = "RVU";
                }
                else
                {
                    string sourceStr = CCommonUtil.GetSourceStr(settingInfo.eTvSource, settingInfo.eTvSourceType);
                    jsonObj["strTvSource"] = sourceStr;
                }

                config.AdditionalInfoWithJsonFormat = jsonObj.ToString();

                SPLog.All(JsonNode.Parse(JsonSerializer.Serialize(config))?.ToString());

                // eActivity selects the slot. The returned flag is only logged, so the caching
                // below happens even when the write fails.
                bool ret = tvLiveApi.SetRemoteContentConfigByActivityID(eActivity, config);
                SPLog.Err("ret: " + ret);
                // Activity 0 updates the primary cache and activity 1 the secondary cache. Any
                // other activity value is written to the API but not cached.
                if (eActivity == LiveContentActivity.CONTENT_ACTIVITY_0)
                {
                    if (CommonData.primarySettingViewInfo == null)
                    {
                        CommonData.primarySettingViewInfo = new SettingViewInfo();
                    }
                    VconfUtil.ObjectCopy(CommonData.primarySettingViewInfo, settingInfo);
                }
                else if (LiveContentActivity.CONTENT_ACTIVITY_1 == eActivity)
                {
                    if (CommonData.secondarySettingViewInfo == null)
                    {
                        CommonData.secondarySettingViewInfo = new SettingViewInfo();
                    }
                    VconfUtil.ObjectCopy(CommonData.secondarySettingViewInfo, settingInfo);
                }
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// This function get the MSO setting information from S-live API
        /// </summary>
        /// <returns>SettingViewInfo</returns>
        public SettingViewInfo GetMsoConfig()
        {
            SPLog.Err();
            // Fields that neither the attribute nor the JSON supply keep the defaults of a new
            // SettingViewInfo.
            SettingViewInfo settingInfo = new SettingViewInfo();
            try
            {
                LiveMSOConfigAttribute attribute = new LiveMSOConfigAttribute();
                // With no API, the call is skipped and the attribute keeps its freshly constructed
                // values, so the result holds those defaults.
                tvLiveApi?.GetLiveContentConfig(LiveContentActivity.CONTENT_ACTIVITY_0, out attribute);
                SPLog.All(JsonNode.Parse(JsonSerializer.Serialize(attribute))?.ToString());

                // The JSON part is optional. When it is null or empty, only the fixed attribute
                // fields below are copied.
                if (!String.IsNullOrEmpty(attribute.AdditionalInfoWithJsonFormat))
                {
                    // System.Text.Json matches property names case-sensitively by default.
                    // Malformed JSON throws, and the catch then returns an empty setting,
                    // discarding the fixed fields as well.
                    var additionInfor = JsonSerializer.Deserialize<LiveMSOAdditionInfor>(attribute.AdditionalInfoWithJsonFormat);
                    if (additionInfor != null)
                    {
                        settingInfo.strCityName = additionInfor.strCityName;
                        settingInfo.strMsoName = additionInfor.strMsoName;
                        settingInfo.strMsoId = additionInfor.strMsoId;
                        settingInfo.strMsoType = additionInfor.strMsoType;
                        settingInfo.strLineUpID = additionInfor.strLineUpID;
                        settingInfo.strProviderName = additionInfor.strProviderName;
                        settingInfo.eTvSourceType = additionInfor.eTvSourceType;
                        settingInfo.strTvSource = additionInfor.strTvSource;
                        settingInfo.strMbrName = additionInfor.strMbrName;
                        settingInfo.strHeadEndCity = additionInfor.strHeadendCity;
                    }
                }
                // The activity is always reported as 0 because only that slot is read.
                settingInfo.liveActivityID = LiveContentActivity.CONTENT_ACTIVITY_0;
                settingInfo.strHeadEnd = attribute.Headend;
                settingInfo.strCityZipCode = attribute.ZipCode;
                settingInfo.eTvSource = attribute.SourceType;
                settingInfo.antennaMode = attribute.AntennaMode;
                settingInfo.serviceMode = attribute.ServiceMode;
                settingInfo.strDeviceType = attribute.DeviceType;
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
                // On error a fresh empty setting is returned, never a partly filled one.
                return new SettingViewInfo();
            }
            return settingInfo;
        }

        /// <summary>
        /// This function update the cached MSO setting
        /// </summary>
        public void UpdateCachMsoConfig()
        {
            try
            {
                SPLog.Start();
                // Refreshes the primary cache from what the live API currently stores for activity
                // 0, which is the slot SetMsoConfig caches into primary by default.
                VconfUtil.ObjectCopy(CommonData.primarySettingViewInfo, GetMsoConfig());
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// This function retrieve the countryCode and languageCode used by the S-live.
        /// </summary>
        /// <param name="strCountryInfo">The retrieved country code will be stored in this parameter</param>
        /// <param name="strLanguageInfo">The retrieved language code will be stored in this parameter</param>
        public void GetRemoteContentEnv(ref string strCountryInfo, ref string strLanguageInfo)
        {
            try
            {
                SPLog.Start();
                // The arguments are ref, so when tvLiveApi is null the caller's values stay
                // unchanged; the log then shows the values the caller passed in.
                tvLiveApi?.GetRemoteContentEnv(ref strCountryInfo, ref strLanguageInfo);
                SPLog.Err("country:" + strCountryInfo + ",language:" + strLanguageInfo);
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Set the contryCode and languageCode used by the S-live
        /// </summary>
        /// <param name="country">contryCode</param>
        /// <param name="language">languageCode </param>
        public void SetRemoteContentEnv(string country, string language)
        {
            try
            {
                SPLog.Err("country:" + country + ",language:" + language);
                // The result is only logged; callers get no indication of failure.
                bool bRet = tvLiveApi.SetRemoteContentEnv(country, language);
                SPLog.Err("bRet = " + bRet);
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Reset RemoteContentEnvvironment(country)
        /// </summary>
        public void ReSetRemoteContentEnv()
        {
            try
            {
                SPLog.Start();
                // Both values start empty, so an empty country after the call means the API
                // supplied none, was missing, or threw.
                string sModel = string.Empty;
                string sLanguage = string.Empty;
                string countryFromTermsPage = VconfUtil.GetCountryCodeFromTermsPage();
                GetRemoteContentEnv(ref sModel, ref sLanguage);

                // Fallback: when the live API gives no country, the strCountry field of the
                // SmartHub provider-setup vconf record is used.
                if (sModel == string.Empty)
                {
                    sModel = VconfUtil.GetStringField("db/menu/smarthub/setup_provider", "strCountry");
                }
                SPLog.Err("strTermsCountry: " + countryFromTermsPage + ",strSmartHubCountry:" + sModel);

                // The comparison is ordinal and case-sensitive. For example, a terms country of
                // "US" against a stored "CA" triggers the reset, while two empty strings count as
                // equal and skip it.
                if (countryFromTermsPage != sModel)
                {
                    // A fresh config is passed to SetZipCodeInfo and SetLineUpInfo on the current
                    // setting and flagged to clear the zip code. It is then written to activity 0,
                    // to vconf and to MBR, in the same order SetFixedMsoData uses.
                    SettingViewInfo config = new SettingViewInfo();
                    CommonData.curSettingViewInfo.SetZipCodeInfo(config);
                    CommonData.curSettingViewInfo.SetLineUpInfo(config);
                    config.bClrZipCode = true;
                    Instance.SetMsoConfig(config);
                    CCommonUtil.SetVconfsConfig(config, CommonData.primarySettingViewInfo);
                    MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, config);
                    // Writing the terms country last makes the next call compare equal and skip
                    // the reset. The language is passed as an empty string.
                    SetRemoteContentEnv(countryFromTermsPage, "");
                }
                // The cache refresh runs whether or not the reset branch was taken.
                UpdateCachMsoConfig();
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }


        /// <summary>
        /// Fills SettingInfo from the lineup entry at index and commits it to the live API, vconf
        /// and MBR. Because SettingInfo is passed by ref, the caller sees every field this method
        /// sets.
        /// </summary>
        public void SetFixedMsoData(ref SettingViewInfo SettingInfo, int index = 0)
        {
            try
            {
                SPLog.Start();
                // The recommendation list is preferred. The filter result is used when that list
                // is null or too short; for example, index 0 with an empty recommendation list
                // falls back to the filter.
                List<LineupInfo> lineupInfos = RecommenderUtil.Instance.GetRecommendationList();
                if (lineupInfos == null || lineupInfos.Count <= index)
                {
                    lineupInfos = Filter.Instance.GetFilterResult();
                }

                // If neither list has an entry at index, the provider and lineup fields keep
                // whatever the caller supplied.
                if (lineupInfos != null && lineupInfos.Count > index)
                {
                    SettingInfo.strProviderName = lineupInfos[index].deviceDisplayName;
                    SettingInfo.strMsoName = lineupInfos[index].msoName;
                    SettingInfo.strMsoId = lineupInfos[index].msoID;
                    SettingInfo.strMbrName = lineupInfos[index].msoMbrName;
                    SettingInfo.strLineUpID = lineupInfos[index].lineupID;
                    SettingInfo.strHeadEnd = lineupInfos[index].headendID;
                    SettingInfo.strHeadEndCity = lineupInfos[index].headendCity;
                    SettingInfo.strDeviceType = lineupInfos[index].deviceType;
                }

                // RVU always gets MSO type "RVU". Other types take the entry's service type only
                // when the entry exists.
                if (SettingInfo.eTvSourceType == TvSourceType.eTvSourceRVU)
                {
                    SettingInfo.strMsoType = "RVU";
                }
                else
                {
                    if (lineupInfos != null && lineupInfos.Count > index)
                    {
                        SettingInfo.strMsoType = lineupInfos[index].msoServiceType;
                    }
                }
                // Only string.Empty counts as missing here; a null zip code is left as is. The
                // primary cache's zip code and city are preferred, and a location lookup is the
                // last resort.
                if (SettingInfo.strCityZipCode == string.Empty)
                {
                    if (CommonData.primarySettingViewInfo.strCityZipCode == string.Empty)
                    {
                        CCommonUtil.GetLocationInfor(ref SettingInfo);
                    }
                    else
                    {
                        SettingInfo.strCityZipCode = CommonData.primarySettingViewInfo.strCityZipCode;
                        SettingInfo.strCityName = CommonData.primarySettingViewInfo.strCityName;
                    }
                }
                // The null-conditional chain leaves strGuideAct null when there is no API request
                // object, no configuration response or no sp_config.
                SettingInfo.strGuideAct = ApiRequest.Instance?.GetConfigurationResp()?.sp_config?.default_guide;

                // This tests the current setting's source type, not SettingInfo's.
                // SetMBRNetworkChannel reads the previously stored source through GetMsoConfig, so
                // it must run before SetMsoConfig below overwrites activity 0.
                if (CommonData.curSettingViewInfo.eTvSourceType == TvSourceType.eTvSourceStb)
                {
                    SPLog.Err("STB source.");
                    SetMBRNetworkChannel();
                }
                Instance.SetMsoConfig(SettingInfo);
                CCommonUtil.SetVconfsConfig(SettingInfo, CommonData.primarySettingViewInfo);
                MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, SettingInfo);
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Rebinds the STB activity: the ID of the previously stored source is deleted, then a new
        /// ID is allocated for the current source. The first failing step ends the method.
        /// </summary>
        public void SetMBRNetworkChannel()
        {
            try
            {
                // A popup method of "second_yes" skips the rebinding entirely.
                if (CommonData.curSettingViewInfo.strPopupMethod == "second_yes")
                {
                    SPLog.Err("strPopupMethod = second_yes");
                    return;
                }

                // The STB check maps the source itself through Filter, rather than using the
                // stored eTvSourceType.
                if (TvSourceType.eTvSourceStb != Filter.Instance.MapSourceType(CommonData.curSettingViewInfo.eTvSource))
                {
                    SPLog.Err("Not STB.");
                    return;
                }

                 //Compare with previous source & delete old actInfo
                SettingViewInfo preSettingInfo = Instance.GetMsoConfig();
                SPLog.Err(   "PreSettingInfo: " + preSettingInfo.strLineUpID + "-" + preSettingInfo.eTvSource +
                                          ",SettingInfo: " + CommonData.curSettingViewInfo.strLineUpID + "-" + CommonData.curSettingViewInfo.eTvSource);

                // This is Undefined if the lookup threw, and Undefined is still passed to the
                // deletion below.
                MBRActivityID activityID = GetActivityIDBySourceID(preSettingInfo.eTvSource);

                SPLog.Err("activityID: " + activityID);

                SPLog.Err("DeleteActivityID called !");
                // A failed deletion stops before allocation, so no new ID is requested.
                if (!tvLiveApi.DeleteActivityID(activityID))
                {
                    SPLog.Err("Failed to DeleteActivityID !");
                    return;
                }

                 //Allocate ID to new activity
                SPLog.Err("AllocateActivityIDBySourceID called !");
                // activityID is reused as the ref output. Allocation counts as failed when the
                // call returns false or leaves the ID Undefined.
                if (!tvLiveApi.AllocateActivityIDBySourceID(CommonData.curSettingViewInfo.eTvSource, ref activityID) || activityID == MBRActivityID.Undefined)
                {
                    SPLog.Err("Failed to AllocateActivityIDBySourceID !");
                    return;
                }

                SPLog.Err("SetMBRNetworkChannel successed");
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// This function get activityID by sourceID
        /// </summary>
        /// <returns>MBRActivityID</returns>
        public MBRActivityID GetActivityIDBySourceID(Source source)
        {
            // Undefined is returned if the API call throws. bRet is only logged, so callers see
            // only the ID.
            MBRActivityID activityID = MBRActivityID.Undefined;
            bool bRet = true;
            try
            {
                bRet = tvLiveApi.GetActivityIDBySourceID(source, ref activityID);
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
            SPLog.Err("activityID = " + activityID + ",bRet = " + bRet);
            return activityID;
        }

        /// <summary>
        /// This function combining sourceID with DTV as one activity 
        /// </summary>
        public void AppendSourceIDIntoActivityID()
        {
            try
            {
                // Only sources that Filter maps to STB are combined; any other type does nothing.
                TvSourceType type = Filter.Instance.MapSourceType(CommonData.curSettingViewInfo.eTvSource);
                if (TvSourceType.eTvSourceStb == type)
                {
                    // The activity of the current source is fetched together with the full
                    // activity list; both must be present to continue.
                    ActivityInfoUnit sourceActivityInfo = MbrApi.GetActivityInfoBySourceForStb((int)CommonData.curSettingViewInfo.eTvSource);
                    ActivityInfo activityInfo = MbrApi.GetActivityInfo();

                    if (sourceActivityInfo != null && activityInfo != null)
                    {
                        // The ID of the current source's activity is the one other sources are
                        // appended to.
                        MBRActivityID activityID = GetActivityIDBySourceID(CommonData.curSettingViewInfo.eTvSource);
                        SPLog.Err("activityID: " + activityID);
                        SPLog.Err("strActivity1: " + sourceActivityInfo.activityName + ",nActivityNumber: " + activityInfo.activityNumber);

                        // activityNumber must not exceed the length of activityInfoUnit; otherwise
                        // the indexing throws and the catch ends the loop early.
                        for (int i = 0; i < activityInfo.activityNumber; i++)
                        {
                            SPLog.Err("strActivity2: " + activityInfo.activityInfoUnit[i].activityName + ",videoSource: " + activityInfo.activityInfoUnit[i].videoSource);

                            // An entry matches when it shares the STB's activity name but has a
                            // different video source, that is, another input belonging to the same
                            // activity.
                            if (sourceActivityInfo.activityName == activityInfo.activityInfoUnit[i].activityName
                                && ((int)CommonData.curSettingViewInfo.eTvSource != activityInfo.activityInfoUnit[i].videoSource))
                            {

                                // IDs up to TWON get the matching source appended to the existing
                                // ID. Larger IDs get a new allocation for that source instead.
                                // Both calls take activityID by ref, so a changed ID carries into
                                // later iterations.
                                if (activityID <= MBRActivityID.TWON)
                                {

                                    SPLog.Err("AppendSourceIDIntoActivityID called !");
                                    Source videoSource = (Source)activityInfo.activityInfoUnit[i].videoSource;
                                    if (!tvLiveApi.AppendSourceIDIntoActivityID(ref activityID, ref videoSource))
                                    {
                                        // Failures are only logged, and the loop continues with
                                        // the next entry.
                                        SPLog.Err("Failed to AppendSourceIDIntoActivityID !");
                                    }
                                }
                                else
                                {
                                    SPLog.Err("AllocateActivityIDBySourceID called !");
                                    if (!tvLiveApi.AllocateActivityIDBySourceID((Source)activityInfo.activityInfoUnit[i].videoSource, ref activityID))
                                    {
                                        SPLog.Err("Failed to AllocateActivityIDBySourceID !");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Returns true only in PNP or provider-recommend wizard mode, when the stored source is
        /// HDMI1 to HDMI8 and its vconf state is 2. In that case the stored MSO config is first
        /// overwritten with an empty setting.
        /// </summary>
        public bool CheckMsoSourceConnection()
        {
            try
            {
                SettingActiveData wizardEntryMode = CCommonUtil.wizardEntryMode;
                SPLog.Err("wizardEntryMode: " + wizardEntryMode);
                if (wizardEntryMode != SettingActiveData.PNP_SETTING &&
                    wizardEntryMode != SettingActiveData.PROVIDER_RECOMMEND_SETUP)
                {
                    return false;
                }

                // The -1 default never equals 2, so a stored source that is not HDMI makes the
                // method return false.
                int s = -1;
                SettingViewInfo storedconfig = Instance.GetMsoConfig();
                if (storedconfig.eTvSource == Source.HDMI1)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi1");
                }
                else if (storedconfig.eTvSource == Source.HDMI2)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi2");
                }
                else if (storedconfig.eTvSource == Source.HDMI3)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi3");
                }
                else if (storedconfig.eTvSource == Source.HDMI4)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi4");
                }
                else if (storedconfig.eTvSource == Source.HDMI5)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi5");
                }
                else if (storedconfig.eTvSource == Source.HDMI6)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi6");
                }
                else if (storedconfig.eTvSource == Source.HDMI7)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi7");
                }
                else if (storedconfig.eTvSource == Source.HDMI8)
                {
                    s = VconfUtil.GetInt("memory/sysman/hdmi8");
                }
                else
                {
                    SPLog.Err("Source of stored slive is not HDMIs");
                }
                SPLog.Err("The source state is " + s + " (disconnect:2 connect:1)");
                // State 2, logged as disconnect, replaces activity 0 with a blank setting.
                // bClrZipCode is set to false here, unlike the reset in ReSetRemoteContentEnv.
                if (s == 2)
                {
                    SettingViewInfo config = new SettingViewInfo();
                    config.bClrZipCode = false;
                    SetMsoConfig(config);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // This catch logs through SPLog.Err, and the method then returns false below.
                SPLog.Err(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// This function will reset the vconf value  
        /// </summary>
        public void ClearVconfs()
        {
            // There is no try/catch here, so an exception from these vconf writes or from the read
            // below reaches the caller.
            VconfUtil.SetString("db/ontv/support_setting", "");
            VconfUtil.SetString("db/menu/system/zip_code", "");
            VconfUtil.SetString("db/provider_setup/entered_zipcode", "");
            VconfUtil.SetString("db/menu/smarthub/setup_provider", "");
            // Reads the live API's stored configuration, which clearing the vconf keys above does
            // not change.
            SettingViewInfo slivesetting = Instance.GetMsoConfig();

            // With no lineup ID stored, nothing is written back to the live API.
            if (string.IsNullOrEmpty(slivesetting.strLineUpID)) //edge case
            {
                SPLog.Err("lineup_id & cityname is empty.");
            }
            else
            {
                // The provider and lineup data are kept while the source, type, antenna and
                // service mode come from the current setting. Writing it back also lets
                // SetMsoConfig release the old HDMI activity when the type is not STB.
                slivesetting.eTvSource = CommonData.curSettingViewInfo.eTvSource;
                slivesetting.eTvSourceType = CommonData.curSettingViewInfo.eTvSourceType;
                slivesetting.antennaMode = CommonData.curSettingViewInfo.antennaMode;
                slivesetting.serviceMode = CommonData.curSettingViewInfo.serviceMode;
                Instance.SetMsoConfig(slivesetting);
            }
        }
    }
}
