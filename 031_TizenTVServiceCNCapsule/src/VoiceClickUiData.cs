using System;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// The items another screen (home, search, IoT) shows, as it sent them through
    /// CNVOICE_ASSISTANT_API: {"tabData":[{"id":1,"title":"..."}, ...]}. Spoken text is matched
    /// against the titles by pinyin: a title sounding the same wins over one only containing it.
    /// </summary>
    public class VoiceClickUiData
    {
        protected string sType = "";
        protected JsonData uiData;

        public void SetUiData(string data)
        {
            try
            {
                uiData = JsonMapper.ToObject(data);
            }
            catch (Exception e)
            {
                Logger.Log(sType + " " + e.Message);
                uiData = null;
            }
        }

        public void ClearData()
        {
            Logger.Log(sType);
            uiData = null;
        }

        protected JsonData Items()
        {
            if (uiData == null || !uiData.IsObject || !uiData.ContainsKey("tabData") || !uiData["tabData"].IsArray)
            {
                return null;
            }
            return uiData["tabData"];
        }

        /// <summary>
        /// matched is the item's JSON, "" when nothing matches; type is the kind of screen.
        /// </summary>
        public void FindMatchItem(string asr, out string matched, out string type)
        {
            matched = "";
            type = sType;
            JsonData items = Items();
            if (items == null || string.IsNullOrEmpty(asr))
            {
                return;
            }
            JsonData partial = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].ContainsKey("title"))
                {
                    continue;
                }
                string title = items[i]["title"].ToString();
                if (PinYinConverter.Instance.FullMatch(asr, title))
                {
                    matched = items[i].ToJson();
                    return;
                }
                if (partial == null && PinYinConverter.Instance.PartialMatch(asr, title))
                {
                    partial = items[i];
                }
            }
            if (partial != null)
            {
                matched = partial.ToJson();
            }
        }
    }

    /// <summary>
    /// The search screen's items; it also tells whether a source picker is shown and answers a
    /// spoken item number.
    /// </summary>
    public class SearchUiData : VoiceClickUiData
    {
        private SearchUiData()
        {
            sType = "Search";
        }

        public static readonly SearchUiData Instance = new SearchUiData();

        public string strIsSourcePicker
        {
            get
            {
                if (uiData != null && uiData.IsObject && uiData.ContainsKey("isSourcePicker"))
                {
                    return uiData["isSourcePicker"].ToString();
                }
                return "false";
            }
        }

        /// <summary>
        /// info is the JSON of the item with that number ("id"), "" when there is none.
        /// </summary>
        public void CheckNavigation(string number, out string info)
        {
            info = "";
            JsonData items = Items();
            if (items == null)
            {
                return;
            }
            string digits = char.IsDigit(number[0]) ? number : ChineseParseNum.ParseChineseToNum(number);
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ContainsKey("id") && items[i]["id"].ToString() == digits)
                {
                    info = items[i].ToJson();
                    return;
                }
            }
        }
    }
}
