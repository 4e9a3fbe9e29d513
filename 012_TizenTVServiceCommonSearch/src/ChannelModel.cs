/*
 * Builds a channel search item from a JSON element. After the base constructor runs, it picks a
 * poster from "program" or else "umd_program", sets the channel logo with a default fallback, and
 * resizes the poster URL. For items of type "umd_channel", it also fills the title, rating fields
 * and air year from umd_program, and the channel number, name and schedule from umd_channel. The
 * item is flagged as upcoming when the current UTC time falls outside the schedule.
 * ParseChannelNumberString picks how to get the number from the tuner state, and GetTtsText joins
 * title, number, channel name and a locked notice for speech.
 */
using System;
using TextResources = SearchTextResources.TextResources;
using SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Data set class of the channel.
    /// </summary>
    public class ChannelModel : BaseModel
    {
        /// <summary>
        /// A copy of addtext[0] when umd_channel has a channel_name; empty otherwise.
        /// </summary>
        public string channelName = "";

        /// <summary>
        /// Construct ChannelModel.
        /// </summary>
        /// <param name="model">Json object type data to parse.</param>
        public ChannelModel(SafeJsonElement model) : base(model)
        {
            // The "program" poster takes priority over "umd_program"; posterObj stays null when
            // neither has one.
            SafeJsonElement posterObj = null;
            if (model["program"]["poster"] != null)
            {
                posterObj = model["program"]["poster"];
            }
            else if (model["umd_program"]["poster"] != null)
            {
                posterObj = model["umd_program"]["poster"];
            }
            // Logo slot 0 comes from the umd_channel poster URL and is replaced by the default
            // channel logo when null or empty.
            logoIcon[0] = (string)model["umd_channel"]["poster"]["images"]["url"];
            if (String.IsNullOrEmpty(logoIcon[0]))
            {
                logoIcon[0] = ResourceManager.GetIconSearchCHDefaultLogo();
            }
            
            if (posterObj != null && posterObj["images"] != null && posterObj["images"]["url"] != null)
            {
                // imagePath must hold the substituted URL before CheckImageRatio runs, because
                // that method checks it for the default image; the ratio is classified before the
                // URL is resized.
                imagePath = posterObj["images"]["url"].ToString().Replace("%02d", posterObj["images"]["index"][0].ToString());
                CheckImageRatio(posterObj["images"]);
                imagePath = ResziePosterUrl(imagePath);
            }

            // Every channel item uses view kind 3, whatever its type.
            itemViewType = 3;
            // Only "umd_channel" items get title, rating, year, number and schedule; other types
            // keep empty defaults, including an empty voiceTouchText.
            if (type == "umd_channel")
            {
                if (model["umd_program"] != null)
                {
                    title = (string)model["umd_program"]["title"];
                    if (model["umd_program"]["rating"] != null)
                    {
                        string rating = (string)model["umd_program"]["rating"];
                        SearchLogger.I($"[{SystemSettingsWrapper.Instance.GetCountrycode()}], content: [{title}]'s rating = [{rating}]");
                        // Rating order: "rating" is taken first, and a non-blank string in
                        // parental_rating_text later overrides it. For example, rating "TV-14"
                        // with text "16" leaves "16" in addtext[1].
                        originalRatingValue = rating;
                    }
                    else
                    {
                        SearchLogger.I($"[{SystemSettingsWrapper.Instance.GetCountrycode()}], content: [{title}]'s channelRating = [NULL]");
                        originalRatingValue = "";
                    }

                    if (model["umd_program"]["parental_rating_multi"].IsObject)
                    {
                        // The multi-rating object is kept as a JSON string so the lock checks can
                        // evaluate it later.
                        originalMultiRatingJsonString = model["umd_program"]["parental_rating_multi"].ToPrettyJsonString();
                        SearchLogger.I("originalMultiRatingJsonString = " + originalMultiRatingJsonString);
                    }
                    if (model["umd_program"]["parental_rating_text"].IsString && !string.IsNullOrWhiteSpace((string)model["umd_program"]["parental_rating_text"]))
                    {
                        originalRatingValue = (string)model["umd_program"]["parental_rating_text"];
                        SearchLogger.I("originalRatingValue = " + originalRatingValue);
                    }
                    addtext[1] = originalRatingValue;
                    
                    //channel: original_air_date + separator + channel_name
                    if (model["umd_program"]["original_air_date"] != null)
                    {
                        string air_date = (string)model["umd_program"]["original_air_date"];
                        // Takes the first four characters as the year only when the date is longer
                        // than four characters: "2021-05-03" gives "2021", while a bare "2021"
                        // leaves addtext[2] unset.
                        if (!string.IsNullOrEmpty(air_date) && air_date.Length > 4)
                        {
                            addtext[2] = air_date.Substring(0, 4);//year
                        }
                    }
                }
                if (model["umd_channel"] != null)
                {
                    var channel = model["umd_channel"];
                    // ParseChannelNumberString reads rawData, which the base constructor has
                    // already set.
                    channeNo = ParseChannelNumberString();
                    if (channel["channel_name"] != null)
                    {
                        addtext[0] = (string)channel["channel_name"];
                        channelName = addtext[0];
                    }
                    //time
                    if (channel["schedule"] != null)
                    {
                        var scheduleObj = channel["schedule"];
                        endTime = (string)scheduleObj["end_time"];
                        startTime = (string)scheduleObj["start_time"];

                        // The current UTC time is formatted and parsed back so it is compared in
                        // the same form as the schedule strings.
                        var cur = TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ");
                        var curTime = TimeMgr.ConvertStringToUTCTime(cur);
                        var start = TimeMgr.ConvertStringToUTCTime(startTime);
                        var end = TimeMgr.ConvertStringToUTCTime(endTime);
                        SearchLogger.Log("----- schedule = " + (string)scheduleObj);
                        SearchLogger.Log("-----item_startT[" + startTime + "], curTime[" + TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ") + "], endTime[" + endTime + "]");
                        SearchLogger.Log("-----startT[" + start + "], curT[" + curTime + "], endT[" + end + "]");
                        // With a 10:00–11:00 schedule, times of 09:30 or 11:00 set isUpcomming,
                        // while 10:30 leaves it false.
                        if (curTime < start || curTime >= end)
                        {
                            isUpcomming = true;
                        }
                    }
                }
            }

            // The voice-touch text is the title, which stays empty for non-umd_channel items.
            voiceTouchText = title;
        }

        /// <summary>
        /// Create channel number string.
        /// </summary>
        /// <returns>Concacted string for major and minor channel number.</returns>
        private string ParseChannelNumberString()
        {
            // Stays empty when the triplet lookup finds no service id or throws.
            string cNumber = "";

            string channelType = Tuning.Instance.GetChannelType();
            // Three paths: triplet-capable RF tuning maps the source id to a service and uses its
            // major number; non-RF reads channel_number from the JSON; RF without triplet support
            // looks the number up by source id.
            if (TVStatusGetter.Instance.IsTripletSupported() && channelType == "RF")
            {
                string sourceId = (string)rawData["umd_channel"]["source_id"];
                SearchLogger.Log("sourceID : " + sourceId);

                try
                {
                    string serviceId = Tuning.Instance.GetTCServiceIdByProgramSourceID(sourceId);
                    if (serviceId != "")
                    {
                        TuneWrapper.Instance.GetMajroAndMinor(serviceId, out int major, out int minor);
                        // Only the major number goes into the result; the minor number is just
                        // logged.
                        cNumber = major.ToString();
                        SearchLogger.E("MAJOR = " + major.ToString() + " MINOR = " + minor.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Lookup failures are logged and swallowed, so construction continues with an
                    // empty number.
                    SearchLogger.E(ex.Message);
                }
            }
            else if (channelType != "RF")
            {
                cNumber = (string)rawData["umd_channel"]["channel_number"];
            }
            else
            {
                cNumber = Tuning.Instance.GetUMDChannelNumberBySourceID((string)rawData["umd_channel"]["source_id"]);
            }

            // The number is inserted into the localized channel text template.
            return CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, cNumber);
        }

        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            // The order is title, channel number, channel name, then the locked notice; each part
            // ends with ", " and the notice ends with ". ".
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");

            if (channeNo.Length > 0)
            {
                ttsText.Append(channeNo);
                ttsText.Append(", ");
            }
            if (!String.IsNullOrEmpty(addtext[0]))
            {
                ttsText.Append(addtext[0]);
                ttsText.Append(", ");
            }
            //lock
            if (ParentLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue) || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(originalMultiRatingJsonString))
            {
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(". ");
            }
            return ttsText.ToString();
        }
    }
}
