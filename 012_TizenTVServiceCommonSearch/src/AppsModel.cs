/*
 * Builds an application search-result item from the JSON element's "app_info" object. It fills the
 * base model's title, image path, thumbnail ratio and three extra text slots: category, age label
 * and a five-glyph star markup string. The constructor parses everything once. GetTtsText later
 * reads those fields, the private grade and the install state for appID to compose the spoken
 * description.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using TextResources = SearchTextResources.TextResources;
using System;

namespace Tizen.TV.Service.CommonSearch
{
    public class AppsModel : BaseModel
    {
        public string appID = "";
        /// <summary>
        /// Stays -1 when no evaluation score is present; GetTtsText treats any value above -1 as a
        /// rating worth speaking.
        /// </summary>
        private double grade = -1;

        public AppsModel(SafeJsonElement model) : base(model)
        {
            itemViewType = (int)ItemViewTypes.APP;
            if (model["app_info"] != null)
            {
                SafeJsonElement app_info = model["app_info"];

                appID = (string)app_info["id"];

                title = (string)app_info["title"];
                voiceTouchText = title;

                addtext[0] = (string)app_info["category"];
                
                imagePath = (string)app_info["poster"]["images"]["url"];
                if (TVStatusGetter.Instance.Is4KTV()) {
                    // On a 4K set, a "250x250" token in the poster URL becomes "448x448"; the
                    // null-conditional leaves a null path null.
                    imagePath = imagePath?.Replace("250x250", "448x448");
                }
                SearchLogger.Log("imagePath : " + imagePath);

                thumbnailRatioType = Types.ImageRatio.TYPE_1_1;

                if (app_info["age_limit"] != null)
                {
                    addtext[1] = (string)app_info["age_limit"];
                    SearchLogger.Log("----- app title=[" + title + "]'s age_limit=[" + addtext[1] + "]");
                    // An age limit of "0" becomes the localized all-ages label; any other value
                    // gets a plus sign, so "12" shows as "12+".
                    if (addtext[1] == "0")
                    {
                        addtext[1] = TextResources.Resources.COM_SID_ALL_AGES;
                    }
                    else
                    {
                        addtext[1] += "+";
                    }
                }

                if (app_info["evaluation_score"] != null)
                { //string to double
                    global::System.Globalization.NumberFormatInfo numFormat = new global::System.Globalization.NumberFormatInfo();
                    numFormat.NumberDecimalSeparator = ".";
                    grade = Convert.ToDouble((string)app_info["evaluation_score"], numFormat);
                    // Math.Round rounds midpoints to even, so 3.7 gives 4, 2.5 gives 2 and 3.5
                    // gives 4.
                    double count = Math.Round(grade);

                    string darkStar = "";
                    string lightStar = "";
                    // In reversed OSD mode the two markups swap and count becomes 5 - count, so a
                    // grade of 3.7 gives count 1: one 0x6629C5FF star, then four 0xFF29C5FF stars.
                    if (FunctionProvider.Instance.IsOSDReversed())
                    {
                        darkStar = " < color value = '0x6629C5FF' >\uF072</ color >";
                        lightStar = " <color value='0xFF29C5FF'>\uF072</color>";
                        count = 5 - count;
                    }
                    else
                    {
                        darkStar = " <color value='0xFF29C5FF'>\uF072</color>";
                        lightStar = " < color value = '0x6629C5FF' >\uF072</ color >";
                    }

                    addtext[2] = "";
                    // Exactly five glyphs are appended: positions below count get darkStar and the
                    // rest lightStar, so count 4 yields four darkStar then one lightStar.
                    for (int i = 0; i < 5; i++) 
                    {
                        if (i < count)
                            addtext[2] += darkStar;
                        else
                            addtext[2] += lightStar;
                    }

                    SearchLogger.Log("----- app title=[" + title + "]'s evaluation_score=[" + (string)app_info["evaluation_score"] + "], grade=[" + grade + "], count=[" + count + "], star=[" + addtext[2] + "]");

                }

            } //if (model["app_info"] != null)

        }

        /// <summary>
        /// Clears and refills the shared ttsText builder on each call: title, then category, age
        /// label and grade when present, each followed by a comma.
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
          
            ttsText.Append(title);
            ttsText.Append(", ");

            if (!string.IsNullOrEmpty(addtext[0]))
            {
                ttsText.Append(addtext[0]);
                ttsText.Append(", ");
            }

            if (!string.IsNullOrEmpty(addtext[1]))
            {
                ttsText.Append(addtext[1]);
                ttsText.Append(", ");
            }

            if (grade > -1)
            {
                ttsText.Append(grade.ToString());
                ttsText.Append(", ");
            }

            // A state of 0 adds nothing; any nonzero state adds the installed label, and state 2
            // also adds the locked label and a period for a pause.
            int appState = FunctionProvider.Instance.GetAppStateInfo(appID);
            if (appState != 0) 
            {
                ttsText.Append(TextResources.Resources.TV_SID_INSTALLED);
                ttsText.Append(", ");
                if (appState == 2)
                {
                    ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                    ttsText.Append(". "); // pause
                }
            }
            return ttsText.ToString();
        }
    }
}
