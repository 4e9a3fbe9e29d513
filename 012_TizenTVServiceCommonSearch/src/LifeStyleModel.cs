/*
 * Builds an art or ambient lifestyle search item. It reads id, title, poster, deeplink and content
 * count from content_info, then sets the view kind and subtitle text in addtext according to the
 * item type. Art entries split by kind: artworks get the artist name and a hashtag line, while
 * subcategory and artist entries get a localized piece count. Ambient items get their category.
 * GetTtsText uses the same type and art kind to speak the title plus those lines, and speaks
 * hashtags only when hashTagDisplayed is true.
 */
using System.Collections.Generic;
using System.Globalization;
using TextResources = SearchTextResources.TextResources;
using SearchTextResources.TextResources;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Data set class of the lifestyle.
    /// </summary>
    public class LifeStyleModel : BaseModel
    {
        /// <summary>
        /// Nothing in this class sets it; while it is false, GetTtsText leaves the hashtag line
        /// out.
        /// </summary>
        public bool hashTagDisplayed = false;
        public string deeplinkInfo = "";
        public string contentID = "";
        /// <summary>
        /// The art kind ("artwork", "subcategory" or "artist"), kept so GetTtsText can pick what to
        /// speak.
        /// </summary>
        private string artType = "";
        /// <summary>
        /// Raw count text, parsed only for subcategory and artist entries.
        /// </summary>
        private string contentCount = "";

        /// <summary>
        /// Construct LifeStyleModel.
        /// </summary>
        /// <param name="model">Json object type data to parse.</param>
        public LifeStyleModel(SafeJsonElement model) : base(model)
        {
            var content_info = model["content_info"];

            contentID = (string)content_info["id"];
            title = (string)content_info["title"];
            imagePath = (string)content_info["poster"]["images"]["url"];
            deeplinkInfo = (string)content_info["deeplink"];
            contentCount = (string)content_info["content_count"];

            #region LIFESTYLE_ALL_ASSETS_PROVISIONING
            // Types other than "art" and "ambient" keep view kind 0 and empty subtitles.
            if ((string)model["type"] == "art")
            {
                itemViewType = 10;
                string artistName = (string)content_info["artist_name"];
                artType = (string)content_info["type"];
                SearchLogger.Log($"Art Title:{title}, ArtType: {artType}");

                var hashTags = content_info["tags"];
                
                //Art: AA -> 3rd line display hashtags. (the subtitle is title, artist is not shown) 
                if (artType == "artwork")
                {
                    //2nd line
                    addtext[0] = artistName;

                    // 3nd line
                    if (hashTags.Count > 0)
                    {
                        List<string> hashTagList = new List<string>();
                        for (int j = 0; j < hashTags.Count; j++)
                        {
                            string hashTag = (string)hashTags[j];
                            // Each tag is trimmed, blank ones are skipped, and "#" is prefixed: ["
                            // sea ", "", "blue"] gives "#sea #blue".
                            hashTag = hashTag.Trim();
                            if (!string.IsNullOrEmpty(hashTag))
                            {
                                hashTagList.Add("#" + hashTag.Trim());
                            }
                        }

                        // Tags are joined with single spaces; when every tag is blank, the result
                        // is an empty string.
                        addtext[1] = string.Join(" ", hashTagList);
                    }
                }
                else if (artType == "subcategory")
                {
                    // all in one provision - complier -> show contents count
                    if (int.TryParse(contentCount,NumberStyles.Any, CultureInfo.InvariantCulture, out int count)
                        && count >=2)
                    {
                        addtext[0] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_NUM_PIECES, count.ToString());//  "%d 개의 작품"
                    }
                    else if (count == 1)
                    {
                        addtext[0] = TextResources.Resources.TV_SID_SEARCH_CBJUL_1_PIECE;
                    }
                }
                else if (artType == "artist")
                {
                    // all in one provision - complier -> show contents count
                    if (int.TryParse(contentCount, NumberStyles.Any, CultureInfo.InvariantCulture, out int count)
                        && count >= 2)
                    {
                        addtext[0] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_NUM_PIECES, count.ToString());//  "%d 개의 작품"
                    }
                    else if (count == 1)
                    {
                        addtext[0] = TextResources.Resources.TV_SID_SEARCH_CBJUL_1_PIECE;
                    }
                }
            }
            //Ambient: AA -> 3rd line display category  title with plural if more than 1 : "Mood" or "Moods"
            else if ((string)model["type"] == "ambient")
            {
                // Ambient items use view kind 11 and show their category as the subtitle.
                itemViewType = 11;
                string ambientItemCat = (string)content_info["category"];
                SearchLogger.Log($"Title: {title}, Ambient Item with category: {ambientItemCat}");
                addtext[0] = ambientItemCat;
            }
            #endregion LIFESTYLE_ALL_ASSETS_PROVISIONING

        }

        /// <summary>
        /// Create string for TTS
        /// </summary>
        /// <returns>String for TTS</returns>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");

            SearchLogger.Log($"type: {type}itemViewType: {itemViewType.ToString()}, addtext[0]: {addtext[0]}, addtext[1]: {addtext[1]}");

            #region LIFESTYLE_ALL_ASSETS_PROVISIONING
            // Only the title is spoken for types other than "ambient" and "art".
            if (type == "ambient")
            {
                if (!string.IsNullOrEmpty(addtext[0]))
                {
                    ttsText.Append(addtext[0]);
                    ttsText.Append(", ");
                }
            }
            else if (type == "art")
            {
                // Each art kind adds its own subtitle after the title; empty values are skipped.
                switch (artType)
                {
                    case "artwork":
                        //Artist
                        if (!string.IsNullOrEmpty(addtext[0]))
                        {
                            ttsText.Append(addtext[0]);
                            ttsText.Append(", ");
                        }

                        //Hashtags
                        if (!string.IsNullOrEmpty(addtext[1]) && hashTagDisplayed)
                        {
                            ttsText.Append(addtext[1]);
                            ttsText.Append(", ");
                        }
                        break;
                    case "subcategory":
                        //No. of pieces
                        if (!string.IsNullOrEmpty(addtext[0]))
                        {
                            ttsText.Append(addtext[0]);
                            ttsText.Append(", ");
                        }
                        break;
                    case "artist":
                        //No. of pieces
                        if (!string.IsNullOrEmpty(addtext[0]))
                        {
                            ttsText.Append(addtext[0]);
                            ttsText.Append(", ");
                        }
                        break;
                    // For an unknown art kind only the title is spoken, and the kind is logged.
                    default:
                        SearchLogger.Log($"---- e??? Art Title:{title}, ArtType: {artType}");
                        break;
                }
            }
            #endregion LIFESTYLE_ALL_ASSETS_PROVISIONING

            return ttsText.ToString();
        }
    }
}
