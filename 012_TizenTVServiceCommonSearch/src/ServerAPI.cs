using System;
using TinyIoC;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Requests to the search server, sent through the SAF REST plug-in (loaded by
    /// PreloadRestPlugin), which sends each path to the server its setting names and hands the
    /// answer {"id", "status", "stat", "data"} to the caller's handler on the UI thread. Each
    /// request's rest ID is the one the plug-in gives; a search answer goes to the best match
    /// event, auto keywords into the auto-keyword collection. A request that does not reach the
    /// server answers "stat": "fail".
    /// </summary>
    internal class ServerAPI
    {
        private IUtilityPlugInBase restPlugin;

        public static ServerAPI Instance { get; } = new ServerAPI();

        private ServerAPI()
        {
        }

        private static string Url(string path, string query)
        {
            return path + "?" + query
                + "&country=" + Uri.EscapeDataString(SystemSettingsWrapper.Instance.GetCountrycode() ?? "")
                + "&lang=" + Uri.EscapeDataString(SystemSettingsWrapper.Instance.GetLanguage() ?? "");
        }

        /// <summary>Loads the REST plug-in once; requests go through it.</summary>
        public void PreloadRestPlugin()
        {
            if (restPlugin == null)
            {
                restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
            }
            SearchLogger.Log("rest plug-in loaded: " + (restPlugin != null));
        }

        /// <summary>Sends a GET of the path through the REST plug-in; returns its rest ID ("" when it could not be sent).</summary>
        internal string Send(string url, Action<SafeJsonElement> onAnswer)
        {
            SearchLogger.Log("GET " + url);
            try
            {
                PreloadRestPlugin();
                restPlugin.CallAPI("Init");
                restPlugin.CallAPI("SetTimeout", 10000, 3);
                return restPlugin.CallAPI("SendRequestAsync", url, "GET", new UIPlugInEventHandler((sender, answer) => onAnswer(SafeJsonElement.Parse(answer?.ToString() ?? "{}"))))?.ToString() ?? "";
            }
            catch (Exception e)
            {
                SearchLogger.E("request failed: " + e.Message);
                return "";
            }
        }

        public void RequestBestMatch(string keyword, string searchMethod)
        {
            StateMachine.SearchQueryState.currentQuery = keyword;
            SendSearch(Url("search", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=" + searchMethod));
        }

        public void RequestIndividualData(string keyword)
        {
            RequestBestMatch(keyword, "text");
        }

        public void RequestCompoundSearch(string keyword, string body, string caller, string conversationID, string domain)
        {
            StateMachine.SearchQueryState.currentQuery = keyword;
            StateMachine.SearchQueryState.currentBody = body ?? "";
            SendSearch(Url("search", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=voice&caller=" + Uri.EscapeDataString(caller ?? "")
                + "&conversation_id=" + Uri.EscapeDataString(conversationID ?? "") + "&domain=" + Uri.EscapeDataString(domain ?? "")));
        }

        public void RequestSentences(string keyword, int itemToIndex, string body)
        {
            SendSearch(Url("search", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=sentence&index=" + itemToIndex
                + "&uuid=" + Uri.EscapeDataString(StateMachine.SearchQueryState.uuid ?? "")));
        }

        /// <summary>Sends a search; the answer {"id", "stat", "data"} goes to the best match event.</summary>
        private void SendSearch(string url)
        {
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = Send(url, answer => EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, answer));
        }

        /// <summary>Asks for completions of the typed text; they fill the auto-keyword collection ("keywords" of the answer).</summary>
        public void RequestAutoKeywords(string keyword, string searchMethod)
        {
            Send(Url("autocomplete", "keyword=" + Uri.EscapeDataString(keyword ?? "") + "&method=" + searchMethod), answer =>
            {
                BaseCollection collection = TinyIoCContainers.Instance.Resolve<BaseCollection>();
                if ((string)answer?["stat"] != "ok")
                {
                    collection.NotifyParseFinish(eParseResultType.TYPE_FAIL_VDCURL_ERROR);
                    return;
                }
                SafeJsonElement keywords = answer["data"]?["keywords"];
                collection.ClearAll();
                for (int i = 0; i < (keywords?.Count ?? 0); i++)
                {
                    collection.AddModel((string)keywords[i]);
                }
                collection.NotifyParseFinish(collection.ModelSize > 0 ? eParseResultType.TYPE_SUCCESS : eParseResultType.TYPE_FAIL_NO_RESULTS);
            });
        }

        /// <summary>Gets a server's answer (its "data", null when the request failed) for the recommendation and domain requests.</summary>
        internal static void Request(string url, Action<SafeJsonElement> onAnswer)
        {
            Instance.Send(url, answer => onAnswer((string)answer?["stat"] == "ok" ? answer["data"] : null));
        }
    }

    /// <summary>The recommendation (UG) rows, asked through the REST plug-in.</summary>
    internal static class RecommendAPI
    {
        public static void RequestTerraRecommendadData()
        {
            string url = "recommend?group=" + Uri.EscapeDataString(VconfWrapper.GetTargetgrouptagTerra() ?? "")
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
            ServerAPI.Request("domains?country=" + Uri.EscapeDataString(SystemSettingsWrapper.Instance.GetCountrycode() ?? ""), answer =>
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
