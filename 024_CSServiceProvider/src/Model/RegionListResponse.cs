/*
 * Maps a region reply into a two-level list: each RegionInfor has a name and, under the JSON key
 * children, a list of CityInfor entries pairing a zipcode with a name.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CSServiceProvider.Model
{
    public class CityInfor
    {
        [JsonPropertyName("zipcode")]
        public string zipcode { set; get; }

        [JsonPropertyName("name")]
        public string name { set; get; }
    }

    public class RegionInfor
    {
        [JsonPropertyName("name")]
        public string name { set; get; }

        [JsonPropertyName("children")]
        public List<CityInfor> cityList { set; get; }
    }

    public class RegionListResponse : ResponseBase
    {
        [JsonPropertyName("regionList")]
        public List<RegionInfor> regionList { set; get; }
    }
}
