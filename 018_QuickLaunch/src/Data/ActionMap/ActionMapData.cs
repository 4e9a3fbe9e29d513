/*
 * Holds one entry of the quick-launch action table. The JsonProperty attributes name the keys for
 * Newtonsoft.Json, while ChannelNumber, Text and KPIData have no JSON name and are set by the
 * constructor.
 */
using Newtonsoft.Json;

namespace QuickLaunch.Data.ActionMap
{
    public class ActionMapData
    {
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        [JsonProperty("sid")]
        public string Sid { get; set; } = string.Empty;

        [JsonProperty("api")]
        public string Api { get; set; } = string.Empty;

        [JsonProperty("api_sub")]
        public string ApiSub { get; set; } = string.Empty;

        [JsonProperty("name")]
        public string Name { get; set; } = string.Empty;

        [JsonProperty("wait")]
        public bool Wait { get; set; } = false;

        /// <summary>
        /// When the key is absent, an entry defaults to showing a popup and not waiting.
        /// </summary>
        [JsonProperty("popup")]
        public bool Popup { get; set; } = true;

        public string ChannelNumber { get; set; } = string.Empty;

        public string Text { get; set; } = string.Empty;

        public string KPIData { get; set; } = string.Empty;

        /// <summary>
        /// Text starts as a copy of sid. When no channel number is passed, it stays empty.
        /// </summary>
        public ActionMapData(string sid, string kpiData, string channelNumber = "")
        {
            Sid = sid;
            Text = sid;
            ChannelNumber = channelNumber;
            KPIData = kpiData;
        }

        /// <summary>
        /// Name, Popup, ChannelNumber and Text are left out of this log string.
        /// </summary>
        public override string ToString()
        {
            return $"id : {Id}, sid : {Sid}, api : {Api}, api_sub : {ApiSub}, wait : {Wait}, kpi : {KPIData}";
        }
    }
}
