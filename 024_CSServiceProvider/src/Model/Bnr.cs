/*
 * Connects the provider setup settings to the platform backup-and-restore service through one
 * shared instance. Init starts asynchronous initialization once, and the completion callback
 * subscribes to trigger and response events. A restore request outside EWBS countries sets
 * auto-setup mode and asks for a restore. The response callback either reports success at once or
 * passes the JSON to HandleRestoreData, which applies it to the current setting view info and
 * vconf when the country matches. Backup writes current settings as JSON, using "defaultValue" for
 * empty strings and "all_location_case" for all-location selection, and ParseRestoreData maps
 * those markers back.
 */
using CSServiceProvider.Common;
using System.Text.Json;
using Tizen.TV.Service.Bnr;
using static Tizen.TV.Service.Bnr.Bnr;

namespace CSServiceProvider.Model
{
    /// <summary>
    /// Shape of the restored JSON; the property names match the keys AssembleBackUpResult writes,
    /// so a backup can be read back into this type.
    /// </summary>
    public class BnrRestoreData
    {
        [System.Text.Json.Serialization.JsonPropertyName("headend")]
        public string strHeadend { set; get; } = string.Empty;
        [System.Text.Json.Serialization.JsonPropertyName("countrycode")]
        public string strCountryCode { set; get; } = string.Empty;
        [System.Text.Json.Serialization.JsonPropertyName("zipcode")]
        public BnrZipCode zipcode { set; get; } = new BnrZipCode();
        [System.Text.Json.Serialization.JsonPropertyName("source")]
        public BnrSource source { set; get; } = new BnrSource();
        [System.Text.Json.Serialization.JsonPropertyName("devicetype")]
        public string strDeviceType { set; get; } = string.Empty;
        [System.Text.Json.Serialization.JsonPropertyName("mso")]
        public MsoData mso { set; get; } = new MsoData();
        [System.Text.Json.Serialization.JsonPropertyName("mbrname")]
        public string strMbrName { set; get; } = string.Empty;
        [System.Text.Json.Serialization.JsonPropertyName("lineupid")]
        public string strLineUpID { set; get; } = string.Empty;
        [System.Text.Json.Serialization.JsonPropertyName("providername")]
        public string strProviderName { set; get; } = string.Empty;
        [System.Text.Json.Serialization.JsonPropertyName("guideact")]
        public string strGuideAct { set; get; } = string.Empty;
        
        /// <summary>
        /// AssembleBackUpResult writes no key for this flag; ParseRestoreData sets it from the
        /// "all_location_case" zipcode marker.
        /// </summary>
        public bool bAllLocSelected { set; get; } = false;
    }
    public class BnrUtil
    {
        private const string APP_ID = "YOUR_BNR_APP_ID";
        private const string PRODUCT_TYPE = "OOBEProvider";

        /// <summary>
        /// Single shared instance; the static service callbacks reach state through it.
        /// </summary>
        public static BnrUtil Instance { get; } = new BnrUtil();
        public BnrRestoreData? bnrRestoreData;
        /// <summary>
        /// Both handles stay -1 until the matching subscribe call writes them by ref; the
        /// unsubscribe calls pass whatever value is stored.
        /// </summary>
        int bnrTriggerHandler = -1;
        int bnrResponseHandler = -1;
        public bool isAutoSetupMode = false;
        /// <summary>
        /// Delegates are kept in fields so the ones passed to the service stay referenced while
        /// subscribed; the unsubscribe methods clear them.
        /// </summary>
        ResponseCallback? cbResponseCallback = null;
        TriggerCallback? cbTriggerCallback = null;
        /// <summary>
        /// Moves InitNone to InitCalling in Init, then to InitSuccess or back to InitNone in
        /// AsyncInitCallback, so a failed start can be retried.
        /// </summary>
        BnrInitStatus bnrInitStatus = BnrInitStatus.InitNone;

        private BnrUtil()
        {
            SPLog.Start();
        }

