/*
 * Parses each JSON message that arrives over the message port, decides which event it represents,
 * and keeps the parsed pieces so view code can later ask for the UI type, message text,
 * recommendation hints and domain name or icon. ParseData is the entry point. It clears the
 * previous message's data, stores the whole message in JData, and returns early for TTS-finished,
 * IoT-platform and client-function-call messages. For speech results (type "65535") it extracts
 * the nested vivdata, params, iflytek and recommend blobs into their own properties. Getters such
 * as GetUiType, GetMessage and the domain fields read those properties, so they reflect only the
 * last message parsed. Failure paths rewrite JData and JIflytekData in place, so later reads see a
 * substitute message.
 */
using TextResources;
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web;
using Tizen.TV.DownloadableApplications;
using LitJson;
using Tizen.TV.System;
using Tizen.Applications;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Holds per-message parsed data plus a few flags that survive Clear; callers reach the shared
    /// state through Instance.
    /// </summary>
    class DataManager
    {
        /// <summary>
        /// Stamped with DateTime.Now for every parsed message that gets past the finishTTS and
        /// IoT-platform checks in ParseData, including messages that are later judged Unknown.
        /// </summary>
        public DateTime lastMessageTime;

        /// <summary>
        /// Starts as "hide"; Clear does not reset it, so it keeps its value from one message to the
        /// next.
        /// </summary>
        public string strCurrentLLMViewState;

        /// <summary>
        /// Recommendation hints. ParseData fills this from params.recommend. IsHandleAsSearch and
        /// GetFailedUIType replace it, and the failure paths of the UI-type methods set it to null.
        /// ReloadJRecommend restores the params copy.
        /// </summary>
        public JsonData JRecommend
        {
            get;
            set;
        }

        /// <summary>
        /// The viv.params value of a speech result, parsed a second time from its text form; it is
        /// the source of JIflytekData and JRecommend.
        /// </summary>
        public JsonData JParams
        {
            get;
            set;
        }

        /// <summary>
        /// Taken from params.iflytek, or from viv.iflytek when the message has no params. Its
        /// domain and Action fields drive navigation detection, UI-type choice and the domain name
        /// and icon.
        /// </summary>
        public JsonData JIflytekData
        {
            get;
            set;
        }

        /// <summary>
        /// The whole current message as parsed by ParseData; GetFailedUIType writes uitype and
        /// message into its viv object.
        /// </summary>
        public JsonData JData
        {
            get;
            set;
        }

        /// <summary>
        /// viv.vivdata parsed again from its text. It stays null when vivdata is missing or when
        /// parsing it threw IndexOutOfRangeException. strCPName and the UI-type methods read it.
        /// </summary>
        public JsonData JVivData
        {
            get;
            set;
        }

        /// <summary>
        /// Set by ParseDomainNameAndIcon together with strDomainIcon; both are empty after Clear
        /// and when the domain contains "no result" or "News".
        /// </summary>
        public string strDomainName
        {
            get;
            set;
        }

        public string strDomainIcon
        {
            get;
            set;
        }

        /// <summary>
        /// ParseDomainNameAndIcon sets this to QA_ICON_BAIKE_KNOWLEDGE for every parsed domain;
        /// only a few branches override it.
        /// </summary>
        public string strTextViewDomainIcon
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses one of two CP name strings from vivdata head.match_from. "dingdang" is tested
        /// before "lab", and any other value yields "". A null JVivData or a missing key throws
        /// inside the getter; the exception is logged and "" is returned.
        /// </summary>
        public string strCPName
        {
            get
            {
                try
                {
                    string strCPName = "";
                    if (JVivData["head"]["match_from"].ToString().Contains("dingdang"))
                    {
                        strCPName = Strings.CP_NAME_TENCENT_DINGDANG;
                    }
                    else if (JVivData["head"]["match_from"].ToString().Contains("lab"))
                    {
                        strCPName = Strings.CP_NAME_TENCENT_AILAB;
                    }
                    return strCPName;
                }
                catch (Exception exception)
                {
                    Logger.Log(exception.ToString());
                    return "";
                }
            }

        }

        /// <summary>
        /// The viv.session_id of the last speech result; Clear and GetKPISessionID reset it to ""
        /// first.
        /// </summary>
        public string strKPISessionId
        {
            get;
            set;
        }

        /// <summary>
        /// The ordinal from a Navigation TV_1 action's params.value; Clear does not reset it.
        /// </summary>
        public int nNumberTag
        {
            get;
            set;
        }

        /// <summary>
        /// The params.item of a TV_3 or TV_14 navigation action; Clear does not reset it.
        /// </summary>
        public string pageOperation
        {
            get;
            set;
        }

        public bool bFarFieldVoice
        {
            get;
            set;
        }

        public string keyCodeFromBixManager
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the next speech result (type "65535") is dropped: ParseData resets the flag
        /// and returns Unknown, so setting it once suppresses exactly one message.
        /// </summary>
        public bool bVIFOff
        {
            get;
            set;
        }

        public bool bIsIoTViewExisted
        {
            get;
            set;
        }
     
        /// <summary>
        /// Created when the type is initialized, which runs the constructor and therefore
        /// VoiceReasoning.Clear once for this instance.
        /// </summary>
        public static readonly DataManager Instance = new DataManager();

        /// <summary>
        /// Sets the defaults for the view state and the IoT-view flag, which Clear leaves alone,
        /// plus the session id, and resets VoiceReasoning's state.
        /// </summary>
        public DataManager()
        {
            strCurrentLLMViewState = "hide";
            strKPISessionId = "";
            bIsIoTViewExisted = false;
            VoiceReasoning.Clear();
        }

        public void Init()
        {
            Logger.Log("");
        }

        /// <summary>
        /// Resets only the per-message blobs, the domain strings and the session id. The view
        /// state, nNumberTag, pageOperation, the boolean flags and lastMessageTime carry over to
        /// the next message.
        /// </summary>
        public void Clear()
        {
            Logger.Log("");
            JRecommend = null;
            JParams = null;
            JIflytekData = null;
            JData = null;
            JVivData = null;
            strDomainName = "";
            strDomainIcon = "";
            strTextViewDomainIcon = "";
            strKPISessionId = "";
        }

        /// <summary>
        /// Returns the event the caller should act on. Any exception, such as malformed JSON or a
        /// missing nested key, is logged and yields Unknown; fields set before the throw keep their
        /// values.
        /// </summary>
        public CommonDefine.MessagePortEventType ParseData(string response)
        {
            Logger.Log(response);
            // Clears Instance before parsing so that no blob from the previous message survives
            // into this one.
            Instance.Clear();
            try
            {
                JData = JsonMapper.ToObject(response);
                string dataType = "";
                if (JData != null && JData.ContainsKey("type"))
                {
                    dataType = JData["type"].ToString();
                }
                Logger.Log(dataType);

                // Matches against the raw text, so a message containing "finishTTS" anywhere
                // becomes TTSFinished before its type is examined. The IoT client is notified
                // before the method returns.
                if (response.IndexOf("finishTTS") != -1)
                {
                    MessagePortManager.Instance.SendMsgToVCClientForIoT("finishTTS");
                    return CommonDefine.MessagePortEventType.TTSFinished;
                }

                // For IoT-platform messages, a session state of "finished" clears the home and
                // search UI data; either way the message raises no view event.
                if (dataType == "1000" || dataType == "1001")
                { // message port type for IoT platform
                    if (JData.ContainsKey("sSessionState") && JData["sSessionState"].ContainsKey("state"))
                    {
                        string portstate = JData["sSessionState"]["state"].ToString();
                        Logger.Log("######### " + portstate);
                        if (portstate == "finished")
                        {
                            HomeUiData.Instance.ClearData();
                            SearchUiData.Instance.ClearData();
                        }
                    }
                    return CommonDefine.MessagePortEventType.Unknown;
                }

                // The wakeup-flag event and the timestamp happen only for messages that passed the
                // two early returns above.
                EventMediator.TriggerEvent(Events.EVENT_INIT_HANDLE_WAKEUP_FLAG);
                lastMessageTime = DateTime.Now;

                // Type "14" needs the full path viv.ClientFunctionCall.actionId. A type-14 message
                // without it fails the 65535 test below and ends as Unknown.
                if (dataType == "14" && IsContainsActionID()) // clientFunctionCall type in viv framework
                { 
                    string actionId = JData["viv"]["ClientFunctionCall"]["actionId"].ToString();
                    CommonDefine.MessagePortEventType VIV14EventType = GetVIV14EventType(actionId);
                    return VIV14EventType;
                }

                if (dataType == "65535")
                { // 65535 is result from voice asr services
                    if (bVIFOff)
                    {
                        Logger.Log(bVIFOff.ToString());
                        bVIFOff = false;
                        return CommonDefine.MessagePortEventType.Unknown;
                    }

                    lastMessageTime = DateTime.Now;

                    // The session id is read before vivdata is parsed, so it is set even when the
                    // vivdata step fails.
                    GetKPISessionID();

                    // A vivdata parse failure still returns ShowView, with JVivData null. The
                    // textandimage and qna UI-type methods then take their failure paths.
                    if (!IsGetVIVDataSuccess()) {
                        return CommonDefine.MessagePortEventType.ShowView;
                    }

                    if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("params"))
                    {
                        // The params text is parsed as JSON. The iflytek and recommend blobs are
                        // extracted only if that parse yields a non-null object.
                        JParams = JsonMapper.ToObject(JData["viv"]["params"].ToString());

                        if (JParams != null)
                        {
                            GetIflytekData();
                            GetRecommendHintsData();
                        }

                        CommonDefine.MessagePortEventType navigationViewType;
                        // Navigation is checked only on the params path. Selection and paging
                        // messages return Select or PageOperation instead of ShowView, and they
                        // skip the domain-name step.
                        if (JIflytekData != null && IsNavigationData(out navigationViewType)) {
                            return navigationViewType;
                        }

                    } else if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("iflytek"))
                    {
                        // Without params, iflytek is read directly from viv, and neither
                        // recommendation hints nor navigation are examined.
                        JIflytekData = JsonMapper.ToObject(JData["viv"]["iflytek"].ToString());
                    }

                    // The domain name and icon are computed only when iflytek data exists;
                    // otherwise they stay empty from Clear.
                    if (JIflytekData != null) {
                        UpdateNoResultRecommend();
                        ParseDomainNameAndIcon();
                    }

                    return CommonDefine.MessagePortEventType.ShowView;
                }
                // Every other type, including a missing type (dataType ""), ends as Unknown after
                // the wakeup event.
                return CommonDefine.MessagePortEventType.Unknown;
            }
            catch (Exception exception)
            {
                Logger.Log(exception.ToString());
                return CommonDefine.MessagePortEventType.Unknown;
            }
        }

        private bool IsContainsActionID()
        {
            // The three levels are tested in order, so no indexer is reached on a missing key.
            return JData.ContainsKey("viv") &&
                   JData["viv"].ContainsKey("ClientFunctionCall") &&
                   JData["viv"]["ClientFunctionCall"].ContainsKey("actionId");
        }

        /// <summary>
        /// Maps actionId by substring in a fixed order: CNVoiceCheck or SendKeyEvent, then
        /// SendNavCommand, SendOrdinalNumber and ShowToast. Any other action id counts as an app
        /// launch.
        /// </summary>
        private CommonDefine.MessagePortEventType GetVIV14EventType(string actionId)
        {
            if (actionId.Contains("CNVoiceCheck") || actionId.Contains("SendKeyEvent"))
            {
                Logger.Log("unknown");
                return CommonDefine.MessagePortEventType.Unknown;
            }

            if (actionId.Contains("SendNavCommand"))
            {
                Logger.Log("SendNavCommand");
                JsonData jargument = JsonMapper.ToObject(JData["viv"]["ClientFunctionCall"]["argumentsJson"].ToString());
                // Example: a uri "app?NavCommand=Up" splits at '?' into "NavCommand=Up", and the
                // query lookup yields "Up", which goes to the navigation event. A uri without '?'
                // throws on index 1, and a missing NavCommand key throws on ToString. ParseData
                // catches both and returns Unknown.
                string strAction = HttpUtility.ParseQueryString(jargument["uri"].ToString().Split('?')[1])["NavCommand"].ToString();
                Logger.Log("NavCommand:  " + strAction);
                EventMediator.TriggerEvent(Events.IOT_VOICE_NAVIGATION, strAction);
                return CommonDefine.MessagePortEventType.Unknown;
            }

            if (actionId.Contains("SendOrdinalNumber"))
            {
                Logger.Log("SendOrdinalNumber");
                JsonData jargument = JsonMapper.ToObject(JData["viv"]["ClientFunctionCall"]["argumentsJson"].ToString());
                // Parses the uri the same way as the navigation branch, but reads OrdinalNumber
                // and raises the selection event.
                string strOrdinalNumber = HttpUtility.ParseQueryString(jargument["uri"].ToString().Split('?')[1])["OrdinalNumber"].ToString();
                Logger.Log("OrdinalNumber:  " + strOrdinalNumber);
                EventMediator.TriggerEvent(Events.IOT_VOICE_SELECTION, strOrdinalNumber);
                return CommonDefine.MessagePortEventType.Unknown;
            }

            if (actionId.Contains("ShowToast"))
            {
                // The toast variants are tested in the order News, NoWakeupUnSupport, IoT, with
                // display times of 3000, 3000 and 5000. If none matches, no toast is shown, but
                // ShowView is still returned.
                if (actionId.Contains("News"))
                {
                    Logger.Log("News.ShowToast");
                    ViewManager.Instance.ShowToastView("看奥运赛事，请先安装央视频TV。", CommonDefine.toastPopupType.NotInstall, 3000);
                }
                else if (actionId.Contains("NoWakeupUnSupport"))
                {
                    Logger.Log("NoWakeupUnSupport.ShowToast");
                    ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE, CommonDefine.toastPopupType.NoWakeup, 3000);
                }
                else if (actionId.Contains("IoT"))
                {
                    Logger.Log("IoT.ShowToast");
                    ViewManager.Instance.ShowToastView("已为您打开SmartThings App, 您可以在界面提示下进行操作。", CommonDefine.toastPopupType.NoWakeup, 5000);
                }
                return CommonDefine.MessagePortEventType.ShowView;
            }

            return CommonDefine.MessagePortEventType.AppLaunched;
        }

        private void GetKPISessionID()
        {
            // Resets the id first so that a message without viv.session_id leaves it empty rather
            // than keeping an older value.
            strKPISessionId = "";
            if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("session_id"))
            {
                strKPISessionId = JData["viv"]["session_id"].ToString();
            }
        }

        /// <summary>
        /// Returns false only when vivdata exists and parsing it throws IndexOutOfRangeException. A
        /// missing vivdata counts as success, with JVivData left null. Other exception types
        /// propagate to ParseData.
        /// </summary>
        private bool IsGetVIVDataSuccess()
        {
            if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("vivdata")) {
                try
                {
                    JVivData = JsonMapper.ToObject(JData["viv"]["vivdata"].ToString());
                }
                catch (IndexOutOfRangeException exception)
                {
                    Logger.Log(exception.ToString());
                    JVivData = null;

                    return false;
                }
            }

            return true;
        }

        private void GetIflytekData()
        {
            // Assigns only when the key is present; otherwise JIflytekData keeps the null set by
            // Clear.
            if (JParams.ContainsKey("iflytek"))
            {
                JIflytekData = JsonMapper.ToObject(JParams["iflytek"].ToString());
            }
        }

        private void GetRecommendHintsData()
        {
            // Assigns only when the key is present; otherwise JRecommend keeps the null set by
            // Clear.
            if (JParams.ContainsKey("recommend"))
            {
                JRecommend = JsonMapper.ToObject(JParams["recommend"].ToString());
            }
        }

        /// <summary>
        /// Requires a domain containing "Navigation" and an Action field. Because the test is a
        /// substring match, an Action containing "TV_14" also contains "TV_1", so it takes the
        /// Select branch whenever params.value exists and reaches the page branch only without one.
        /// </summary>
        private bool IsNavigationData(out CommonDefine.MessagePortEventType type)
        {
            type = CommonDefine.MessagePortEventType.Unknown;
            if (JIflytekData.ContainsKey("domain") &&
                JIflytekData["domain"].ToString().Contains("Navigation") &&
                JIflytekData.ContainsKey("Action")) {
                if (JIflytekData["Action"].ToString().Contains("TV_1") && JIflytekData.ContainsKey("params") && JIflytekData["params"].ContainsKey("value")) {
                    // Parsed with the invariant culture. A non-integer value throws, and ParseData
                    // turns the exception into Unknown.
                    nNumberTag = int.Parse(JIflytekData["params"]["value"].ToString(), CultureInfo.InvariantCulture);
                    type = CommonDefine.MessagePortEventType.Select;
                    return true;
                }

                if ((JIflytekData["Action"].ToString().Contains("TV_3") || JIflytekData["Action"].ToString().Contains("TV_14")) &&
                     JIflytekData.ContainsKey("params") && JIflytekData["params"].ContainsKey("item")) {
                  pageOperation = JIflytekData["params"]["item"].ToString();
                  type = CommonDefine.MessagePortEventType.PageOperation;
                  return true;
                }
            }

            return false;
        }

        private void UpdateNoResultRecommend()
        {
            try
            {
                GetDomain();
                GetIflyTekASRText();
            }
            catch (Exception exception) {
                Logger.Log(exception.ToString());
            }
        }

        /// <summary>
        /// check if it should be handled as search QA
        /// </summary>
        public bool IsHandleAsSearch(string asr,string sessionId)
        {
            try
            {
                if (asr.Length > 1)
                {
                    JRecommend = GetRecommandHints(asr,sessionId);
                    if (VoiceReasoning.CheckSearchRules())
                    {
                        //the asr as search view
                        return true;
                    }
                }
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); }
            return false;
        }

        /// <summary>
        /// Builds a fresh object with an empty "list" array and hands it to
        /// VoiceReasoning.IntentClassify. If classification fails, the current JRecommend is
        /// returned, so the caller's assignment leaves it unchanged. If the domain recorded by
        /// VoiceReasoning is forbidden, the built hints are discarded.
        /// </summary>
        private JsonData GetRecommandHints(string asr, string sessionId)
        {
            try
            {
                JsonData jRecommend = new JsonData();
                jRecommend["list"] = new JsonData();
                jRecommend["list"].SetJsonType(JsonType.Array);
                if (VoiceReasoning.IntentClassify(asr, jRecommend,sessionId))
                {
                    if (SystemManager.IsForbiddenDomain(VoiceReasoning.strDomainByTF))
                    {
                        return JsonMapper.ToObject("");
                    }
                    return jRecommend;
                }
                else
                {
                    return JRecommend;
                }
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); return JsonMapper.ToObject(""); }
        }

        /// <summary>
        /// Returns "" when JIflytekData is null or has no domain.
        /// </summary>
        public string GetDomain()
        {
            try
            {
                return JIflytekData["domain"].ToString();
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        /// <summary>
        /// The first matching Action substring wins. Weather_1, Weather_4 and Weather_6 share
        /// "weather_today", and Weather_3 and Weather_7 share "weather_week". For example,
        /// "Weather_8" gives "weather_index_item" when params.value has a non-empty index code from
        /// WeatherUtil, and "weather_index" otherwise. An unmatched Action gives "".
        /// </summary>
        private string GetWeatherUiType() {
          try {
            string strWeatherUitype = "";
            string strAction = JIflytekData["Action"].ToString();
            if(strAction.Contains("Weather_1")) {
              strWeatherUitype = "weather_today";
            } else if (strAction.Contains("Weather_2")) {
              strWeatherUitype = "weather_special_moment";
            } else if(strAction.Contains("Weather_3")) {
              strWeatherUitype = "weather_week";
            }else if(strAction.Contains("Weather_4")) {
              strWeatherUitype = "weather_today";
            }else if(strAction.Contains("Weather_5")) {
              strWeatherUitype = "weather_future";
            }else if(strAction.Contains("Weather_6")) {
              strWeatherUitype = "weather_today";
            } else if(strAction.Contains("Weather_8")) {
              strWeatherUitype = "weather_index";
              if (JIflytekData.ContainsKey("params")
                          && JIflytekData["params"].ContainsKey("value")
                          && WeatherUtil.getIndexCode(JIflytekData["params"]["value"].ToString())!= "") {
                strWeatherUitype = "weather_index_item";
              }
            } else if(strAction.Contains("Weather_7")) {
              strWeatherUitype = "weather_week";
            }
            
            return strWeatherUitype;

          } catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        /// <summary>
        /// Picks one of eight no-result strings at random, with equal chance, using a new Random on
        /// each call.
        /// </summary>
        public string GetFailedMsg()
        {
            ArrayList arrayList = new ArrayList();
            arrayList.Add(Strings.NO_RESULT_RESPONSE_1);
            arrayList.Add(Strings.NO_RESULT_RESPONSE_2);
            arrayList.Add(Strings.NO_RESULT_RESPONSE_3);
            arrayList.Add(Strings.NO_RESULT_RESPONSE_4);
            arrayList.Add(Strings.NO_RESULT_RESPONSE_5);
            arrayList.Add(Strings.NO_RESULT_RESPONSE_6);
            arrayList.Add(Strings.NO_RESULT_RESPONSE_7);
            arrayList.Add(Strings.NO_RESULT_RESPONSE_8);

            Random r = new Random();

            return arrayList[r.Next(arrayList.Count)].ToString();
        }

        /// <summary>
        /// Returns false only when content_info.template_rsp.result exists and has at least one
        /// element. A missing key, a null JVivData or any other exception counts as an empty
        /// result.
        /// </summary>
        private bool IsEmptyTencentResult() {
          try {
            if((JVivData.ContainsKey("content_info")
                          && JVivData["content_info"].ContainsKey("template_rsp")
                          && JVivData["content_info"]["template_rsp"].ContainsKey("result")
                          && JVivData["content_info"]["template_rsp"]["result"].Count > 0)) {
              return false;
            }
            return true;
          } catch (Exception exception) {
            Logger.Log(exception.ToString());
            return true;
          }
        }


        /// <summary>
        /// Turns the current message into a failure message. It sets viv.uitype to "message", so a
        /// later GetUiType also sees "message", and it writes failure text into viv.message and,
        /// when iflytek data exists, into its params.text. Each write calls GetFailedMsg
        /// separately, so the two texts are drawn independently. Returns "message", or "" if a
        /// write throws, for example when the iflytek data has no params.
        /// </summary>
        public string GetFailedUIType()
        {
          try {
            JData["viv"]["uitype"] = "message";
            JData["viv"]["message"] = GetFailedMsg();
            if (JIflytekData != null) {
              JIflytekData["params"]["text"] = GetFailedMsg();
            }
            JRecommend = JsonMapper.ToObject("");
            return "message";
          }catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        /// <summary>
        /// Exact uitype values are tested before the "weather" substring. "chooser" maps to
        /// "reset", "tools" maps to "utility", and anything unlisted maps to "". Exceptions from
        /// the helpers end here and yield "".
        /// </summary>
        public string GetUiType()
        {
            try
            {
                string strDataUIType = GetDataUIType();
                string strUiType = "";

                if (strDataUIType == "message")
                {
                    strUiType = "message";
                }
                else if (strDataUIType == "textandimage")
                {
                    strUiType = GetTextAndImageUIType();
                }
                else if (strDataUIType == "qna")
                {
                    strUiType = GetQnAUIType();
                }
                else if (strDataUIType == "chooser")
                {
                    strUiType = "reset";
                }
                else if (strDataUIType == "iot") {
                    strUiType = "iot";
                } else if (strDataUIType == "sso") {
                    strUiType = "sso";
                } else if (strDataUIType == "source")
                {
                    strUiType = "source";
                }else if (strDataUIType == "tools")
                {
                    strUiType = "utility";
                }else if (strDataUIType.Contains("weather")) {
                    strUiType = GetWeatherUiType();
                }

                Logger.Log(strUiType);
                return strUiType;
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        private string GetDataUIType()
        {
            string strUIType = "";
            // Returns "" when viv or uitype is missing; a null JData throws to GetUiType.
            if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("uitype"))
            {
                strUIType = JData["viv"]["uitype"].ToString();
            }
            Logger.Log(strUIType);
            return strUIType;
        }

        /// <summary>
        /// Defaults to "text". Without vivdata it clears the domain fields and the hints, then
        /// returns the failure type. With an intent, utility domains need a non-empty operation,
        /// text-type domains stay "text", and an empty result set fails. Otherwise the operation
        /// picks the flight, train or restaurant layout. Without an intent the reply is plain chat
        /// and stays "text". A null JIflytekData throws up to GetUiType.
        /// </summary>
        private string GetTextAndImageUIType()
        {
            string strUiType = "text";
            if (JVivData == null)
            {
                Logger.Log("");
                strDomainName = "";
                strDomainIcon = "";
                JRecommend = null;
                return GetFailedUIType();
            }

            if (JVivData.ContainsKey("intent")) {
                string strIflyekDomain = JIflytekData["domain"].ToString();

                if (IsUtilityUIType(strIflyekDomain)) {
                    if (JVivData["intent"]["operation"].ToString() == "") {
                        return GetFailedUIType();
                    }
                    strUiType = "utility";
                    return strUiType;
                }

                if (IsTextUIType(strIflyekDomain)) {
                    return strUiType;
                }

                if (IsEmptyTencentResult()) {
                    return GetFailedUIType();
                }

                string operation = JVivData["intent"]["operation"].ToString();
                if (operation == "FLIGHT_TICKET") {
                    strUiType = "flight_ticket";
                } else if (operation == "TRAIN_TICKET") {
                    strUiType = "train_ticket";
                } else if (operation == "RESTAURANT_SEARCH") {
                    // result[0] is safe here because the empty-result check above guarantees at
                    // least one element; a restaurant layout also needs a non-empty first title.
                    if (JVivData["content_info"]["template_rsp"]["result"][0]["title"]["text"].ToString() != "") {
                        strUiType = "restaurant";
                    } else {
                        strUiType = GetFailedUIType();
                    }
                }

                Logger.Log(strUiType);
                return strUiType;
            }

            Logger.Log("iflytek chat");
            return strUiType;
        }

        /// <summary>
        /// True for a Constellation domain, or for an intent operation of CHAT, TRANSLATE or
        /// MARKET. The caller must already have checked that JVivData has an intent.
        /// </summary>
        private bool IsTextUIType(string strIflyekDomain) {
            if (strIflyekDomain.Contains("Constellation")) {
                return true;
            }

            string operation = JVivData["intent"]["operation"].ToString();
            if (operation == "CHAT" || operation == "TRANSLATE" || operation == "MARKET") {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the text-and-image path, this chooses restaurant from the domain alone, without
        /// checking whether any results exist.
        /// </summary>
        private string GetQnAUIType()
        {
          
            string strUiType = "";
            if (JVivData == null)
            {
                Logger.Log("");
                strDomainName = "";
                strDomainIcon = "";
                JRecommend = null;

                return GetFailedUIType();
            }

            string strIflyekDomain = JIflytekData["domain"].ToString();
            if (IsUtilityUIType(strIflyekDomain)) {
                strUiType = "utility";
            } else if (strIflyekDomain.Contains("LifeService_Restaurant")) {
                strUiType = "restaurant";
            } else {
                strUiType = "text";
            }

            return strUiType;
        }

        /// <summary>
        /// True when the domain contains any of seven utility-style substrings; both UI-type
        /// methods rely on this list.
        /// </summary>
        private bool IsUtilityUIType(string strIflyekDomain) {
            if (strIflyekDomain.Contains("Utility_Unitconvert") || strIflyekDomain.Contains("Utility_Exchangerate") || strIflyekDomain.Contains("Utility_Translation") ||
                strIflyekDomain.Contains("Calendar") || strIflyekDomain.Contains("Stock") || strIflyekDomain.Contains("Clock") || strIflyekDomain.Contains("Utility_Calculator")) {
                return true;
            }
            return false;
        }

        public string GetMessage()
        {
            try
            {
                // Returns "" when viv.message is missing; after GetFailedUIType it holds the
                // failure text.
                return JData["viv"]["message"].ToString();
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        public string GetIflyTekChatMessage()
        {
            try
            {
                // Returns "" when JIflytekData is null or lacks params.text.
                return JIflytekData["params"]["text"].ToString();
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        public string GetIflyTekChatTitle()
        {
            try
            {
                // Reads the same top-level "text" field as GetIflyTekASRText.
                return JIflytekData["text"].ToString();
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        public string GetIflyTekASRText()
        {
            try
            {
                return JIflytekData["text"].ToString();
            }
            catch (Exception exception) { Logger.Log(exception.ToString()); return ""; }
        }

        public JsonData GetRecommend()
        {
            return JRecommend;
        }

        /// <summary>
        /// Restores the hints from params.recommend after a failure path or IsHandleAsSearch
        /// replaced them; it does nothing when no params were parsed.
        /// </summary>
        public void ReloadJRecommend() {
            try {              
              if (JParams != null && JParams.ContainsKey("recommend")) {             
                JRecommend = JsonMapper.ToObject(JParams["recommend"].ToString());
              }
            }
            catch (Exception exception) { Logger.Log(exception.ToString());  }
        }

        /// <summary>
        /// The first matching substring wins, so the order matters. "VoiceChat" is tested before
        /// "Voice". "LifeService_Restaurant" is tested before "LifeService", so restaurants keep
        /// the default text icon. A domain such as Calendar matches no branch here and goes to the
        /// QnA mapping. An exception is logged and leaves the fields that were already set.
        /// </summary>
        private void ParseDomainNameAndIcon()
        {
            try
            {
                string strIflyekDomain = JIflytekData["domain"].ToString();
                // Sets the default text-view icon before the branches, so only the branches that
                // assign it override it.
                strTextViewDomainIcon = QAIcons.QA_ICON_BAIKE_KNOWLEDGE;
                Logger.Log(strIflyekDomain);
                if (strIflyekDomain.Contains("no result"))
                {
                    strDomainName = "";
                    strDomainIcon = "";
                }else if (strIflyekDomain.Contains("Setting"))
                {
                    strDomainName = Strings.DOMAIN_NAME_SETTING;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_SETTING;
                }
                else if (strIflyekDomain.Contains("TVControl"))
                {
                    strDomainName = Strings.DOMAIN_NAME_TVCONTROL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_TVCONTROL;
                }
                else if (strIflyekDomain.Contains("IoT"))
                {
                    GetIOTDomainIconAndName();
                }
                else if (strIflyekDomain.Contains("VoiceChat"))
                {
                    strDomainName = Strings.DOMAIN_NAME_CHAT;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_CHAT;
                }
                else if (strIflyekDomain.Contains("QuavilorAccount"))
                {
                    strDomainName = Strings.DOMAIN_NAME_QUAVILORACCOUNT;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_QUAVILORACCOUNT;
                }
                else if (strIflyekDomain.Contains("Weather"))
                {
                    strDomainName = Strings.DOMAIN_NAME_WEATHER;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_WEATHER;
                }
                else if (strIflyekDomain.Contains("Accessibility"))
                {
                    strDomainName = Strings.DOMAIN_NAME_ACCESSIBILITY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_ACCESSIBILITY;
                }
                else if (strIflyekDomain.Contains("Ambient"))
                {
                    strDomainName = Strings.DOMAIN_NAME_AMBIENTMODE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_AMBIENTMODE;
                }
                else if (strIflyekDomain.Contains("Gallery"))
                {
                    strDomainName = Strings.DOMAIN_NAME_GALLARY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_GALLARY;
                }
                else if (strIflyekDomain.Contains("MediaControl"))
                {
                    strDomainName = Strings.DOMAIN_NAME_MEDIACONTROL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MEDIACONTROL;
                }
                else if (strIflyekDomain.Contains("Launcher"))
                {
                    strDomainName = Strings.DOMAIN_NAME_DEEPLINKING;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_DEEPLINKING;
                }
                else if (strIflyekDomain.Contains("Search"))
                {
                    // Search domains may be relabeled as QnA, depending on the Action.
                    GetSearchDomainIconAndName();
                }
                else if (strIflyekDomain.Contains("TVChannel")){
                    strDomainName = Strings.DOMAIN_NAME_TVCHANNEL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_TVCHANNEL;
                }
                else if (strIflyekDomain.Contains("Voice"))
                {
                    strDomainName = Strings.DOMAIN_NAME_BIXBY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_BIXBY;
                }    
                else if (strIflyekDomain.Contains("LifeService_Restaurant"))
                {
                    strDomainName = Strings.DOMAIN_NAME_LIFESERVICE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_LIFESERVICE;
                }
                else if (strIflyekDomain.Contains("LifeService"))
                {
                    strDomainName = Strings.DOMAIN_NAME_LIFESERVICE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_LIFESERVICE;
                    strTextViewDomainIcon = QAIcons.QA_ICON_LIFESERVICE;
                }
                else if (strIflyekDomain.Contains("Fitness"))
                {
                    strDomainName = Strings.DOMAIN_NAME_FITNESS;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FITNESS;
                    strTextViewDomainIcon = QAIcons.QA_ICON_KEEP;
                }
                else if (strIflyekDomain.Contains("FM"))
                {
                    strDomainName = Strings.DOMAIN_NAME_FM;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FM;
                    strTextViewDomainIcon = QAIcons.QA_ICON_FM;
                }
                else if (strIflyekDomain.Contains("MusicPlayback"))
                {
                    strDomainName = Strings.DOMAIN_NAME_MUSIC;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MUSIC;
                }
                else if (strIflyekDomain.Contains("Baike_Recipe"))
                {
                    strDomainName = Strings.DOMAIN_NAME_FOOD;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FOOD;
                    strTextViewDomainIcon = QAIcons.QA_ICON_DIETARY;
                }
                else if (strIflyekDomain.Contains("MultiView"))
                {
                    strDomainName = Strings.DOMAIN_NAME_MULTIVIEW;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MULTIVIEW;
                }
                else if (strIflyekDomain.Contains("ArtMode"))
                {
                    strDomainName = Strings.DOMAIN_NAME_ARTMODE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_ARTMODE;
                }
                else if (strIflyekDomain.Contains("News"))
                {
                    strDomainName = "";
                    strDomainIcon = "";
                }
                else
                {
                    GetQnADomainIconAndName(strIflyekDomain);
                }

                Logger.Log(strDomainName);
                Logger.Log(strDomainIcon);
            }
            catch (Exception exception)
            {
                Logger.Log(exception.ToString());
            }
        }

        private void GetSearchDomainIconAndName()
        {
            // The search defaults are assigned before Action is read, so a missing Action, which
            // throws to the caller, still leaves the search name and icon.
            strDomainName = Strings.DOMAIN_NAME_SEARCH;
            strDomainIcon = DomainIcons.ICON_DOMAIN_SEARCH;

            string strAction = JIflytekData["Action"].ToString();

            // Search_TV_10, Search_TV_11 and Search_TV_13 are shown with the QnA name and icon
            // instead.
            if (strAction.Contains("Search_TV_10") || strAction.Contains("Search_TV_11") || strAction.Contains("Search_TV_13"))
            {
                strDomainName = Strings.DOMAIN_NAME_QNA;
                strDomainIcon = DomainIcons.ICON_DOMAIN_QNA;
            }

        }

        private void GetIOTDomainIconAndName()
        {
            // The IoT defaults are set first. The vconf value is then parsed as JSON, and an
            // iot_app equal to the literal below switches to the alternate constants. A value that
            // is not JSON throws to the caller, which keeps the IoT defaults.
            strDomainName = Strings.DOMAIN_NAME_IOT;
            strDomainIcon = DomainIcons.ICON_DOMAIN_IOT;

            string str = Vconf.GetString("db/cnmedia/iot_app");
            Logger.Log("IOTVconf : " + str);
            JsonData strjsons = JsonMapper.ToObject(str);
            if (strjsons != null && strjsons.ContainsKey("iot_app") && strjsons["iot_app"].ToString() == "JD") {
                strDomainName = Strings.DOMAIN_NAME_JDIOT;
                strDomainIcon = DomainIcons.ICON_DOMAIN_JDIOT;
            }
        }

        private void GetQnADomainIconAndName(string strIflyekDomain)
        {
            // Starts from the QnA name and icon; the branches below override them for specific
            // domains. The Baike or Celebrity branch leaves the text-view icon at its default.
            strDomainName = Strings.DOMAIN_NAME_QNA;
            strDomainIcon = DomainIcons.ICON_DOMAIN_QNA;

            if (strIflyekDomain.Contains("Utility_Calculator"))
            {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_CALCULATOR;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UTILITY;
            }
            else if (strIflyekDomain.Contains("Utility_Unitconvert"))
            {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_UNITCONVERT;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UTILITY;
            }
            else if (strIflyekDomain.Contains("Utility_Exchangerate"))
            {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_EXCHANGE;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UNITCONV;
            }
            else if (strIflyekDomain.Contains("Utility_Translation"))
            {
                strDomainName = Strings.DOMAIN_NAME_TRANSLATE;
                strDomainIcon = DomainIcons.ICON_DOMAIN_TRANSLATE;
                strTextViewDomainIcon = QAIcons.QA_ICON_TRANSLATE;
            }
            else if (strIflyekDomain.Contains("Calendar"))
            {
                strDomainName = Strings.DOMAIN_NAME_CALENDAR;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CALENDAR;
                strTextViewDomainIcon = QAIcons.QA_ICON_CALENDAR;
            }
            else if (strIflyekDomain.Contains("Clock"))
            {
                strDomainName = Strings.DOMAIN_NAME_CLOCK;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CLOCK;
                strTextViewDomainIcon = QAIcons.QA_ICON_CLOCK;
            }
            else if (strIflyekDomain.Contains("Constellation"))
            {
                strDomainName = Strings.DOMAIN_NAME_CONSTELLATION;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CONSTELLATION;
                strTextViewDomainIcon = QAIcons.QA_ICON_CONSTELLATION;
            }
            else if (strIflyekDomain.Contains("Baike") || strIflyekDomain.Contains("Celebrity"))
            {
                strDomainName = Strings.DOMAIN_NAME_ENCYCLOPEDIA;
                strDomainIcon = DomainIcons.ICON_DOMAIN_ENCYCLOPEDIA;
            }
        }
    }
}
