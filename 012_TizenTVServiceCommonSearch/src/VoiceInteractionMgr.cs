/*
 * Handles voice-interaction callbacks (search, navigation, ordinal selection, screen-fit mode and
 * app-state queries) and turns voice search requests into compound-search or recommendation
 * requests. The search path runs OnSearch or OnDefaultSearch, then VIFSearch, which extracts the
 * raw JSON search term, then RunVIFSearch, which builds or extends a VoiceQueryGenerator, issues
 * the request and writes the results into shared StateMachine fields before triggering an update
 * event. VoiceInteractionMgr is a singleton that owns at most one MyHandler, starts it with up to
 * three attempts spaced 2000 ms apart, and forwards app-state flags and direct searches to it;
 * those forwarded calls do nothing while no handler exists.
 */
using System;
using TextResources = SearchTextResources.TextResources;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.TV.Service.Flux.SAF;
using System.Text.Json;
using System.Text.Encodings.Web;

namespace Tizen.TV.Service.CommonSearch
{
    class MyHandler : VoiceInteractionHandler
    {
        /// <summary>
        /// Kept between searches so that a filtered search can add conditions to the previous
        /// query; it is replaced by a new generator on every non-filtered search.
        /// </summary>
        VoiceQueryGenerator voiceQueryGenerator;
        /// <summary>
        /// Read by AppState: true reports FULLSCREEN, false reports BACKGROUND; it is written
        /// through SetAppStateFlag.
        /// </summary>
        public bool appStateFlag;

        public MyHandler()
        {
            SearchLogger.Log("[VIF] VoiceInteractionHandler created.");
        }

        protected override VoiceApplicationState AppState()
        {
            SearchLogger.Log("AppState : " + appStateFlag.ToString());
            if (appStateFlag == true)
            {
                return VoiceApplicationState.FULLSCREEN;
            }
            else
            {
                return VoiceApplicationState.BACKGROUND;
            }
        }

        protected override bool OnTitleSelection(string title)
        {
            SearchLogger.Log("OnTitleSelection = " + title);
            // Always declines title selection, so the voice service does not treat it as handled
            // here.
            return false;
        }

        protected override bool OnSearch(Bundle bundle)
        {
            SearchLogger.Log("OnSearch");
            return VIFSearch(bundle);
        }

        protected override bool OnDefaultSearch(Bundle bundle)
        {
            SearchLogger.Log("OnDefaultSearch");
            // Same path as OnSearch, except that the entry-point search count is reset to zero
            // first.
            StateMachine.EnterPointState.searchCount = 0;
            return VIFSearch(bundle);
        }

        /// <summary>
        /// Returns false for a null bundle, a failed term lookup or an empty term, and true once
        /// RunVIFSearch has been called, even if RunVIFSearch then stops early because the keyword
        /// is empty.
        /// </summary>
        public bool VIFSearch(Bundle bundle)
        {
            FunctionProvider.Instance.PerformanceCheck("VIF_ON_SEARCH");
            string searchTermRaw = "";
            if (bundle != null)
            {
                SearchLogger.Log("Bundle Count: " + bundle.Count);
                // Every key is logged with its value; only the key "raw" supplies the search term.
                foreach (string k in bundle.Keys)
                {
                    bundle.TryGetItem(k, out string v);
                    SearchLogger.Log(" * * * key[" + k + "]: " + v);

                    if (k == "raw")
                    {
                        searchTermRaw = v;
                        SearchLogger.Log("searchTermRaw = " + searchTermRaw);
                    }
                }
            }
            else
            {
                SearchLogger.Log("No bundle! Cannot proceed the VIFSearch scenario! / Result Code : Fail");
                return false;
            }

            // When the bundle has no usable "raw" entry, the RAW field is read through the
            // search-term helper instead; an exception or an empty result there ends the search
            // with false.
            if(searchTermRaw == "" || searchTermRaw == null)
            {
                try
                {
                    searchTermRaw = VoiceInteractionSearchTerm.GetStringDataFromSearchTerm(bundle,
                            VoiceSearchTermField.RAW);
                    SearchLogger.Log("searchTermRaw = " + searchTermRaw);
                }
                catch(Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                    SearchLogger.Log("There is error happening during get search_term_raw... / Result Code : Fail");
                    return false;
                }

                if(searchTermRaw == "" || searchTermRaw == null)
                {
                    SearchLogger.Log("There is no searchTerm / Result Code : Fail");
                    return false;
                }
            }
            RunVIFSearch(searchTermRaw);
            FunctionProvider.Instance.PerformanceCheck("SHOW_VOICE_RESULT_END");
            SearchLogger.Log("Result Code : Success");
            return true;
        }

