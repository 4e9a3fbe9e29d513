/*
 * Drives the auto-keyword suggestions for the search entry: Fetch stores the typed keyword in
 * shared state and asks the server for suggestions, and the bound collection calls DataReady when
 * parsing ends, which turns the result into a UI event.
 */
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class EntryViewModel : ViewModelBase
    {
        public BaseCollection autoKeywordCollection;

        /// <summary>
        /// Registers DataReady with the collection so each finished parse reports back here; the
        /// same delegate must be unbound in Dispose.
        /// </summary>
        public EntryViewModel(BaseCollection collection) : base(null)
        {
            SearchLogger.Log("start");
            autoKeywordCollection = collection;
            autoKeywordCollection.BindParseFinishAction(DataReady);
        }

        public void Dispose()
        {
            SearchLogger.Log();

            autoKeywordCollection.UnBindParseFinishAction(DataReady);
            autoKeywordCollection.Dispose();
        }

        public void DataReady(eParseResultType result, object o = null)
        {
            SearchLogger.Log("result: " + result.ToString());
            switch (result)
            {
                case eParseResultType.TYPE_SUCCESS:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS);
                    break;
                case eParseResultType.TYPE_FAIL_SERVER_ERROR:
                    string detailCode = "";
                    if (o != null)
                    {
                        detailCode = o.ToString();
                    }
                    // Detail code "22" is dropped silently here, so only other server errors, or a
                    // null payload (which leaves the code empty), raise the popup.
                    if (detailCode != "22")
                    {
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, o);
                    }
                    break;
                case eParseResultType.TYPE_FAIL_VDCURL_ERROR:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP);
                    break;
                case eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR:
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, o);
                    break;
            }
        }

        public void Fetch(string keyword)
        {
            SearchLogger.Log("inputed keyword : " + keyword);
            // Null or empty input returns before the collection is cleared, so the previous
            // suggestions stay in it.
            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }

            autoKeywordCollection.ClearAll();

            StateMachine.EntryViewState.inputKeyword = keyword;
            ServerAPI.Instance.RequestAutoKeywords(keyword, "text");
        }
    }
}
