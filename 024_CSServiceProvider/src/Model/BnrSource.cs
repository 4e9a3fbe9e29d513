/*
 * Four integer source settings mapped to JSON property names, each -1 until a value is assigned.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CSServiceProvider.Model
{
    public class BnrSource
    {
        [JsonPropertyName("etvsource")]
        public int etvsource { get; set; } = -1;
        [JsonPropertyName("etvsourcetype")]
        public int etvsourcetype { get; set; } = -1;
        [JsonPropertyName("antennamode")]
        public int antennamode { get; set; } = -1;
        [JsonPropertyName("servicemode")]
        public int servicemode { get; set; } = -1;
    }

}