        bool IsFilteredSearch(SafeJsonElement searchTermRawJsonData)
        {
            // Scans the search_terms array for an entry whose field is "is_filtered_search" and
            // whose keyword is "true" in any letter case (for example "TRUE"). Both outcomes also
            // set SearchQueryState.isFilteredSearch, so calling this changes shared state.
            SafeJsonElement search_terms = searchTermRawJsonData["search_terms"];

            for (int i = 0; i < search_terms.Count; i++)
            {
                SearchLogger.Log("field : " + search_terms[i]["field"].ToString());
                SearchLogger.Log("keyword : " + search_terms[i]["keyword"].ToString());

                if (search_terms[i]["field"].ToString() == "is_filtered_search" &&
                    search_terms[i]["keyword"].ToString().ToLowerInvariant() == "true")
                {
                    SearchLogger.Log("");
                    StateMachine.SearchQueryState.isFilteredSearch = true;
                    return true;
                }
            }
            StateMachine.SearchQueryState.isFilteredSearch = false;
            return false;
        }

        public void RunVIFSearch(string searchTermRaw)
        {
            // The full search view is cleared before parsing, so it stays cleared even when this
            // method returns early.
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);

            var searchTermRawJsonData = SafeJsonElement.Parse(searchTermRaw);

            // Because of short-circuit evaluation, IsFilteredSearch runs only when a generator
            // already exists, so on the first search isFilteredSearch keeps its previous value. A
            // filtered search adds its conditions to the existing generator; any other search
            // starts a new generator and stores the raw JSON as rawData.
            if (voiceQueryGenerator == null || IsFilteredSearch(searchTermRawJsonData) == false)
            {
                SearchLogger.Log("");
                voiceQueryGenerator = new VoiceQueryGenerator(searchTermRawJsonData);
                StateMachine.VIFState.rawData = searchTermRaw;
            }
            else
            {
                SearchLogger.Log("");
                voiceQueryGenerator.AddFilteredCondition(searchTermRawJsonData);
            }

            // An empty keyword stops here, before any request is sent or any StateMachine field
            // below is written.
            if (voiceQueryGenerator.searchKeyword == "")
            {
                SearchLogger.Log("There is no data from VIF! / Result Code : Fail");
                return;
            }

            if (StateMachine.VIFState.isRecommendation)
            {
                // When a result view other than the partial view is already visible, focus moves
                // to the UG target and the method returns without sending a request or updating
                // the state below; otherwise recommendation data is requested.
                if (Window.Instance.IsVisible() && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS_ON_UG);
                    return;
                }
                else
                {
                    RecommendAPI.RequestTerraRecommendadData();
                }
            }
            else
            {
                // The caller id is prefixed with "voice_", so caller "abc" is reported as
                // "voice_abc".
                ServerAPI.Instance.RequestCompoundSearch(voiceQueryGenerator.searchKeyword, voiceQueryGenerator.searchQueryBody,
                "voice_" + voiceQueryGenerator.searchCaller, voiceQueryGenerator.conversationID, voiceQueryGenerator.domain);
            }

            StateMachine.EnterPointState.preloading = false;
            StateMachine.EnterPointState.launchFromBixby = false;
            StateMachine.EnterPointState.launchFromVIF = true;

            // The utterance is marked for playback only for non-recommendation searches whose
            // generator asks for it.
            StateMachine.VIFState.isPlayUtterance = StateMachine.VIFState.isRecommendation == false && voiceQueryGenerator.isPlayUtterance;
            StateMachine.VIFState.isFullscreenNeeded = voiceQueryGenerator.isFullscreenNeeded;
            SearchLogger.Log("searchKeyword =" + voiceQueryGenerator.searchKeyword);
            SearchLogger.Log("searchQueryBody =" + voiceQueryGenerator.searchQueryBody);
            SearchLogger.Log("searchFullUtterance =" + voiceQueryGenerator.searchFullUtterance);
            SearchLogger.Log("is Play Utterance : " + StateMachine.VIFState.isPlayUtterance.ToString());
            SearchLogger.Log("is Full Screen Needed : " + StateMachine.VIFState.isFullscreenNeeded.ToString());
            SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType = " + StateMachine.SearchResultViewState.shownViewType.ToString());
            FunctionProvider.Instance.PerformanceCheck("SHOW_VOICE_RESULT_START");
            StateMachine.EntryViewState.inputKeyword = voiceQueryGenerator.searchKeyword;

