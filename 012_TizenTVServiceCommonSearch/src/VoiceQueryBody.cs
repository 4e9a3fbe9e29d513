/*
 * Data classes for a voice search request body: a search with condition, domain, intent and a
 * filtered-search flag with the original sentence, holding queries that each carry a condition and
 * field/keyword pairs.
 */
using System.Net.Http;
using System.Net.Http.Json;

namespace Tizen.TV.Service.CommonSearch
{
    class VoiceQueryBody : JSONObject
    {
        public Search search;

        public class Search
        {
            public string condition { get; set; }
            public string domain { get; set; }
            public string intent { get; set; }
            public Query[] queries { get; set; }
            public bool is_filtered { get; set; } /* Filtered Voice Search */
            public string original_sentence { get; set; } /* Filtered Voice Search */
        }
        public class Query
        {
            public string condition { get; set; }
            public Field[] fields { get; set; }
        }
        public class Field
        {
            public string field { get; set; }
            public string keyword { get; set; }
        }
    }
}
