/*
 * Answers zip-code page requests from a mobile companion during TV setup. On a getUiData request
 * it checks whether the cached server data is ready: configuration for every country, plus the
 * region list for KR. If the data is not ready it polls on a timer for up to 32 ticks, then
 * replies with the location mode, provider flags, the cached city and zip and, for KR only, a
 * region and city tree. On setAddress it parses the submitted zip and sends a lineup request. The
 * request's callback saves the chosen location into the cached settings and vconf, then replies OK
 * or FAIL. Every reply reuses the mobile's own JSON envelope, taken from messageFromMobile, with
 * the request or submit key swapped for response and error.
 */
using System;
using System.Text.Json.Nodes;
using Tizen.NUI;
using CSServiceProvider;
using System.Collections.Generic;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using CSSPTextResources;
using Tizen.TV.Service.Wizard;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider.MobileOOBE
{
    public class ZipCodeMobileOOBE
    {
        /// <summary>
        /// Single shared instance. The private constructor keeps the timer, counter and pending
        /// messages below in one place for the timer and request callbacks.
        /// </summary>
        public static ZipCodeMobileOOBE Instance { get; } = new ZipCodeMobileOOBE();
        /// <summary>
        /// Polls data readiness for a pending getUiData. It is started in OnMessageFromMobile and
        /// stopped inside WaitingTimeOutForMobileCB.
        /// </summary>
        private Timer requestDataTimer = null;
        /// <summary>
        /// Counts ticks since polling began. It is reset to 0 before each start, and at 32 the
        /// reply goes out with IsReady false.
        /// </summary>
        private int requestDataTimerSecs = 0;
        /// <summary>
        /// The last parsed setAddress message. SelectConfigForMobile reads its zip and city when
        /// the lineup callback fires, so it must be set before the request is sent.
        /// </summary>
        private SetAddressMsg setAddressMsg = null;
        /// <summary>
        /// Raw text of the most recent message. The timer and lineup callbacks build their replies
        /// from it, so a newer message that arrives first replaces the envelope they echo.
        /// </summary>
        private string messageFromMobile = "";
        private ZipCodeMobileOOBE()
        {
            SPLog.Start();
        }

        /// <summary>
        /// Builds {"rsp":{"state":[...],"stat":"ok"}}, where each state has a name and a city array
        /// of {name, code=zipcode}. For example, one region with two cities gives one state object
        /// holding two city entries.
        /// </summary>
        private JsonObject AssembleCityListForKR()
        {
            try
            {
                List<RegionInfor> regionList = ApiRequest.Instance.GetRegionListResp()?.regionList;
                if (regionList == null || regionList.Count <= 0)
                {
                    SPLog.Err("GetCachCityListForMobile failed.");
                    // With no cached region list, it serializes the stored raw response and
                    // reparses it as a JSON object. Any exception on this path, such as a
                    // non-object result, ends in the catch and returns null.
                    return JsonNode.Parse(System.Text.Json.JsonSerializer.Serialize(ApiRequest.Instance.strRegionsResp))?.AsObject();
                }

                JsonObject forMobile = new JsonObject();
                forMobile["rsp"] = new JsonObject();
                var _stateArray = new JsonArray();
                for (int i = 0; i < regionList.Count; i++)
                {
                    JsonObject oneRegion = new JsonObject();
                    oneRegion["name"] = regionList[i].name;

                    JsonArray cityArray = new JsonArray();
                    // Each region's cityList is indexed without a null check. A null list throws,
                    // and the method then returns null, so the address key holds null.
                    for (int j = 0; j < regionList[i].cityList.Count; j++)
                    {
                        JsonObject oneCity = new JsonObject();
                        oneCity["name"] = regionList[i].cityList[j].name;
                        oneCity["code"] = regionList[i].cityList[j].zipcode;
                        cityArray.Add(oneCity);
                    }
                    oneRegion["city"] = cityArray;
                    _stateArray.Add(oneRegion);
                }
                forMobile["rsp"]["state"] = _stateArray;
                forMobile["rsp"]["stat"] = "ok";

                return forMobile;
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Sends the getUiData reply. IsReady is false only on the timeout path, where it yields
        /// status FAIL unless the country is an EWBS country.
        /// </summary>
        private void AssembleZipCodeUiData(string strMessageFromMobile, bool IsReady)
        {
            SPLog.Err();
            JsonObject msgFromMobile = null;
            try
            {
                // Invalid JSON throws into the catch, which echoes the original text back. Null
                // comes only from a literal JSON null.
                msgFromMobile = JsonNode.Parse(strMessageFromMobile)?.AsObject();
                if (msgFromMobile == null)
                {
                    SPLog.Err("wrong message.");
                    WizardPageControl.SendMessageToMobile(strMessageFromMobile);
                    return;
                }

                string countryCode = VconfUtil.GetCountryCode();
                SettingViewInfo cacheSettingInfo = CommonData.curSettingViewInfo;
                // In auto-setup mode the cached location is sent as it is, without being refreshed
                // from GetLocationInfor.
                if (!BnrUtil.Instance.isAutoSetupMode)
                {
                    CCommonUtil.GetLocationInfor(ref cacheSettingInfo);
                }

                JsonObject responseMsgToMopbile = new JsonObject();
                responseMsgToMopbile["action"] = "getUiData";
                responseMsgToMopbile["data"] = new JsonObject();
                // Only KR replies carry data.address. For other countries the key is left out.
                if (countryCode == "KR")
                {
                    responseMsgToMopbile["data"]["address"] = AssembleCityListForKR();
                }

                // On timeout the configuration may still be missing. sample_zipcode and sp_type
                // are then null, and the location mode falls through to "3".
                ConfigurationResponse configurationResponse = ApiRequest.Instance?.GetConfigurationResp();
                JsonObject pnp_notice_result = new JsonObject();
                pnp_notice_result["rsp"] = new JsonObject();
                pnp_notice_result["rsp"]["stat"] = "ok";
                // Provider availability, default guide and the single empty-named MSO entry below
                // are fixed values, not derived from server data.
                pnp_notice_result["rsp"]["pnp_provider_avail"] = "";
                pnp_notice_result["rsp"]["default_guide"] = "No";
                pnp_notice_result["rsp"]["sample_zipcode"] = configurationResponse?.sp_config?.sample_zipcode;

                var mso_list_Array = new JsonArray();
                JsonObject mso_list_item = new JsonObject();
                mso_list_item["name"] = "";
                mso_list_Array.Add(mso_list_item);
                pnp_notice_result["rsp"]["mso_list"] = mso_list_Array;

                if (cacheSettingInfo.bAllLocSelected)
                {
                    pnp_notice_result["rsp"]["pnp_all_provider"] = "Yes";
                }
                else
                {
                    pnp_notice_result["rsp"]["pnp_all_provider"] = "No";
                }

                // The mode is "1" for sp_type zipcode, and "2" for list only when not all
                // locations are selected. Otherwise it is "3", so list with bAllLocSelected true
                // gives "3".
                if ("zipcode" == configurationResponse?.sp_config?.sp_type)
                {
                    pnp_notice_result["rsp"]["pnp_location_mode"] = "1";
                }
                else if ("list" == configurationResponse?.sp_config?.sp_type && !cacheSettingInfo.bAllLocSelected)
                {
                    pnp_notice_result["rsp"]["pnp_location_mode"] = "2";
                }
                else
                {
                    pnp_notice_result["rsp"]["pnp_location_mode"] = "3";
                }
                responseMsgToMopbile["data"]["pnp_notice_result"] = pnp_notice_result;

                JsonObject geo_detection_result = new JsonObject();
                geo_detection_result["rsp"] = new JsonObject();
                responseMsgToMopbile["data"]["geo_detection_result"] = geo_detection_result;

                responseMsgToMopbile["data"]["pre_configure_result"] = new JsonObject();
                responseMsgToMopbile["data"]["pre_configure_result"]["strCityName"] = cacheSettingInfo.strCityName;
                responseMsgToMopbile["data"]["pre_configure_result"]["strZipCode"] = cacheSettingInfo.strCityZipCode;
                responseMsgToMopbile["data"]["pre_configure_result"]["bAllLocation"] = cacheSettingInfo.bAllLocSelected;
                responseMsgToMopbile["data"]["Country"] = countryCode;
                if (EwbsUtil.CheckIfEWBSCountry())
                {
                    responseMsgToMopbile["data"]["ewbs"] = "Yes";
                }
                else
                {
                    responseMsgToMopbile["data"]["ewbs"] = "No";
                }

                // EWBS countries report OK even when polling timed out before the data was ready.
                if (IsReady || EwbsUtil.CheckIfEWBSCountry())
                {
                    responseMsgToMopbile["status"] = "OK";
                    responseMsgToMopbile["statusDescription"] = "";
                }
                else
                {
                    responseMsgToMopbile["status"] = "FAIL";
                    responseMsgToMopbile["statusDescription"] = "";
                }

                // Always true here, since a null parse already returned. The request key is
                // removed and error "0" is set whatever the status.
                if (null != msgFromMobile)
                {
                    msgFromMobile.Remove("request");
                    msgFromMobile["error"] = "0";
                    msgFromMobile["response"] = responseMsgToMopbile;
                    SPLog.All(msgFromMobile.ToString());
                    WizardPageControl.SendMessageToMobile(msgFromMobile.ToString());
                }
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
                WizardPageControl.SendMessageToMobile(strMessageFromMobile);
            }
        }

        /// <summary>
        /// Applies the submitted address after the lineup request completes. It returns true with
        /// code "0" on success, or false with a user text and error code.
        /// </summary>
        private bool SelectConfigForMobile(ref string strErrorMsg, ref string strErrorCode)
        {
            try
            {
                SettingViewInfo cachedSetting = CommonData.curSettingViewInfo;
                // The EWBS path skips the lineup check. It stores only the zip and updates the
                // provider config, leaving city name, cache and vconf untouched.
                if (EwbsUtil.CheckIfEWBSCountry())
                {
                    EwbsUtil.SetEWBSZipCode(setAddressMsg.submitField.dataField.strZipCode);
                    cachedSetting.strCityZipCode = setAddressMsg.submitField.dataField.strZipCode;
                    SliveProvider.Instance.SetMsoConfig(cachedSetting);
                    strErrorMsg = "";
                    strErrorCode = "0";
                    return true;
                }

                LineupResponse lineupResponse = ApiRequest.Instance.GetLineupResp();
                // A missing or empty lineup list fails with the fixed code 1015401 before the HTTP
                // status is looked at.
                if (lineupResponse == null || lineupResponse.lineupList == null || lineupResponse.lineupList.Count <= 0)
                {
                    SPLog.Err($"no lineuplist.");
                    strErrorMsg = string.Format(CSSPTextResources.TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, "1015401");
                    strErrorCode = "1015401";
                    return false;
                }
                SPLog.Err($"e_status = {lineupResponse?.httpResult?.httpStatus}," +
                        $"str_error_code = {lineupResponse?.err?.code}," +
                        $"str_error_msg = {lineupResponse?.err?.msg}");
                // Success needs an HTTP OK status. The submitted city and zip then become the
                // cached location.
                if (HttpStatus.eHttp_OK == lineupResponse?.httpResult?.httpStatus)
                {
                    cachedSetting.strCityName = setAddressMsg.submitField.dataField.strCityName;
                    cachedSetting.strCityZipCode = setAddressMsg.submitField.dataField.strZipCode;
                    cachedSetting.bClrZipCode = false;
                    // An empty zip, such as "", marks all locations as selected, while any
                    // non-empty zip clears that flag.
                    if (String.IsNullOrEmpty(cachedSetting.strCityZipCode))
                    {
                        cachedSetting.bAllLocSelected = true;
                    }
                    else
                    {
                        cachedSetting.bAllLocSelected = false;
                    }
                    SPLog.Err("SetMSOCacheConfig");
                    SliveProvider.Instance.SetMsoConfig(cachedSetting);
                    // The same settings object goes to the provider, then the cache, then vconf
                    // for the entered zip and the provider.
                    CommonData.SetCacheMsoConfig(cachedSetting);
                    CCommonUtil.SetEnteredZipCodeVconf(cachedSetting);
                    CCommonUtil.SetProviderVconf(cachedSetting);

                    strErrorMsg = "";
                    strErrorCode = "0";
                    return true;
                }
                // The match ignores case, so "Invalid ZipCode" maps to the invalid-zip text. Any
                // other or null message gets the server-unreachable text carrying the error code.
                string lowErrMsg = lineupResponse?.err?.msg?.ToLowerInvariant();
                if ("invalid zipcode" == lowErrMsg
                 || "invalid parameter" == lowErrMsg
                 || "data not found" == lowErrMsg
                 )
                {
                    strErrorMsg = CSSPTextResources.TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN;
                }
                else
                {
                    strErrorMsg = string.Format(CSSPTextResources.TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, lineupResponse?.err?.code);
                }

                // This code can be null when the response has no err object.
                strErrorCode = lineupResponse?.err?.code;
                return false;
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
            return false;
        }


        /// <summary>
        /// Completion callback for the setAddress lineup request. It wraps its result in the
        /// envelope of messageFromMobile, not of the message that started the request.
        /// </summary>
        private void SetAddressReqProviderListCB()
        {
            try
            {
                SPLog.Err("server reply response");
                string strErrorMsg = "";
                string strErrorCode = "";
                bool isPass = SelectConfigForMobile(ref strErrorMsg, ref strErrorCode);
                // Assigned field by field without new, so SubmitDataResult is a struct, and all
                // four fields are set before use.
                SubmitDataResult resultData;
                resultData.strAction = "setAddress";
                resultData.strStatus = isPass ? "OK" : "FAIL";
                resultData.strStatusDescription = strErrorMsg;
                resultData.strError = strErrorCode;
                string msgfromui = AssembleSubmitActionResult(messageFromMobile, resultData);
                SPLog.Err("sent data to mobile");
                WizardPageControl.SendMessageToMobile(msgfromui);
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Returns true only when configuration is present without an HTTP error, and, for KR, the
        /// region list is available. Each call that finds data missing sends that request again, so
        /// every polling tick may reissue it.
        /// </summary>
        private bool CheckUiDataReadyForMobile()
        {
            try
            {
                SPLog.Start();
                ConfigurationResponse responseConfiguration = ApiRequest.Instance.GetConfigurationResp();
                if (null == responseConfiguration || responseConfiguration.httpResult?.httpStatus == HttpStatus.eHttp_ERROR)
                {
                    SPLog.Err("SendRequest called.");
                    // A configuration request is routed through
                    // SettingDataProvider.ConfigurationRequestCB. The region-list request below
                    // passes no callback and relies on the next check.
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB);
                    return false;
                }

                if (VconfUtil.GetCountryCode() == "KR")
                {
                    if (!ApiRequest.Instance.CheckRegionListAvailable())
                    {
                        SPLog.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(ServerApiType.RegionList);
                        return false;
                    }
                }
                return true;
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Entry point for mobile messages. Only getUiData and setAddress on ZipCodePage are
        /// handled, and other combinations are ignored without a reply.
        /// </summary>
        public void OnMessageFromMobile(string message)
        {
            try
            {
                SPLog.Err($"message = {message}");
                string subPage = "";
                string action = "";
                messageFromMobile = message;
                CCommonUtil.ParseMobileOOBEMsgEvent(message, ref subPage, ref action);
                if ("ZipCodePage" == subPage && "getUiData" == action)
                {
                    if (CheckUiDataReadyForMobile())
                    {
                        AssembleZipCodeUiData(message, true);
                    }
                    else
                    {
                        // The counter restarts at 0 so every new getUiData gets the full 32 ticks.
                        requestDataTimerSecs = 0;
                        TimerUtil.StartTimer(ref requestDataTimer, 1000, WaitingTimeOutForMobileCB);
                    }
                }
                else if ("ZipCodePage" == subPage && "setAddress" == action)
                {
                    setAddressMsg = StringUtil.Deserialize<SetAddressMsg>(message);
                    // The request type is chosen from the zip. An empty zip goes ahead only if it
                    // maps to Lineups_AllLocations.
                    ServerApiType type = SettingDataProvider.UpdateHeadendType(setAddressMsg.submitField.dataField.strZipCode);
                    if (setAddressMsg.submitField.dataField.strZipCode != string.Empty ||
                        ServerApiType.Lineups_AllLocations == type)
                    {
                        SPLog.Err("SendRequest called.");
                        // The previous lineup response is reset before the new request, since the
                        // callback reads GetLineupResp.
                        ApiRequest.Instance.ResetLineupResp();
                        ApiRequest.Instance.SendRequest(type, SetAddressReqProviderListCB, true, setAddressMsg.submitField.dataField.strZipCode);
                    }
                    else
                    {
                        SubmitDataResult resultData;
                        resultData.strAction = "setAddress";
                        resultData.strStatus = "FAIL";
                        resultData.strStatusDescription = CSSPTextResources.TextResources.Resources.TV_SID_NEED_TO_ENTER_ZIP_CODE;
                        // Error "100" means an empty zip was given where an all-locations request
                        // does not apply.
                        resultData.strError = "100";
                        string msgfromui = AssembleSubmitActionResult(message, resultData);
                        SPLog.Err("sent data to mobile");
                        WizardPageControl.SendMessageToMobile(msgfromui);
                    }
                }
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Wraps a submit result into the mobile envelope. For example, input
        /// {"submit":{...},"id":1} becomes
        /// {"id":1,"response":{action,data:"",status,statusDescription},"error":code}. Unparseable
        /// input or an exception returns the input unchanged.
        /// </summary>
        private string AssembleSubmitActionResult(string strMessageFromMobile, SubmitDataResult submitResult)
        {
            string strJson = string.Empty;
            try
            {
                SPLog.Err($"strMessageFromMobile = {strMessageFromMobile}");
                var msgFromMobile = JsonNode.Parse(strMessageFromMobile)?.AsObject();
                if (msgFromMobile == null)
                {
                    SPLog.Err("reader.parse failed,this is not a json format");
                    return strMessageFromMobile;
                }

                JsonObject messageWrappedResponse = new JsonObject();
                messageWrappedResponse["action"] = submitResult.strAction;
                messageWrappedResponse["data"] = "";
                messageWrappedResponse["status"] = submitResult.strStatus;
                messageWrappedResponse["statusDescription"] = submitResult.strStatusDescription;
                msgFromMobile.Remove("submit");
                msgFromMobile["response"] = messageWrappedResponse;
                msgFromMobile["error"] = submitResult.strError;

                strJson = System.Text.Json.JsonSerializer.Serialize(msgFromMobile);
                SPLog.Err("strJson: " + strJson);
                return strJson;
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
            }
            return strMessageFromMobile;
        }

        /// <summary>
        /// Timer tick handler. Returning true keeps polling, and false, together with the explicit
        /// StopTimer, ends it.
        /// </summary>
        private bool WaitingTimeOutForMobileCB(Object source, EventArgs args)
        {
            try
            {
                requestDataTimerSecs += 1;
                SPLog.Err($"requestDataTimerSecs = {requestDataTimerSecs}");
                // On the 32nd tick it gives up and replies with IsReady false before stopping the
                // timer.
                if (requestDataTimerSecs >= 32)
                {
                    AssembleZipCodeUiData(messageFromMobile, false);
                    TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
                    return false;
                }

                // Once the data is ready it sends the full reply and stops the timer, so only one
                // reply goes out per polling run.
                if (CheckUiDataReadyForMobile())
                {
                    AssembleZipCodeUiData(messageFromMobile, true);
                    TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
                    return false;
                }
                else
                {
                    SPLog.Err("Waiting request data.");
                    return true;
                }
            }
            catch (System.Exception e)
            {
                SPLog.All(e.ToString());
                // An exception stops polling without any reply being sent to the mobile.
                TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
            }
            return false;
        }
    }
}
