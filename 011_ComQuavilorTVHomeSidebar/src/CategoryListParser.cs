/*
 * Turns the category-list JSON into an ordered list of category ids for CategoryListManager,
 * keeping the server's order and any duplicates.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Com.Quavilor.TV.Home.Sidebar
{
    internal partial class CategoryListManager
    {
        /// <summary>
        /// Reads the server's category list, the same shape WriteVconf publishes:
        /// {"categories":[{"id":"a"},{"id":"b"}]} gives ["a","b"]. Entries without an id are skipped.
        /// </summary>
        private static List<string> ParseJson(string jsonData)
        {
            List<string> list = new List<string>();
            // JsonDocument.Parse throws a JsonException on malformed text, so a bad payload
            // reaches the caller as an exception rather than as an empty list.
            using (JsonDocument document = JsonDocument.Parse(jsonData))
            {
                if (!document.RootElement.TryGetProperty("categories", out JsonElement categories) || categories.ValueKind != JsonValueKind.Array)
                {
                    return list;
                }

                foreach (JsonElement category in categories.EnumerateArray())
                {
                    // An id that is a number or null is skipped too, e.g. {"id":7} adds nothing.
                    if (category.ValueKind == JsonValueKind.Object && category.TryGetProperty("id", out JsonElement id) && id.ValueKind == JsonValueKind.String)
                    {
                        list.Add(id.GetString());
                    }
                }
            }
            return list;
        }
    }
}
