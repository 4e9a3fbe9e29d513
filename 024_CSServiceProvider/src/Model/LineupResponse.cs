/*
 * Maps a lineup reply to a list of LineupInfor entries, each giving an operator id and name, a
 * lineup id and name, a device type and an mbr_name value.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CSServiceProvider.Model
{
    public class LineupInfor
    {
        [JsonPropertyName("mso_id")]
        public string str_mso_id { set; get; }

        [JsonPropertyName("mso_name")]
        public string str_mso_name { set; get; }

        /// <summary>
        /// Unlike the other fields, lineup_id is an int, so with default serializer options the
        /// JSON value must be a number rather than a quoted string.
        /// </summary>
        [JsonPropertyName("lineup_id")]
        public int lineup_id { set; get; }

        [JsonPropertyName("lineup_name")]
        public string str_lineup_name { set; get; }

        [JsonPropertyName("device_type")]
        public string str_device_type { set; get; }

        [JsonPropertyName("mbr_name")]
        public string str_mbr_name { set; get; }
    }

    public class LineupResponse : ResponseBase
    {
        [JsonPropertyName("lineupList")]
        public List<LineupInfor> lineupList { set; get; }
    }
}
