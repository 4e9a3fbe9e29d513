/*
 * Runs the best-match search and turns its parse results into UI events. FetchBestMatch or
 * FetchVoiceData clears the shared result collection and records the keyword in
 * StateMachine.EntryViewState. It then either asks ServerAPI for data or parses voice JSON
 * directly. The collection bound in the constructor reports back through SearchResultDataReady,
 * which fires success, no-result or error events and updates the utterance recommender when the
 * partial result view is on screen. For server detail code "22" it re-issues the request through
 * FetchBestMatch, using requestcount to stop after three attempts.
 */
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchResultViewModel : ViewModelBase
    {
        public SearchResultCollection searchResultCollection;

        public DomainCollection DomainList
        {
            get { return searchResultCollection.domainCollection; }
        }
        public CategoryCollection[] CategoryLists
        {
            get { return searchResultCollection.categoryCollections.getCollectionArray(); }
        }

        private string searchMethod = "text";
        /// <summary>
        /// Number of the request now in flight for the current keyword, set by FetchBestMatch to
        /// count + 1; the retry branch compares it against 3.
        /// </summary>
        private int requestcount = 1;

        /// <summary>
        /// The parse callback is bound before the domain and category collections are attached to
        /// collectionA, so DomainList and CategoryLists read those two after construction.
        /// </summary>
        public SearchResultViewModel(SearchResultCollection collectionA, DomainCollection collectionB, CategoryCollections collectionC) : base(null)
        {
            SearchLogger.Log("start");
            searchResultCollection = collectionA;
            searchResultCollection.BindParseFinishAction(SearchResultDataReady);

            searchResultCollection.domainCollection = collectionB;
            searchResultCollection.categoryCollections = collectionC;
        }

        private void SearchResultDataReady(eParseResultType result, object o = null)
        {
            SearchLogger.Log("result: " + result.ToString());
            switch (result)
            {
                case eParseResultType.TYPE_SUCCESS:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS);

                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                        && Window.Instance.IsVisible())
                    {
                        // The recommender state change runs on a thread-pool task, so it does not
                        // hold up the caller of this parse callback.
                        Task.Run(() =>
                        {
                            UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialResultState);
                        });
                    }

                    break;

                case eParseResultType.TYPE_PART_SUCCESS:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, o);

                    // Here o carries a boxed flag; the recommender is switched only when it is
                    // true, while the event above always fires and passes o along.
                    if (o != null
                        && (bool)o == true
                        && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                        && Window.Instance.IsVisible())
                    {
                        Task.Run(() =>
                        {
                            UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialResultState);
                        });
                    }

                    break;

                case eParseResultType.TYPE_FAIL_NO_RESULTS:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);

                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                        && Window.Instance.IsVisible())
                    {
                        Task.Run(() =>
                        {
                            UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialNoResultState);
                        });
                    }
                    
                    break;

                case eParseResultType.TYPE_FAIL_SERVER_ERROR:
                    string detailCode = "";
                    if (o != null)
                    {
                        detailCode = o.ToString();
                    }

                    // Retry trace: a fresh FetchBestMatch(keyword) sets requestcount 1; a "22"
                    // error reissues with count 1, giving 2, then with count 2, giving 3; a third
                    // error finds 3 and shows the server popup, so at most three requests go out.
                    if (detailCode == "22")
                    {
                        SearchLogger.Log("we should check network status first, if network no issue, we can try fetch data again.   If network is not connected, we should show network error popup");

                        if (requestcount < 3)
                        {
                            // With no network the keyword is not retried, and the network popup is
                            // shown alongside the no-results event.
                            if (!FunctionProvider.Instance.GetNetworkState())
                            {
                                SearchLogger.Log("network  error!!! show network error popup");
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP);
                            }
                            else
                            {
                                SearchLogger.Log("requestcount:" + requestcount + " < 3 retry!!!, try catch data again");
                                // Passing requestcount as count makes the next request store
                                // requestcount + 1; the keyword comes from the shared state that
                                // FetchBestMatch itself set.
                                FetchBestMatch(StateMachine.EntryViewState.inputKeyword, requestcount);
                            }
                        }
                        else
                        {
                            SearchLogger.Log("already retry 3 times, show server error popup!!!");
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, detailCode);
                        }
                    }
                    else
                    {
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, detailCode);
                    }
                    break;

                case eParseResultType.TYPE_FAIL_VDCURL_ERROR:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP);
                    break;

                case eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                    // A null payload leaves the API name empty, but the popup event still fires.
                    string apiName = "";
                    if (o != null)
                    {
                        apiName = o.ToString();
                    }
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, apiName);
                    break;
            }
        }

        public void Dispose()
        {
            SearchLogger.Log("-----");
            searchResultCollection.UnBindParseFinishAction(SearchResultDataReady);
            searchResultCollection.Dispose();
        }

        public void FetchBestMatch(string keyword, int count = 0)
        {
            // A call without count, as for a fresh search, resets the attempt number to 1.
            requestcount = count + 1;
            SearchLogger.Log("-----inputed keyword : " + keyword);

            ClearSearchResultData();

            // The voice method is used only when no entry JSON was handed over and the entry point
            // is exactly "voice"; any other combination sends "text".
            if (StateMachine.EnterPointState.strJson.Length <= 0 && StateMachine.EnterPointState.enterPoint == "voice")
            {
                SearchLogger.Log(" MainView.mainViewData.enterPoint == org.tizen.voice-app, set method == voice");
                searchMethod = "voice";
            }
            else
            {
                SearchLogger.Log(" MainView.mainViewData.enterPoint != org.tizen.voice-app, set method == text");
                searchMethod = "text";
            }

            StateMachine.EntryViewState.inputKeyword = keyword;

            // Only when the caller ID matches the search-all app name is the best-match API used;
            // any other caller gets the individual-data request, which does not take searchMethod.
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
            {
                ServerAPI.Instance.RequestBestMatch(keyword, searchMethod);
            }
            else
            {
                ServerAPI.Instance.RequestIndividualData(keyword);
            }
        }

        public void FetchVoiceData(string keyword, SafeJsonElement jsonData)
        {
            SearchLogger.Log("-----inputed keyword : " + keyword);

            ClearSearchResultData();
            // No server call is made: the supplied JSON is parsed straight into the collection,
            // and requestcount is left as it was.
            searchMethod = "voice";

            StateMachine.EntryViewState.inputKeyword = keyword;

            searchResultCollection.ParseVoiceData(jsonData);
        }

        public void ClearSearchResultData()
        {
            searchResultCollection.ClearAllCollection();
        }
    }
}
