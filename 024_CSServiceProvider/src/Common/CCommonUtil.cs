using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

using Tizen.TV.Service.Wizard;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Application;
using Tizen.TV.Network.TVConnection;
using Tizen.Applications;
using CSSPTextResources;

using Source = Tizen.TV.Broadcast.Hybridcast.Types.Source;


namespace CSServiceProvider.Common
{
    /// <summary>
    /// Static helpers that save setup choices into vconf keys and read them back. Most writers do
    /// nothing when the popup method is "second_yes".
    /// </summary>
    internal class CCommonUtil
    {
        /// <summary>
        /// Special define two items which must be added into provider lists, No.1, not found nothing in this list;No.2, I don't have any service provider; 
        /// </summary>
        public static void AppendAdditionalItems(ref List<LineupInfo> lineupList)
        {
            //add No.1 item
            LineupInfo tmpSPO1 = new LineupInfo();
            // The two entries are appended after whatever the list already holds, "not listed"
            // first. Both have deviceType "NO PROVIDER" and are told apart by msoMbrName and their
            // display text.
            tmpSPO1.msoID = "";
            tmpSPO1.msoName = TextResources.Resources.TV_SID_SERVICE_PROVIDER_NOT_LISTED;
            tmpSPO1.msoMbrName = "";
            tmpSPO1.lineupID = "";
            tmpSPO1.deviceName = TextResources.Resources.TV_SID_SERVICE_PROVIDER_NOT_LISTED;
            tmpSPO1.deviceDisplayName = TextResources.Resources.TV_SID_SERVICE_PROVIDER_NOT_LISTED;
            tmpSPO1.deviceType = "NO PROVIDER";
            lineupList.Add(tmpSPO1);
            //add No.2 item
            LineupInfo tmpSPO2 = new LineupInfo();
            tmpSPO2.msoID = "";
            tmpSPO2.msoName = TextResources.Resources.TV_SID_DONOT_HAVE_SERVICE_PROVIDER;
            tmpSPO2.msoMbrName = "no_selected_provider";
            tmpSPO2.lineupID = "";
            tmpSPO2.deviceName = TextResources.Resources.TV_SID_DONOT_HAVE_SERVICE_PROVIDER;
            tmpSPO2.deviceDisplayName = TextResources.Resources.TV_SID_DONOT_HAVE_SERVICE_PROVIDER;
            tmpSPO2.deviceType = "NO PROVIDER";
            lineupList.Add(tmpSPO2);
        }

        /// <summary>
        /// specifies the source. 
        /// </summary>
        /// <param name="source"> §ref TVsource  §deprecated 2.5 §/ref</param>
        /// <param name="tvSourceType"> §ref TvSourceType §/ref</param>
        /// <returns>source string</returns>
        public static string GetSourceStr(Source source, TvSourceType tvSourceType)
        {
            SPLog.Err( $"source : {source},tvSourceType : {tvSourceType}");

            string strSource = string.Empty;
            // Each HDMI input keeps its own number, while AV and component inputs collapse to one
            // label each.
            if (source == Source.Hdmi1)
            {
                strSource = "HDMI1";
            }
            else if (source == Source.Hdmi2)
            {
                strSource = "HDMI2";
            }
            else if (source == Source.Hdmi3)
            {
                strSource = "HDMI3";
            }
            else if (source == Source.Hdmi4)
            {
                strSource = "HDMI4";
            }
            else if (source == Source.Hdmi5)
            {
                strSource = "HDMI5";
            }
            else if (source == Source.Hdmi6)
            {
                strSource = "HDMI6";
            }
            else if (source == Source.Hdmi7)
            {
                strSource = "HDMI7";
            }
            else if (source == Source.Hdmi8)
            {
                strSource = "HDMI8";
            }
            else if(source  >= Source.Av1 &&  source <= Source.Av3)
            {
                strSource = "AV";
            }
            else if ( source  >= Source.Comp1 && source  <= Source.Comp3)
            {
                strSource = "COMP";
            }
            else if (source == Source.Antenna)
            {
                strSource = "TV";
            }
            else
            {
                // The TV source type is consulted only when the source matched none of the inputs
                // above. Anything still unmatched returns an empty string.
                if (TvSourceType.eTvSourceNoTV == tvSourceType)
                {
                    strSource = "NOTV";
                }
                else if (TvSourceType.eTvSourceRVU == tvSourceType)
                {
                    // Unlike the fixed tags above, this is a localised resource string, so its
                    // text follows the UI language.
                    strSource = TextResources.Resources.TV_SID_RVU;
                }
                else
                {
                    SPLog.Err("do nothing");
                }
            }
            return strSource;
        }

