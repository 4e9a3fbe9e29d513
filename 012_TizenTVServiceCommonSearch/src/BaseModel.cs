/*
 * Holds the parsed fields of one search-result item built from a JSON element, and is extended by
 * the channel, game and lifestyle item classes. The constructor reads the shared fields: type,
 * search id, domains, the exact-match and context-boost flags, and the deep-content search flag.
 * It keeps the whole element in rawData for later lookups. Subclass constructors then fill title,
 * imagePath, addtext and logo slots, using the poster helpers and CheckImageRatio to pick a
 * thumbnail shape. UpdatePosition fills the KPI position strings, GetTtsText overrides build
 * spoken text in the shared ttsText buffer, and Clear empties the domain list and that buffer.
 */
using System.Text;
using System.Globalization;
using System.Web;
using System.Collections.Specialized;
using SearchTextResources.TextResources;
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Data bset class of the list item.
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// The element passed to the constructor, kept so that later code, such as the
        /// channel-number lookup, can read fields after construction.
        /// </summary>
        public SafeJsonElement rawData;
        public string type;
        public string imagePath;
        /// <summary>
        /// Filled from the "domain" value only when it is an array; otherwise the list stays empty.
        /// </summary>
        public List<string> domains = new List<string>();
        /// <summary>
        /// Set by subclasses to "+N" for entries beyond those shown; stays null when no subclass
        /// sets it.
        /// </summary>
        public string morecount;

        /// <summary>
        /// Three logo slots: the game model fills up to all three, and the channel model fills only
        /// slot 0.
        /// </summary>
        public string[] logoIcon = new string[3];
        public string channeNo = "";
        public string price = "";
        /// <summary>
        /// Four subtitle slots whose meaning depends on the subclass, for example channel name,
        /// rating and year for channels, or release date, genre and rating for games.
        /// </summary>
        public string[] addtext = new string[4];
        public string title;
        public string imdbScore = "";
        public string imdbUrl = "";
        public string hdr10Url = "";
        public string genre = "";
        public string startTime = "";
        public string endTime = "";
        public string voiceTouchText;
        public bool isUpcomming = false;
        public bool isExactMatched = false;
        public bool isContextualSearch = false;
        /// <summary>
        /// Defaults to 16:9; CheckImageRatio or a subclass constructor overwrites it.
        /// </summary>
        public Types.ImageRatio thumbnailRatioType = Types.ImageRatio.TYPE_16_9;
        /// <summary>
        /// Numeric view kind set by each subclass (3 channel, 13 game, 10 art, 11 ambient); stays 0
        /// when no branch sets it.
        /// </summary>
        public int itemViewType;
        /// <summary>
        /// Reused buffer: each GetTtsText override clears it before appending, so text from an
        /// earlier call never carries over.
        /// </summary>
        protected StringBuilder ttsText = new StringBuilder();

        /// <summary>
        /// Rating inputs for the parental-lock checks in GetImageForLock and the TTS overrides; an
        /// empty string means no rating was found.
        /// </summary>
        public string originalRatingValue = "";
        public string originalMultiRatingJsonString = "";

        /// <summary>
        /// search_id comes from the JSON; the position, title and tag fields are filled later by
        /// UpdatePosition.
        /// </summary>
        public string search_id = "";
        public string entity_pos = "";
        public string group_pos = "";
        public string group_title = "";
        public string group_tag = "";
        public bool isDMS = false;

        public BaseModel(SafeJsonElement model)
        {
            rawData = model;
            // Parsing data from Json Object... Parse Result by condition and data
            type = (string)model["type"];
            search_id = (string)model["search_id"];
            title = "";
            imagePath = "";
            voiceTouchText = "";

            // Presets the buffer to 20 characters; the StringBuilder still grows past that as text
            // is appended.
            ttsText.Capacity = 20;

            if (model["domain"].IsArray == true)
            {
                for (int i = 0; i < model["domain"].Count; ++i)
                {
                    domains.Add((string)model["domain"][i]);
                }
            }

            // The comparison is exact and case-sensitive, so only the value "EXACT" sets the flag.
            if ((string)model["scores"]["match"] == "EXACT")
            {
                isExactMatched = true;
            }
            else
            {
                isExactMatched = false;
            }

            isContextualSearch = false;

            // The flag turns true if any element of scores.boost is "context"; the loop does not
            // stop at the first match, and repeated entries change nothing.
            if (model["scores"]["boost"].IsArray == true)
            {
                for (int i = 0; i <  model["scores"]["boost"].Count; ++i)
                {
                    if ((string)model["scores"]["boost"][i] == "context")
                    {
                        isContextualSearch = true;
                    }
                }
            }
            string search_type = (string)model["search_type"];
            SearchLogger.Log($"-----search_type : {search_type}");
            // isDMS is set only for the exact search_type "deep_content_based_search"; any other
            // value leaves it false.
            if (!String.IsNullOrEmpty(search_type) && search_type == "deep_content_based_search")
            {
                isDMS = true;
            }
        }
        /// <summary>
        /// Resets only the domain list and the TTS buffer; every other field keeps its value.
        /// </summary>
        public void Clear()
        {
            if (domains != null)
            {
                domains.Clear();
            }
            if (ttsText != null)
            {
                ttsText.Clear();
            }
        }

        /// <summary>
        /// Update position data. It is used for KPI.
        /// </summary>
        /// <param name="rowPos">position of row</param>
        /// <param name="rowCnt">row count</param>
        /// <param name="j">position of item in row</param>
        /// <param name="jCnt">item count in row</param>
        /// <param name="group_title">group title</param>
        public void UpdatePosition(int rowPos, int rowCnt, int j, int jCnt, string group_title, string group_tag = "")
        {
            // Turns zero-based indexes into one-based "position/count" text: j=2 with jCnt=5 gives
            // "3/5", and rowPos=0 with rowCnt=4 gives "1/4".
            this.entity_pos = (j + 1).ToString() + "/" + jCnt.ToString();
            this.group_pos = (rowPos + 1).ToString() + "/" + rowCnt.ToString();
            this.group_title = group_title;
            // When no tag is given (null or empty), one is derived by putting
            // KpiConstants.searchGroupTagPrefix in front of the group title.
            this.group_tag = String.IsNullOrEmpty(group_tag) ? KpiConstants.searchGroupTagPrefix + group_title : group_tag;
        }

        public void ParsePoster(SafeJsonElement poster)
        {
            if (poster["images"]["url"] != null && poster["images"]["index"].Count > 0)
            {
                // Writes back into the poster element itself, replacing the "%02d" placeholder in
                // images.url with the text of the first index entry.
                poster["images"].Update("url", poster["images"]["url"].ToString().Replace("%02d", poster["images"]["index"][0].ToString()));
            }
        }

        public string ResziePosterUrl(string posterUrl)
        {
            // Everything below works on the decoded URL, and the decoded form is also what is
            // returned when nothing is rebuilt.
            string posterUrlDe = HttpUtility.UrlDecode(posterUrl);
            string result = "";
            if (posterUrlDe != "" && posterUrlDe != null)
            {
                // The prefix is the text before the first '?', or the whole URL when there is
                // none.
                string prefix = posterUrlDe.Split("?")[0];
                int loc = -1;
                loc = posterUrlDe.IndexOf('?');
                if (loc >= 0)
                {
                    // Parses the text after '?'; an empty string is passed when '?' is the last
                    // character.
                    NameValueCollection col = HttpUtility.ParseQueryString(loc < posterUrlDe.Length-1 ? posterUrlDe[(loc + 1)..] : string.Empty);
                    // The height is replaced with the thumbnail height, and the width is emptied,
                    // only when a non-empty "h" parameter exists.
                    if (col.Get("h") != "" && col.Get("h") != null)
                    {
                        col.Set("h", FunctionProvider.GetThumbnailImageHeight().ToString());
                        col.Set("w", "");
                    }

                    // The rebuilt query starts with "&" and every pair ends with "&":
                    // "a.jpg?h=200&w=300" with a thumbnail height of 270 becomes
                    // "a.jpg?&h=270&w=&".
                    StringBuilder postfix = new StringBuilder("&");
                    foreach (string k in col.AllKeys)
                    {
                        postfix.Append(k + "=" + col[k] + "&");
                    }

                    result = prefix + "?" + postfix.ToString();
                    postfix.Clear();
                }
            }
            // An empty result means no query string was found (or the input was null or empty), so
            // the decoded input is returned unchanged.
            if (result == "")
            {
                return posterUrlDe;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Parse poster information
        /// </summary>
        /// <param name="poster">poster</param>
        public string Parse1to1RatioPoster(SafeJsonElement poster)
        {
            // Substitutes only when a url exists and index is a non-empty array; otherwise the raw
            // url string, possibly still holding "%02d", is returned.
            if (poster["images"]["url"] != null && poster["images"]["index"] != null && poster["images"]["index"].IsArray == true && poster["images"]["index"].Count > 0)
            {
                // With more than five index entries the sixth one (index[5]) is used; otherwise
                // the last one is used, so three entries pick index[2].
                if (poster["images"]["index"].Count > 5) //1 to 1 image usually would be 11
                {
                    return poster["images"]["url"].ToString().Replace("%02d", poster["images"]["index"][5].ToString());
                }
                else
                {
                    return poster["images"]["url"].ToString().Replace("%02d", poster["images"]["index"][poster["images"]["index"].Count - 1].ToString());
                }
            }
            return (string)poster["images"]["url"];
        }

        public string GetImageForLock(BaseModel data)
        { 
            // check adult content
            if (ParentLockPluginWrapper.Instance.CheckAdultLock(data.originalRatingValue) || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(data.originalMultiRatingJsonString))
            {
                SearchLogger.Log("use default lock image");
                return ResourceManager.CONTENTLOCK;
            }
            SearchLogger.Log("use real imagePath");

            return data.imagePath;
        }

        public virtual string GetTtsText()
        {
            // Base items have no spoken text; subclasses override this.
            return "";
        }

        /// <summary>
        /// determine the type of image which would show
        /// </summary>
        /// <param name="strWidth">image width</param>
        /// <param name="strHeight">image height</param>
        protected void CheckImageRatio(string strWidth, string strHeight)
        {
            // Both values must parse as positive integers with invariant culture; "1920" and
            // "1,920" both give 1920, while "0", "" or null fall to the else branch.
            if (int.TryParse(strWidth, NumberStyles.Any, CultureInfo.InvariantCulture, out int intWidth)
                    && int.TryParse(strHeight, NumberStyles.Any, CultureInfo.InvariantCulture, out int intHeight)
                    && intWidth > 0 && intHeight > 0)
            {
                // A default image always gets 16:9, even when square; otherwise 1920x1080 gives
                // 16:9, 500x500 gives 1:1 and 400x600 gives 2:3.
                if (intWidth > intHeight || FunctionProvider.CheckDefaultImage(imagePath))//16:9
                {
                    thumbnailRatioType = Types.ImageRatio.TYPE_16_9;
                    SearchLogger.Log("----- width:" + intWidth + " > height:" + intHeight + ",  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
                else if (intWidth == intHeight)//1: 1
                {
                    thumbnailRatioType = Types.ImageRatio.TYPE_1_1;
                    SearchLogger.Log("----- width:" + intWidth + " == height:" + intHeight + ",  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
                else//2:3
                {
                    thumbnailRatioType = Types.ImageRatio.TYPE_2_3;
                    SearchLogger.Log("----- width:" + intWidth + " <= height:" + intHeight + ",  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
            }
            else
            {
                // Any parse failure or non-positive size falls back to 16:9; the inner branch only
                // changes the log text.
                thumbnailRatioType = Types.ImageRatio.TYPE_16_9;//server data error or default image, show 16:9 image and keep image's aspect ratio
                if (FunctionProvider.CheckDefaultImage(imagePath))
                {
                    SearchLogger.Log("----- need stretch default image from server,  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
                else
                {
                    SearchLogger.Log("----- width or height from server is null or empty or 0,  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                }
            }
        }

        /// <summary>
        /// determine the type of image which would show
        /// </summary>
        /// <param name="imageData">image data with width and height</param>
        protected void CheckImageRatio(SafeJsonElement imageData)
        {
            SearchLogger.Log("----- imageData " + (string)imageData);
            // A null element leaves thumbnailRatioType at its current value.
            if (imageData == null)
            {
                SearchLogger.I("----- [\"poster\"]?[\"images\"] is null,  thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                return ;
            }
            // Reads the "width" and "height" keys and passes them on as strings.
            CheckImageRatio((string)imageData["width"], (string)imageData["height"]);
        }
    }
}
