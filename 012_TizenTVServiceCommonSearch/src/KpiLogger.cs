using System;
using System.Collections.Generic;
using System.Text;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>Keys of a KPI impression entry of a row or a content.</summary>
    public enum KpiKey
    {
        group_title,
        group_tag,
        group_pos,
        entity_id,
        entity_pos,
    }

    /// <summary>Page names and group tag prefixes of the search's KPI events.</summary>
    public static class KpiConstants
    {
        public static class PageName
        {
            public const string LandingPage = "landing_page";
            public const string PartialResultPage = "partial_result_page";
            public const string FullscreenResultPage = "fullscreen_result_page";
        }

        public const string uglistGroupTagPrefix = "ug_";
        public const string recentlyViewedGroupTagPrefix = "recently_viewed_";
        public const string searchGroupTagPrefix = "search_";
    }

    /// <summary>
    /// Sends the search's KPI events (EV001…EV008, page in/out, item selection, row impressions)
    /// to the TV's event logger under the service name "searchall". The current page and the time
    /// it was entered make the page-out event.
    /// </summary>
    internal class KpiLogger
    {
        private const string SERVICE = "searchall";

        public static KpiLogger Instance { get; } = new KpiLogger();

        public string pgExitMethod = "na";

        /// <summary>How the keyboard was opened ("launch", "ok"…), for the exit event.</summary>
        public string IMEShowMethod = "na";

        private string currentPage = KpiConstants.PageName.LandingPage;
        private DateTime pageEnterTime = DateTime.Now;
        private readonly HashSet<string> impressions = new HashSet<string>();

        private KpiLogger()
        {
        }

        private static void Send(string eventName, string description)
        {
            Tizen.TV.Logger.Logger.AddEventLog(SERVICE, eventName, "search", description);
        }

        private static string Join(params object[] values)
        {
            StringBuilder text = new StringBuilder();
            foreach (var v in values)
            {
                if (text.Length > 0) text.Append('|');
                text.Append(v);
            }
            return text.ToString();
        }

        public void ChangePage(string page)
        {
            currentPage = page;
            pageEnterTime = DateTime.Now;
        }

        public void UpdateKpiPGEnterTime(string exitMethod)
        {
            pgExitMethod = exitMethod;
            pageEnterTime = DateTime.Now;
        }

        public void SendKpiPageOut(string exitMethod, bool isExit)
        {
            long stay = (long)(DateTime.Now - pageEnterTime).TotalMilliseconds;
            Send("PGOUT", Join(currentPage, exitMethod, stay, isExit ? "exit" : "move"));
            pageEnterTime = DateTime.Now;
        }

        // voice search response: result count and the first result's category
        public void SendKpiEV001(string resultCount, string firstResultCategory)
        {
            Send("EV001", Join(resultCount, firstResultCategory));
        }

        // text search response
        public void SendKpiEV002(string resultCount, string firstResultCategory)
        {
            Send("EV002", Join(resultCount, firstResultCategory));
        }

        // item selected
        public void SendKpiEV003(string contentId, string contentType, int count, string appId, string a, string b, string c, string isLocked,
            string title, string d, string groupPos, string e, string entityPos, string groupTag, bool isVoice)
        {
            Send("EV003", Join(contentId, contentType, count, appId, a, b, c, isLocked, title, d, groupPos, e, entityPos, groupTag, isVoice ? "voice" : "text"));
        }

        // scroll
        public void SendKpiEV004(string direction)
        {
            Send("EV004", direction);
        }

        // clear all recent searches
        public void SendKpiEV005()
        {
            Send("EV005", "");
        }

        // exit: how and after how long
        public void SendKpiEV006(string exitMethod, string interval)
        {
            Send("EV006", Join(exitMethod, interval));
        }

        // recent keyword change
        public void SendKpiEV007(string action, int count, string state, string keyword)
        {
            Send("EV007", Join(action, count, state, keyword));
        }

        // voice utterance
        public void SendKpiEV008(string utterance)
        {
            Send("EV008", utterance);
        }

        public void SendSelectItemKpi(BaseModel model, int groupIndex, int itemIndex, string isLocked = "n", string groupTag = null)
        {
            if (model == null)
            {
                return;
            }
            SendKpiEV003(model.search_id, model.GetType().Name, 1, "", "na", "na", "na", isLocked, model.title, "na",
                model.group_pos, "na", (itemIndex + 1).ToString(), groupTag ?? model.group_tag, StateMachine.SearchQueryState.isVoiceQuery);
        }

        /// <summary>Sends each row and content impression once per launch.</summary>
        public void CheckImpressionPerRow(ref Dictionary<string, Dictionary<KpiKey, string>> rowData, ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            foreach (var row in rowData)
            {
                if (impressions.Add("row:" + row.Key))
                {
                    Send("IMPRESSION_ROW", Join(row.Key, string.Join(",", row.Value.Values)));
                }
            }
            foreach (var content in contentData)
            {
                if (impressions.Add("content:" + content.Key))
                {
                    Send("IMPRESSION_CONTENT", Join(content.Key, string.Join(",", content.Value.Values)));
                }
            }
        }
    }
}
