/*
 * Fetches configuration, lineup and region data from a metadata server over HTTP, keeps the parsed
 * results in one shared instance, and lets callers read them back. SendRequest is the entry point:
 * it checks preconditions for the request kind, marks the request as running with a bit in
 * serverApiType, stores the caller's callback, then starts one of the async void Request methods.
 * Each Request method builds a URL from the country code, awaits the response, and hands the body
 * to a Handle method that fills the cached response object. Its finally block then clears the
 * running bit and invokes and drops the stored callback. The Get and Check methods read the cached
 * objects, and the Reset methods clear them so the next request goes to the server again.
 */
using CSServiceProvider.Common;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Tizen.TV.System.Config;
namespace CSServiceProvider.Model
{
    internal class ApiRequest
    {
        /// <summary>
        /// Private constructor plus this static instance mean every caller shares the same cached
        /// responses, running flags and pending callbacks.
        /// </summary>
        public static ApiRequest Instance { get; } = new ApiRequest();

        /// <summary>
        /// URL templates for string.Format: {0} takes the country code, and {1} takes the build
        /// year or the zip code.
        /// </summary>
        private const string CONFIGURATION_QEURY_URL = "/meta/v1/{0}/configuration/{1}";
        private const string HEADEND_LINEUPS_URL = "/meta/v1/{0}/lineups";
        private const string HEADEND_ZIPCODE_URL = "/meta/v1/{0}/lineups/{1}";
        private const string HEADEND_REGIONS_URL = "/meta/v1/{0}/regions";
        private const string HEADEND_CITYS_URL = "/meta/v1/{0}/citylist";

        /// <summary>
        /// The callback carries no result, so a receiver can only learn the outcome from the cached
        /// responses, the Get/Check methods or the raw response strings.
        /// </summary>
        public delegate void ServerCallBack();
        /// <summary>
        /// One pending callback per request kind. SendRequest may replace it, and it is invoked at
        /// most once and then set to null when that request ends.
        /// </summary>
        private ServerCallBack? configurationApiCallBack;
        private ServerCallBack? regionListApiCallBack;
        private ServerCallBack? lineUpApiCallBack;
        /// <summary>
        /// Bit set of requests in flight. SendRequest sets a kind with |= and each Request method
        /// clears it with &amp;= ~, so the ServerApiType values are used as flags.
        /// </summary>
        public ServerApiType serverApiType = ServerApiType.InvalidType;
        /// <summary>
        /// Parsed results of the last request of each kind. Null means never fetched, reset, or
        /// cleared at the start of a new fetch.
        /// </summary>
        private ConfigurationResponse? configResp = null;
        private LineupResponse? lineupsResp = null;
        private RegionListResponse? regionsResp = null;
        /// <summary>
        /// Raw bodies of the last responses. They stay empty when no response message came back.
        /// </summary>
        public string strConfigResp = string.Empty;
        public string strLineupsResp = string.Empty;
        public string strRegionsResp = string.Empty;

        private ApiRequest()
        {
            SPLog.Start();
        }

