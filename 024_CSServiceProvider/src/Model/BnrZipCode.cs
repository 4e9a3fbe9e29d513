/*
 * JSON-mapped zip code and city name, both empty until assigned.
 */
using System.Text.Json.Serialization;

namespace CSServiceProvider.Model
{
    public class BnrZipCode
    {

        [JsonPropertyName("zipcode")]
        public string zipcode {get; set;} = string.Empty;
        [JsonPropertyName("cityname")]

        public string cityname { get; set; } = string.Empty;
    }
}
