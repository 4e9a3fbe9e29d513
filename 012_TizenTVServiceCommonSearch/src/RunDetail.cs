/*
 * Turns a selected search result into an action. Depending on the item, it launches an installed
 * app or opens its store detail page, deeplinks a web app with a payload, tunes a channel, or
 * opens a detail view, the web browser, the art app, the gaming hub or a local media player.
 * ItemClickedImpl is the entry point: it checks the network, may post the selection to the
 * sentence API, records the item as a recent selection, and then runs it at once. For a
 * rating-locked item it shows a PIN popup and runs the item only when the PINS_CORRECT event
 * fires. Run hands the item to LaunchSearchItem on the shared Instance, which switches on
 * model.type and finishes with AOV window handling. Shared StateMachine flags (voice query, shown
 * view type, play utterance, recommendation) change the caller ID, the payload and the window
 * transparency.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.UIFW.UIConfig;
namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Holds no per-item state beyond constants; every launch goes out through FunctionProvider,
    /// AppControl, Tuning or DHDetailView.
    /// </summary>
    class RunDetail
    {
        /// <summary>
        /// Run always goes through this shared instance, so a launch deferred by a PIN callback
        /// uses the same object as a direct click.
        /// </summary>
        public static readonly RunDetail Instance = new RunDetail();

        /// <summary>
        /// Source-type values for the media player extras; PlayPhoto and PlayVideo send
        /// SOURCE_TYPE_USB.
        /// </summary>
        public const string SOURCE_TYPE_USB = "SOURCE_MSC";
        public const string SOURCE_TYPE_DLNA = "SOURCE_DLNA";
        public const string SOURCE_TYPE_PTP = "SOURCE_PTP";

        /// <summary>
        /// Player app IDs and content-type tags for local media: PlayPhoto sends CONTENT_TYPE_IMAGE
        /// to APP_ID_PHOTO_PLAYER, and PlayVideo sends CONTENT_TYPE_VIDEO to APP_ID_VIDEO_PLAYER.
        /// </summary>
        public const string APP_ID_PHOTO_PLAYER = "org.tizen.mycontent-photo-player-tv";
        public const string CONTENT_TYPE_FOLDER = "CONTENT-FOLDER";
        public const string CONTENT_TYPE_IMAGE = "CONTENT-IMAGE";
        public const string CONTENT_TYPE_MUSIC = "CONTENT-MUSIC";

        public const string CONTENT_TYPE_VIDEO = "CONTENT-VIDEO";
        public const string CONTENT_TYPE_PVR = "CONTENT-PVR";

        public const string APP_ID_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";

        /// <summary>
        /// PlayMusic launches this ID and sends no content_type extra.
        /// </summary>
        public const string APP_ID_MUSIC_PLAYER = "com.quavilor.tv.mycontents";

        public RunDetail()
        {
        }
        /// <summary>
        /// Opens the store app on its detail page for appID through AUL. LaunchApp and
        /// LaunchAppWithPayLoad use it as the fallback when the target app is not installed.
        /// </summary>
        public void LaunchStoreDetail(string? appID)
        {
            SearchLogger.Log($"-----appID: {appID}, callerID:{CommonFunction.GetCallerID()}");
            SearchLogger.Log("----- deeplink store detail");

            // AUL takes string-to-string arguments. The relocate-below key is set to the current
            // caller ID and the splash screen to the default layout.
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("Sub_Menu", "detail");
            args.Add("widget_id", appID);
            args.Add(AUL_K_ARGUMENT.K_RELOCATE_BELOW, CommonFunction.GetCallerID());
            args.Add(AUL_K_ARGUMENT.K_SPLASH_SCREEN, "LA_UI_DEFAULT");
            FunctionProvider.Instance.LaunchAppWithAul(CommonFunction.GetStoreAppName(), args);
        }
        // check sync complete flag in wasdb, if false, popup network fail popup.
        private bool TvSyncIsComplete()
        {
            // Returns true only when the state read succeeds and equals DB_SYNC_COMPLETE. A failed
            // read returns false with no popup. Any other state shows the app_sync_not_completed
            // popup before returning false, so callers need not show their own.
            WASDBSyncState syncState = 0;
            if (!FunctionProvider.Instance.GetTvSyncState(out syncState))
            {
                // no need for pass back here
                return false;
            }
            if (syncState == WASDBSyncState.DB_SYNC_COMPLETE)
            {
                SearchLogger.Log($"-----App sync complete");
                return true;
            }
            SearchLogger.Log("-----App sync now , please wait...");
            PopupManager.Instance.CreatePopup("app_sync_not_completed", "");
            return false;
        }
        /// <summary>
        /// The legacy ID is swapped first. Sync is then checked, because a false result stops the
        /// launch, and the popup has already been shown by TvSyncIsComplete. An installed app
        /// starts through WAS with the search-all caller, an empty payload and the "default" launch
        /// type. Otherwise the store detail page opens. Exceptions are logged and swallowed, so the
        /// click ends quietly.
        /// </summary>
        public void LaunchApp(string? appID)
        {
            SearchLogger.Log($"-----");
            //covert old amazon appID to new one            
            if (appID == "3201512006785")
            {
                // hard code for change amazon appid to new one
                SearchLogger.Log($"-----server not update to new AMAZON APP ID, hard code for change amazon appid to new one");
                // For example, an incoming "3201512006785" becomes "3201910019365" here, so both
                // the install check and the store page use the replacement ID.
                appID = "3201910019365";
            }

            // check tv sync complete flag in wasdb,   if false, return
            if (!TvSyncIsComplete())
            {
                SearchLogger.Log($"-----app sync not completed, show error popup");
                return;
            }
            // if app is installed, launch app. or show store detail.
            try
            {
                // Install state decides between launching the app and opening the store. There is
                // no payload here; LaunchAppWithPayLoad is the path that carries content.
                if (FunctionProvider.Instance.AppIsInstalled(appID.ToString()))
                {
                    SearchLogger.Log($"-----App Is Installed");
                    FunctionProvider.Instance.LaunchWebAppWithWAS(appID, CommonFunction.GetSearchAllAppName(), "", "default");
                }
                else
                {
                    SearchLogger.Log($"-----App Is Not Installed");
                    LaunchStoreDetail(appID);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log($"Catch Exception : {ex}");
            }
        }
        /// <summary>
        /// The payload is the launch_search_vq metadata value of app 111299001912 followed by
        /// param. Only when that value contains "vq" is the internal-voice marker rewritten and a
        /// non-empty intent appended. For example, metatag "m-vq", param "&amp;q=cat" and intent
        /// "i" give "m-vq&amp;q=cat&amp;va=i". Without "vq" the result is "m-vq"-style value plus
        /// "&amp;q=cat", and the intent is dropped.
        /// </summary>
        public void LaunchSearchPageDeeplinkForYoutube(string utterance, string param, string intent = "")
        {
            SearchLogger.Log("");
            string metatag = FunctionProvider.Instance.GetMetadataKey("http://quavilor.com/tv/metadata/launch_search_vq.link", "111299001912");
            SearchLogger.Log($"-----metaTag : {metatag}");

            string strPayLoad = "";
            if (metatag.Contains("vq"))
            {
                // modify launch=internalvoice => launch=voice for voice query
                param = FunctionProvider.Instance.ReplaceString(param, "&launch=internalvoice", "&launch=voice");
                strPayLoad += metatag;
                strPayLoad += param;
                if (intent != "")
                {
                    strPayLoad += "&va=";
                    strPayLoad += intent;
                }
            }
            else
            {
                strPayLoad += metatag;
                strPayLoad += param;
            }
            SearchLogger.Log($"-----strPayLoad[{strPayLoad}]");
            // The launch is always a deeplink with the search-all app as caller, whichever branch
            // built the payload.
            FunctionProvider.Instance.LaunchWebAppWithWAS("111299001912", CommonFunction.GetSearchAllAppName(), strPayLoad, FunctionProvider.LAUNCHTYPE_DEEPLINK);

            // quit after youtube launch
            if (TVStatusGetter.Instance.IsLicenseModel())
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
        }
        /// <summary>
        /// Wraps param as a JSON object under "values" and deeplinks appId, with the caller name
        /// chosen by the caller of this method.
        /// </summary>
        public void LaunchSearchPageDeeplinkForWebApp(string param, string appId, string caller)
        {
            SearchLogger.Log("appid = " + appId + " caller = " + caller);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("values", param);
            string payLoad = dic.ToSafeJsonElement().ToPrettyJsonString();
            SearchLogger.Log("payLoad = " + payLoad);
            FunctionProvider.Instance.LaunchWebAppWithWAS(appId, caller, payLoad, FunctionProvider.LAUNCHTYPE_DEEPLINK);
        }
        /// <summary>
        /// Sends a launch request to the browser app with url as the AppControl URI. The method
        /// returns true in every case: SendLaunchRequest is not inside a try here, so any exception
        /// it raises goes up to the caller.
        /// </summary>
        public bool LaunchWebBrowser(string? url)
        {
            SearchLogger.Log($"-----url[{url}]");
            SearchLogger.Log("-----launch webbrowser");
            AppControl app = new AppControl();
            app.ApplicationId = "org.tizen.browser";
            app.Uri = url;
            // The null-conditional calls skip all extras if ExtraData is null, and the launch is
            // still sent.
            app.ExtraData?.Add("launchType", "Volt");
            app.ExtraData?.Add("AppUserType", "Yes");
            app.ExtraData?.Add("SignalUseType", "No");
            // Unlike LaunchStoreDetail, the browser is placed relative to the Eden app name, not
            // the caller ID.
            app.ExtraData?.Add(AUL_K_ARGUMENT.K_RELOCATE_BELOW, CommonFunction.GetEdenAppName());
            AppControl.SendLaunchRequest(app);
            return true;
        }
        /// <summary>
        /// Builds a deeplink payload from the target app's search.format metadata. The format is
        /// read through the downloadable-app record of input_appId. If a format exists, the
        /// %%CONTENT_ID%% token in it is replaced with the content ID; otherwise the content ID is
        /// used as is. For example, format "id=%%CONTENT_ID%%&amp;s=1" with content "42" gives
        /// {"values":"id=42&amp;s=1"}, and no format gives {"values":"42"}.
        /// </summary>
        public static string MakePayload(string? input_appId, string? input_contentId)
        {
            string content = "%%CONTENT_ID%%";

            AppDB.AppState? searchAppState = new AppDB().GetDownloadableApp(input_appId);
            ApplicationInfo applicationInfo = new ApplicationInfo(searchAppState?.AppId);
            string? strSearchFormat;
            // TryGetValue leaves strSearchFormat null when the key is absent, and the
            // null-or-empty test below treats that the same as an empty format.
            applicationInfo.Metadata.TryGetValue("http://quavilor.com/tv/metadata/search.format", out strSearchFormat);
            if (string.IsNullOrEmpty(strSearchFormat))
            {
                strSearchFormat = input_contentId;
            }
            else
            {
                strSearchFormat = strSearchFormat.Replace(content, input_contentId);
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("values", strSearchFormat);
            string result = dic.ToSafeJsonElement().ToPrettyJsonString();
            SearchLogger.Log(result);

            // ApplicationInfo is disposed only after its metadata has been read, since the format
            // string came from it.
            applicationInfo.Dispose();

            return result;
        }

        /// <summary>
        /// If the app is not installed, the store detail page opens. Otherwise a payload is built
        /// only when contentID is non-empty. Both the legacy and the replacement ID get a JSON
        /// "--deepLinkParameter=#type/contentID" value. App 111299001912 gets a raw string from
        /// MakeYouTubePayloadWithContentID. Every other app goes through MakePayload. For example,
        /// type "umd_movie" with content "abc" gives values "--deepLinkParameter=#umd_movie/abc".
        /// Unlike LaunchApp, this path neither checks TV sync nor swaps the legacy ID.
        /// </summary>
        public void LaunchAppWithPayLoad(string? appID, string? contentID, string? type = "")
        {
            SearchLogger.Log("appid = " + appID + ", contentid = " + contentID + ", type = " + type);
            if (!FunctionProvider.Instance.AppIsInstalled(appID))
            {
                SearchLogger.Log("appid:" + appID + " has not been installed!");
                LaunchStoreDetail(appID);
            }
            else
            {
                SearchLogger.Log("appid:" + appID + " has been installed!");
                // With no content ID the payload stays empty, so the app still gets a deeplink
                // launch but with nothing to open.
                string payLoad = string.Empty;
                if (contentID != "" && contentID != null)
                {
                    // make new deeplink style for amazon
                    if ("3201910019365" == appID || appID == "3201512006785")
                    {
                        SearchLogger.Log("it is amazon type");
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("values", ("--deepLinkParameter=#" + type + "/" + contentID));
                        payLoad = dic.ToSafeJsonElement().ToPrettyJsonString();
                    }
                    else if ("111299001912" == appID)
                    {
                        payLoad = MakeYouTubePayloadWithContentID(contentID);
                    }
                    else
                    {
                        payLoad = MakePayload(appID, contentID)!.ToString();
                    }

                    SearchLogger.Log("deeplink param = " + payLoad.ToString());
                }

                // The caller defaults to the search-all app. A voice query shown in the partial
                // results view uses the Eden app name as caller instead.
                string callerID = CommonFunction.GetSearchAllAppName();
                if (StateMachine.SearchQueryState.isVoiceQuery && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    callerID = CommonFunction.GetEdenAppName();
                }
                FunctionProvider.Instance.LaunchWebAppWithWAS(appID, callerID, payLoad, FunctionProvider.LAUNCHTYPE_DEEPLINK);
            }
        }

        /// <summary>
        /// Concatenates the launch_search_v metadata value of app 111299001912 with the content ID,
        /// and appends "&amp;launch_tag=voice" for voice queries. For example, metaTag "m", content
        /// "v1" and a voice query give "mv1&amp;launch_tag=voice". The result is a plain string,
        /// not the JSON wrapper the other payload builders produce.
        /// </summary>
        public string? MakeYouTubePayloadWithContentID(string? contentID)
        {
            SearchLogger.Log($"-----");

            string metaTag = FunctionProvider.Instance.GetMetadataKey("http://quavilor.com/tv/metadata/launch_search_v.link", "111299001912");
            SearchLogger.Log($"-----metaTag[{metaTag}]");
            SearchLogger.Log($"-----contentID[{contentID}]");
            string strPayLoad = "";
            strPayLoad += metaTag;
            strPayLoad += contentID;
            if (StateMachine.SearchQueryState.isVoiceQuery)
            {
                strPayLoad += "&launch_tag=voice";
            }
            SearchLogger.Log($"-----strPayLoad[{strPayLoad}]");
            return strPayLoad;
        }

        /// <summary>
        /// Dispatches one clicked result by its type string. Types not listed fall through with no
        /// action, but the AOV handling after the switch runs for every item.
        /// </summary>
        public void LaunchSearchItem(BaseModel model)
        {
            // Set only when a channel tune happens, so the AOV block below skips the normal-open
            // event after tuning.
            bool isAleardyTuned = false; // add to restore normal window in case it's AOV mode
            SearchLogger.Log($"-----CLICKED ITEM TYPE[{model.type}]");
            SearchLogger.Log($"commonsearch version :{FunctionProvider.Instance.GetCommonSearchVer()}");
            // The trimmed keyword is stored as recent only for real searches; recommendation views
            // leave the history unchanged.
            if (!StateMachine.VIFState.isRecommendation)
            {
                RecentKeywordCollection.Instance.AddKeyword(StateMachine.EntryViewState.inputKeyword.Trim());
            }
            switch (model.type)
            {
                case "app":
                    // If model is not an AppsModel, the null-conditional yields null, and null > 0
                    // is false, so the else branch logs and nothing launches.
                    if ((model as AppsModel)?.appID.Length > 0)
                    {
                        SearchLogger.Log($"-----start launch apps");
                        LaunchApp((model as AppsModel)?.appID);
                    }
                    else
                    {
                        SearchLogger.Log($"-----appID is null");
                    }
                    break;
                case "youtube":
                    // targetLink is used as the app ID and contentID as the content. Both must be
                    // non-empty, and the empty type means only the app-specific payload builder
                    // matters.
                    if ((model as VideoModel)?.contentID.Length > 0 && (model as VideoModel)?.targetLink.Length > 0)
                    {
                        SearchLogger.Log($"-----start launch youtube");
                        LaunchAppWithPayLoad((model as VideoModel)?.targetLink, (model as VideoModel)?.contentID, "");
                    }
                    else
                    {
                        SearchLogger.Log($"----- error !!! contentID or targetLink is null !!!");
                    }
                    break;
                case "umd_channel":
                    ChannelModel? chmodel = model as ChannelModel;
                    if (chmodel == null)
                        break;

                     // 根据当前时间判断直播不直播
                    SearchLogger.I("-----time now : " + TimeMgr.GetCurUtcTimestamp().ToString());
                    // The start time decides whether to tune; the end time is only logged. For
                    // example, if now is 1000 and the start is 1200, the code only logs. At 1200
                    // or later it tunes.
                    SearchLogger.I("-----time sta : " + TimeMgr.ConvertStringToUTCTime(chmodel.startTime).ToString());
                    SearchLogger.I("-----time end : " + TimeMgr.ConvertStringToUTCTime(chmodel.endTime).ToString());

                    if (TimeMgr.GetCurUtcTimestamp() < TimeMgr.ConvertStringToUTCTime(chmodel.startTime))
                    {
                        SearchLogger.Log("time now : " + TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                        SearchLogger.Log("time start : " + chmodel.startTime);
                    }
                    else
                    {
                        SearchLogger.Log($"-----on air channel -> tune");
                        // The raw channel data is handed to Tuning as a whole, and the flag stops
                        // the AOV normal-open event later.
                        Tuning.Instance.TuneUMDChannel(model.rawData);
                        isAleardyTuned = true;
                    }
                    break;
                case "vc":
                    // The channel number is read straight from rawData, with no try block here
                    // unlike vc_tvod, so errors reach the handler in ItemClickedImpl.
                    Tuning.Instance.TuneVcChannel((string)model.rawData["vc_channel"]["number"]);
                    break;
                case "vc_tvod":
                    try
                    {
                        // The deeplink uses the number, provider ID, service ID and title. Common
                        // search exits only when the result is exactly "success"; any other result
                        // leaves it open.
                        if (Tuning.Instance.DeeplinkVcTvodChannel((string)model.rawData["vc_channel"]["number"],
                                                                (string)model.rawData["vc_channel"]["provider_id"],
                                                                (string)model.rawData["vc_channel"]["service_id"],
                                                                model.title) == "success")
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e);
                    }
                    break;

                // Program items take one of three paths by availableType. A direct CP deeplink
                // happens for ONE_CP_ONE_OPTION, or for ONE_CP_MORE_OPTION during a play
                // utterance. ONE_CHANNEL tunes the channel. Anything else opens the detail view by
                // content ID. When the model is not a ProgramModel, a UgModel is tried with only
                // the deeplink and detail-view paths.
                case "umd_movie":
                case "umd_show":
                case "umd_season":
                case "umd_episode":
                    {
                        ProgramModel? umMode = model as ProgramModel;
                        if (umMode != null)
                        {
                            if (umMode.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION ||
                                 (StateMachine.VIFState.isPlayUtterance && umMode.availableType == CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION))
                            {
                                SearchLogger.Log("----- ONE_CP_ONE_OPTION , DEEPLINK to CP,  CP APP ID : " + umMode.programCpAppId);

                                // The item type, for example "umd_episode", becomes the type
                                // segment of the deeplink parameter for the ID pair that uses it.
                                LaunchAppWithPayLoad(umMode.programCpAppId, umMode.programDeeplinkUrl, umMode.type);
                            }
                            else if (umMode.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
                            {
                                SearchLogger.Log("----- ONE_CHANNEL , TUNE to CHANNEL : " + umMode.price);

                                // tune to channel
                                if (model.rawData["umd_channels"] != null && model.rawData["umd_channels"][umMode.channelIndex] != null)
                                {
                                    Tuning.Instance.ProgramTuneUMDChannel(model.rawData["umd_channels"][umMode.channelIndex]);
                                    isAleardyTuned = true;
                                }
                                else
                                {
                                    SearchLogger.Log("----- error ONE_CHANNEL , [\"umd_channels\"] or [\"umd_channels\"][0] == null , cannot TUNE !!! ");
                                }
                            }
                            else
                            {
                                string? contentID = umMode.contentID;
                                SearchLogger.Log("----- " + umMode.availableType + " , DEEPLINK to ContentsBrowserDetail , contentID : " + contentID);
                                // Opening the detail view is followed by two adjustments: a play
                                // utterance raises the parent view, and the partial results view
                                // becomes opaque.
                                DHDetailView.Instance.Launch(contentID);
                                
                                // NEED CLOSE, if is VC cmd
                                if (StateMachine.VIFState.isPlayUtterance)
                                {
                                    SearchLogger.Log($"show parent view to show CB detail view");
                                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW);
                                }
                                // 语音查询时需要设置窗口为不透明，否则跳转应用时看到的是TV
                                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                                {
                                    SearchLogger.Log($"SetTransparency to false to block the tv sound in background");
                                    // Only the partial results view is made opaque here; the full
                                    // results view keeps its current transparency.
                                    Window.Instance.SetTransparency(false);
                                }
                                
                            }
                        }
                        else
                        {
                            // The UgModel path has no ONE_CHANNEL branch and no parent-view event
                            // for play utterances.
                            UgModel? ugModel = model as UgModel;
                            if (ugModel != null)
                            {
                                if (ugModel.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
                                {
                                    SearchLogger.Log("----- ONE_CP_ONE_OPTION , DEEPLINK to CP,  CP APP ID : " + (model as UgModel)?.programCpAppId);
                                    LaunchAppWithPayLoad(ugModel.programCpAppId, ugModel.programDeeplinkUrl, ugModel.type);
                                }
                                else
                                {
                                    string? contentID = (model as UgModel)?.contentID;
                                    SearchLogger.Log("----- " + (model as UgModel)?.availableType + " , DEEPLINK to ContentsBrowserDetail , contentID : " + contentID);
                                    DHDetailView.Instance.Launch(contentID);
                                    
                                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                                    {
                                        SearchLogger.Log($"SetTransparency to false to block the tv sound in background");
                                        Window.Instance.SetTransparency(false);
                                    }
                                    
                                }
                            }
                        }
                        break;
                    }
                case "web":
                    SearchLogger.Log($"-----start launch webBrowser");

                    // The browser gets the WebModel title when it is non-empty, else the raw
                    // "sentence" value, else an empty string. That value is passed as the
                    // AppControl URI.
                    string strTitle = "";
                    if ((model as WebModel)?.title.Length > 0)
                    {
                        strTitle = (model as WebModel)?.title;
                    }
                    else if (model.rawData["sentence"] != null)
                    {
                        strTitle = model.rawData["sentence"].ToString();
                    }
                    bool bRet = LaunchWebBrowser(strTitle);
                    SearchLogger.Log("launch web browser result: " + bRet);
                    break;
                case "art":
                case "ambient":
                    SearchLogger.Log($"-----start launch art or ambient");
                    // A non-empty deeplinkInfo is passed unchanged as PayLoad to the art app. The
                    // relocate-below value here is a single space, not an app name.
                    string? strDeeplink = (model as LifeStyleModel)?.deeplinkInfo;
                    if (!string.IsNullOrEmpty(strDeeplink))
                    {
                        FunctionProvider.Instance.LaunchAppWithAul("org.tizen.art-app", new Dictionary<string, string>()
                        {
                            {"PayLoad", strDeeplink},
                            {"caller_id", CommonFunction.GetCallerID()},
                            {AUL_K_ARGUMENT.K_RELOCATE_BELOW, " "}
                        });
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!! contentID is null !!!");
                    }
                    break;
                case "game_hub":
                    // A non-GameModel item leaves the switch without launching anything; otherwise
                    // the gaming hub opens its detail page for gameId.
                    GameModel? gameModel = model as GameModel;
                    if (gameModel == null)
                        break;
                    SearchLogger.Log($"-----start gaming hub");
                    FunctionProvider.Instance.LaunchAppWithAul("com.quavilor.tv.gaminghub", new Dictionary<string, string>()
                    {
                        {AUL_K_ARGUMENT.K_SPLASH_SCREEN, "LA_UI_DEFAULT"},
                        { "DeeplinkType", "detail" },
                        { "DeeplinkId", gameModel.gameId }
                    });
                    break;
                case "USB":
                    // The numeric media type selects the player: 2 goes to PlayPhoto, 3 to
                    // PlayVideo and 5 to PlayMusic. Any other value does nothing.
                    MyContentModel? myContentModel = model as MyContentModel;
                    if (myContentModel != null)
                    {
                        SearchLogger.Log("----- ***************************************************************************************************************************** " + (string)model.rawData["CSFData"]);

                        switch (myContentModel.csfModel.mediaType)
                        {
                            case 2:
                                PlayPhoto(myContentModel);
                                break;
                            case 3:
                                PlayVideo(myContentModel);
                                break;
                            case 5:
                                PlayMusic(myContentModel);
                                break;
                            default:
                                break;

                        }
                    }
                    break;
            }
            SearchLogger.Log("---- item click handling actions have been finished!");
            // In AOV mode the window level is restored after any click. The normal-open event is
            // sent only if nothing was tuned, and launchFromAOV records the mode so the detail
            // view state matches how it was opened.
            if (AOVController.Instance.IsAOVModeOn())
            {
                SearchLogger.Log("---- it's AOV mode, do more stuffs after clicking.");

                AOVController.Instance.RestoreWindowLevelForcibily();
                if (!isAleardyTuned)
                    AOVController.Instance.SendNormalOpenEventToAOVService();
                SearchLogger.Log($"[AOV] it is AOV mode, set launchFromAOV mode...");
                StateMachine.DetailViewState.launchFromAOV = true;
            }
            else
            {
                SearchLogger.Log($"[AOV] it is *NOT* AOV mode, set launchFromAOV mode as false...");
                StateMachine.DetailViewState.launchFromAOV = false;
            }
        }
        /// <summary>
        /// Builds the photo player launch from the USB content record. Optional fields are added
        /// only when non-empty. Fixed values are app_id "searchall", folder_id "/", group_index
        /// "-1" and 360_content "0". select_play is "ALL" unless selectPlay is true. Exceptions are
        /// logged and swallowed, and the launch is then skipped.
        /// </summary>
        public static void PlayPhoto(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");

            if (model == null)
            {
                SearchLogger.Log("photo item is null, return");
                return;
            }

            try
            {
                var appControl = new AppControl();
                appControl.ApplicationId = APP_ID_PHOTO_PLAYER;
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "searchall");
                    appControl.ExtraData.Add(AUL_K_ARGUMENT.K_RELOCATE_BELOW, CommonFunction.GetSearchAllAppName());
                    appControl.ExtraData.Add("source_type", SOURCE_TYPE_USB);

                    // devicePath is sent twice, as root_path and as device_id.
                    if (!string.IsNullOrEmpty(model.fileName))
                    {
                        appControl.ExtraData.Add("file_name", model.fileName);
                        SearchLogger.Log("photo fileName = " + model.fileName);
                    }
                    if (!string.IsNullOrEmpty(model.contentpath))
                    {
                        appControl.ExtraData.Add("content_path", model.contentpath);
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.idCSF))
                    {
                        appControl.ExtraData.Add("media_id", model.csfModel.idCSF);
                    }
                    if (!string.IsNullOrEmpty("CATEGORY-FOLDER-TITLE"))
                    {
                        appControl.ExtraData.Add("category_type", "CATEGORY-FOLDER-TITLE");
                    }
                    if (!string.IsNullOrEmpty(CONTENT_TYPE_IMAGE))
                    {
                        appControl.ExtraData.Add("content_type", CONTENT_TYPE_IMAGE);
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appControl.ExtraData.Add("root_path", model.csfModel.devicePath);
                    }

                    appControl.ExtraData.Add("folder_id", "/");
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appControl.ExtraData.Add("device_id", model.csfModel.devicePath);
                    }
                    appControl.ExtraData.Add("group_index", "-1");

                    if (!selectPlay)
                    {
                        appControl.ExtraData.Add("select_play", "ALL");
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.deviceName))
                    {
                        appControl.ExtraData.Add("device_name", model.csfModel.deviceName);
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.filePath))
                    {
                        appControl.ExtraData.Add("url", model.csfModel.filePath);
                    }
                    string is360 = "0";
                    appControl.ExtraData.Add("360_content", is360);
                    // An 8K flag is set when either side exceeds UHD. For example, 3840x2160 gives
                    // "0", while 4000x2000 gives "1" because the width is over 3840.
                    if (model.csfModel.width > 3840 || model.csfModel.height > 2160)
                    {
                        appControl.ExtraData.Add("is_8k", "1");
                    }
                    else
                    {
                        appControl.ExtraData.Add("is_8k", "0");
                    }
                    if (!string.IsNullOrEmpty(SOURCE_TYPE_USB))
                    {
                        appControl.ExtraData.Add("device_type", "USB");
                    }
                    // The extension list is serialized through ToSafeJsonElement into one string,
                    // since the extras carry string values.
                    string photoSupported = (new List<string>() { "jpg", "jpeg", "mpo", "bmp", "png", "heic" }).ToSafeJsonElement().ToString();
                    if (!string.IsNullOrEmpty(photoSupported))
                    {
                        appControl.ExtraData.Add("media_extension_image", photoSupported);
                    }

                    // Every extra added so far is logged before the request is sent.
                    IEnumerable<string>? keys = appControl.ExtraData.GetKeys();
                    if (keys != null)
                    {
                        foreach (string key in keys)
                        {
                            SearchLogger.Log("zlh key = " + key + ", value = " + appControl.ExtraData.Get(key));
                        }
                    }
                }

                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
            SearchLogger.Log("----- ********************************************************* end ");
        }

        /// <summary>
        /// Same shape as PlayPhoto but for the video player. It sends no relocate-below key and no
        /// 8K flag, adds thumbnail_path, and always sends select_play "ALL". Width and height are
        /// only logged.
        /// </summary>
        public static void PlayVideo(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");

            if (model == null)
            {
                SearchLogger.Log("playVideo item is null, return");
                return;
            }

            try
            {
                var appControl = new AppControl();
                appControl.ApplicationId = APP_ID_VIDEO_PLAYER;
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "searchall");
                    appControl.ExtraData.Add("source_type", SOURCE_TYPE_USB);

                    if (!string.IsNullOrEmpty("CATEGORY-FOLDER-TITLE"))
                    {
                        appControl.ExtraData.Add("category_type", "CATEGORY-FOLDER-TITLE");
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appControl.ExtraData.Add("root_path", model.csfModel.devicePath);
                    }

                    if (!string.IsNullOrEmpty(model.fileName))
                    {
                        appControl.ExtraData.Add("file_name", model.fileName);
                        SearchLogger.Log("video fileName = " + model.fileName);
                    }
                    if (!string.IsNullOrEmpty(model.contentpath))
                    {
                        appControl.ExtraData.Add("content_path", model.contentpath);
                    }

                    appControl.ExtraData.Add("folder_id", "/");
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appControl.ExtraData.Add("device_id", model.csfModel.devicePath);
                    }
                    if (!string.IsNullOrEmpty(model.csfModel.idCSF))
                    {
                        appControl.ExtraData.Add("media_id", model.csfModel.idCSF);
                    }
                    appControl.ExtraData.Add("group_index", "-1");

                    appControl.ExtraData.Add("select_play", "ALL");

                    if (!string.IsNullOrEmpty(model.csfModel.deviceName))
                    {
                        appControl.ExtraData.Add("device_name", model.csfModel.deviceName);
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.thumbnailPath))
                    {
                        appControl.ExtraData.Add("thumbnail_path", model.csfModel.thumbnailPath);
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.filePath))
                    {
                        appControl.ExtraData.Add("url", model.csfModel.filePath);
                    }

                    String is360 = "0";
                    SearchLogger.Log("playItem video item.Width: " + model.csfModel.width);
                    SearchLogger.Log("playItem video item.Height: " + model.csfModel.height);

                    appControl.ExtraData.Add("360_content", is360);
                    if (!string.IsNullOrEmpty(SOURCE_TYPE_USB))
                    {
                        appControl.ExtraData.Add("device_type", "USB");
                    }
                    if (!string.IsNullOrEmpty(CONTENT_TYPE_VIDEO))
                    {
                        appControl.ExtraData.Add("content_type", CONTENT_TYPE_VIDEO);
                    }
                    // The supported video extensions are sent as one serialized string, like the
                    // photo list.
                    string videoSupported = (new List<string>() { "avi", "mpg", "mpeg", "mp4", "vob", "vro", "ts", "trp", "tp", "svi", "mkv", "wmv", "asf", "3gp", "flv", "m2ts", "mov", "mts", "webm", "s4ud", "rmvb", "rm" }).ToSafeJsonElement().ToString();
                    if (!string.IsNullOrEmpty(videoSupported))
                    {
                        appControl.ExtraData.Add("media_extension_video", videoSupported);
                    }
                }

                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Needs the raw CSFData entry; a null model or a missing entry returns before any
        /// AppControl is built. The whole CSFData value is passed as a string in music_info,
        /// together with a fixed caller ID and the music_player deeplink type. Exceptions are
        /// logged and swallowed.
        /// </summary>
        public static void PlayMusic(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");

            if (model?.rawData["CSFData"] == null)
            {
                SearchLogger.Log("playmusic item is null, return");
                return;
            }

            try
            {
                var appControl = new AppControl();
                appControl.ApplicationId = APP_ID_MUSIC_PLAYER;
                if (appControl.ExtraData != null)
                {
                    SearchLogger.Log("thumbnailPath = " + model.rawData["CSFData"]["thumbnailPath"].ToString());
                    appControl.ExtraData.Add("caller_id", "com.quavilor.tv.searchall");
                    appControl.ExtraData.Add("deeplink_type", "music_player");
                    appControl.ExtraData.Add("music_info", model.rawData["CSFData"].ToString());
                    SearchLogger.Log("music_info = " + (string)model.rawData["CSFData"]);
                }

                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Entry point for a clicked result. The KPI exit method is set to "select" before any
        /// check, so it is recorded even when the network popup stops the click. A null model
        /// returns silently inside the try block.
        /// </summary>
        public void ItemClickedImpl(BaseModel itemModel, int itemIndex)
        {
            SearchLogger.Log("");

            KpiLogger.Instance.pgExitMethod = "select";

            // check network , and popup network fail popup.
            if (!FunctionProvider.Instance.GetNetworkState())
            {
                PopupManager.Instance.CreatePopup("ask_check_network", "");
                SearchLogger.Log("-----network error!");
                return;
            }
            try
            {
                if (itemModel == null)
                {
                    SearchLogger.Log("-----itemModel == null, return !!! ");
                    return;
                }

                // Only with the viewing-history privacy setting on is the selection sent. The body
                // holds the query uuid, the search type and the item's raw data, and is posted
                // with the keyword and the item index.
                if (SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy())
                {
                    SearchLogger.Log("Privacy == true, call sentence API");
                    //createsentence api
                    string? body = new Dictionary<string, object>()
                    {
                        { CommonDefine.RequestSentencesParam.UUID, StateMachine.SearchQueryState.uuid },
                        { CommonDefine.RequestSentencesParam.SEARCH_TYPE, StateMachine.SearchQueryState.searchType },
                        { CommonDefine.RequestSentencesParam.SELECTED, itemModel.rawData.ToDictionary() }
                    }.ToJsonString();

                    int itemToIndex = itemIndex;
                    SearchLogger.Log("itemToIndex: " + itemToIndex + ", body: " + body);
                    ServerAPI.Instance.RequestSentences(StateMachine.EntryViewState.inputKeyword, itemToIndex, body);
                }
                else
                {
                    SearchLogger.Log("Privacy == false, do nothing");
                }

                // The item is stored as a recent selection before the lock check, so a locked item
                // is kept even if the PIN is never entered.
                RecentSearchSelectionCollection.Instance.AddItem(itemModel);
                if (!IsLock(itemModel))
                {
                    Run(itemModel);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                // NO NEED to Show Error Popup when some execption happen, here only to show logs.
                return;
            }
            SearchLogger.Log($"-----end");
        }
        /// <summary>
        /// Returns true when the item is rating-locked and its launch has been deferred. Programs
        /// and channels are checked against the single rating and the multi-rating JSON. Games are
        /// checked only through the gaming-hub lock. Any other model type is never locked.
        /// </summary>
        private bool IsLock(BaseModel itemModel)
        {

            if (itemModel is ProgramModel || itemModel is ChannelModel || itemModel is VCChannelModel)
            {
                if (ParentLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue) ||
                    ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(itemModel.originalMultiRatingJsonString))
                {
                    // The old handler is removed before the new one is added, so only one item
                    // waits for the PIN and the latest click replaces an earlier one. The handler
                    // then removes itself, so a later correct PIN does not launch this item again.
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, o =>
                    {
                        SearchLogger.Log("Pins correct.");
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        Run(itemModel);
                    });
                    // The popup only collects the PIN; the item runs later, from the event handler
                    // above.
                    PopupManager.Instance.CreatePopup("pippopup", "");
                    return true;
                }
            }
            else if (itemModel is GameModel)
            {
                if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue))
                {
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, o =>
                    {
                        SearchLogger.Log("Pins correct.");
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                        Run(itemModel);
                    });
                    PopupManager.Instance.CreatePopup("game_pinpopup", "");
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Launches one item once any lock has been cleared. It is called directly by
        /// ItemClickedImpl and later by the PIN handler registered in IsLock, and it always goes
        /// through the shared Instance.
        /// </summary>
        private void Run(BaseModel itemModel)
        {
            SearchLogger.Log($"----- start");
            if (itemModel == null)
            {
                SearchLogger.Log($"-----itemModel == null, return !!! ");
                return;
            }
            SearchLogger.Log($"-----type[{itemModel.type}], ***** title[{itemModel.title}]");
            RunDetail.Instance.LaunchSearchItem(itemModel);
            SearchLogger.Log($"----- end");
        }

    }
}
