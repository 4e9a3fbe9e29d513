using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TinyIoC;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Requests to the search server, whose address the vconf key of the search GPM URL holds.
    /// Each request gets a rest ID; its answer comes back on the UI thread as an event (best match)
    /// or into the auto-keyword collection. A request that does not reach the server answers
    /// {"stat":"fail"}.
    /// </summary>
    internal class ServerAPI
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static int restId;

        public static ServerAPI Instance { get; } = new ServerAPI();

        private ServerAPI()
        {
        }

        private static string NewRestID() => "rest_" + Interlocked.Increment(ref restId);

        private static string Url(string path, string query)
        {
            string server = VconfWrapper.GetSearchGpmurl() ?? "";
            return server.TrimEnd('/') + "/" + path + "?" + query
                + "&country=" + Uri.EscapeDataString(SystemSettingsWrapper.Instance.GetCountrycode() ?? "")
                + "&lang=" + Uri.EscapeDataString(SystemSettingsWrapper.Instance.GetLanguage() ?? "");
        }

        /// <summary>Gets the URL's JSON text, or null when the server cannot be reached.</summary>
        private static async Task<string> Get(string url)
        {
            SearchLogger.Log("GET " + url);
            try
            {
                return await client.GetStringAsync(url).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                SearchLogger.E("request failed: " + e.Message);
                return null;
            }
        }

        /// <summary>Runs the answer on the UI thread (the loop that called).</summary>
        private static void OnUI(SynchronizationContext ui, Action action)
        {
            if (ui != null) ui.Post(_ => action(), null); else action();
        }

        /// <summary>Nothing to load ahead here: requests use the HTTP client directly.</summary>
        public void PreloadRestPlugin()
        {
            SearchLogger.Log("search server: " + VconfWrapper.GetSearchGpmurl());
        }

        public void RequestBestMatch(string keyword, string searchMethod)
        {
            string id = NewRestID();
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = id;
            StateMachine.SearchQueryState.currentQuery = keyword;
            SendSearch(id, Url("search", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=" + searchMethod));
        }

        public void RequestIndividualData(string keyword)
        {
            RequestBestMatch(keyword, "text");
        }

        public void RequestCompoundSearch(string keyword, string body, string caller, string conversationID, string domain)
        {
            string id = NewRestID();
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = id;
            StateMachine.SearchQueryState.currentQuery = keyword;
            StateMachine.SearchQueryState.currentBody = body ?? "";
            SendSearch(id, Url("search", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=voice&caller=" + Uri.EscapeDataString(caller ?? "")
                + "&conversation_id=" + Uri.EscapeDataString(conversationID ?? "") + "&domain=" + Uri.EscapeDataString(domain ?? "")));
        }

        public void RequestSentences(string keyword, int itemToIndex, string body)
        {
            string id = NewRestID();
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = id;
            SendSearch(id, Url("search", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=sentence&index=" + itemToIndex
                + "&uuid=" + Uri.EscapeDataString(StateMachine.SearchQueryState.uuid ?? "")));
        }

        /// <summary>Sends a search; the answer {"id", "stat", "data"} goes to the best match event.</summary>
        private void SendSearch(string id, string url)
        {
            SynchronizationContext ui = SynchronizationContext.Current;
            _ = Task.Run(async () =>
            {
                string text = await Get(url);
                SafeJsonElement answer = SafeJsonElement.Parse("{\"id\":\"" + id + "\",\"stat\":\"" + (text == null ? "fail" : "ok") + "\",\"data\":" + (text ?? "null") + "}");
                OnUI(ui, () => EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, answer));
            });
        }

        /// <summary>Asks for completions of the typed text; they fill the auto-keyword collection ("keywords" of the answer).</summary>
        public void RequestAutoKeywords(string keyword, string searchMethod)
        {
            SynchronizationContext ui = SynchronizationContext.Current;
            string url = Url("autocomplete", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=" + searchMethod);
            _ = Task.Run(async () =>
            {
                string text = await Get(url);
                OnUI(ui, () =>
                {
                    BaseCollection collection = TinyIoCContainers.Instance.Resolve<BaseCollection>();
                    if (text == null)
                    {
                        collection.NotifyParseFinish(eParseResultType.TYPE_FAIL_VDCURL_ERROR);
                        return;
                    }
                    SafeJsonElement keywords = SafeJsonElement.Parse(text)?["keywords"];
                    collection.ClearAll();
                    for (int i = 0; i < (keywords?.Count ?? 0); i++)
                    {
                        collection.AddModel((string)keywords[i]);
                    }
                    collection.NotifyParseFinish(collection.ModelSize > 0 ? eParseResultType.TYPE_SUCCESS : eParseResultType.TYPE_FAIL_NO_RESULTS);
                });
            });
        }

        /// <summary>Gets a server's answer as JSON for the recommendation and domain requests.</summary>
        internal static void Request(string url, Action<SafeJsonElement> onAnswer)
        {
            SynchronizationContext ui = SynchronizationContext.Current;
            _ = Task.Run(async () =>
            {
                string text = await Get(url);
                OnUI(ui, () => onAnswer(text == null ? null : SafeJsonElement.Parse(text)));
            });
        }
    }

    /// <summary>The recommendation (UG) rows from the Terra server (the vconf key of the Terra GPM URL).</summary>
    internal static class RecommendAPI
    {
        public static void RequestTerraRecommendadData()
        {
            string server = VconfWrapper.GetTerraGpmurl() ?? "";
            string url = server.TrimEnd('/') + "/recommend?group=" + Uri.EscapeDataString(VconfWrapper.GetTargetgrouptagTerra() ?? "")
                + "&country=" + Uri.EscapeDataString(SystemSettingsWrapper.Instance.GetCountrycode() ?? "");
            ServerAPI.Request(url, answer =>
            {
                if (answer == null)
                {
                    SearchLogger.E("recommendation request failed");
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS);
                    return;
                }
                RecommendationRowsCollection.Instance.Parse(answer);
            });
        }
    }

    /// <summary>The search domains from the search server; their names become the entry's hint.</summary>
    internal static class DomainAPI
    {
        private static readonly DomainCollection domains = new DomainCollection();

        public static void GetSearchDomains()
        {
            string server = VconfWrapper.GetSearchGpmurl() ?? "";
            ServerAPI.Request(server.TrimEnd('/') + "/domains?country=" + Uri.EscapeDataString(SystemSettingsWrapper.Instance.GetCountrycode() ?? ""), answer =>
            {
                SafeJsonElement categories = answer?["categories"];
                if (categories == null)
                {
                    return;
                }
                domains.Parse(categories);
                domains.Update();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED);
            });
        }
    }
}