        /// <summary>
        /// Check if is a HDMI source
        /// </summary>
        /// <param name="sourcetype">  Display the input TV source. use @ref Source §deprecated 2.5 §/ref </param>
        /// <returns>bool</returns>
        public static bool CheciIfHdmiSource(Source sourcetype)
        {
            SPLog.Err($"sourcetype: {sourcetype}");
            // This range assumes Hdmi1 to Hdmi4 are consecutive in the enum. Hdmi5 to Hdmi8 are
            // compared one by one, so their position in the enum does not matter.
            if (sourcetype >= Source.Hdmi1 &&  sourcetype <= Source.Hdmi4)
            {
                return true;
            }
            else if (sourcetype == Source.Hdmi5 
                || sourcetype == Source.Hdmi6  || sourcetype == Source.Hdmi7  
                || sourcetype == Source.Hdmi8)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Set vconf config for smarthub
        /// </summary>
        /// <param name="curInfo">current setting info</param>
        /// <param name="preInfo">previoud setting info</param>
        public static void SetVconfsConfig(SettingViewInfo curInfo, SettingViewInfo preInfo)
        {
            if (curInfo.strPopupMethod != "second_yes")
            {
                // The flag is 1 whenever a provider name is set and 0 only for an empty name,
                // which covers both appended "no provider" choices if they were saved with an
                // empty name.
                VconfUtil.SetInt("db/menu/smart_hub/ontvsetting/setupprovider", (curInfo.strProviderName == string.Empty) ? 0 : 1);
                VconfUtil.SetString("db/menu/system/zip_code", curInfo.strCityZipCode);
            }
            // Each helper below applies its own "second_yes" rule. The lineup helper also compares
            // against the previous settings.
            SetEnteredZipCodeVconf(curInfo);
            SetProviderVconf(curInfo);
            SetLineUpVconf(curInfo, preInfo);
            SetGuideActVconf(curInfo);
        }

        /// <summary>
        ///  Set vconf config:entered_zipcode for smarthub
        /// </summary>
        /// <param name="SettingInfo"></param>
        public static void SetEnteredZipCodeVconf(SettingViewInfo SettingInfo)
        {
            if (SettingInfo.strPopupMethod == "second_yes")
            {
                SPLog.Err("click at second popup.");
            }
            else
            {
                SPLog.Err($"bAllLocSelected={SettingInfo.bAllLocSelected}, strCityZipCode={SettingInfo.strCityZipCode},bClrZipCode={SettingInfo.bClrZipCode}");
                // The clear flag wins over the all-locations choice. Both write an empty zip code.
                if (SettingInfo.bClrZipCode)
                { /*if have clear *command, we need to clear all of the provider related data*/
                    SPLog.Err("reset entered_zipcode vconf");
                    VconfUtil.SetString("db/provider_setup/entered_zipcode", "");                   
                }
                else
                {
                    if (SettingInfo.bAllLocSelected)
                    {
                        VconfUtil.SetString("db/provider_setup/entered_zipcode", "");
                    }
                    else if (SettingInfo.strCityZipCode != string.Empty)
                    {
                        VconfUtil.SetString("db/provider_setup/entered_zipcode", SettingInfo.strCityZipCode);
                    }
                }
            }
        }

        /// <summary>
        ///  Set vconf config:SetupProvider for smarthub
        /// </summary>
        /// <param name="SettingInfo"></param>
        public static void SetProviderVconf(SettingViewInfo SettingInfo)
        {
            if (SettingInfo.strPopupMethod == "second_yes")
            {

            }
            else
            {
                // The clear must run before the read below; otherwise the old provider object
                // would be merged into instead of reset.
                if (SettingInfo.bClrZipCode)
                {
                    SPLog.Err("reset SetupProvider vconf");                
                    VconfUtil.SetString("db/menu/smarthub/setup_provider", "");
                }
                // This is a read-modify-write, so any keys not assigned below keep their stored
                // values unless the clear above ran first.
                JsonObject provicerJsonObj = VconfUtil.GetJObject("db/menu/smarthub/setup_provider");
                string strSource = GetSourceStr(SettingInfo.eTvSource, SettingInfo.eTvSourceType);
                
                provicerJsonObj["strTvSource"] = strSource;
                provicerJsonObj["strProvider"] = SettingInfo.strProviderName;
                if (SettingInfo.bAllLocSelected)
                {
                    provicerJsonObj["strCityName"] = "";
                    provicerJsonObj["bAllLocSelected"] = true;
                }
                else
                {
                    provicerJsonObj["strCityName"] = SettingInfo.strCityName;
                    provicerJsonObj["bAllLocSelected"] = false;
                }
                // When no country code is available, the country is copied from the strCountry
                // field of db/ontv/support_setting instead.
                string strCountryCode = VconfUtil.GetCountryCode();
                if (strCountryCode != string.Empty)
                {
                    provicerJsonObj["strCountry"] = strCountryCode;
                }
                else
                {
                    provicerJsonObj["strCountry"] = VconfUtil.GetStringField("db/ontv/support_setting", "strCountry");
                }
                SPLog.All(provicerJsonObj?.ToString());
                VconfUtil.SetString("db/menu/smarthub/setup_provider", provicerJsonObj.ToString());
            }
        }

        /// <summary>
        ///  Set vconf config:lineup_info for smarthub
        /// </summary>
        /// <param name="curInfo"></param>
        /// <param name="preInfo"></param>
        public static void SetLineUpVconf(SettingViewInfo curInfo, SettingViewInfo preInfo)
        {
            bool bChgFlg = false;
            if (curInfo.strPopupMethod == "second_yes")
            {
                // On a "second_yes" confirmation the lineup keys change only when the previous
                // source was antenna and the new one is antenna or STB. Any other pair returns
                // without touching the stored lineups.
                if (preInfo.eTvSourceType == TvSourceType.eTvSourceAntenna && curInfo.eTvSourceType == TvSourceType.eTvSourceAntenna ||
                    (preInfo.eTvSourceType == TvSourceType.eTvSourceAntenna && curInfo.eTvSourceType == TvSourceType.eTvSourceStb))
                {
                    bChgFlg = true;
                }
                else
                {
                    bChgFlg = false;
                }
            }
            else
            {
                bChgFlg = true;
            }

            if (!bChgFlg)
            {
                SPLog.Err("bChgFlg = false");
                return;
            }

            // All five lineup slots are cleared before one is written, so at most one source holds
            // a lineup. A source other than antenna or HDMI1 to HDMI4 ends with every slot empty.
            VconfUtil.SetString("db/provider_setup/antenna_lineup_info", "");
            VconfUtil.SetString("db/provider_setup/hdmi1_lineup_info", "");
            VconfUtil.SetString("db/provider_setup/hdmi2_lineup_info", "");
            VconfUtil.SetString("db/provider_setup/hdmi3_lineup_info", "");
            VconfUtil.SetString("db/provider_setup/hdmi4_lineup_info", "");

            // Stored as "lineupID/msoName", for example "A12" and "B" give "A12/B".
            string strlineup = curInfo.strLineUpID + "/" + curInfo.strMsoName;
            SPLog.Err($"eTvSource:{curInfo.eTvSource},strlineup:{strlineup}");
            if (curInfo.eTvSource == Source.Antenna)
            {
                VconfUtil.SetString("db/provider_setup/antenna_lineup_info", strlineup);
            }
            else if (curInfo.eTvSource == Source.Hdmi1)
            {
                VconfUtil.SetString("db/provider_setup/hdmi1_lineup_info", strlineup);
            }
            else if (curInfo.eTvSource == Source.Hdmi2)
            {
                VconfUtil.SetString("db/provider_setup/hdmi2_lineup_info", strlineup);
            }
            else if (curInfo.eTvSource == Source.Hdmi3)
            {
                VconfUtil.SetString("db/provider_setup/hdmi3_lineup_info", strlineup);
            }
            else if (curInfo.eTvSource == Source.Hdmi4)
            {
                VconfUtil.SetString("db/provider_setup/hdmi4_lineup_info", strlineup);
            }
        }

        /// <summary>
        ///  Set vconf config:guidekey_action for smarthub
        /// </summary>
        /// <param name="SettingInfo"></param>
        public static void SetGuideActVconf(SettingViewInfo SettingInfo)
        {
            if (SettingInfo.strPopupMethod == "second_yes")
            {
                SPLog.Err("click at second popup.");
            }
            else
            {
                int nGuideKey = VconfUtil.GetInt("db/ontv/guidekey_action");
                SPLog.Err($"nGuideKey:{nGuideKey}");
                // Only a stored value of 0 or 1 is rewritten. Any other guide-key value is never
                // overwritten here.
                if (nGuideKey == 0
                    || nGuideKey == 1)
                {
                    int nNewGuideKey = nGuideKey;
                    // An empty choice writes nothing. An unrecognised choice rewrites the current
                    // value unchanged.
                    if (SettingInfo.strGuideAct != string.Empty)
                    {
                        if (SettingInfo.strGuideAct == "Yes")
                        {
                            nNewGuideKey = 1;
                        }
                        else if (SettingInfo.strGuideAct == "No")
                        {
                            nNewGuideKey = 0;
                        }
                        else
                        {
                            SPLog.Err("the default guide key is wrong, no need to update");
                        }
                        VconfUtil.SetInt("db/ontv/guidekey_action", nNewGuideKey);
                    }
                }
            }
        }

        /// <summary>
        /// Get Location Information from setup provider viconf
        /// </summary>
        /// <param name="SettingInfo"></param>
        public static void GetLocationInfor(ref SettingViewInfo SettingInfo)
        {
            SPLog.Start("");
            SettingInfo.strCityZipCode = VconfUtil.GetString("db/provider_setup/entered_zipcode");

            // If the city lookup fails, the zip code text is shown as the city name and the
            // all-locations choice is turned off.
            if (!VconfUtil.GetCityName(ref SettingInfo.bAllLocSelected, ref SettingInfo.strCityName))
            {
                SPLog.Err("");
                SettingInfo.strCityName = SettingInfo.strCityZipCode;
                SettingInfo.bAllLocSelected = false;
            }
            // The settings are serialised here only to log them.
            SPLog.All(JsonNode.Parse(JsonSerializer.Serialize(SettingInfo))?.ToString());
        }

        /// <summary>
        /// Check if network is connected
        /// §ref Tizen.TV.Network.TVConnection.NetworkProfileAPIs.§ConnProfileCheckDefaultDns
        /// </summary>
        /// <returns>true/false</returns>
        public static bool IsNetworkEabled()
        {
            bool status = false;
            // Any exception from the DNS check is reported as not connected.
            try
            {
                NetworkProfileAPIs.ConnProfileCheckDefaultDns(ref status);
                SPLog.Err($"value: {status}");
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            return status;
        }

        /// <summary>
        /// Parse the mobile oobe message event.
        /// </summary>
        /// <param name="message"> the message get from mobile </param>
        /// <param name="step">the step parsed out from combinded message </param>
        /// <param name="action">the action parsed out from combinded message </param>
        public static void ParseMobileOOBEMsgEvent(string message, ref string step, ref string action)
        {
            try
            {
                SPLog.Err("");
                // Outputs are reset first. If parsing fails after "step" was read, step keeps that
                // value and action stays empty.
                step = "";
                action = "";
                if (string.IsNullOrEmpty(message))
                {
                    SPLog.Err("Paramter error.");
                    step = "";
                    action = "";
                    return;
                }
                // Invalid JSON, a non-object root, or a literal null root all end in the catch
                // below, leaving the outputs as already set.
                JsonObject messageJson = JsonNode.Parse(message)?.AsObject();
                if (messageJson.ContainsKey("step"))
                {
                    step = messageJson["step"].ToString();
                }
                // "request" takes precedence: when both "request" and "submit" are present, only
                // request.action is read. For example, {"step":"s","request":{"action":"a"}}
                // yields step "s" and action "a".
                if (messageJson.ContainsKey("request"))
                {
                    JsonObject requestJson = messageJson["request"]?.AsObject();
                    if (requestJson.ContainsKey("action"))
                    {
                        action = requestJson["action"].ToString();
                    }
                }
                else if (messageJson.ContainsKey("submit"))
                {
                    JsonObject requestJson = messageJson["submit"]?.AsObject();
                    if (requestJson.ContainsKey("action"))
                    {
                        action = requestJson["action"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Get current wizard entry type.
        /// </summary>
        /// <returns>current wizard entry type</returns>
        public static SettingActiveData GetWizardEntryType()
        {
            /* In oobe mutiple languade only case:
         * 1. if tv has no network:*nLaunchType* is "WIZARD_LAUNCH_TYPE_PNP_SETTING(0)"
         * Wizard will show below
         * a. tv not connected network, it will go to tv_setup_setting
         * b. tv has connected network, it will go to waiting_bnr
         * c. mobile connected to tv, it will go to mobile_oobe
         * 2. restart tv before out of network, *nLaunchType* is "WIZARD_LAUNCH_TYPE_LIVE_TV_SETTING(3)"
         * wizard will show below
         * a. tv not connected network, it will go to tv_setup_setting page
         * b. tv has connected network, it will go to waiting_bnr page
         * c. mobile connected to tv, it will go to mobile_oobe page
         * 3. restart tv after out of network, *nLaunchType* is "WIZARD_LAUNCH_TYPE_LIVE_TV_SETTING(3)"
         * wizard show below:
         * a. if only default provider, there will no provider_setup page, other proccess the same as case 2
         * b. 1) if current source is digital,the provider set to current digital provider and skip provider_setup
         *    2) if current source is analog, the provider set to default provider and skip provider_setup
         *these two credit to when user have plug ACR module in @400 security, this result.
         */
            SettingActiveData wizardEntryModeLocal = SettingActiveData.UNKNOW_CASE;
            try
            {
                // Any failure reading the wizard type yields UNKNOW_CASE instead of throwing.
                SetupTypes nWizardType = (SetupTypes)WizardData.GetWizardType();
                SPLog.Err($"nWizardType: {nWizardType}");
                // Hotel mode and resumed PnP are handled exactly like a fresh PnP setup.
                if (nWizardType == SetupTypes.PnpSetting || nWizardType == SetupTypes.HotelMode || nWizardType == SetupTypes.PnpResume)
                {
                    // OOBE start
                    isDuringOOBE = true;
                    // Calling this method has a side effect: the shared OOBE flag is set here.
                    // Nothing in this class sets it back to false.
                    wizardEntryModeLocal = SettingActiveData.PNP_SETTING;
                }
                else if (nWizardType == SetupTypes.HotplugSetting)
                {
                    /*IN this case, below up will show in sequency
                     a.TV_SETUP_SETTING is shown if the routerâ€™s power is not be turned on or the router cable is not be connected.
                     b.PROVIDER_SETUP_SETTING is shown if the routerâ€™s power is on and the router cable is be connected.
                     c.WAITING_BNR_INFORMATION  is shown after BT is scanned 
                     d.provider list will be shown if one lineup is scanned*/
                    wizardEntryModeLocal = SettingActiveData.HOT_PLUG_SETTING;
                }
                else if (nWizardType == SetupTypes.LiveTV)
                {
                    /*IN this case, below up will show in sequency
                     a.TV_SETUP_SETTING is shown if the routerâ€™s power is not be turned on or the router cable is not be connected.
                     b.PROVIDER_SETUP_SETTING is shown if the routerâ€™s power is on and the router cable is be connected.
                     c.WAITING_BNR_INFORMATION  is shown after BT is scanned 
                     d.provider list will be shown if one lineup is scanned*/
                    wizardEntryModeLocal = SettingActiveData.LIVE_TV_SETTING;
                }
                else if (nWizardType == SetupTypes.MbrSetting)
                {   /*
                    Used in MBR setting case.
                    In this case, below up will show in sequency
                     a.MBR provider setup page is shown if no auto set provider is established when launch tv setup.
                     b.provider list will be shown by exiting all 
                     */
                    wizardEntryModeLocal = SettingActiveData.MBR_SETTING;
                }
                else if (nWizardType == SetupTypes.TVSetup)
                {
                    /*
                    Used during TV setup.
                     In this case, below up will show in sequency
                     a.TV_SETUP_SETTING is shown if the routerâ€™s power is not be turned on or the router cable is not be connected
                     b.WAITING_MSO_UPDATE is shown if the routerâ€™s power has been turned on and router has been connected
                     c.then, provider list will be shown after the whole setup has been finished 
                     */
                    wizardEntryModeLocal = SettingActiveData.TV_SETUP_SETTING;
                }
                else if (nWizardType == SetupTypes.ProviderSetup)
                {
                    /*
                     * Used in scan antenna and select provider(always start from expert CHSCAN,not go into RF switch setting)
                     CASE:2 
                     a.provider list will be shown by exiting all 
                     */
                    wizardEntryModeLocal = SettingActiveData.PROVIDER_SETUP_SETTING;
                }
                else if (nWizardType == SetupTypes.RecommendScreen)
                {//only 2017 and later model support
                    wizardEntryModeLocal = SettingActiveData.PROVIDER_RECOMMEND_SETUP;
                }
                else
                {
                    wizardEntryModeLocal = SettingActiveData.UNKNOW_CASE;
                }
            }
            catch (Exception e)
            {
                SPLog.Err("Get wizard entrytype failed.");
                wizardEntryModeLocal = SettingActiveData.UNKNOW_CASE;
                SPLog.All(e.ToString());
            }
            return wizardEntryModeLocal;
        }

        /// <summary>
        /// Print App version.
        /// </summary>
        public static void PrintAppVersion()
        {
            // If the package lookup returns null, the version prints as empty instead of throwing.
            SPLog.Err("Version: " + PackageManager.GetPackage("com.quavilor.tv.CSSP")?.Version);
        }

        //wizard histey data
        public static SettingActiveData wizardEntryMode = SettingActiveData.UNKNOW_CASE;
        /// <summary>
        /// These static fields are shared, mutable wizard state for the whole app.
        /// </summary>
        public static bool isOOBERestarted = false;
        public static bool isDuringOOBE = false;
        public static string WizardFirstShowingPageName = string.Empty;
        public static string curShowingPageName = string.Empty;
    }
}
