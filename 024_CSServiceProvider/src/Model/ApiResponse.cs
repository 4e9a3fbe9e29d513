/*
 * Plain data classes that System.Text.Json maps to and from server JSON responses, by the names in
 * the JsonPropertyName attributes. ResponseBase carries the shared stat and err fields plus an
 * httpResult that has no JSON name, and SpConfig holds the configuration fields.
 */
using System.Text.Json.Serialization;

namespace CSServiceProvider.Model;

#region ResponseDataClass
public class HttpResult
{
    /// <summary>
    /// httpCode starts at -1 while httpStatus starts at eHttp_OK, so a new result reads as OK until
    /// a caller sets both.
    /// </summary>
    public long httpCode { get; set; } = -1;
    public HttpStatus httpStatus { get; set; } = HttpStatus.eHttp_OK;
}

public class Error
{
    [JsonPropertyName("code")]
    public string code { get; set; } = "1015401";
    [JsonPropertyName("desc")]
    public string? desc { get; set; }
    [JsonPropertyName("msg")]
    public string msg { get; set; } = "Response error";
}

public class ResponseBase
{
    [JsonPropertyName("stat")]
    public string? stat { get; set; }
    [JsonPropertyName("err")]
    public Error? err { get; set; }

    public HttpResult? httpResult { get; set; }
}

/// <summary>
/// Configuration
/// </summary>
public class SpConfig
{
    [JsonPropertyName("all_lineups_queryable")]
    public bool all_lineups_queryable { get; set; }
    [JsonPropertyName("sp_type")]
    public string? sp_type { get; set; }
    [JsonPropertyName("sample_zipcode")]
    public string? sample_zipcode { get; set; }
    [JsonPropertyName("service_list")]
    public string? service_list { get; set; }
    [JsonPropertyName("default_guide")]
    public string? default_guide { get; set; }
};
#endregion