            StateMachine.SearchQueryState.conversationID = voiceQueryGenerator.conversationID;
            StateMachine.SearchQueryState.isVoiceQuery = true;
            StateMachine.SearchQueryState.voiceParameters = voiceQueryGenerator.searchParams;
            StateMachine.SearchQueryState.voiceKeywords = voiceQueryGenerator.searchKeywords;
            StateMachine.SearchQueryState.currentFullUtterance = voiceQueryGenerator.searchFullUtterance;
            StateMachine.SearchQueryState.numOfVoiceKeywords = voiceQueryGenerator.searchKeywords.Count;
            StateMachine.SearchQueryState.voiceCallerAppID = voiceQueryGenerator.searchCaller;
            // Title order for a filtered search with tagged keywords a, b, c and utterance u is
            // Q(c) Q(b) Q(a) Q(u), where Q is the quotation resource and the parts are joined by
            // single spaces; otherwise the title is only Q(u).
            if (StateMachine.SearchQueryState.isFilteredSearch == true && voiceQueryGenerator.taggedKeywords.Count > 0)
            {
                SearchLogger.Log("keyword : " + voiceQueryGenerator.taggedKeywords[voiceQueryGenerator.taggedKeywords.Count - 1]);
                StateMachine.SearchQueryState.currentTitle = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_BIXBY_CLIENT_QUTOTATION_MIX, voiceQueryGenerator.taggedKeywords[voiceQueryGenerator.taggedKeywords.Count - 1]);
                for (int i = voiceQueryGenerator.taggedKeywords.Count - 2; i >= 0; i--)
                {
                    SearchLogger.Log("keyword : " + voiceQueryGenerator.taggedKeywords[i]);
                    StateMachine.SearchQueryState.currentTitle += ' ' + CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_BIXBY_CLIENT_QUTOTATION_MIX, voiceQueryGenerator.taggedKeywords[i]);
                }
                StateMachine.SearchQueryState.currentTitle += ' ' + CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_BIXBY_CLIENT_QUTOTATION_MIX, voiceQueryGenerator.searchFullUtterance);
            }
            else
            {
                StateMachine.SearchQueryState.currentTitle = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_BIXBY_CLIENT_QUTOTATION_MIX, voiceQueryGenerator.searchFullUtterance);
            }

            // Any caller id that does not contain the voice-client id is treated as a third-party
            // voice assistant.
            if (voiceQueryGenerator.searchCaller.Contains("org.tizen.voice-client") == false)
            {
                StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant = true;
            }
            else
            {
                StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant = false;
            }

            // isFallback takes priority over isVPS; when neither is set, the message is empty.
            if (voiceQueryGenerator.isFallback)
            {
                StateMachine.VIFState.fallbackMessage = "(fallback)";
            }
            else if (voiceQueryGenerator.isVPS)
            {
                StateMachine.VIFState.fallbackMessage = "(presearch)";
            }
            else
            {
                StateMachine.VIFState.fallbackMessage = "";
            }
            //KPI
            if (VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.CURRENT_FULLSCREEN_APPID) == CommonFunction.GetSearchAllAppName()
                && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                // The KPI event is sent only when this app is the current fullscreen app and the
                // initial landing page is shown.
                KpiLogger.Instance.SendKpiEV008(voiceQueryGenerator.searchFullUtterance);
            }
            // Triggered last so that listeners read the StateMachine values set above.
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE);
        }

        protected override bool OnChangeScreenFitMode(MediaFunctionMode value)
        {
            SearchLogger.Log(value.ToString());
            // Only MODE_MORE is handled. It returns true and sends a "MORE" navigation only when
            // the up arrow may be shown; every other mode returns false.
            if (value == MediaFunctionMode.TOGGLE)
            {
                return false;
            }
            else if (value == MediaFunctionMode.MODE_MORE)
            {
                if (UpArrow.CheckArrowShowCondition() == true)
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, "MORE");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        protected override bool OnNavigation(VoiceNavigation vn)
        {
            SearchLogger.Log(vn.ToString());
            // Mirrors OnChangeScreenFitMode: MORE is handled only while the up arrow can be shown,
            // and every other navigation is declined.
            if (vn == VoiceNavigation.MORE)
            {
                if (UpArrow.CheckArrowShowCondition() == true)
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, "MORE");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        protected override bool OnSelection(VoiceSelection vs)
        {
            SearchLogger.Log(vs.ToString());
            // Ordinal selection is refused while a detail view is shown.
            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("Detail View is shown, return");
                return false;
            }

            // The enum value is used as the ordinal itself; zero or negative values are rejected,
            // and positive values are forwarded unchanged.
            int idx = (int)vs;
            if (idx <= 0)
            {
                SearchLogger.Log("VoiceSelection idx is not valid!");
                return false;
            }

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, idx);
            return true;
        }

        public void SetAppStateFlag(bool flag)
        {
            appStateFlag = flag;
        }
    }

    class VoiceInteractionMgr
    {
        /// <summary>
        /// Shared instance; the public constructor does nothing, so any state lives in myHandler.
        /// </summary>
        public static readonly VoiceInteractionMgr Instance = new VoiceInteractionMgr();
        /// <summary>
        /// Null means no active voice connection; it is set to null whenever a start attempt fails.
        /// </summary>
        MyHandler myHandler;

        public VoiceInteractionMgr()
        {

        }

        public void Init()
        {
            SearchLogger.Log("[VIF] Init called!");
            StartVIFListening(3);
        }

        /// <summary>
        /// Each failure waits 2000 ms and calls itself with counter - 1, so a default counter gives
        /// at most three attempts (3, 2, 1) before the call with 0 gives up. Since the method is
        /// async void and the retry is not awaited, callers such as Init return before the retries
        /// finish.
        /// </summary>
        public async void StartVIFListening(int counter = 3)
        {
            SearchLogger.Log("");
            if (counter <= 0)
            {
                SearchLogger.Log("Counter = 0, failed finally...");
                myHandler = null;
                return;
            }

            // An existing handler is left as is, even if it was stopped with StopVIFListening.
            if (myHandler == null)
            {
                try
                {
                    myHandler = new MyHandler();
                    myHandler.StartListeningVoiceInteractionAction();
                }
                catch (Exception e)
                {
                    myHandler = null;
                    SearchLogger.Log("VIF Connection Failed! Wait for 2000 ms and reconnect...");
                    SearchLogger.Log(e.ToString());
                    await Task.Delay(2000);
                    StartVIFListening(counter - 1);
                }
            }
            else
            {
                SearchLogger.Log("Already init!");
            }
        }

        /// <summary>
        /// Restarts listening on the existing handler; if that throws, the handler is dropped and a
        /// new cycle of up to three attempts begins.
        /// </summary>
        public void EnsureVIFListening()
        {
            SearchLogger.Log("[VIF] EnsureVIFListening called!");
            if (myHandler != null)
            {
                try
                {
                    myHandler.StartListeningVoiceInteractionAction();
                    SearchLogger.Log("Connection Ensured!");
                }
                catch (Exception e)
                {
                    myHandler = null;
                    SearchLogger.Log("VIF Connection Failed! Start Reconnection!");
                    SearchLogger.Log(e.ToString());
                    StartVIFListening(3);
                }
            }
            else
            {
                StartVIFListening(3);
            }
        }

        public void StopVIFListening()
        {
            SearchLogger.Log("");
            // The handler reference is kept, so a later StartVIFListening reports it as already
            // initialised, while EnsureVIFListening restarts it.
            myHandler?.StopListeningVoiceInteractionAction();
        }

        public void RunVIFSearch(string searchTermRaw)
        {
            myHandler?.RunVIFSearch(searchTermRaw);
        }

        public void SetAppStateFlag(bool flag)
        {
            SearchLogger.Log("SetAppStateFlag : " + flag.ToString());
            // The flag is stored only on the handler, so a call made while no handler exists is
            // lost and is not applied to a handler created later.
            myHandler?.SetAppStateFlag(flag);
        }
    }
}