        public void Init()
        {
            try
            {
                SPLog.Err($"bnrInitStatus = {bnrInitStatus}");
                // Only starts initialization from InitNone; calls made while one is pending or
                // after success do nothing.
                if (bnrInitStatus == BnrInitStatus.InitNone)
                {
                    bnrInitStatus = BnrInitStatus.InitCalling;
                    // Returns before initialization finishes; AsyncInitCallback gets the result.
                    Bnr.InitializeAsync(APP_ID, PRODUCT_TYPE,IntPtr.Zero, AsyncInitCallback);
                }
            }
            catch(Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        /// <summary>
        /// Returns the flag that SubscribeTriggerCB sets when a restore request arrives.
        /// </summary>
        public bool GetAutoSetupFlag()
        {
            SPLog.Err($"isAutoSetupMode: {isAutoSetupMode}");
            return isAutoSetupMode;
        }
        public void FinalizeBnr()
        {
            // Both subscriptions are removed before the service is finalized with the same APP_ID.
            UnSubscribeTrigger();
            UnSubscribeResponse();
            ErrorCode ret = Bnr.Finalize(APP_ID);
            SPLog.Err($"ret: {ret}");
        }

        public void SubscribeTrigger()
        {
            try
            {
                cbTriggerCallback = new TriggerCallback(SubscribeTriggerCB);
                // The service writes the subscription handle into bnrTriggerHandler;
                // UnSubscribeTrigger uses it later.
                ErrorCode ret = Bnr.SubscribeTrigger(APP_ID, cbTriggerCallback, IntPtr.Zero, ref bnrTriggerHandler);
                SPLog.Err($"ret: {ret},bnrTriggerHandler: {bnrTriggerHandler}");
            }
            catch(Exception e)
            {
                SPLog.Err(e.ToString());
            }

        }

        public void UnSubscribeTrigger()
        {
            try
            {
                ErrorCode ret = Bnr.UnsubscribeTrigger(bnrTriggerHandler);
                cbTriggerCallback = null;
                SPLog.Err($"ret: {ret}");
            }
            catch(Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        public void SubscribeResponse()
        {
            try
            {
                cbResponseCallback = new ResponseCallback(SubscribeResponseCB);
                // The handle written here is what UnSubscribeResponse later passes back.
                ErrorCode ret = Bnr.SubscribeResponse(APP_ID, cbResponseCallback, IntPtr.Zero, ref bnrResponseHandler);
                SPLog.Err($"ret: {ret},bnrResponseHandler: {bnrResponseHandler}");
            }
            catch(Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        public void UnSubscribeResponse()
        {
            try
            {
                ErrorCode ret = Bnr.UnsubscribeResponse(bnrResponseHandler);
                cbResponseCallback = null;
                SPLog.Err($"ret: {ret}");
            }
            catch(Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        public void ReportFailure()
        {
            try
            {
                ErrorCode ret = Bnr.ReportFailure(APP_ID);
                SPLog.Err($"ret: {ret}");
            }
            catch(Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        public void ReportSuccess()
        {
            try
            {
                ErrorCode ret = Bnr.ReportSuccess(APP_ID);
                SPLog.Err($"ret: {ret}");
            }
            catch(Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        /// <summary>
        /// Sends the JSON built by AssembleBackUpResult; that string is empty if assembling threw.
        /// </summary>
        public void Backup()
        {
            try
            {
                SPLog.Err();
                ErrorCode ret = Bnr.Backup(APP_ID, AssembleBackUpResult(), null);
                SPLog.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        public void Restore()
        {
            try
            {
                SPLog.Err();
                // Only starts the restore; the data arrives later in SubscribeResponseCB as
                // RestoreResponseOk.
                ErrorCode ret = Bnr.Restore(APP_ID, null);
                SPLog.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// On success, subscribes to triggers and responses, so those subscriptions exist only
        /// after a successful init. On failure, resets the status so Init can start again.
        /// </summary>
        void AsyncInitCallback(ErrorCode errorCode, IntPtr userdata)
        {
            SPLog.Err($"errorCode = {errorCode}");
            if (errorCode == ErrorCode.ErrNone)
            {
                bnrInitStatus = BnrInitStatus.InitSuccess;
                SubscribeTrigger();
                SubscribeResponse();
            }
            else 
            {
                bnrInitStatus = BnrInitStatus.InitNone;
            }
        }


        /// <summary>
        /// Cancel is ignored. Request starts a restore in auto-setup mode only when EwbsUtil
        /// reports a non-EWBS country; otherwise nothing happens.
        /// </summary>
        static void SubscribeTriggerCB(TriggerCode trigger)
        {
            try
            {
                SPLog.Err($"trigger: {trigger}");
                switch (trigger)
                {
                    case TriggerCode.Cancel:
                    break;
                    case TriggerCode.Request:
                    if(EwbsUtil.CheckIfEWBSCountry()==false)
                    {
                        BnrUtil.Instance.isAutoSetupMode = true;
                        BnrUtil.Instance.Restore();
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// For RestoreResponseOk, if the setting is unsupported and the country is not EWBS,
        /// success is reported without applying data; every other case applies the JSON. All other
        /// response codes are only logged.
        /// </summary>
        static void SubscribeResponseCB(ResponseCode response, ref ResponseData respdata, IntPtr userdata)
        {
            try
            {
                SPLog.Err($"response: {response}");
                switch (response)
                {
                    case ResponseCode.BackupComplete:
                    SPLog.Err("Backup is completed");
                    break;

                    case ResponseCode.RestoreResponseOk:
                    if(VconfUtil.CheckSupportSetting()==false
                       &&EwbsUtil.CheckIfEWBSCountry()==false)
                    {
                        SPLog.Err("Don't support Service Provider,need to report Success.");
                        BnrUtil.Instance.ReportSuccess();
                    }
                    else
                    {
                        BnrUtil.Instance.HandleRestoreData(respdata.jsonrsp);
                    }
                    break;

                    case ResponseCode.Error500:
                    SPLog.Err("Error happened");
                    break;

                    case ResponseCode.Error503:
                    SPLog.Err("Server is not responding. Try again later.");
                    break;

                    default:
                    SPLog.Err($"INVALID value {response}");
                    break;
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Parses the JSON into bnrRestoreData, then compares its country code with the current
        /// one. Example: restored zipcode "all_location_case" with a matching country gives
        /// bAllLocSelected true, an empty city zip code, and "" stored as the entered zip code.
        /// Success is reported after either branch; any exception, including a null bnrRestoreData
        /// left by a failed parse, reports failure instead.
        /// </summary>
        public void HandleRestoreData(string strRestoreData)
        {
            try
            {
                SPLog.Err("strRestoreData = " + strRestoreData);
                Instance.ParseRestoreData(strRestoreData);
                SettingViewInfo settingViewInfo = CommonData.curSettingViewInfo;
                string strCountryCode = VconfUtil.GetCountryCode();
                if (strCountryCode == bnrRestoreData.strCountryCode)
                {
                    SPLog.Err("need to show the page with previous configs.");
                    settingViewInfo.bAllLocSelected = bnrRestoreData.bAllLocSelected;
                    settingViewInfo.strCityZipCode = bnrRestoreData.zipcode.zipcode;
                    settingViewInfo.strCityName = bnrRestoreData.zipcode.cityname;
                    // Marks the restored zip code as one to keep.
                    settingViewInfo.bClrZipCode = false;
                    // Stores the city and all-location choice under the setup-provider key, with
                    // country and provider left empty.
                    System.Text.Json.Nodes.JsonObject jsonNodeCity = new()
                    {
                        ["strCityName"] = bnrRestoreData.zipcode.cityname,
                        ["bAllLocSelected"] = settingViewInfo.bAllLocSelected,
                        ["strCountry"] = "",
                        ["strProvider"] = ""
                    };
                    VconfUtil.SetString("db/menu/smarthub/setup_provider", jsonNodeCity.ToString());
                    VconfUtil.SetString("db/provider_setup/entered_zipcode", settingViewInfo.strCityZipCode);
                    CommonData.SetCacheMsoConfig(settingViewInfo);
                }
                else
                {
                    // A different country discards the restored location and caches cleared zip,
                    // city and all-location values.
                    settingViewInfo.strCityZipCode = "";
                    settingViewInfo.strCityName = "";
                    settingViewInfo.bAllLocSelected = false;
                    CommonData.SetCacheMsoConfig(settingViewInfo);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
                ReportFailure();
                return;
            }

            ReportSuccess();
        }

        /// <summary>
        /// On any exception the error is only logged and bnrRestoreData keeps its previous value.
        /// Source fields are left as parsed because the backup writes them as numbers without
        /// markers.
        /// </summary>
        void ParseRestoreData(string strRestoreData)
        {
            SPLog.Start();
            try
            {
                bnrRestoreData = StringUtil.Deserialize<BnrRestoreData>(strRestoreData);
                // The all-location marker becomes an empty zip code with bAllLocSelected true. A
                // normal zip code sets the flag false.
                if (bnrRestoreData.zipcode.zipcode == "all_location_case")
                {
                    bnrRestoreData.zipcode.zipcode = "";
                    bnrRestoreData.bAllLocSelected = true;
                }
                else
                {
                    bnrRestoreData.zipcode.zipcode = bnrRestoreData.zipcode.zipcode == "defaultValue" ? string.Empty :  bnrRestoreData.zipcode.zipcode;
                    bnrRestoreData.bAllLocSelected = false;
                }
                // Every remaining "defaultValue" marker becomes an empty string, reversing the
                // substitution in AssembleBackUpResult.
                bnrRestoreData.zipcode.cityname = bnrRestoreData.zipcode.cityname == "defaultValue" ? string.Empty :  bnrRestoreData.zipcode.cityname;
                bnrRestoreData.strHeadend = bnrRestoreData.strHeadend == "defaultValue" ? string.Empty :  bnrRestoreData.strHeadend;
                bnrRestoreData.strDeviceType = bnrRestoreData.strDeviceType == "defaultValue" ? string.Empty : bnrRestoreData.strDeviceType;
                bnrRestoreData.strMbrName = bnrRestoreData.strMbrName == "defaultValue" ? string.Empty :  bnrRestoreData.strMbrName;
                bnrRestoreData.strLineUpID = bnrRestoreData.strLineUpID == "defaultValue" ? string.Empty :  bnrRestoreData.strLineUpID;
                bnrRestoreData.strGuideAct = bnrRestoreData.strGuideAct == "defaultValue" ? string.Empty : bnrRestoreData.strGuideAct;
                bnrRestoreData.strProviderName = bnrRestoreData.strProviderName == "defaultValue" ? string.Empty :  bnrRestoreData.strProviderName;
                bnrRestoreData.mso.id = bnrRestoreData.mso.id == "defaultValue" ? string.Empty :  bnrRestoreData.mso.id;
                bnrRestoreData.mso.name = bnrRestoreData.mso.name == "defaultValue" ? string.Empty :  bnrRestoreData.mso.name;
                bnrRestoreData.mso.type = bnrRestoreData.mso.type == "defaultValue" ? string.Empty :  bnrRestoreData.mso.type;
                bnrRestoreData.strCountryCode = bnrRestoreData.strCountryCode == "defaultValue" ? string.Empty :  bnrRestoreData.strCountryCode;
            }
            catch (Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        /// <summary>
        /// Builds the backup JSON from the current setting view info. Empty strings become
        /// "defaultValue" so each key carries a value; for example, an empty strMbrName is written
        /// as "mbrname": "defaultValue". Returns an empty string if any step throws.
        /// </summary>
        string AssembleBackUpResult()
        {
            string strResultData = string.Empty;
            try
            {
                SettingViewInfo settingViewInfo = CommonData.curSettingViewInfo;
                // Overwrites the current info's guide act with the primary setting view info's
                // value before it is written.
                settingViewInfo.strGuideAct = CommonData.primarySettingViewInfo.strGuideAct;
                // Fills location fields through CCommonUtil when no zip code is set yet.
                if (string.IsNullOrEmpty(settingViewInfo.strCityZipCode))
                {
                    CCommonUtil.GetLocationInfor(ref settingViewInfo);
                }

                System.Text.Json.Nodes.JsonObject jsonObject = new()
                {
                    ["zipcode"] = new System.Text.Json.Nodes.JsonObject()
                };
                // All-location selection takes priority over any zip code and is written as a
                // marker in its place.
                if (settingViewInfo.bAllLocSelected)
                {
                    jsonObject["zipcode"]!["zipcode"] = "all_location_case";
                }
                else
                {
                    jsonObject["zipcode"]!["zipcode"] = string.IsNullOrEmpty(settingViewInfo.strCityZipCode) ? "defaultValue" : settingViewInfo.strCityZipCode;
                }
                
                jsonObject["zipcode"]!["cityname"] = string.IsNullOrEmpty(settingViewInfo.strCityName) ? "defaultValue" : settingViewInfo.strCityName;
                jsonObject["headend"] = string.IsNullOrEmpty(settingViewInfo.strHeadEnd) ? "defaultValue" : settingViewInfo.strHeadEnd;
                jsonObject["devicetype"] = string.IsNullOrEmpty(settingViewInfo.strDeviceType) ? "defaultValue" : settingViewInfo.strDeviceType;
                jsonObject["mbrname"] = string.IsNullOrEmpty(settingViewInfo.strMbrName) ? "defaultValue" : settingViewInfo.strMbrName;
                jsonObject["lineupid"] = string.IsNullOrEmpty(settingViewInfo.strLineUpID) ? "defaultValue" : settingViewInfo.strLineUpID;
                jsonObject["providername"] = string.IsNullOrEmpty(settingViewInfo.strProviderName) ? "defaultValue" : settingViewInfo.strProviderName;
                jsonObject["guideact"] = string.IsNullOrEmpty(settingViewInfo.strGuideAct) ? "defaultValue" : settingViewInfo.strGuideAct;

                jsonObject["source"] = new System.Text.Json.Nodes.JsonObject();
                // Enum values are stored as integers under "source".
                jsonObject["source"]!["etvsource"] = (int)settingViewInfo.eTvSource;
                jsonObject["source"]!["etvsourcetype"] = (int)settingViewInfo.eTvSourceType;
                jsonObject["source"]!["antennamode"] = (int)settingViewInfo.antennaMode;
                jsonObject["source"]!["servicemode"] = (int)settingViewInfo.serviceMode;

                jsonObject["mso"] = new System.Text.Json.Nodes.JsonObject();
                jsonObject["mso"]!["id"] = string.IsNullOrEmpty(settingViewInfo.strMsoId) ? "defaultValue" : settingViewInfo.strMsoId;
                jsonObject["mso"]!["name"] = string.IsNullOrEmpty(settingViewInfo.strMsoName) ? "defaultValue" : settingViewInfo.strMsoName;
                jsonObject["mso"]!["type"] = string.IsNullOrEmpty(settingViewInfo.strMsoType) ? "defaultValue" : settingViewInfo.strMsoType;

                // The current country code is saved so HandleRestoreData can compare it on
                // restore.
                string strCountryCode = VconfUtil.GetCountryCode();
                jsonObject["countrycode"] = string.IsNullOrEmpty(strCountryCode) ? "defaultValue" : strCountryCode;

                // Logs the JSON after a serialize-and-parse round trip; the returned string comes
                // from jsonObject itself.
                SPLog.All(System.Text.Json.Nodes.JsonNode.Parse(System.Text.Json.JsonSerializer.Serialize(jsonObject))?.ToString());
                strResultData = jsonObject.ToString();
            }
            catch (Exception e)
            {
                SPLog.Err(e.ToString());
            }
            return strResultData;
        }
    }
}
