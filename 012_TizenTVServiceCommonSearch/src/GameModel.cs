/*
 * Builds a game search item. It reads id, title, release date, first genre and rating from
 * content_info, then uses the square poster with 1:1 thumbnails, or else the regular poster with
 * 16:9, adding the thumbnail height to the URL. It fills up to three icons from game_hub_options
 * and sets a "+N" count for any remaining options. GetTtsText speaks the title and release date,
 * and adds a locked notice when the game-rating lock applies.
 */
using System;
using TextResources = SearchTextResources.TextResources;
using SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Data set class of the game.
    /// </summary>
    public class GameModel : BaseModel
    {
        public string gameId = "";

        /// <summary>
        /// Construct GameModel.
        /// </summary>
        /// <param name="model">Json object type data to parse.</param>
        public GameModel(SafeJsonElement model) : base(model)
        {
            // Games use view kind 13.
            itemViewType = 13;
            gameId = (string)model["content_info"]["id"];
            title = (string)model["content_info"]["title"];

            //[Game] genre  rating is title and description of title card
            //addtext[0] = year   addtext[1] = gerne  addtext[2] = rating
            addtext[0] = (string)model["content_info"]["release_date"];
            SearchLogger.Log("addtext[0] = " + addtext[0]);
            if (model["content_info"]["genres"] != null && model["content_info"]["genres"].IsArray && model["content_info"]["genres"].Count > 0)
            {
                // Only the first genre is shown, and only when genres is a non-empty array.
                addtext[1] = (string)model["content_info"]["genres"][0];
            }
            // The same rating feeds the lock check in GetTtsText and the display slot addtext[2].
            originalRatingValue = (string)model["content_info"]["rating"];
            addtext[2] = (string)model["content_info"]["rating"];
            imagePath = (string)model["content_info"]["poster"]["images"]["square_image_url"];

            if (!String.IsNullOrEmpty(imagePath))
            {
                // The height parameter is appended to the square URL as "&h=<height>".
                imagePath = imagePath + "&h=" + FunctionProvider.GetThumbnailImageHeight().ToString();
                thumbnailRatioType = Types.ImageRatio.TYPE_1_1;
            }
            else
            {
                // Without a square image, the regular poster URL gets the same height suffix and a
                // 16:9 shape.
                imagePath = (string)model["content_info"]["poster"]["images"]["url"] + "&h=" + FunctionProvider.GetThumbnailImageHeight().ToString();
                thumbnailRatioType = Types.ImageRatio.TYPE_16_9;
            }
            SafeJsonElement game_hub_options = model["game_hub_options"];
            if ( game_hub_options != null && game_hub_options.IsArray && game_hub_options.Count > 0)
            {
                var i = 0;
                // At most three icons are filled: five options fill logoIcon[0..2] and set
                // morecount to "+2", while three or fewer leave morecount null.
                for (; i < game_hub_options.Count && i < 3; i ++)
                {
                    logoIcon[i] = (string)game_hub_options[i]["poster"]["images"]["url"] + "&h=" + FunctionProvider.Instance.GetCPIconPixelSize().ToString();
                }
                if (game_hub_options.Count > i)
                {
                    morecount = "+" + (game_hub_options.Count - i).ToString();
                }
            }
        }

        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            // A null release date appends nothing, so the text can read "title, , ".
            ttsText.Append(addtext[0]);
            ttsText.Append(", ");

            //lock
            if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue))
            {
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(". ");
            }
            return ttsText.ToString();
        }
    }
}
