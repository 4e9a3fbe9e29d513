/*
 * Answers provider-selection requests that arrive from the mobile setup flow. OnMessageFromMobile
 * reads the page and action from each message. For getUiData it replies with the filtered provider
 * lineups. For setProvider it applies the chosen entry to the settings, runs a backup and replies
 * with an OK result. Replies are built by editing the incoming JSON, swapping its request or
 * submit member for a response plus an error code, and the unchanged message is returned if
 * building fails. The small classes at the end map a submit message carrying a zip code and a city
 * name.
 */
using Tizen.NUI;
using Tizen.Uix.Tts;
using Tizen.TV.Service.Wizard;

using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Nodes;
using System.Linq;
using System.Globalization;

using CSServiceProvider.Common;
using CSServiceProvider.Model;

namespace CSServiceProvider.MobileOOBE
{
    public class ProviderMobileOOBE
    {
        /// <summary>
        /// Eagerly created shared instance; the private constructor prevents other instances.
        /// </summary>
        public static ProviderMobileOOBE Instance { get; } = new ProviderMobileOOBE();

        private ProviderMobileOOBE()
        {
            SPLog.Start("");
        }

        public void OnMessageFromMobile(string message)
        {
            try {
                SPLog.Err("message = " + message);

                string strPage = "";
                string strAction = "";

                // Messages for any other page or action match neither branch and get no reply.
                CCommonUtil.ParseMobileOOBEMsgEvent(message, ref strPage, ref strAction);

                if (strPage == "ProviderSelPage" && strAction == "getUiData") {
                    string strMsg = AssembleProviderUiData(message);
                    SPLog.Err("sent data to mobile");
                    WizardPageControl.SendMessageToMobile(strMsg);
                } else if (strPage == "ProviderSelPage" && strAction == "setProvider") {
                    JsonObject? jObj;

                    jObj = JsonNode.Parse(message)?.AsObject();
                    if (jObj == null) {
                        SPLog.Err("wrong message.");
                    } else {
                        // Reads submit.data.index and size. A missing key or a non-numeric value
                        // throws, the outer catch logs it, and the backup and reply below are
                        // skipped.
                        int nIndex = int.Parse(jObj["submit"]["data"]["index"].ToString(), CultureInfo.InvariantCulture);
                        int nSize = int.Parse(jObj["submit"]["data"]["size"].ToString(), CultureInfo.InvariantCulture);
                        SPLog.Err("msoID: " + jObj["submit"]["data"]["item"]["MSO_ID"].ToString());
                        SetConfigForMobile(nIndex, nSize);
                    }

                    // Reached whether or not the message parsed, so a null parse still triggers
                    // the backup and an OK reply.
                    BnrUtil.Instance.Backup();

                    SubmitDataResult result = new SubmitDataResult();
                    result.strAction = "setProvider";
                    result.strStatus = "OK";
                    result.strStatusDescription = "";
                    result.strError = "0";
                    string strMsg = AssembleSubmitActionResult(message, result);

                    // complete action requestion from mobile
                    SPLog.Err("sent data to mobile");
                    WizardPageControl.SendMessageToMobile(strMsg);
                }
            } catch(Exception ex) {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Applies the provider chosen on mobile at selectIndex within a list of length entries. An
        /// index below length-2 goes to SliveProvider.SetFixedMsoData. The last two indices, a
        /// negative index or a zero length take the other branch. Example: with length 5, indices 0
        /// to 2 take the fixed path and 3 or 4 take the other branch.
        /// </summary>
        private void SetConfigForMobile(int selectIndex, int length)
        {
            try {
                SettingViewInfo settingInfo = CommonData.curSettingViewInfo;

                // Fills the location fields of settingInfo in place before either branch uses it.
                CCommonUtil.GetLocationInfor(ref settingInfo);

                List<LineupInfo>? resultList = Filter.Instance.GetFilterResult();
                SPLog.Err("index : " + selectIndex + ", length : " + length);

                if (length != 0 && selectIndex >= 0 && selectIndex < length-2) {
                    SliveProvider.Instance.SetFixedMsoData(ref settingInfo, selectIndex);
                } else {
                    // Clears the lineup by assigning a fresh empty SettingViewInfo. It then copies
                    // msoMbrName from the filtered list when the index is in range.
                    SettingViewInfo lineupInfo = new SettingViewInfo();
                    settingInfo.SetLineUpInfo(lineupInfo);

                    if (resultList != null && selectIndex >= 0 && selectIndex < length) {
                        SPLog.Err("mbr_name: " + resultList[selectIndex].msoMbrName);
                        settingInfo.strMbrName = resultList[selectIndex].msoMbrName;
                    }

                    settingInfo.bClrZipCode = false;
                    // The config goes to SliveProvider.SetMsoConfig first. It then goes to
                    // CCommonUtil.SetVconfsConfig along with CommonData.primarySettingViewInfo,
                    // and finally to MbrApi, in that order.
                    SliveProvider.Instance.SetMsoConfig(settingInfo, default(Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity));

                    CCommonUtil.SetVconfsConfig(settingInfo, CommonData.primarySettingViewInfo);
                    MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, settingInfo);
                }
            } catch (Exception ex) {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Turns a getUiData request into its reply. When lineups exist, each becomes one JSON
        /// object with eleven fields and the status is OK. When the list is null or empty,
        /// provider_list is an empty object and the status is FAIL. The request member is dropped
        /// and error is set to 0, and on a parse failure or exception the unchanged message is
        /// returned.
        /// </summary>
        private string AssembleProviderUiData(string strMessageFromMobile)
        {
            SPLog.Err("");

            JsonObject? root = null;

            try {
                root = JsonNode.Parse(strMessageFromMobile)?.AsObject();
                if (root == null) {
                    SPLog.Err("wrong message.");
                    return strMessageFromMobile;
                }

                JsonObject responseObject = new JsonObject();
                JsonObject responseData = new JsonObject();

                List<LineupInfo>? providerList = Filter.Instance.GetFilterResult();
                if (providerList == null || providerList.Count <= 0) {  // No data.
                    responseData["provider_list"] = new JsonObject();
                    responseObject["status"] = "FAIL";
                } else {
                    JsonArray jArray = new JsonArray();
                    for ( int i = 0 ; i < providerList.Count ; i++ ) {
                        JsonObject arrayElement = new JsonObject();
                        arrayElement["MSO_ID"] = providerList[i].msoID;
                        arrayElement["MSO_NAME"] = providerList[i].msoName;
                        arrayElement["MSO_SERVICE_TYPE"] = providerList[i].msoServiceType;
                        arrayElement["HEADEND_ID"] = providerList[i].headendID;
                        arrayElement["HEADEND_DTV"] = providerList[i].headendDTV;
                        arrayElement["HEADEND_CITY"] = providerList[i].headendCity;
                        arrayElement["DEVICE_NAME"] = providerList[i].deviceName;
                        arrayElement["DEVICE_TYPE"] = providerList[i].deviceType;
                        arrayElement["DEVICE_DISPLAY_NAME"] = providerList[i].deviceDisplayName;
                        arrayElement["MSO_MBR_NAME"] = providerList[i].msoMbrName;
                        arrayElement["LINE_UP_ID"] = providerList[i].lineupID;
                        jArray.Add(arrayElement);
                    }
                    responseData["provider_list"] = jArray;
                    responseObject["status"] = "OK";
                }

                responseObject["action"] = "getUiData";
                responseObject["data"] = responseData;
                responseObject["statusDescription"] = "";

                // build response json object
                root.Remove("request");
                root["error"] = "0";
                root["response"] = responseObject;
                string strJson = root.ToString();
                SPLog.Err("strJson:" + strJson);
                return strJson;
            } catch (Exception ex) {
                SPLog.All(ex.ToString());
            }

            return strMessageFromMobile;
        }

        /// <summary>
        /// Builds the submit reply from result. The submit member is replaced by a response holding
        /// the action, an empty data string, the status and the description, and error takes
        /// result.strError. Unlike AssembleProviderUiData, this serialises with JsonSerializer; on
        /// a parse failure or exception the original message is returned.
        /// </summary>
        private string AssembleSubmitActionResult(string strMessageFromMobile, SubmitDataResult result)
        {
            string strMsg = string.Empty;

            try {
                SPLog.Err("strMessageFromMobile = " + strMessageFromMobile);

                JsonObject? root = JsonNode.Parse(strMessageFromMobile)?.AsObject();

                if (root == null) {
                    SPLog.Err("reader.parse failed,this is not a json format");
                    return strMessageFromMobile;
                }

                JsonObject responseObject = new JsonObject();
                responseObject["action"] = result.strAction;
                responseObject["data"] = "";
                responseObject["status"] = result.strStatus;
                responseObject["statusDescription"] = result.strStatusDescription;

                // build setConfig response json object
                root.Remove("submit");
                root["response"] = responseObject;
                root["error"] = result.strError;

                strMsg = JsonSerializer.Serialize(root);
                SPLog.Err("strJson: " + strMsg);
            } catch (Exception ex) {
                SPLog.All(ex.ToString());
                return strMessageFromMobile;
            }

            return strMsg;
        }
    }

    /// <summary>
    /// Data payload of a submit message, bound to strZipCode and strCityName; both default to empty
    /// strings.
    /// </summary>
    public class DataFiled
    {
        [JsonPropertyName("strZipCode")]
        public string strZipCode { get; set; } = string.Empty;

        [JsonPropertyName("strCityName")]
        public string strCityName { get; set; } = string.Empty;
    }

    public class SubmitField
    {
        [JsonPropertyName("data")]
        public DataFiled dataField { get; set; } = new DataFiled();
    }

    /// <summary>
    /// Root for a message whose submit member holds a data member with the zip code and city. The
    /// nested objects are created up front, so a member absent from the JSON leaves defaults rather
    /// than null.
    /// </summary>
    public class SetAddressMsg
    {
        [JsonPropertyName("submit")]
        public SubmitField submitField { get; set; } = new SubmitField();
    }
}
