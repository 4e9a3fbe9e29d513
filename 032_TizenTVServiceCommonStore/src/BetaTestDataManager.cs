/*
 * Keeps an in-memory record of beta test apps, keyed by app id, and reacts to server responses
 * that arrive as events through EventMediator. Authentication responses create or replace a
 * BetaTestAppInfo entry and may open the detail view. Terms, supported-apps and review responses
 * fill in the terms text, normal-app support and version, or show a QR code popup. Failures become
 * message-box popups shown on the UI task scheduler. Public methods start network requests through
 * ServerAPI after a network check, answer queries from the dictionary, and keep the
 * comma-separated target group tag list in the vconf key DB_WAS_BTGID in step with it, while a
 * vconf change notification removes installed beta apps whose id no longer appears in that key.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.System.Vconf;
using LitJson;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Singleton: the event handlers and the public methods all read and write the same
    /// dictionaries and strings on the one instance exposed by Instance.
    /// </summary>
    public class BetaTestDataManager
    {
        /// <summary>
        /// Created by the static initializer, so the private constructor, and with it every event
        /// and vconf subscription below, runs once, when the type is initialized.
        /// </summary>
        private static BetaTestDataManager instance = new BetaTestDataManager();
        public static BetaTestDataManager Instance { get { return instance; } }
        private BetaTestDataManager()
        {
            // OnParseAuthentication is registered for both the data-ready and the failed
            // authentication events; it decides what happened from the payload (status, rsp.stat),
            // not from which event fired.
            EventMediator.On("EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY", OnParseAuthentication);
            EventMediator.On("EVENT_BETATEST_APP_TERMS_DATA_READY", OnParseBetaTestTerms);
            EventMediator.On("EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY", OnParseSupportedAppsData);

            EventMediator.On("EVENT_BETATEST_APP_AUTHENTICATION_FAILED", OnParseAuthentication);
            EventMediator.On("EVENT_BETATEST_APP_REVIEW_DATA_FAILED", OnReviewInfoFailed);
            EventMediator.On("EVENT_BETATEST_APP_REVIEW_DATA_READY", OnParseReviewInfo);
            
            // Every change of MEMORY_WAS_APP_CHANGE calls OnWasAppChanged, which compares the
            // known apps with the DB_WAS_BTGID value; no user data is passed.
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnWasAppChanged, null);
        }

        /// <summary>
        /// Beta test app records keyed by app id. Entries are added or replaced only in
        /// OnParseAuthentication and removed by RemoveBetaTestApp, RemoveBTGIDFromVconf and the
        /// vconf change handler; the query methods return false or empty for ids not present here.
        /// </summary>
        public Dictionary<string, BetaTestAppInfo> betaAppDictionary = new Dictionary<string, BetaTestAppInfo>();
        public Dictionary<string, string> betaAppReviewDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Terms text from the last terms response. GetBetaTestTermsData empties it before each
        /// request, and a non-empty value is one of the conditions for OnParseAuthentication to
        /// open the detail view.
        /// </summary>
        public string BetaTermsInformation = "";
        /// <summary>
        /// Activation code attached to the next app parsed in OnParseAuthentication, which then
        /// resets it to empty.
        /// </summary>
        public string tempActivateCode = "";

        public string localKey = "BetaAppActivationCode";
        /// <summary>
        /// Built-in beta apps, with both key and value set to the app id; filled in
        /// OnParseAuthentication when builtinApp is "Y", and nothing in this class removes entries.
        /// </summary>
        public Dictionary<string, string> BuiltInAppDictionary = new Dictionary<string, string>();

        /// <summary>
        /// For each known app, the app id is searched for as a substring of the DB_WAS_BTGID value.
        /// If it is found, the app is kept; if not and its beta version is installed, the entry is
        /// dropped and EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED is triggered; otherwise only a
        /// log line is written. A null vconf value leaves every entry unchanged.
        /// </summary>
        private void OnWasAppChanged(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // With no known apps, the vconf key is not read at all.
            if(betaAppDictionary.Count > 0)
            {
                string btgid = VconfWrapper.GetString(CommonDefines.DB_WAS_BTGID);
                AppsLogger.Log("'db/was/btgid' value :" + btgid, AppsLogger.LogLevel.LOG_ERROR);
                foreach(var keyInfo in betaAppDictionary)
                {
                    string curKey = keyInfo.Key;
                    if(btgid != null)
                    {
                        int idx = btgid.IndexOf(curKey);
                        AppsLogger.Log("idx = " + idx, AppsLogger.LogLevel.LOG_ERROR);
                        if(idx > -1)
                        {
                            AppsLogger.Log("the cur appId " + curKey + " is still in vconf.", AppsLogger.LogLevel.LOG_ERROR);
                        }
                        else if(IsBetaVersionInstalled(curKey))
                        {
                            AppsLogger.Log("cur appId " + curKey + " has been removed from vconf in WAS side, need refesh store ", AppsLogger.LogLevel.LOG_ERROR);
                            RemoveBetaTestApp(curKey);
                            EventMediator.Trigger("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", null);
                        }
                        else
                        {
                            AppsLogger.Log("The beta version of cur appId " + curKey + " has not installed.", AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removing an unknown id does nothing. Only the dictionary entry is removed; the
        /// DB_WAS_BTGID tag list is left as it is, unlike in RemoveBTGIDFromVconf.
        /// </summary>
        public void RemoveBetaTestApp(string appid)
        {
            AppsLogger.Log("RemoveBetaTestApp appid = " + appid, AppsLogger.LogLevel.LOG_ERROR);
            if(betaAppDictionary.ContainsKey(appid))
            {
                betaAppDictionary.Remove(appid);
            }
        }

        /// <summary>
        /// True only when the app is known and its IsBetaVersionInstalled flag is set. Instance is
        /// this same object, so the second lookup reads the same entry.
        /// </summary>
        public bool IsBetaVersionInstalled(string appID)
        {
            if (betaAppDictionary.ContainsKey(appID) && Instance.betaAppDictionary[appID].IsBetaVersionInstalled == true)
            {
                AppsLogger.Log("BetaVersion Installed", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }
            AppsLogger.Log("BetaVersion not Install", AppsLogger.LogLevel.LOG_ERROR);
            return false;
        }

        /// <summary>
        /// Membership in betaAppDictionary is the only test: an app counts from the moment its
        /// authentication response is stored until one of the remove paths drops it.
        /// </summary>
        public bool IsBetaTestApp(string appID)
        {
            if (betaAppDictionary.ContainsKey(appID))
            {
                AppsLogger.Log("This is BetaTestApp", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares builtinApp with the exact, case-sensitive string "Y" copied from the
        /// authentication response; BuiltInAppDictionary is not consulted.
        /// </summary>
        public bool IsBuiltInApp(string appID)
        {
            if (betaAppDictionary.ContainsKey(appID) && betaAppDictionary[appID].builtinApp == "Y")
            {
                AppsLogger.Log(appID + " is Built-in app", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }
            return false;
        }

	 /// <summary>
	 /// Returns the stored package name for a built-in app. When that is empty, including for apps
	 /// that are not built in, it calls WasWrapper.GetPackageNameFromWas and reads the entry again,
	 /// so the result reflects whatever that call left in the shared entry. Any exception, such as
	 /// a lookup of an unknown id, is logged and the value reached so far, normally "", is
	 /// returned.
	 /// </summary>
	 public string GetNativeAppPackageName(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            string packageName = "";

            try
            {
             	    if (IsBuiltInApp(appID))
                    {
                        packageName = betaAppDictionary[appID].packageName;
                    }
                    
                    if(string.IsNullOrEmpty(packageName))
                    {
                        AppsLogger.Log("packageName is null,  try get it again.", AppsLogger.LogLevel.LOG_ERROR);
                        WasWrapper.GetPackageNameFromWas();
                        packageName = betaAppDictionary[appID].packageName;
                    }          	
                
            }
            catch(Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("packageName = " + packageName, AppsLogger.LogLevel.LOG_ERROR);
            return packageName;
        }

        /// <summary>
        /// Returns true only after NormalAppSupported has been set true, which in this class
        /// happens only in OnParseSupportedAppsData.
        /// </summary>
        public bool IsNormalAppExistence(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            if (betaAppDictionary.ContainsKey(appID) && betaAppDictionary[appID].NormalAppSupported == true)
            {
                AppsLogger.Log("NormalAppExistence", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }
            AppsLogger.Log("not NormalApp", AppsLogger.LogLevel.LOG_ERROR);
            return false;
        }

        /// <summary>
        /// Empty string for unknown ids; for known ids, the NormalAppVersion last stored by
        /// OnParseSupportedAppsData.
        /// </summary>
        public string GetNormalAppVersion(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            string version = "";
            if (betaAppDictionary.ContainsKey(appID))
            {
                version = betaAppDictionary[appID].NormalAppVersion;
            }
            return version;
        }

        /// <summary>
        /// reviewInfo is the link built by OnParseReviewInfo. It is passed under "qrcodeUrl" to a
        /// QR code popup anchored on the currently focused view, and only its length is logged.
        /// </summary>
        public void ReviewBetaApp(string reviewInfo)
        {
            AppsLogger.Log("qrcodeUrl length = " + reviewInfo?.Length, AppsLogger.LogLevel.LOG_ERROR);
            FluxViewEx currentFocus = StoreFocusController.GetCurrentFocus();
            JsonData param = new JsonData();
            param["qrcodeUrl"] = reviewInfo;
            PopupController.ShowPopup(CommonDefines.PopupType.QrCodePopup, currentFocus, param);
        }

        /// <summary>
        /// True when the app is known and betaAppGuide, copied from the authentication response, is
        /// neither null nor empty.
        /// </summary>
        public bool IsAppGuideExist(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            if (betaAppDictionary.ContainsKey(appID) && !string.IsNullOrEmpty(betaAppDictionary[appID].betaAppGuide))
            {
                AppsLogger.Log("AppGuide information exist.", AppsLogger.LogLevel.LOG_ERROR);
                return true;
            }
            AppsLogger.Log("AppGuide information not exist.", AppsLogger.LogLevel.LOG_ERROR);
            return false;
        }

        /// <summary>
        /// Does nothing when the network check fails. Otherwise the terms text is cleared first, so
        /// it stays empty until OnParseBetaTestTerms stores new contents; while it is empty,
        /// OnParseAuthentication will not open the detail view.
        /// </summary>
        public void GetBetaTestTermsData()
        {
            AppsLogger.Log("GetBetaTestTermsData", AppsLogger.LogLevel.LOG_ERROR);
            if (NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus()) != true)
            {
                return;
            }
            BetaTermsInformation = "";
            ServerAPI.GetInstance().GetQuavilorBetaTerms();
        }

        /// <summary>
        /// Sends the activation code saved with the app's entry during authentication. The network
        /// check comes first, so an offline call returns quietly. When online, the app must be in
        /// betaAppDictionary: the indexer throws for unknown ids, and nothing here catches it.
        /// </summary>
        public void UpdateActivationStateAfterInstall(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            if (NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus()) != true)
            {
                return;
            }
            ServerAPI.GetInstance().PutBetaActivationState(appId, Instance.betaAppDictionary[appId].activationcode);
        }

        /// <summary>
        /// Appends the app's betaTargetGroupTag to the comma-separated DB_WAS_BTGID value unless
        /// that text already occurs there. An empty value with tag "T1" gives "T1"; "T1" with tag
        /// "T2" gives "T1,T2"; "T1,T2" with "T2" is left as it is. The app must be in
        /// betaAppDictionary, because the tag is read with the indexer.
        /// </summary>
        public void SaveBTGIDToVconf(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            string curAppBTGID = Instance.betaAppDictionary[appId].betaTargetGroupTag;
            AppsLogger.Log("curAppBTGID = " + curAppBTGID, AppsLogger.LogLevel.LOG_ERROR);
            string btgid = VconfWrapper.GetString(CommonDefines.DB_WAS_BTGID);
            AppsLogger.Log("'db/was/btgid' value :" + btgid, AppsLogger.LogLevel.LOG_ERROR);
            if(string.IsNullOrEmpty(btgid))
            {
                // With no existing list, the tag becomes the whole value, with no leading comma.
                VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, curAppBTGID);
            }
            else
            {
                int idx = btgid.IndexOf(curAppBTGID);
                AppsLogger.Log("idx = " + idx, AppsLogger.LogLevel.LOG_ERROR);
                if(idx > -1)
                {
                    AppsLogger.Log("the cur appId has been wrote to vconf ", AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    string finalStr = btgid + "," + curAppBTGID;
                    AppsLogger.Log("finalStr = " + finalStr, AppsLogger.LogLevel.LOG_ERROR);
                    VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, finalStr);
                }
            }
        }
        
        /// <summary>
        /// Removes the app's tag, together with one separating comma, from DB_WAS_BTGID, then drops
        /// the app from betaAppDictionary. An unknown app, an empty vconf value or a tag that is
        /// not found leaves both the key and the dictionary unchanged.
        /// </summary>
        public void RemoveBTGIDFromVconf(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            if(IsBetaTestApp(appId))
            {
                string btgid = VconfWrapper.GetString(CommonDefines.DB_WAS_BTGID);
                AppsLogger.Log("db/was/btgid value :" + btgid, AppsLogger.LogLevel.LOG_ERROR);
                if(string.IsNullOrEmpty(btgid))
                {
                    AppsLogger.Log("'db/was/btgid' is null or empty ", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                string curAppBTGID = Instance.betaAppDictionary[appId].betaTargetGroupTag;
                AppsLogger.Log("curAppBTGID = " + curAppBTGID + ",Length = " + curAppBTGID.Length, AppsLogger.LogLevel.LOG_ERROR);
                int idx = btgid.IndexOf(curAppBTGID);
                AppsLogger.Log("idx = " + idx, AppsLogger.LogLevel.LOG_ERROR);
                if(idx > -1)
                {
                    // A tag found after position 0 is removed together with the comma in front of
                    // it, so "A,B,C" with tag "B" (idx 2) gives startIdx 1 and length 2, removing
                    // ",B" and leaving "A,C". At position 0 the tag is removed together with the
                    // comma after it, when other tags follow.
                    int startIdx = (idx == 0) ? 0 : idx - 1; 
                    // The second Substring argument is a length. When the tag is the whole value,
                    // as with "T1" and tag "T1", there is no comma, so the length is just the tag
                    // length and the key becomes "". Otherwise one comma is included: a tag at the
                    // end, "A,B" with "B" (idx 2), gives start 1 and length 2 and leaves "A".
                    int endIdx = (idx == 0 && btgid.Length == curAppBTGID.Length) ? curAppBTGID.Length : curAppBTGID.Length + 1;
                    AppsLogger.Log("startIdx = " + startIdx, AppsLogger.LogLevel.LOG_ERROR);
                    // deleteStr is used only for its length, which equals endIdx, so Remove cuts
                    // the same span that Substring took.
                    string deleteStr = btgid.Substring(startIdx, endIdx);
                    AppsLogger.Log("deleteStr = " + deleteStr + ",length =" + deleteStr.Length, AppsLogger.LogLevel.LOG_ERROR);
                    string finalStr = btgid.Remove(startIdx, deleteStr.Length);
                    AppsLogger.Log("finalStr = " + finalStr, AppsLogger.LogLevel.LOG_ERROR);
                    VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, finalStr);          
                    // The dictionary entry is removed only on this branch, after the new vconf
                    // value has been written.
                    Instance.betaAppDictionary.Remove(appId);    
                }
                else
                {
                    AppsLogger.Log("'db/was/btgid' has no info of " + appId, AppsLogger.LogLevel.LOG_ERROR);
                }
            }
        }
        
        /// <summary>
        /// Sends every known app id as one comma-joined list; keys "a" and "b" give "a,b". No
        /// request is made when the network check fails or when the dictionary is empty.
        /// </summary>
        public void GetSupportedAppsData()
        {
            AppsLogger.Log("betaAppDictionary.Count = " + betaAppDictionary.Count, AppsLogger.LogLevel.LOG_ERROR);
            if (NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus()) != true)
            {
                return;
            }
            if (betaAppDictionary.Count > 0)
            {
                string appIds = "";
                int index = 0;
                foreach (var item in betaAppDictionary)
                {
                    // The index counter keeps the comma off the first id.
                    appIds += index > 0 ? "," + item.Key : item.Key;
                    index++;
                }
                ServerAPI.GetInstance().GetSupportedApps(appIds);
            }
        }

        /// <summary>
        /// Message box with no anchor view. errorCode is passed through unchanged and can be null
        /// when the failed payload had no status.
        /// </summary>
        private void ShowReviewInfoErrorPopup(string errorCode)
        {
            AppsLogger.Log("errorCode = " + errorCode, AppsLogger.LogLevel.LOG_ERROR);
            JsonData param = new JsonData();
            param["msgBoxType"] = 50;
            param["errorCode"] = errorCode;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, param);
        }
        
        /// <summary>
        /// Same message-box popup as the review error popup, but with a different msgBoxType value.
        /// </summary>
        private void ShowActivationErrorPopup(string strErrorCode)
        {
            AppsLogger.Log("strErrorCode = " + strErrorCode, AppsLogger.LogLevel.LOG_ERROR);
            JsonData param = new JsonData();
            param["msgBoxType"] = 49;
            param["errorCode"] = strErrorCode;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, param);
        }

        /// <summary>
        /// The checks run in order: WAS support for GetAppListJson, then a data.status other than
        /// "200", then rsp.stat equal to "fail", then a successful rsp that carries app. The first
        /// match decides the outcome. Error popups are shown from continuations on the UI task
        /// scheduler rather than on the thread that raised the event. Exceptions from any step,
        /// including malformed JSON, are logged and swallowed.
        /// </summary>
        private void OnParseAuthentication(Object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
                JsonData jsonObject = obj as JsonData;

                if (jsonObject == null)
                {
                    AppsLogger.Log("no jsonObject, no data", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                if(!WasWrapper.IsWASMethodExist("GetAppListJson"))
                {
                    // The started task only logs. The work is in the continuation, which runs on
                    // the UI task scheduler and shows the popup there; every error popup in this
                    // class uses the same pattern.
                    Task.Factory.StartNew(() =>
                    {
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                    }).ContinueWith(t =>
                    {
                        AppsLogger.Log("WAS API not supported!", AppsLogger.LogLevel.LOG_ERROR);
                        ShowActivationErrorPopup("WAS API not supported!");
                    }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                    return;
                }

                // status is compared as text, so any value whose text is not "200" shows error
                // code "400".
                if((jsonObject["data"] != null) && jsonObject["data"].ContainsKey("status") && (jsonObject["data"]["status"].ToString() != "200"))
                {
                    Task.Factory.StartNew(() =>
                    {
                        AppsLogger.Log("Beta test request failed", AppsLogger.LogLevel.LOG_ERROR);
                    }).ContinueWith(t =>
                    {
                        string errorCode = "400";
                        // The server reason is only logged; on this branch the popup always shows
                        // "400".
                        if(jsonObject["data"]["reason"] != null)
                        {
                            AppsLogger.Log("reason :" + jsonObject["data"]["reason"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        }
                        ShowActivationErrorPopup(errorCode);
                    }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                }
                else if ( (jsonObject["data"] != null) && (jsonObject["data"]["rsp"] != null) && (jsonObject["data"]["rsp"]["stat"].ToString() == "fail"))
                {
                    AppsLogger.Log("Handle Activation error case!", AppsLogger.LogLevel.LOG_ERROR);
                    Task.Factory.StartNew(() =>
                    {
                        AppsLogger.Log("Beta test request failed", AppsLogger.LogLevel.LOG_ERROR);
                    }).ContinueWith(t =>
                    {
                        // Defaults to "400" and is replaced by rsp.err.code only when both err and
                        // code are present.
                        string errorCode = "400";
                        if((jsonObject["data"]["rsp"]["err"] != null) && (jsonObject["data"]["rsp"]["err"]["code"] != null))
                        {
                            errorCode = jsonObject["data"]["rsp"]["err"]["code"].ToString();
                            AppsLogger.Log("errorCode :" + errorCode, AppsLogger.LogLevel.LOG_ERROR);
                        }
                        ShowActivationErrorPopup(errorCode);
                    }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                }
                else if ( (jsonObject["data"] != null) && (jsonObject["data"]["rsp"] != null))
                {
                    JsonData jsonObjectRsp = jsonObject["data"]["rsp"];
                    
                    if (jsonObjectRsp != null && jsonObjectRsp["app"] != null)
                    {
                        string betaTestAppid = jsonObjectRsp["app"]["id"].ToString();
                        AppsLogger.Log("betaTestAppid = " + betaTestAppid, AppsLogger.LogLevel.LOG_ERROR);
                        // A new object is built each time, so a re-authenticated app loses the
                        // NormalAppSupported and NormalAppVersion of its earlier entry until
                        // supported-apps data is parsed again.
                        BetaTestAppInfo betaTestAppInfo = new BetaTestAppInfo();

                        betaTestAppInfo.appid = betaTestAppid;
                        betaTestAppInfo.betaTargetGroupTag = jsonObjectRsp["app"]["betaTargetGroupTag"].ToString();
                        betaTestAppInfo.betaAppGuide = jsonObjectRsp["app"]["betaAppGuide"].ToString();
                        betaTestAppInfo.builtinApp = jsonObjectRsp["app"]["builtinApp"].ToString();
                        betaTestAppInfo.BetaAppVersion = jsonObjectRsp["app"]["version"].ToString();
                        // Whatever tempActivateCode holds now is attached to this app, and the
                        // field is cleared, so one stored code is used for at most one parsed
                        // response.
                        betaTestAppInfo.activationcode = tempActivateCode;
                        tempActivateCode = "";

                        if (!betaAppDictionary.ContainsKey(betaTestAppid))
                        {
                            AppsLogger.Log("Add app information to the Dictionary.", AppsLogger.LogLevel.LOG_ERROR);
                            betaAppDictionary.Add(betaTestAppid, betaTestAppInfo);
                        }
                        else
                        {
                            // Remove followed by Add replaces the existing entry with the new
                            // object under the same key.
                            betaAppDictionary.Remove(betaTestAppid);
                            betaAppDictionary.Add(betaTestAppid, betaTestAppInfo);
                        }
                        if (betaTestAppInfo.builtinApp == "Y" && !BuiltInAppDictionary.ContainsKey(betaTestAppid))
                        {
                            AppsLogger.Log("Add built in app.", AppsLogger.LogLevel.LOG_ERROR);
                            BuiltInAppDictionary.Add(betaTestAppid, betaTestAppid);
                        }
                        AppsLogger.Log("string.IsNullOrEmpty(BetaTermsInformation): " + string.IsNullOrEmpty(BetaTermsInformation).ToString() + "，CurrentViewName: " + CommonFunctions.GetCurrentViewName(), AppsLogger.LogLevel.LOG_ERROR);
                        // The detail view opens only when an app id was parsed, the terms text is
                        // non-empty and the current view is "SettingView". Otherwise the entry is
                        // still stored, but the view does not change.
                        if (!string.IsNullOrEmpty(betaTestAppid) && !string.IsNullOrEmpty(BetaTermsInformation) && CommonFunctions.GetCurrentViewName() == "SettingView")
                        {
                            AppsLogger.Log("Get betaTest app information success,  jump to detail page.", AppsLogger.LogLevel.LOG_ERROR);
                            // Requests normal-app support data for every known app, including this
                            // one, before navigating.
                            Instance.GetSupportedAppsData();

                            // The detail view is opened under the root parent with this app id as
                            // its parameter, and the currently focused widget is recorded for the
                            // view being left.
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
                            viewInfo.navigateViewInfo.ViewID = "DetailView";
                            viewInfo.currentViewInfo.FocusWidget = (ViewBaseEx)StoreFocusController.GetFocus();

                            AppsViewInfo currentView = new AppsViewInfo();
                            currentView.FocusWidget = (ViewBaseEx)StoreFocusController.GetFocus();

                            AppsViewInfo detailView = new AppsViewInfo();
                            detailView.AppID = betaTestAppid;
                            viewInfo.currentViewInfo.Parameter = currentView;
                            viewInfo.navigateViewInfo.Parameter = detailView;

                            Router.GetInstance().Navigate("DetailView", viewInfo, null, null);
                        }
                        else
                        {
                            AppsLogger.Log("Can't enter beta test app detail.", AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Reads status from the top level of the payload, not under data, and shows it as the
        /// review error code; a payload without status gives a null code. The popup is shown on the
        /// UI task scheduler, as in OnParseAuthentication.
        /// </summary>
        private void OnReviewInfoFailed(Object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                JsonData jsonObject = obj as JsonData;
                if (jsonObject == null)
                {
                    AppsLogger.Log("no jsonObject, no data", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                AppsLogger.Log("ReviewInfo rsp status : " + jsonObject["status"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                Task.Factory.StartNew(() =>
                {
                    AppsLogger.Log("Beta test request failed", AppsLogger.LogLevel.LOG_ERROR);
                }).ContinueWith(t =>
                {
                    string errorCode = jsonObject["status"]?.ToString();
                    ShowReviewInfoErrorPopup(errorCode);
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());

            }
            catch(Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        
        /// <summary>
        /// Builds the review link from rsp.appReviewURL and rsp.tkn. With both, "U" and "K" give
        /// "U?tkn=K"; with only the URL, "U?"; with only the token, "tkn=K". A QR popup is shown
        /// only when something was built.
        /// </summary>
        private void OnParseReviewInfo(Object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                string reviewInfoText = "";
                JsonData jsonObject = obj as JsonData;
                if (jsonObject == null)
                {
                    AppsLogger.Log("no jsonObject, no data", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                if((jsonObject["data"] != null) && (jsonObject["data"]["rsp"] != null))
                {
                    JsonData jsonObjectRsp = jsonObject["data"]["rsp"];
                    if(jsonObjectRsp != null)
                    {
                        if(jsonObjectRsp["appReviewURL"] != null)
                        {
                            reviewInfoText += jsonObjectRsp["appReviewURL"].ToString() + "?";
                        }
                        if(jsonObjectRsp["tkn"] != null)
                        {
                            reviewInfoText += "tkn=" + jsonObjectRsp["tkn"].ToString();
                        }
                    }
                    AppsLogger.Log("reviewInfoText length : " + reviewInfoText.Length, AppsLogger.LogLevel.LOG_ERROR);
                    if(!string.IsNullOrEmpty(reviewInfoText))
                    {
                        ReviewBetaApp(reviewInfoText);
                    }
                }

            }
            catch(Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Stores betaTerms.contents as the terms text when it is present. Otherwise
        /// BetaTermsInformation keeps its previous value, which is "" if GetBetaTestTermsData
        /// cleared it for this request.
        /// </summary>
        private void OnParseBetaTestTerms(Object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
                JsonData jsonObject = obj as JsonData;

                if (jsonObject == null)
                {
                    AppsLogger.Log("no jsonObject, no data", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                if ((jsonObject["data"] != null) && (jsonObject["data"]["rsp"] != null))
                {
                    JsonData jsonObjectRsp = jsonObject["data"]["rsp"];

                    if (jsonObjectRsp != null && jsonObjectRsp["betaTerms"] != null && jsonObjectRsp["betaTerms"]["contents"] != null)
                    {
                        BetaTermsInformation = jsonObjectRsp["betaTerms"]["contents"].ToString();
                        AppsLogger.Log("BetaTermsInformation = " + BetaTermsInformation, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// For each app in rsp.apps that is already in betaAppDictionary, sets NormalAppSupported
        /// from support and NormalAppVersion from version when those fields exist. Ids that are not
        /// already known are not added.
        /// </summary>
        private void OnParseSupportedAppsData(Object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                JsonData jsonObject = para as JsonData;

                if (jsonObject == null)
                {
                    AppsLogger.Log("no jsonObject, no data", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                if ((jsonObject["data"] != null) && (jsonObject["data"]["rsp"] != null) && (jsonObject["data"]["rsp"]["apps"] != null))
                {
                    JsonData jsonObjectRspApps = jsonObject["data"]["rsp"]["apps"];
                    AppsLogger.Log("rspApps = " + jsonObjectRspApps.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    foreach (JsonData objectApp in jsonObjectRspApps)
                    {
                        string appid = objectApp["id"].ToString();
                        if (betaAppDictionary.ContainsKey(appid))
                        {
                            if (objectApp["support"] != null)
                            {
                                // bool.Parse accepts only "true" or "false", in any letter case
                                // and with surrounding white space. Any other text throws, and the
                                // catch below then ends processing of the remaining apps.
                                betaAppDictionary[appid].NormalAppSupported = bool.Parse(objectApp["support"].ToString());
                            }

                            if (objectApp["version"] != null)
                            {
                                betaAppDictionary[appid].NormalAppVersion = objectApp["version"].ToString();
                            }
                        }

                        AppsLogger.Log("appid = " + appid + ",supported =" + betaAppDictionary[appid].NormalAppSupported + ",version =" + betaAppDictionary[appid].NormalAppVersion, AppsLogger.LogLevel.LOG_ERROR);

                    }
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