        /// <summary>
        /// If the body contains the text "rsp" anywhere, it is parsed as a JSON object and only the
        /// value of its "rsp" property is deserialized, so {"rsp":{...}} yields the inner object.
        /// Otherwise the whole body is deserialized. A missing "rsp" key, invalid JSON or a null
        /// result is logged, and the method returns null.
        /// </summary>
        private static T? GetResult<T>(string strResponse) where T : ResponseBase
        {
            try
            {
                string strTemp = strResponse;

                if (strResponse.Contains("rsp"))
                {
                    JsonObject? jsonObject = JsonNode.Parse(strResponse)?.AsObject();
                    strTemp = jsonObject!["rsp"]!.ToString();
                }
                T? retValue = System.Text.Json.JsonSerializer.Deserialize<T>(strTemp);
                if(retValue == null)
                {
                    SPLog.Err("Failed to DeserializeObject");
                    return default(T?);
                }
                else
                {
                    return retValue;
                }              
            }
            catch(Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            return default(T?);
        }

        /// <summary>
        /// Treats the body as a bare JSON array of lineups. The new LineupResponse is assigned
        /// before deserializing, so after a parse failure lineupsResp is still a fresh object whose
        /// list was never set from the body.
        /// </summary>
        private void ParseLineups(string strResponse)
        {
            try
            {
                lineupsResp = new LineupResponse();
                lineupsResp.lineupList = JsonSerializer.Deserialize<List<LineupInfor>>(strResponse);
             }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Same as ParseLineups, but for a bare JSON array of regions stored in regionsResp.
        /// </summary>
        private void ParseRegionList(string strResponse)
        {
            try
            {
                SPLog.Err("");
                regionsResp = new RegionListResponse();
                regionsResp.regionList = JsonSerializer.Deserialize<List<RegionInfor>>(strResponse);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Runs after SendRequest has set the Configuration bit. If a cached response already has
        /// eHttp_OK status, it returns at once, but the finally block still clears the bit and
        /// fires the callback.
        /// </summary>
        public async void RequestConfiguration()
        {
            try
            {
                if (configResp?.httpResult?.httpStatus == HttpStatus.eHttp_OK)
                {
                    SPLog.Err("requested success.");
                    return;
                }
                configResp = null;
                SPLog.Err("await begin.");
                // Yields so the rest of the method runs as a continuation, and SendRequest returns
                // before any network work starts.
                await Task.Yield();

                string url = CONFIGURATION_QEURY_URL;
                string? strCountryCode = VconfUtil.GetString("db/comss/countrycode");
                string? strYear = system_info.GetString(SystemInfoKeye.BuildYear);
                // The country code from vconf fills {0} and the build year from system info fills
                // {1}.
                url = string.Format(url, strCountryCode, strYear);

                HttpResponseMessage? responseMsg = await HttpUtil.GetSync(url, false);
                SPLog.Err("await end.");
                strConfigResp = string.Empty;

                if (responseMsg != null)
                {
                    // With no response message the body stays empty, and HandleConfigurationResp
                    // then marks the result as an error. It gets the null message through the !
                    // and records httpCode 0, because Convert.ToInt32 of a null object is 0.
                    strConfigResp = await responseMsg?.Content?.ReadAsStringAsync()!;
                }
                SPLog.Err("strResponse = " + strConfigResp);
                HandleConfigurationResp(strConfigResp, responseMsg!);

            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            finally
            {
                // Runs on success, on exception and on the early cached return. It clears the bit
                // so a later SendRequest can start again, and it nulls the callback after invoking
                // it so the callback fires only once.
                serverApiType &= ~ServerApiType.Configuration;
                SPLog.Err("CallBack?.Invoke");
                configurationApiCallBack?.Invoke();
                configurationApiCallBack = null;
            }
        }

        /// <summary>
        /// An empty zipcode queries all lineups for the country. A non-empty one uses the zip code
        /// URL, for example country "US" and zipcode "10001" give "/meta/v1/US/lineups/10001".
        /// </summary>
        public async void RequestLineup(string zipcode = "")
        {
            try
            {
                if (lineupsResp?.httpResult?.httpStatus == HttpStatus.eHttp_OK)
                {
                    SPLog.Err("requested success.");
                    return;
                }
                lineupsResp = null;
                SPLog.Err("await begin.");
                await Task.Yield();

                string url = HEADEND_LINEUPS_URL;
                string? strCountryCode = VconfUtil.GetString("db/comss/countrycode");
                if (!string.IsNullOrEmpty(zipcode))
                {
                    url = HEADEND_ZIPCODE_URL;
                    url = string.Format(url, strCountryCode, zipcode);
                }
                else
                {
                    url = string.Format(url, strCountryCode);
                }
                HttpResponseMessage? responseMsg = await HttpUtil.GetSync(url, true);
                SPLog.Err("await end.");
                strLineupsResp = string.Empty;
                if (responseMsg != null)
                {
                    strLineupsResp = await responseMsg?.Content?.ReadAsStringAsync()!;
                }
                SPLog.Err("strResponse = " + strLineupsResp);

                HandleLineupsResp(strLineupsResp, responseMsg!);
                // Logs the cached result as JSON. An exception here is caught after
                // HandleLineupsResp has already stored lineupsResp.
                SPLog.All(JsonNode.Parse(JsonSerializer.Serialize((lineupsResp)))?.ToString()!);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            finally
            {
                // Clears the bit that matches the kind of lineup query, using the same
                // empty-zipcode test as the URL choice.
                if (zipcode == "")
                {
                    serverApiType &= ~ServerApiType.Lineups_AllLocations;
                }
                else
                {
                    serverApiType &= ~ServerApiType.Lineups_Zipcode;
                }
                SPLog.Err("CallBack?.Invoke");
                lineUpApiCallBack?.Invoke();
                lineUpApiCallBack = null;
            }
        }

        /// <summary>
        /// Fetches only when the terms-page country is "KR", no non-empty region list is cached,
        /// and CheckSupportSetting returns true. Otherwise it clears the bit and fires the callback
        /// at once. The finally block then repeats the clear, and the invoke does nothing because
        /// the callback is already null.
        /// </summary>
        public async void RequestRegionList()
        {
            try
            {
                string? strCountryCode = VconfUtil.GetCountryCodeFromTermsPage();
                if (!(strCountryCode == "KR" && !Instance.CheckRegionListAvailable() && VconfUtil.CheckSupportSetting()))
                {
                    SPLog.Err("Just return.");
                    serverApiType &= ~ServerApiType.RegionList;
                    regionListApiCallBack?.Invoke();
                    regionListApiCallBack = null;
                    return;
                }
                regionsResp = null;
                SPLog.Err("await begin.");
                await Task.Yield();

                string url = HEADEND_REGIONS_URL;
                // Only {0} is used here, filled with the terms-page country code, not the vconf
                // one.
                url = string.Format(url, strCountryCode);

                HttpResponseMessage? responseMsg = await HttpUtil.GetSync(url, true);
                SPLog.Err("await end.");
                strRegionsResp = string.Empty;
                if (responseMsg != null)
                {
                    strRegionsResp = await responseMsg?.Content?.ReadAsStringAsync()!;
                }
                SPLog.Err("strResponse = " + strRegionsResp);

                HandleRegionListResp(strRegionsResp, responseMsg!);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            finally
            {
                serverApiType &= ~ServerApiType.RegionList;
                SPLog.Err("CallBack?.Invoke");
                regionListApiCallBack?.Invoke();
                regionListApiCallBack = null;
                SPLog.End();
            }
        }
        /// <summary>
        /// Both lineup kinds share one callback slot, so deleting either one clears
        /// lineUpApiCallBack. Any other value clears all three slots.
        /// </summary>
        private void DeletePreCB(ServerApiType apiType)
        {
          switch (apiType)
            {
                case ServerApiType.Configuration:
                    configurationApiCallBack = null;
                    break;
                case ServerApiType.Lineups_AllLocations:
                case ServerApiType.Lineups_Zipcode:
                    lineUpApiCallBack = null;
                    break;
                case ServerApiType.RegionList:
                    regionListApiCallBack = null;
                    break;
                default:
                    configurationApiCallBack = null;
                    regionListApiCallBack = null;
                    lineUpApiCallBack = null;
                    break;
            }
        }

        /// <summary>
        /// With IsDelPreCB set, it only drops the stored callback and starts nothing. If a request
        /// of that kind is running, a non-null callback replaces the stored one only when
        /// IsReplacePreCB is true. If nothing is running, IsReplacePreCB false keeps an existing
        /// callback and discards the new one, while true stores apiCallBack even when it is null.
        /// </summary>
        public void SendRequest(ServerApiType apiType, ServerCallBack? apiCallBack = null, bool IsReplacePreCB = true,string zipcode = "",bool IsDelPreCB = false)
        {
            SPLog.Err($"apiType = {apiType.ToString()},zipcode = {zipcode},IsReplacePreCB = {IsReplacePreCB.ToString()},IsDelPreCB = {IsDelPreCB.ToString()}");
            if(IsDelPreCB)
            {
                SPLog.Err("just to delete previous api callback.");
                DeletePreCB(apiType);
                return;
            }
            SPLog.Err($"serverApiType = {serverApiType}");
            switch (apiType)
            {
                case ServerApiType.Configuration:
                    // Skips the fetch unless the model supports MBR or is a LOEWE model and the
                    // country is not an EWBS country, and always skips on China models. It stores
                    // {"strProSetting":"No","strCountry":...} in support_setting, which
                    // GetConfigurationResp later reads back as sp_supported false.
                    if (!((FmsUtil.CheckIfSupportMBR() || FmsUtil.IsLOEWEModel()) && !EwbsUtil.CheckIfEWBSCountry()) || FmsUtil.IsChinaModel())
                    {
						JsonObject jObject = new JsonObject();
                        jObject["strProSetting"] = "No";
                        jObject["strCountry"] = VconfUtil.GetCountryCode();

                        string strJson = jObject.ToString();
                        SPLog.Err("strJson:" + strJson);
                        VconfUtil.SetString("db/ontv/support_setting", strJson);

                        serverApiType &= ~apiType;
                        configurationApiCallBack = null;
                        return;
                    }

                    // Without disclaimer agreement nothing is fetched, the pending callback is
                    // dropped without being invoked, and SliveProvider.ClearVconfs is called.
                    if (!VconfUtil.GetDisclaimerAgree())
                    {
                        SPLog.Err("disclaimer disagree.");
                        serverApiType &= ~apiType;
                        configurationApiCallBack = null;
                        SliveProvider.Instance.ClearVconfs();
                        return;
                    }

                    // A request of this kind is already in flight, so no second fetch starts. The
                    // running request's finally block will invoke whichever callback is stored at
                    // that time.
                    if ((serverApiType & apiType) != 0)
                    {
                        SPLog.Err(apiType.ToString() + " api is running.");
                        if (apiCallBack != null && IsReplacePreCB)
                        {
                            configurationApiCallBack = apiCallBack;
                        }
                        return;
                    }
                    if (IsReplacePreCB || configurationApiCallBack == null)
                    {
                        configurationApiCallBack = apiCallBack;
                    }
                    // The bit is set before the async call, so a SendRequest made while the fetch
                    // is awaiting sees it as running.
                    serverApiType |= apiType;
                    RequestConfiguration();
                    break;
                case ServerApiType.Lineups_AllLocations:
                case ServerApiType.Lineups_Zipcode:
                    // The two lineup kinds have separate bits and can run at the same time, but
                    // they share lineUpApiCallBack. Whichever finishes first invokes and clears
                    // it.
                    if ((serverApiType & apiType) != 0)
                    {
                        SPLog.Err(apiType.ToString() + " api is running.");
                        if (apiCallBack != null && IsReplacePreCB)
                        {
                            lineUpApiCallBack = apiCallBack;
                        }
                        return;
                    }
                    if (IsReplacePreCB || lineUpApiCallBack == null)
                    {
                        lineUpApiCallBack = apiCallBack;
                    }
                    serverApiType |= apiType;
                    RequestLineup(zipcode);
                    break;
                case ServerApiType.RegionList:
                    // Outside "KR" it returns without touching the flags, and apiCallBack is
                    // neither stored nor invoked.
                    if (VconfUtil.GetCountryCodeFromTermsPage() != "KR")
                    {
                        return;
                    }
                    if ((serverApiType & apiType) != 0)
                    {
                        SPLog.Err(apiType.ToString() + " api is running.");
                        if (apiCallBack != null && IsReplacePreCB)
                        {
                            regionListApiCallBack = apiCallBack;
                        }
                        return;
                    }
                    if (IsReplacePreCB || regionListApiCallBack == null)
                    {
                        regionListApiCallBack = apiCallBack;
                    }
                    serverApiType |= apiType;
                    RequestRegionList();
                    break;
            }
            SPLog.End();
        }


        /// <summary>
        /// If nothing is cached, it rebuilds a response from the support_setting vconf JSON.
        /// sp_supported is true only when strProSetting is exactly "Yes". An empty vconf returns
        /// null, and an exception returns whatever configResp holds at that point.
        /// </summary>
        public ConfigurationResponse? GetConfigurationResp()
        {
            try
            {
                SPLog.Start();
                if (configResp == null)
                {
                    string? strGetValue = VconfUtil.GetString("db/ontv/support_setting");
                    if (string.IsNullOrEmpty(strGetValue))
                    {
                        SPLog.Err("Vconf is empty.");
                        return null;
                    }
                    JsonObject? jObject;
                    jObject = VconfUtil.GetJObject("db/ontv/support_setting");
                    configResp = new ConfigurationResponse();
                    configResp.sp_supported = false;
                    if (VconfUtil.GetStringField(jObject, "strProSetting") == "Yes")
                    {
                        configResp.sp_supported = true;
                    }
                    configResp.sp_config = new SpConfig();
                    configResp.sp_config.sp_type = VconfUtil.GetStringField(jObject, "sp_type");
                    configResp.sp_config.sample_zipcode = VconfUtil.GetStringField(jObject, "sample_zipcode");
                    configResp.sp_config.service_list = VconfUtil.GetStringField(jObject, "service_list");
                    configResp.sp_config.default_guide = VconfUtil.GetStringField(jObject, "default_guide");
                    configResp.sp_config.all_lineups_queryable = VconfUtil.GetBoolField(jObject, "all_lineups_queryable");

                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            return configResp;
        }

        public LineupResponse? GetLineupResp()
        {
            SPLog.Start();
            return lineupsResp;
        }
        /// <summary>
        /// Available means a cached response with a non-null list holding at least one entry.
        /// RequestRegionList uses the region version to decide whether to fetch.
        /// </summary>
        public bool CheckLineupListAvailable()
        {
            if (lineupsResp == null || lineupsResp.lineupList == null || !(lineupsResp.lineupList.Count > 0))
            {
                SPLog.Err("Unavailable.");
                return false;
            }
            else
            {
                SPLog.Err("Available.");
                return true;
            }
        }

        public RegionListResponse? GetRegionListResp()
        {
            SPLog.Start();
            return regionsResp;
        }
        public bool CheckRegionListAvailable()
        {
            if (regionsResp == null || regionsResp.regionList == null || !(regionsResp.regionList.Count > 0))
            {
                SPLog.Err("Unavailable.");
                return false;
            }
            else
            {
                SPLog.Err("Available.");
                return true;
            }
        }


        /// <summary>
        /// Clearing the cache makes the next RequestConfiguration skip the eHttp_OK shortcut and
        /// query the server. It also makes GetConfigurationResp rebuild the response from vconf.
        /// </summary>
        public void ResetConfigurationResp()
        {
            this.configResp = null;
        }

        public void ResetLineupResp()
        {
            this.lineupsResp = null;
        }

        public void ResetRegionListResp()
        {
            this.regionsResp = null;
        }

        /// <summary>
        /// If deserialization fails, it stores an empty response and writes an empty
        /// support_setting, so a later GetConfigurationResp with nothing cached returns null. A
        /// body containing "rsp", or an empty body, is marked eHttp_ERROR. Otherwise httpStatus
        /// keeps HttpResult's initial value, which is what the eHttp_OK shortcut in
        /// RequestConfiguration compares against.
        /// </summary>
        public void HandleConfigurationResp(string strResponse, HttpResponseMessage responseMsg)
        {
            SPLog.Start();
            configResp = GetResult<ConfigurationResponse>(strResponse)!;
            if (configResp == null)
            {
                SPLog.Err("configResp == null");
                configResp = new ConfigurationResponse();
                VconfUtil.SetString("db/ontv/support_setting", "");
            }
            if (configResp.err == null)
            {
                configResp.err = new Error();
            }
            configResp.httpResult = new HttpResult();
            configResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);
            if (strResponse.Contains("rsp") || string.IsNullOrEmpty(strResponse))
            {
                configResp.httpResult.httpStatus = HttpStatus.eHttp_ERROR;
            }

        }

        /// <summary>
        /// A body containing "rsp" is deserialized as a wrapped LineupResponse, and any other body
        /// as a bare lineup array. An empty list is only logged. The status becomes eHttp_ERROR
        /// only for an "rsp" body or an empty body, and an empty body also fails in ParseLineups,
        /// leaving an object with no list parsed.
        /// </summary>
        public void HandleLineupsResp(string strResponse, HttpResponseMessage responseMsg)
        {
            SPLog.Start();
            if (strResponse.Contains("rsp"))
            {
                lineupsResp = GetResult<LineupResponse>(strResponse)!;
            }
            else
            {
                ParseLineups(strResponse);
            }
            if(lineupsResp == null)
            {
                SPLog.Err("lineupResp == null");
                lineupsResp = new LineupResponse();
            }
            if(lineupsResp.lineupList == null || !(lineupsResp.lineupList.Count > 0))
            {
                SPLog.Err("error occured.");
            }
            if (lineupsResp.err == null)
            {
                lineupsResp.err = new Error();
            }
            lineupsResp.httpResult = new HttpResult();
            lineupsResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);
            if (strResponse.Contains("rsp") || string.IsNullOrEmpty(strResponse))
            {
                lineupsResp.httpResult.httpStatus = HttpStatus.eHttp_ERROR;
            }

        }

        /// <summary>
        /// Same flow as HandleLineupsResp for regions, but every exception is caught and logged
        /// here instead of reaching RequestRegionList.
        /// </summary>
        public void HandleRegionListResp(string strResponse, HttpResponseMessage responseMsg)
        {
            try
            {
                SPLog.Start();
                if (strResponse.Contains("rsp"))
                {
                    regionsResp = GetResult<RegionListResponse>(strResponse)!;
                }
                else
                {
                    ParseRegionList(strResponse);
                }

                SPLog.Err("");
                if (regionsResp == null)
                {
                    SPLog.Err("regionResp == null");
                    regionsResp = new RegionListResponse();
                }
                if (regionsResp.regionList == null || !(regionsResp.regionList.Count > 0))
                {
                    SPLog.Err("error occured.");
                }
                if (regionsResp.err == null)
                {
                    regionsResp.err = new Error();
                }
                regionsResp.httpResult = new HttpResult();
                regionsResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);
                if (strResponse.Contains("rsp") || string.IsNullOrEmpty(strResponse))
                {
                    regionsResp.httpResult.httpStatus = HttpStatus.eHttp_ERROR;
                }
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
        }        
    }

    /// <summary>
    /// JSON-mapped id, name and type strings, each empty until assigned.
    /// </summary>
    public class MsoData
    {

        [JsonPropertyName("id")]
        public string id = string.Empty;
        [JsonPropertyName("name")]
        public string name = string.Empty;
        [JsonPropertyName("type")]
        public string type= string.Empty;
    }
}
