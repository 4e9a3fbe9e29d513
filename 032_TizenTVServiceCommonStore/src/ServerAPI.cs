/*
 * Builds store server request URLs, sends them through the SAFRestPlugin utility plugin, and turns
 * each asynchronous reply into a named EventMediator event for the UI. Each request method appends
 * the device query string from CombineHeaderParm, hands the URL to SendRequest, and keeps the
 * returned request ID in a field of its own. RestReceive compares the reply's "id" with those
 * fields to pick the event. Once CancelRequest clears a field or a newer call overwrites it, the
 * older reply no longer matches it. Failed detail, group and uncached home replies start a network
 * check, and NetworkPluginCallback uses its result to choose between a server error box and a
 * network error popup.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Globalization;
using System.Text.Json.Nodes;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Reached through GetInstance, but the public constructor still allows more instances, each
    /// with its own request IDs and device snapshot.
    /// </summary>
    public class ServerAPI
    {
        /// <summary>
        /// Built when the type initializes, so the device values are read from DeviceInfo at that
        /// moment.
        /// </summary>
        private static ServerAPI instance = new ServerAPI();
        /// <summary>
        /// Request IDs from SendRequest, one field per kind of request, which RestReceive compares
        /// with each reply's id. A field is empty before its first request, after CancelRequest, or
        /// when SendRequest failed. They are volatile so that reads on another thread see the
        /// latest assignment.
        /// </summary>
        private volatile string mainRestID = "";
        private volatile string detailRestID = "";
        private volatile string groupRestID = "";
        /// <summary>
        /// Request ID and server error code of the most recent failed reply. They are set on the UI
        /// thread before the network check starts and read back in NetworkPluginCallback. Only one
        /// pending failure is held, so a second failure overwrites the first.
        /// </summary>
        private string serverRspRestID;
        private string serverRspErrorCode;
        private volatile string appIapID = "";
        private volatile string gradePointID = "";
        private volatile string copyRightID = "";
        private volatile string EUUserCountID = "";
        /// <summary>
        /// Set by GetMainData. When true, a non-200 home reply is dropped without any message. When
        /// false, it goes through the error-code and network-check path.
        /// </summary>
        private bool bMainCache;
        private volatile string recommendedID = "";
        private volatile string editorChoiceID = "";
        private volatile string bestappsID = "";
        private volatile string recommendationRowID = "";
        private volatile string betaActivationStateID = "";
        private volatile string authenticationID = "";
        private volatile string betaTestAppTermsId = "";
        private volatile string supportedAppId = "";
        private volatile string betaAppDetailId = "";
        private volatile string betaAppReviewID = "";
        /// <summary>
        /// Star rating for PutGradePoint, kept in a field because SendRequest builds the PUT body
        /// from fields rather than from its parameters.
        /// </summary>
        private int starNum;
        private string putActivationCode = "";
        private string putActivationCodeForReview = "";
        private string appid = "";

        /// <summary>
        /// Device values that go into request query strings and PUT bodies.
        /// </summary>
        struct HttpHeaderParm
        {
            public string Modelid { get; set; }
            public string Countrycode { get; set; }
            public string Lang { get; set; }
            public string VDLangCode { get; set; }
            public string Resolution { get; set; }
            public string Firmcode { get; set; }
            public string Duid { get; set; }
        }
        private HttpHeaderParm httpParm;
        /// <summary>
        /// Takes a snapshot of the device values once. SetHttpParm is private and only called here,
        /// so a later change of country or language does not reach the URLs.
        /// </summary>
        public ServerAPI()
        {
            SetHttpParm();
        }
        private void SetHttpParm()
        {
            httpParm.Modelid = DeviceInfo.GetInstance().Modelid;
            httpParm.Countrycode = DeviceInfo.GetInstance().Countrycode;
            httpParm.Lang = DeviceInfo.GetInstance().GetLanguage();
            httpParm.VDLangCode = DeviceInfo.GetInstance().GetLanguageCode();
            httpParm.Resolution = DeviceInfo.GetInstance().Resolution;
            httpParm.Firmcode = DeviceInfo.GetInstance().Firmcode;
        }
        public static ServerAPI GetInstance()
        {
            return instance;
        }
        /// <summary>
        /// Requests app detail. For an app the beta manager reports as a beta test app, the target
        /// group tag goes in first, ending in '&amp;' so the device string can follow directly,
        /// e.g. detail/A?betatargetgrouptag=T&amp;modelid=... . IsBetaTestApp is checked before the
        /// dictionary is indexed. Success raises EVENT_DETAIL_DATA_READY.
        /// </summary>
        public void GetDetailData(string appID)
        {
            string url = "store/marketplace/v2/detail/" + appID + "?";
            if(BetaTestDataManager.Instance.IsBetaTestApp(appID))
            {
                url += "betatargetgrouptag="+ BetaTestDataManager.Instance.betaAppDictionary[appID].betaTargetGroupTag + "&";
            }
            url = url + CombineHeaderParm();
            detailRestID = SendRequest(url, "GET");
            AppsLogger.Log("detail url" + url);
        }
        public void GetCopyRightData()
        {
            string url = @"store/marketplace/v1/digitalcopyright?";
            url = url + CombineHeaderParm();
            AppsLogger.Log("GetCopyRightData = " + url);
            copyRightID = SendRequest(url, "GET");
        }
        public void GetEUUserCountData()
        {
            string url = @"apps/marketplace/v1/digitalserviceact?";
            url = url + CombineHeaderParm();
            AppsLogger.Log("GetEUUserCountData = " + url);
            EUUserCountID = SendRequest(url, "GET");
        }
        /// <summary>
        /// Requests the home categories, with fixed paging parameters after the device string.
        /// bCache is recorded once SendRequest has returned and is read when the reply arrives:
        /// true silences a non-200 reply, false lets it reach the error popups.
        /// </summary>
        public void GetMainData(bool bCache)
        {
            string url = "apps/marketplace/v3/categories/home?";
            url = url + CombineHeaderParm();
            url = url + "&start=1&rows=20&numapps=100";
            mainRestID = SendRequest(url, "GET");
            bMainCache = bCache;
        }
        /// <summary>
        /// Even a failed reply to this request raises EVENT_RECOMMENDED_DATA_READY, with null in
        /// place of the data.
        /// </summary>
        public void GetRecommendedData()
        {
            string url = @"store/firstscreen/v2/accelerator/APPS?";
            url = url + CombineHeaderParm();
            recommendedID = SendRequest(url, "GET");
        }
        /// <summary>
        /// IAP info for an app. A non-200 reply is dropped silently, and CancelRequest for the
        /// detail view clears this ID together with the detail ID.
        /// </summary>
        public void GetAppIAP(string appID)
        {
            string url = @"store/marketplace/v2/detail/" + appID + "/iap?";
            url = url + CombineHeaderParm();
            appIapID = SendRequest(url, "GET");
        }
        /// <summary>
        /// Sends a rating by PUT. The parameter shadows the field, so this.starNum is written
        /// before SendRequest builds the JSON body from it. A non-200 reply is dropped silently;
        /// success raises EVENT_GRADE_POINT_RESULT_READY.
        /// </summary>
        public void PutGradePoint(string appID, int starNum)
        {
            this.starNum = starNum;
            string url = @"store/marketplace/v2/" + appID + "/gradepoint?";
            url = url + CombineHeaderParm();
            gradePointID = SendRequest(url, "PUT", "PutGradePoint");
        }
        /// <summary>
        /// Requests one page of a category sorted by release date and returns the request ID. For
        /// example, page 2 with perpage 20 ends in &amp;page=2&amp;sort=releasedate&amp;perpage=20.
        /// A non-200 reply raises EVENT_REQUEST_FAILED with the ID and then also continues through
        /// the error-code and network-check path.
        /// </summary>
        public string GetGroupData(string categoryID, int page, int perpage)
        {
            string url = @"store/marketplace/v2/categories/" + categoryID + "/apps?";
            url = url + CombineHeaderParm();
            url = url + "&page=" + page.ToString();
            url = url + "&sort=releasedate&perpage=" + perpage.ToString();
            groupRestID = SendRequest(url, "GET");
            return groupRestID;
        }
        /// <summary>
        /// Editor choice and best apps (next method) call the same dynamic endpoint. Only the field
        /// that stores the ID differs, and that field decides whether
        /// EVENT_EDITOR_CHOICE_DATA_READY or EVENT_BEST_APPS_DATA_READY is raised. perpage defaults
        /// to 30.
        /// </summary>
        public string GetEditorChoiceData(string categoryID, int page, int perpage = 30)
        {
            AppsLogger.Log("page = " + page.ToString() + ", perpage =" + perpage.ToString());
            string url = @"apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
            url = url + CombineHeaderParm();
            url = url + "&page=" + page.ToString();
            url = url + "&perpage=" + perpage.ToString();
            editorChoiceID = SendRequest(url, "GET");
            return editorChoiceID;
        }
        public string GetBestAppsData(string categoryID, int page, int perpage = 30)
        {
            AppsLogger.Log("page = " + page.ToString() + ", perpage =" + perpage.ToString());
            string url = @"apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
            url = url + CombineHeaderParm();
            url = url + "&page=" + page.ToString();
            url = url + "&perpage=" + perpage.ToString();
            bestappsID = SendRequest(url, "GET");
            return bestappsID;
        }
        /// <summary>
        /// Fixed query: 14 apps by popularity, starting at 1.
        /// </summary>
        public string GetRecommendationRowData()
        {
            AppsLogger.Log("GetRecommendationRowData");
            string url = @"apps/marketplace/v1/categories/apps?";
            url = url + CombineHeaderParm();
            url = url + "&start=1";
            url = url + "&applimit=14";
            url = url + "&sort=popularity";
            recommendationRowID = SendRequest(url, "GET");
            return recommendationRowID;
        }
        /// <summary>
        /// Looks up a closed beta by activation code. The code is the first query parameter, so the
        /// URL ends in '&amp;' before the device string. A non-200 reply raises
        /// EVENT_BETATEST_APP_AUTHENTICATION_FAILED with the whole parsed reply.
        /// </summary>
        public string GetAuthentication(string activationCode)
        {
            AppsLogger.Log("activationCode : " + activationCode);
            string url = @"apps/marketplace/v1/closed/beta/detail?activationcode=" + activationCode + "&";
            url = url + CombineHeaderParm();
            authenticationID = SendRequest(url, "GET");
            return authenticationID;
        }
        /// <summary>
        /// Fetches the beta test terms. Success raises EVENT_BETATEST_APP_TERMS_DATA_READY; a
        /// non-200 reply is dropped.
        /// </summary>
        public string GetQuavilorBetaTerms()
        {
            AppsLogger.Log("");
            string url = @"apps/marketplace/v1/beta/terms?";
            url = url + CombineHeaderParm();
            betaTestAppTermsId = SendRequest(url, "GET");
            return betaTestAppTermsId;
        }
        /// <summary>
        /// Reports a beta app activation by PUT. The code is stored twice. SendRequest reads
        /// putActivationCode into the body and then blanks it. putActivationCodeForReview and appid
        /// wait for the reply, whose handler stores the code under appid in the beta review
        /// dictionary and in local storage.
        /// </summary>
        public void PutBetaActivationState(string id, string code)
        {
         
            putActivationCode = code;
            putActivationCodeForReview = code;
            appid = id;
            AppsLogger.Log("putActivationCode = " + putActivationCode);
            string url = @"apps/write/v1/activation?";
            url = url + CombineHeaderParm();
            betaActivationStateID = SendRequest(url, "PUT", "PutBetaActivationState");
        }
        /// <summary>
        /// Fetches review info for one beta app version. Unlike GetDetailData, the target group tag
        /// is read from the beta app dictionary without an IsBetaTestApp check, so appID must
        /// already be in that dictionary. A non-200 reply raises
        /// EVENT_BETATEST_APP_REVIEW_DATA_FAILED and stops there.
        /// </summary>
        public void GetBetaAppReviewInfo(string appID, string activationCode, string appVersion)
        {
            string url = @"apps/marketplace/v1/closed/beta/review/" + appID + "?appVersion=" + appVersion + "&activationcode=" + activationCode + "&";
            url = url + CombineHeaderParm();
            url = url + "&betatargetgrouptag=" + BetaTestDataManager.Instance.betaAppDictionary[appID].betaTargetGroupTag;
            betaAppReviewID = SendRequest(url, "GET");
            AppsLogger.Log("BetaAppReviewInfo url : " + url);
        }
        /// <summary>
        /// appId becomes the appids value, and the '&amp;' separator is added before the device
        /// string. Success raises EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY.
        /// </summary>
        public string GetSupportedApps(string appId)
        {
            AppsLogger.Log("");
            string url = @"apps/sync/v1/supported/apps?appids=" + appId;
            url = url + "&";
            url = url + CombineHeaderParm();
            supportedAppId = SendRequest(url, "GET");
            return supportedAppId;
        }
        /// <summary>
        /// Fetches myapps data for the given target group ID and returns the request ID to the
        /// caller.
        /// </summary>
        public string BetaAppDetailGET(string betaTGID)
        {
            AppsLogger.Log("");
            string url = @"store/sync/v2/myapps/" + betaTGID + "?";
            url = url + CombineHeaderParm();
            betaAppDetailId = SendRequest(url, "GET");
            return betaAppDetailId;
        }
        /// <summary>
        /// Clears the stored request IDs for a view, so a reply that arrives later no longer
        /// matches that view's fields and raises none of its events. The detail view also clears
        /// the IAP ID. Other view types leave every field alone.
        /// </summary>
        public void CancelRequest(CommonDefines.ViewType viewType)
        {
            AppsLogger.Log("CancelRequest:" + viewType.ToString());
            switch (viewType)
            {
                case CommonDefines.ViewType.eMainView:
                    mainRestID = "";
                    break;
                case CommonDefines.ViewType.eDetailView:
                    detailRestID = "";
                    appIapID = "";
                    break;
                case CommonDefines.ViewType.eGroupView:
                    groupRestID = "";
                    break;
            }
        }
        /// <summary>
        /// Creates a new SAFRestPlugin instance for each request, configures it, and starts the
        /// asynchronous send with RestReceive as the reply handler. It returns the ID the plugin
        /// reports, or an empty string if the plugin is missing or any step throws. putFunction
        /// chooses the JSON body of a PUT; a PUT with any other value gets no body.
        /// </summary>
        private string SendRequest(string url, string type, string putFunction = null)
        {
            try
            {
                AppsLogger.Log("");
                IUtilityPlugInBase  restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
                if (restPlugin != null)
                {
                    restPlugin.CallAPI("Init");
                    restPlugin.CallAPI("SetTimeout", 10000, 3);
                    restPlugin.CallAPI("SetHeader", "X-VD-Caller", "com.quavilor.tv.store");
                   
                    if (type == "PUT")
                    {
                        if (putFunction == "PutGradePoint")
                        {
                            // Body built from the starNum field and the device snapshot, e.g.
                            // {"gradePoint":4,"modelId":...}. The keys here are camel-cased, while
                            // the activation body below uses lower-case keys.
                            JsonData jd = new JsonData();
                            jd["gradePoint"] = starNum;
                            jd["modelId"] = httpParm.Modelid;
                            jd["countryCode"] = httpParm.Countrycode;
                            jd["firmCode"] = httpParm.Firmcode;
                            jd["vdlangcode"] = httpParm.VDLangCode;
                            AppsLogger.Log("SetBody = " + jd.ToString());
                            restPlugin.CallAPI("SetBody", jd.ToString());
                        }
                        else if (putFunction == "PutBetaActivationState")
                        {
                            JsonData jd = new JsonData();
                            jd["activationcode"] = putActivationCode;
                            jd["modelid"] = httpParm.Modelid;
                            jd["countrycode"] = httpParm.Countrycode;
                            jd["firmcode"] = httpParm.Firmcode;
                            jd["vdlangcode"] = httpParm.VDLangCode;
                            AppsLogger.Log("SetBody = " + jd.ToString());
                            restPlugin.CallAPI("SetBody", jd.ToString());
                            // Cleared once the body is set. putActivationCodeForReview keeps its
                            // own copy for the reply handler.
                            putActivationCode = "";
                        }
                    }
                    AppsLogger.Log("url= " + url);
                    AppsLogger.Log("SendRequestAsync start");
                    // RestReceive is wrapped as the plugin's event handler and relies on the
                    // reply's "id" equalling the value returned here. If the plugin returns null,
                    // restID is null because of the ?. operator.
                    UIPlugInEventHandler uiPlugInEventHandler = new UIPlugInEventHandler(RestReceive);
                    string restID = restPlugin.CallAPI("SendRequestAsync", url, type, uiPlugInEventHandler)?.ToString();
                    AppsLogger.Log("SendRequestAsync end restID = " + restID);
                    return restID;
                }
                else
                {
                    AppsLogger.Log("restPlugin is null,  SAFCommonPlugin is not ready!");
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("SendRequest Exception = " + ex.Message);
            }
         
            return "";
        }
        private string CombineHeaderParm()
        {
            // Milliseconds since the Unix epoch in UTC, computed again on every call; for example,
            // 1.5 s after the epoch gives "1500".
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string timeStamp = Convert.ToInt64(timeSpan.TotalMilliseconds).ToString();
            // Joins the device fields into one query fragment with no leading separator, like
            // modelid=M&countrycode=C&vdlangcode=L&resolution=R&firmcode=F&timestamp=1500. Callers
            // put the '?' or '&' in front of it.
            string headerParm = string.Join("&",
                                "modelid=" + httpParm.Modelid, 
                                "countrycode=" + httpParm.Countrycode,
                                "vdlangcode=" + httpParm.VDLangCode,
                                "resolution=" + httpParm.Resolution,
                                "firmcode=" + httpParm.Firmcode,
                                "timestamp=" + timeStamp)
                                ;
            AppsLogger.Log("combineHeaderParm:" + headerParm);
            return headerParm;
        }
        /// <summary>
        /// Handles plugin replies. It parses the reply as JSON, requires an "id", and treats the
        /// reply as an error when the status is not "200", or when the status is "200" but a
        /// data.rsp.err object is present. Non-200 replies are filtered by request kind first.
        /// Whatever is not dropped continues on the UI scheduler: errors go to the recommended
        /// fallback or the network check, and successes raise the event of the matching ID. Any
        /// exception is logged and swallowed.
        /// </summary>
        private void RestReceive(object sender, object obj)
        {
            try
            {
                AppsLogger.Log("");
                var rspObj = LitJson.JsonMapper.ToObject(obj?.ToString());
                if (rspObj == null)
                {
                    AppsLogger.Log("rspObj is null!!!");
                    return;
                }
                else
                {
                    var rspStr = rspObj.ToString();
                    CommonFunctions.PrintfWholeStr("ServerAPI.RestReceive,rsp", rspStr);
                    if (rspStr == null || rspStr.Length <= 0)
                    {
                        AppsLogger.Log("rspStr is null!!!");
                        return;
                    }
                    else
                    {
                        // A reply without an id cannot be matched to a request, so it is dropped.
                        if (rspObj["id"] == null || rspObj["id"].ToString() == null)
                        {
                            AppsLogger.Log("rspObj/id/ is null!!!");
                            return;
                        }
                        else
                        {
                            AppsLogger.Log("restID:" + rspObj["id"].ToString());
                            AppsLogger.Log("requrl:" + (rspObj["requrl"] != null ? rspObj["requrl"].ToString() : ""));
                            AppsLogger.Log("status:" + (rspObj["status"] != null ? rspObj["status"].ToString() : ""));
                            AppsLogger.Log("stat:" + (rspObj["stat"] != null ? rspObj["stat"].ToString() : ""));
                            bool bRspError = false;
                            var restID = (String)rspObj["id"].ToString();
                            AppsLogger.Log("restID = " + restID);
                            var errorCode = "";
                            // The order of checks matters. The silent cases return first. Group
                            // then raises EVENT_REQUEST_FAILED but carries on. Beta review and
                            // authentication raise their own failure events and stop. Only
                            // recommended, detail, group and uncached home replies go on to read
                            // an error code; all other kinds are dropped.
                            if (rspObj["status"] != null && rspObj["status"].ToString() != "200")
                            {
                                bRspError = true;
                                AppsLogger.Log("bMainCache = " + bMainCache.ToString());
                                // && binds tighter than ||, so this reads as (home and cached) or
                                // IAP or grade point. For example, a home reply with status 500
                                // stops here when bMainCache is true; when it is false, the reply
                                // continues to the error-code step.
                                if (restID == mainRestID && bMainCache || restID == appIapID || restID == gradePointID)
                                {
                                    AppsLogger.Log("Don't need handle server error in these cases!");
                                    return;
                                }
                                if (restID == groupRestID)
                                {
                                    AppsLogger.Log("group data request failed");
                                    EventMediator.Trigger("EVENT_REQUEST_FAILED", restID);
                                }
                                if(restID == betaAppReviewID)
                                {
                                    AppsLogger.Log("betaAppReview data request failed");
                                    EventMediator.Trigger("EVENT_BETATEST_APP_REVIEW_DATA_FAILED", rspObj);
                                    return;
                                }
                                if(restID == authenticationID)
                                {
                                    AppsLogger.Log("Beta test request failed");
                                    EventMediator.Trigger("EVENT_BETATEST_APP_AUTHENTICATION_FAILED", rspObj);
                                    return;
                                }
                                if(restID == recommendedID ||restID == detailRestID || restID == groupRestID ||(restID == mainRestID && bMainCache == false))
                                {
                                    AppsLogger.Log("in this case");
                                    // The code is read from data.rsp.err.code when present.
                                    // Otherwise errorCode stays empty, and the server error box
                                    // later receives an empty code.
                                    if (rspObj["data"] != null && rspObj["data"]["rsp"] != null
                                        && rspObj["data"]["rsp"]["err"] != null)
                                    {
                                        errorCode = rspObj["data"]["rsp"]["err"]["code"] != null ? rspObj["data"]["rsp"]["err"]["code"].ToString() : "";
                                    }   
                                }
                                else
                                {
                                    AppsLogger.Log("just return case");
                                    return;
                                }
                            }
                            else if (rspObj["status"] != null && rspObj["status"].ToString() == "200"
                                && rspObj["data"] != null && rspObj["data"]["rsp"] != null
                                && rspObj["data"]["rsp"]["err"] != null)
                            {
                                // Status 200 with an err object counts as a failure for any
                                // request kind, not just the four filtered above. desc is only
                                // logged.
                                bRspError = true;
                                if (rspObj["data"]["rsp"]["desc"] != null)
                                {
                                    AppsLogger.Log("server error:" + rspObj["data"]["rsp"]["desc"].ToString());
                                }
                                errorCode = rspObj["data"]["rsp"]["err"]["code"] != null ? rspObj["data"]["rsp"]["err"]["code"].ToString() : "";
                                AppsLogger.Log("server errorCode:" + errorCode);
                            }
                            // A reply with no status takes neither branch and is dispatched as a
                            // success. The empty task exists only so the continuation runs on the
                            // UI task scheduler; restID, errorCode, bRspError and rspObj are
                            // captured by the closure.
                            Task.Factory.StartNew(() =>
                            {
                                AppsLogger.Log("parseCotnent finish");
                                return;
                            }).ContinueWith((t) =>
                            {
                                AppsLogger.Log("Send to Main Thread.");
                                // Error replies never reach the success dispatch below.
                                if (bRspError)
                                {
                                    if (restID == recommendedID)  //如果推荐应用请求失败，还需要继续请求首页
                                    {
                                        AppsLogger.Log("Request Recommended data failed,  continue to request Main data!!");
                                        EventMediator.Trigger("EVENT_RECOMMENDED_DATA_READY", null);
                                    }
                                    else
                                    {
                                        AppsLogger.Log("Must call API in main thread!");
                                        // param[0] carries NetworkPluginCallback as an
                                        // Action<JsonObject, object> for the wrapper; param[1]
                                        // stays null.
                                        object[] param = new object[2];
                                        param[0] = new global::System.Action<JsonObject, object>(NetworkPluginCallback);
                                        // The failing ID and code go into shared fields because
                                        // the callback receives only the check result. They are
                                        // set on the UI thread before the check starts on a worker
                                        // task.
                                        serverRspRestID = restID;
                                        serverRspErrorCode = errorCode;
                                        Task.Factory.StartNew(() =>
                                        {
                                            NetworkUtilPluginWrapper.Instance.CheckNetworkAsync("CheckNetworkAsync", param);
                                        });
                                    }
                                    return;
                                }
                                // Success dispatch. Each ID field is compared in turn, and the
                                // first match raises its event with the parsed reply; a reply that
                                // matches no field is ignored.
                                if (restID == detailRestID)
                                {
                                    AppsLogger.Log("detail data is ready");
                                    EventMediator.Trigger("EVENT_DETAIL_DATA_READY", rspObj);
                                    return;
                                }
                                if(restID == copyRightID)
                                {
                                    AppsLogger.Log("copyright data is ready");
                                    EventMediator.Trigger("EVENT_COPYRIGHT_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == EUUserCountID)
                                {
                                    AppsLogger.Log("EU UserCount is ready");
                                    EventMediator.Trigger("EVENT_EU_USERCOUNT_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == mainRestID)
                                {
                                    AppsLogger.Log("home data is ready");
                                    EventMediator.Trigger("EVENT_MAIN_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == recommendedID)
                                {
                                    AppsLogger.Log("recommended data is ready");
                                    EventMediator.Trigger("EVENT_RECOMMENDED_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == groupRestID)
                                {
                                    AppsLogger.Log("group data is ready");
                                    EventMediator.Trigger("EVENT_GROUP_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == appIapID)
                                {
                                    AppsLogger.Log("iap data is ready");
                                    EventMediator.Trigger("EVENT_IAP_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == gradePointID)
                                {
                                    AppsLogger.Log("grade point result is ready");
                                    EventMediator.Trigger("EVENT_GRADE_POINT_RESULT_READY", rspObj);
                                    return;
                                }
                                if (restID == editorChoiceID)
                                {
                                    AppsLogger.Log("editor choice data is ready");
                                    EventMediator.Trigger("EVENT_EDITOR_CHOICE_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == bestappsID)
                                {
                                    AppsLogger.Log("bestapps data is ready");
                                    EventMediator.Trigger("EVENT_BEST_APPS_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == recommendationRowID)
                                {
                                    AppsLogger.Log("recommendationRow data is ready");
                                    EventMediator.Trigger("EVENT_RECOMMENDATION_ROW_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == betaAppReviewID)
                                {
                                    AppsLogger.Log("betaApp view info is ready");
                                    EventMediator.Trigger("EVENT_BETATEST_APP_REVIEW_DATA_READY", rspObj);
                                    return;
                                }
                                // A successful activation raises no event. It records the code
                                // under appid in the beta review dictionary, inserting or
                                // overwriting. It then removes the old local storage item and
                                // writes the whole dictionary back as JSON under the beta
                                // manager's local key.
                                if (restID == betaActivationStateID)
                                {
                                    AppsLogger.Log("betaApp install success, update active code status : "+ putActivationCodeForReview);
                                    if (BetaTestDataManager.Instance.betaAppReviewDictionary.ContainsKey(appid))
                                    {
                                        BetaTestDataManager.Instance.betaAppReviewDictionary[appid] = putActivationCodeForReview;
                                    }
                                    else
                                    {
                                        BetaTestDataManager.Instance.betaAppReviewDictionary.Add(appid, putActivationCodeForReview);
                                    }
                                    StoreLocalStorage.Instance.RemoveItem(BetaTestDataManager.Instance.localKey);
                                    string jsonObjStr = JsonHelper.Convert2Json(BetaTestDataManager.Instance.betaAppReviewDictionary);
                                    AppsLogger.Log("ActivationCode : "+ jsonObjStr);
                                    StoreLocalStorage.Instance.SetItem(BetaTestDataManager.Instance.localKey, jsonObjStr);
                                    return;
                                }
                                if (restID == authenticationID)
                                {
                                    AppsLogger.Log("authentication data is ready");
                                    EventMediator.Trigger("EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == betaTestAppTermsId)
                                {
                                    AppsLogger.Log("terms data for beta test app is ready");
                                    EventMediator.Trigger("EVENT_BETATEST_APP_TERMS_DATA_READY", rspObj);
                                    return;
                                }
                                if (restID == supportedAppId)
                                {
                                    AppsLogger.Log("supported apps data is ready");
                                    EventMediator.Trigger("EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY", rspObj);
                                    return;
                                }             
                            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }
        /// <summary>
        /// Receives the network check result for the failure stored in serverRspRestID. Only
        /// detail, group and uncached home failures are shown. Anything else, including a stored ID
        /// that no longer matches after CancelRequest or a newer request, is logged and dropped. A
        /// missing result returns early, and a non-integer result throws in int.Parse and is
        /// caught, so neither shows any UI.
        /// </summary>
        private void NetworkPluginCallback(JsonObject jObj, object userData)
        {
            try
            {
                if (jObj == null || jObj["result"] == null)
                {
                    return;
                }
                AppsLogger.Log("Jobj = " + jObj?.ToFullString());
                AppsLogger.Log("obj = " + userData?.ToString());
                // ToFullString gives the JSON text of the node, so a numeric 0 parses as 0.
                // InvariantCulture keeps the parse independent of the device locale.
                var result = int.Parse(jObj["result"].ToFullString(), CultureInfo.InvariantCulture);
                AppsLogger.Log("result = " + result.ToString());
                AppsLogger.Log("restId = " + serverRspRestID);
                AppsLogger.Log("errorCode = " + serverRspErrorCode);
                if (serverRspRestID == detailRestID || serverRspRestID == groupRestID || (serverRspRestID == mainRestID && bMainCache == false))
                {
                    Task.Factory.StartNew(() =>
                    {
                        AppsLogger.Log("Network check finish");
                        return;
                    }).ContinueWith((t) =>
                    {
                        LoadingView.Instance.HideLoading();
                        if (result == 0)
                        {
                            CommonOperation.ShowSeverErrorMsgBox(serverRspErrorCode);
                        }
                        else
                        {
                            JsonData jsonDat = new JsonData();
                            jsonDat["msgBoxType"] = 45;
                            PopupController.ShowPopup(CommonDefines.PopupType.NetworkErrorPopup, null, jsonDat, null);
                        }
                        // For a detail failure, a flag on CommonOperation records that an error
                        // popup was shown.
                        if (serverRspRestID == detailRestID)
                        {
                            CommonOperation.DetailShowErrorPopup = true;
                        }
                    }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                }
                else
                {
                    AppsLogger.Log("Invalid serverRspRestID, Should be expired!!!");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("error : " + e);
            }
        }
    }
}
