/*
 * Holds the configuration reply: the sp_supported flag and, when present, the provider settings
 * deserialized from sp_config.
 */
using System;
using System.Text.Json.Serialization;

namespace CSServiceProvider.Model
{
    public class ConfigurationResponse : ResponseBase
    {
        [JsonPropertyName("sp_supported")]
        public Boolean sp_supported { set; get; }

        [JsonPropertyName("sp_config")]
        public SpConfig sp_config { set; get; }
    }
}
