/*
 * Turns one recommendation group from JSON into UgModel entries in this collection, recording the
 * group's title, tag and index on each one. For each item with a content_detail, view type 9 is
 * used when its providers summary lists more than one app. View type 8 is used when there is
 * exactly one provider, but only if that provider's type is "OTT". Thumbnail preloading is limited
 * to the first eight models made in each Parse call.
 */
using Tizen.TV.Service.Flux.SAF;
using System;

namespace Tizen.TV.Service.CommonSearch
{

internal class RecommendationCollection : DataCollectionBase
{
    public RecommendationCollection()
    {
    }

    /// <summary>
    /// Returns early, with nothing added, when "items" is missing, not an array or empty. Items
    /// with no content_detail and items whose providers match neither case are skipped. For
    /// example, ten single-OTT items give ten models, and only the first eight thumbnails are
    /// preloaded.
    /// </summary>
    public void Parse(SafeJsonElement group, int group_index = 0)
    {
        // Resetting the counter here gives each call its own budget of eight preloads.
        cacheCountLimit = 8;
        groupTitle =  (string)group["group_title"];
        groupTag =  (string)group["group_tag"];
        groupIndex = group_index;

        SafeJsonElement items = group["items"];

        if(items == null || !items.IsArray || items.Count < 1)
        {
            SearchLogger.Log("----- items error !!! items == null || items.IsArray == false || items.Count < 1 !!! return !!! ");
            return;
        }

        int length = items.Count;


        for (int i = 0; i < length; i++)
        {
            SearchLogger.Log("-----item : " + items[i].ToPrettyJsonString());
            if ( items[i]["content_detail"] != null)
            {
                SafeJsonElement contentDetailJson = items[i]["content_detail"];

                if ( contentDetailJson["providers"] != null && contentDetailJson["providers"].IsArray )
                {
                    // If providers_summary or list_of_apps is missing, the null-conditional
                    // comparison is false, and the item falls through to the single-provider
                    // check.
                    if ( contentDetailJson["providers_summary"]?["list_of_apps"]?.Count > 1 )
                    {
                        // more tpye
                        ParseMoreTypeContent(contentDetailJson, groupTitle, groupTag, group_index);
                    }
                    else if (contentDetailJson["providers"].Count == 1 && contentDetailJson["providers"][0]["type"] != null)
                    {
                        // one type
                        ParseOneTypeContent(contentDetailJson, groupTitle, groupTag, group_index);
                    }
                }
                else
                {
                    SearchLogger.Log("----- error !!!! providers===" + (string)contentDetailJson["providers"]);
                }
            }

        } // end of for items
    } // end of parse rows


    /// <summary>
    /// A single provider that is not "OTT" is logged and produces no model.
    /// </summary>
    private void ParseOneTypeContent(SafeJsonElement contentDetailJson, string groupTitle, string groupTag = "", int groupindex = 0)
    {
        SearchLogger.Log("----- start, content detail type == " + contentDetailJson["providers"]?[0]?["type"]?.ToString());
        // Preload only OTT apps.
        if((string)contentDetailJson["providers"][0]["type"] == "OTT")
        {
            UgModel content_item = new UgModel(contentDetailJson, 8, "");
            content_item.group_tag = groupTag;
            content_item.group_index = groupindex;
            content_item.group_title = groupTitle;
            this.AddModel(content_item);

            // ParseMoreTypeContent decrements the same counter, so both kinds of item share the
            // eight preloads.
            if(cacheCountLimit>0)
            {
                SearchLogger.Log("-cacheCountLimit = " + cacheCountLimit);
                ImageCachePluginWrapper.Instance.AddImage(content_item.imagePath);
                cacheCountLimit--;
            }

        }
        else
        {
            SearchLogger.Log("----- exception !!! providers' type is " + contentDetailJson["providers"]?[0]?["type"]?.ToString());
        }
        SearchLogger.Log("----- end");
    }

    private void ParseMoreTypeContent(SafeJsonElement contentDetailJson, string groupTitle, string groupTag = "", int groupindex = 0)
    {
        SearchLogger.Log("----- start");
        UgModel content_item = new UgModel(contentDetailJson, 9, "");
        content_item.group_tag = groupTag;
        content_item.group_index = groupindex;
        content_item.group_title = groupTitle;
        this.AddModel(content_item);

        if(cacheCountLimit>0)
        {
            SearchLogger.Log("-cacheCountLimit = " + cacheCountLimit);
            ImageCachePluginWrapper.Instance.AddImage(content_item.imagePath);
            cacheCountLimit--;
        }


        SearchLogger.Log("----- end");
    }

    public string GetGroupTitle()
    {
        return groupTitle;
    }

    public string GetGroupTag()
    {
        return groupTag;
    }

    private int groupIndex;
    private int cacheCountLimit = 8;
    private string groupTag = "";
    private string groupTitle = "";
}

}
