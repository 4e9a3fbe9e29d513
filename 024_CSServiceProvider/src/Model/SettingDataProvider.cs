/*
 * Keeps service provider settings in step with the server and turns the configuration reply into
 * UI and request choices. Init compares the terms-page country with the one saved under
 * db/ontv/support_setting; on a mismatch it refetches the configuration, whose callback writes new
 * settings or clears provider keys on failure, then asks for the region list. GetPnpMode maps
 * sp_type to a mode, GetProviderDisPlayState maps that mode to a display state, and
 * UpdateHeadendType picks the lineup request from that state, all reading the reply through
 * ApiRequest.Instance.GetConfigurationResp.
 */
using System;
using Tizen.Applications;
using CSServiceProvider.Common;
using System.Text.Json.Nodes;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace CSServiceProvider.Model
{
    public class SettingDataProvider
    {
        public static void Init()
        {
            SPLog.Info();
            CheckConfiguration();
        }

        /// <summary>
        /// Does nothing when the terms-page country is empty; on a mismatch with the saved
        /// strCountry the configuration is refetched, and on a match nothing is rewritten and only
        /// the region list is requested.
        /// </summary>
        private static void CheckConfiguration()
        {
            SPLog.Start();
            string strTermsPageCountry = VconfUtil.GetCountryCodeFromTermsPage();
            // The strCountry compared here is the value ConfigurationRequestCB puts into the JSON
            // object it writes to this same key.
            String strCountry = VconfUtil.GetStringField("db/ontv/support_setting", "strCountry");

            if (strTermsPageCountry != string.Empty)
            {
                if (strTermsPageCountry != strCountry)
                {
                    SPLog.Err("SendRequest called.");
                    // ConfigurationRequestCB is passed as the callback that stores the result and
                    // continues with the region request.
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, ConfigurationRequestCB, true);
                }
                else
                {
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null);
                }
            }
        }

        public static void ConfigurationRequestCB()
        {
            SPLog.Start();

            string strProCapable = "NotSupport";
            ConfigurationResponse configurationResp = ApiRequest.Instance.GetConfigurationResp();
            // The null-conditional chain treats a missing response or missing httpResult the same
            // as a non-OK status, so both go to the clearing branch.
            if(configurationResp?.httpResult?.httpStatus == HttpStatus.eHttp_OK)
            {
                // Storing the current terms-page country here is what lets a later
                // CheckConfiguration see a match and skip the refetch; strProSetting records the
                // flag as "Yes" or "No".
                JsonObject vconfValues = new JsonObject
                {
                    ["strCountry"] = VconfUtil.GetCountryCodeFromTermsPage(),
                    ["strProSetting"] = configurationResp.sp_supported ? "Yes" : "No",
                };

                if (configurationResp.sp_supported) // when sp_supported is true 
                {
                    strProCapable = "Support";
                    // Through the ?. chain, a missing sp_config leaves these keys null instead of
                    // throwing.
                    vconfValues["sp_type"] = configurationResp?.sp_config?.sp_type;
                    vconfValues["all_lineups_queryable"] = configurationResp?.sp_config?.all_lineups_queryable;
                    vconfValues["sample_zipcode"] = configurationResp?.sp_config?.sample_zipcode;
                    vconfValues["default_guide"] = configurationResp?.sp_config?.default_guide;
                    vconfValues["service_list"] = configurationResp?.sp_config?.service_list;
                    VconfUtil.SetString("db/ontv/support_setting", vconfValues.ToString());
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null);
                }
                else
                {
                    VconfUtil.SetString("db/ontv/support_setting", vconfValues.ToString());
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null);
                }
                
            }
            else
            {
                SPLog.Err("Configuration request failed");
                // The cached configuration and lineup replies are reset and the provider keys
                // blanked, with the setup status set back to initialized_value.
                ApiRequest.Instance.ResetConfigurationResp();
                ApiRequest.Instance.ResetLineupResp();

                VconfUtil.SetString("db/ontv/support_setting", "");
                VconfUtil.SetString("db/menu/system/zip_code", "");
                VconfUtil.SetString("db/provider_setup/entered_zipcode", "");
                VconfUtil.SetString("db/menu/smarthub/setup_provider", "");
                VconfUtil.SetString("db/provider_setup/status", "initialized_value");
            }
        }

        /// <summary>
        /// Zipcode mode shows all locations only when all_lineups_queryable is true, list mode is
        /// limited to KR and PH, and the remaining mode asks for no input; for example sp_type
        /// "list" in PH gives PROVIDER_DISPLAY_PH. If anything throws, the error is logged and
        /// PROVIDER_DISPLAY_NONE is returned.
        /// </summary>
        public static DisplayState GetProviderDisPlayState()
        {
            DisplayState nDisState = DisplayState.PROVIDER_DISPLAY_NONE;
            try
            {
                ConfigurationResponse configurationResp = ApiRequest.Instance.GetConfigurationResp();

                switch (GetPnpMode()) {
                    case PnpMode.PNP_LOC_NONE:
                        nDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        break;
                    case PnpMode.PNP_LOC_MODE1:
                        // A null sp_config makes this comparison false, so the state falls to
                        // PROVIDER_DISPLAY_NO_LOC.
                        if (configurationResp?.sp_config?.all_lineups_queryable == true)
                            nDisState = DisplayState.PROVIDER_DISPLAY_ALL_LOC;
                        else
                            nDisState = DisplayState.PROVIDER_DISPLAY_NO_LOC;

                        break;
                    case PnpMode.PNP_LOC_MODE2:
                        if (VconfUtil.GetCountryCode() == "KR")
                            nDisState = DisplayState.PROVIDER_DISPLAY_KR;
                        else if (VconfUtil.GetCountryCode() == "PH")
                            nDisState = DisplayState.PROVIDER_DISPLAY_PH;
                        else
                            nDisState = DisplayState.PROVIDER_DISPLAY_NONE;

                        break;
                    case PnpMode.PNP_LOC_MODE3:
                        nDisState = DisplayState.PROVIDER_DISPLAY_NO_INPUT;
                        break;
                    default:
                        nDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        break;
                }
            }
            catch (Exception err)
            {
                SPLog.Err(err.ToString());
            }
            SPLog.Err("nDisState = " + nDisState);
            return nDisState;
        }

        public static PnpMode GetPnpMode()
        {
            SPLog.Start();

            // 0) EWBS countries always use the zipcode mode
            if (EwbsUtil.CheckIfEWBSCountry())
                return PnpMode.PNP_LOC_MODE1;

            // 1) Check the configurationResponse is valid
            PnpMode nPnpMode = PnpMode.PNP_LOC_NONE;
            ConfigurationResponse configurationResp = ApiRequest.Instance.GetConfigurationResp();
            if (configurationResp == null || configurationResp?.sp_config == null)
            {
                SPLog.Err("Configuration is invalid.");
                return nPnpMode;
            }

            SPLog.Err("sp_type:" + configurationResp?.sp_config?.sp_type + ",all_lineups_queryable:" + configurationResp?.sp_config?.all_lineups_queryable);

            // sp_type must be non-null here, as only the response and sp_config are checked above;
            // an exception raised here is caught in GetProviderDisPlayState.
            if (configurationResp.sp_config.sp_type.CompareTo("zipcode") == 0 ){
                nPnpMode = PnpMode.PNP_LOC_MODE1;
            }
            else if (configurationResp.sp_config.sp_type.CompareTo("list") == 0){
                nPnpMode = PnpMode.PNP_LOC_MODE2;
            }
            else{ // should be "none" or other type
                nPnpMode = PnpMode.PNP_LOC_MODE3;
            }

            SPLog.Err("nPnpMode:" + nPnpMode);
            return nPnpMode;
        }

        /// <summary>
        /// Only the all-locations state looks at the zipcode: "" asks for all locations, while any
        /// other value, null included, asks by zipcode, so "12345" gives Lineups_Zipcode; NO_INPUT
        /// always gives Lineups_AllLocations.
        /// </summary>
        public static ServerApiType UpdateHeadendType(string strCityZipCode)
        {
            SPLog.Err("strCityZipCode = "+ strCityZipCode);
            ConfigurationResponse configurationResp = ApiRequest.Instance.GetConfigurationResp();

            switch (GetProviderDisPlayState())
            {
                case DisplayState.PROVIDER_DISPLAY_KR:
                    return ServerApiType.Lineups_Zipcode;
                case DisplayState.PROVIDER_DISPLAY_ALL_LOC:
                {
                    if(strCityZipCode == "")
                        return ServerApiType.Lineups_AllLocations;
                    else
                        return ServerApiType.Lineups_Zipcode;
                }
                case DisplayState.PROVIDER_DISPLAY_NO_LOC:
                    return ServerApiType.Lineups_Zipcode;
                case DisplayState.PROVIDER_DISPLAY_NO_INPUT:
                    return ServerApiType.Lineups_AllLocations; // check with "none"
                default:
                    return ServerApiType.Lineups_Zipcode;
            }
        }

        /// <summary>
        /// Tests the server's sample_zipcode against digits with optional commas between two digit
        /// runs: "12345" and "1,234" match, "5" and "A1B" do not; with no sample, EWBS countries
        /// count as numeric.
        /// </summary>
        public static bool IsNumZipCode()
        {
            ConfigurationResponse configurationResp = ApiRequest.Instance?.GetConfigurationResp();

            string strSimpleCode = configurationResp?.sp_config?.sample_zipcode;
            SPLog.Err("strSimpleCode: " + strSimpleCode);

            if (!String.IsNullOrEmpty(strSimpleCode))
            {
                string pattern = @"^[0-9]+[,]*[0-9]+$";
                Regex regex = new Regex(pattern);

                if (regex.IsMatch(strSimpleCode))
                    return true;
                else
                    return false;
            }
            else
                return EwbsUtil.CheckIfEWBSCountry();
        }
    }
    
    /// <summary>
    /// Holds city, headend, lineup, operator and TV source details as plain settable properties
    /// with no logic.
    /// </summary>
    public class LiveMSOAdditionInfor
    {
        public String strCityName { get; set; }
        public String strDeviceType { get; set; }
        public String strHeadendId { get; set; }
        public String strHeadendCity { get; set; }
        public String strLineUpID { get; set; }
        public String strMbrName { get; set; }
        public String strMsoId { get; set; }
        public String strMsoName { get; set; }
        public String strMsoType { get; set; }
        public String strProviderName { get; set; }
        public String strTvSource { get; set; }
        public Tizen.TV.Broadcast.Hybridcast.Types.Source eTvSource { get; set; }
        public TvSourceType eTvSourceType { get; set; }
    }
}
