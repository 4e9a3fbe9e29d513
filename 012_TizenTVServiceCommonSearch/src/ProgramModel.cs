/*
 * Turns one search-result JSON record into a displayable program item by reading its
 * "umd_program", "umd_vods" and "umd_channels" parts. The one-argument constructor first
 * classifies the record (CheckUmdVods, then CheckUmdChannels) into an availability type. As side
 * effects, that step stores channelNumber, channelIcon, channelIndex, startTime and endTime, which
 * ParseProgramData then reads to fill the title, rating, logos, price and name slots. GetTtsText
 * later turns those filled fields into one spoken summary string. Small Recent* subclasses reuse
 * the base parsing and only replace the item view type, and SearchOptionModel is a plain data
 * holder.
 */
using System.Linq;
using System.Text.Json;
using Tizen.TV.System;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Using program module
    /// </summary>
    public class ProgramModel : BaseModel
    {
        /// <summary>
        /// Chooses which branches run in ParseProgramData and GetTtsText. It comes from the
        /// two-argument constructor or is computed by CheckAvailableForProgram.
        /// </summary>
        public CommonDefine.ProgramAvailableType availableType;
        /// <summary>
        /// Set by CheckDVBEpgTunAble or CheckEpgTunAble for each channel they accept. At the end of
        /// CheckUmdChannels it is replaced by the number of the last on-air channel seen, or null
        /// when none is on air.
        /// </summary>
        private string channelNumber;
        /// <summary>
        /// Poster URL of the last on-air channel accepted in CheckUmdChannels. It stays null when
        /// no channel qualifies, which makes the logo code fall back to other sources.
        /// </summary>
        private string channelIcon;
        /// <summary>
        /// Index into "umd_channels" of the last accepted on-air channel. ParseProgramData reads
        /// the channel name at this index, and it stays 0 if CheckUmdChannels never accepts a
        /// channel.
        /// </summary>
        public int channelIndex;
        public string contentID = "";
        public string programCpAppId = "";
        public string programDeeplinkUrl = "";
        public string programCpName = "";
        /// <summary>
        /// These two TTS fields are filled by the channel branches of ParseProgramData but read
        /// only in the ONE_CHANNEL branch of GetTtsText.
        /// </summary>
        private string ttschannelnum = "";
        private string ttschannelname = "";
        public string channelName = "";
        /// <summary>
        /// Three name slots that line up with logoIcon indices in the multi layout. Slot 0 may hold
        /// the on-air channel name and the remaining slots hold CP app names; GetTtsText skips
        /// empty slots.
        /// </summary>
        public string[] displayedNameList = new string[3];

        /// <summary>
        /// constructor of the new instance
        /// </summary>
        /// <param name="model">JsonElement</param>
        /// <param name="programType">ProgramAvailableType</param>
        public ProgramModel(SafeJsonElement model, CommonDefine.ProgramAvailableType programType)
        : base(model)
        {
            // Classification is skipped here, so channelNumber and channelIcon stay null and
            // channelIndex stays 0 unless the caller has set them.
            availableType = programType;
            ParseProgramData(model);
        }

        /// <summary>
        /// constructor of the new instance
        /// </summary>
        /// <param name="model">JsonElement</param>
        public ProgramModel(SafeJsonElement model)
        : base(model)
        {
            // Classification has to run before parsing, because parsing reads availableType,
            // channelIndex, channelIcon, channelNumber and the on-air times set during it. On
            // false, only the base model data is kept and availableType stays NONE.
            if (!CheckAvailableForProgram(model))
            {
                return;
            }
            ParseProgramData(model);
        }

        /// <summary>
        /// Works in two stages: program metadata first, then logo, price and name slots chosen by
        /// availableType. ONE_CP_MORE_OPTION passes through both the single-CP block and the multi
        /// block, and the later block wins for itemViewType and logoIcon[0].
        /// </summary>
        private void ParseProgramData(SafeJsonElement model)
        {
            //prase umd_program data
            if (model["umd_program"] != null)
            {
                title = ((string)model["umd_program"]["title"]);
                // Voice-touch matching uses the same text as the displayed title.
                voiceTouchText = title;

                // Only the first genre entry is used, and only when the array is non-empty and
                // that entry has a name.
                if ((model["umd_program"]["genres"] != null) && (model["umd_program"]["genres"].IsArray) && (model["umd_program"]["genres"].Count > 0) &&
                    (model["umd_program"]["genres"][0]["name"] != null))
                {
                    genre = (string)model["umd_program"]["genres"][0]["name"];
                }

                if ((model["umd_program"]["rating"] != null))
                {
                    string strRating = (string)model["umd_program"]["rating"];
                    SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [" + strRating + "]");

                    // This plain rating can still be replaced below by a non-blank
                    // "parental_rating_text".
                    originalRatingValue = strRating;
                }
                else
                {
                    SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [NULL]");
                    originalRatingValue = string.Empty;
                }

                if (model["umd_program"]["parental_rating_multi"].IsObject == true)
                {
                    // The multi-country rating is kept as JSON text so that GetTtsText can pass it
                    // to the adult-lock check.
                    originalMultiRatingJsonString = model["umd_program"]["parental_rating_multi"].ToPrettyJsonString();
                }
                if (model["umd_program"]["parental_rating_text"].IsString == true)
                {
                    string strTextRating = (string)model["umd_program"]["parental_rating_text"];
                    if (string.IsNullOrWhiteSpace(strTextRating) == false)
                    {
                        // A non-blank text rating takes priority over the plain "rating" value; a
                        // blank or whitespace text keeps the earlier value.
                        originalRatingValue = strTextRating;
                    }
                }

                // Assigned after the override so the displayed rating and the TTS rating agree.
                addtext[1] = originalRatingValue;

                if (model["umd_program"]["original_air_date"] != null)
                {
                    string _tmpOriAirDate = (string)model["umd_program"]["original_air_date"];
                    // Keeps only the first four characters as a year: "2019-05-03" gives "2019". A
                    // value of exactly four characters such as "2019" fails the length check and
                    // is skipped.
                    if (string.IsNullOrEmpty(_tmpOriAirDate) == false && _tmpOriAirDate.Length > 4)
                    {
                        addtext[2] = _tmpOriAirDate.Substring(0, 4);
                    }
                }

                if ((model["umd_program"]["scores"] != null) && model["umd_program"]["scores"].IsArray && model["umd_program"]["scores"].Count > 0 && (model["umd_program"]["scores"][0] != null))
                {
                    if (model["umd_program"]["scores"][0]["score"] != null)
                    {
                        // Appends a fixed out-of-ten suffix, for example score "7.8" becomes
                        // "7.8/10".
                        imdbScore = (string)model["umd_program"]["scores"][0]["score"] + "/10";
                    }
                    if (model["umd_program"]["scores"][0]["image"]["url"] != null)
                    {
                        imdbUrl = (string)model["umd_program"]["scores"][0]["image"]["url"];
                    }
                }

                imagePath = (string)model["umd_program"]["poster"]["images"]["url"];
                // The ratio check runs on the images element before the URL is resized, so it sees
                // the source data rather than the rewritten URL.
                CheckImageRatio(model["umd_program"]["poster"]["images"]);
                imagePath = ResziePosterUrl(imagePath);

                contentID = ((string)model["umd_program"]["id"]);
            }

            // Default view type. The channel and multi branches below replace it.
            itemViewType = CommonDefine.ItemViewType.Kbeauty2;

            SearchLogger.Log("-----availableType=[" + availableType + "]");
            // Single-CP layout: the logo, app id, name, deeplink, price, quality and HDR badge all
            // come from the first VOD and its first option.
            if (availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION || availableType == CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION)
            {
                if (model["umd_vods"][0] != null)
                {
                    // Appends "&h=" plus the configured CP icon pixel size to the poster URL to
                    // request a sized logo.
                    logoIcon[0] = (string)model["umd_vods"][0]["poster"]["images"]["url"] + "&h=" + FunctionProvider.Instance.GetCPIconPixelSize();
                    SearchLogger.Log("-----logoIcon : " + logoIcon[0]);

                    programCpAppId = (string)model["umd_vods"][0]["app_id"];
                    SearchLogger.Log("-----programCpAppId : " + programCpAppId);

                    programCpName = (string)model["umd_vods"][0]["app_name"];
                    SearchLogger.Log("-----programCpName : " + programCpName);


                    // Only the first option is read; any other options are ignored here.
                    if (model["umd_vods"][0]["options"][0] != null)
                    {
                        programDeeplinkUrl = (string)model["umd_vods"][0]["options"][0]["deeplink"];

                        SearchLogger.Log("-----programDeeplinkUrl : " + programDeeplinkUrl);

                        string itemLicense = "";
                        if (model["umd_vods"][0]["options"][0]["license"] != null)
                        {
                            itemLicense = (string)model["umd_vods"][0]["options"][0]["license"];
                        }
                        SearchLogger.Log("-----item license Info : " + itemLicense);

                        // Maps the license keyword to a localized label. Any other keyword, or a
                        // missing license (empty string), leaves price unchanged.
                        switch (itemLicense)
                        {
                            case "free":
                                price = TextResources.Resources.COM_SID_FREE_M_FREE;
                                break;
                            case "rental":
                                price = TextResources.Resources.COM_TV_SID_RENT;
                                break;
                            case "purchase":
                                price = TextResources.Resources.TV_SID_PURCHASE;
                                break;
                            case "subscription":
                                price = TextResources.Resources.TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION;
                                break;
                            case "authentication":
                                price = TextResources.Resources.TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN;
                                break;
                        }
                        SearchLogger.Log("-----item price Info : " + price);


                        if (model["umd_vods"][0]["options"][0]["quality"] != null)
                        {
                            // Slot 3 carries the quality text; GetTtsText reads it back from the
                            // same slot.
                            addtext[3] = ((string)model["umd_vods"][0]["options"][0]["quality"]);
                        }
                        SearchLogger.Log("-----item quality Info : " + addtext[3]);

                        if (model["umd_vods"][0]["options"][0]["attributes"].IsArray && (model["umd_vods"][0]["options"][0]["attributes"].Count > 0) &&
                            (model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"] != null))
                        {
                            // A non-empty hdr10Url is what makes GetTtsText announce HDR10+.
                            hdr10Url = (string)model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"];
                        }
                    }
                }
            }
            // Single on-air channel layout. The logo priority is the on-air channel icon, then
            // whatever logoIcon[0] already holds, then the default channel logo.
            if (availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
            {
                itemViewType = CommonDefine.ItemViewType.KbeautyOnChannel;
                if (!string.IsNullOrEmpty(channelIcon))
                {
                    logoIcon[0] = channelIcon;
                }

                if (string.IsNullOrEmpty(logoIcon[0]))
                { // default channel logo
                    logoIcon[0] = ResourceManager.GetIconSearchCHDefaultLogo();
                }

                //display channel number
                channeNo = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, channelNumber, null);
                // The same localized "channel N" text built from channelNumber is reused for
                // speech.
                ttschannelnum = channeNo;

                // channelIndex points at the channel CheckUmdChannels found on air, so the name
                // shown belongs to that channel.
                if (model["umd_channels"][channelIndex]["channel_name"] != null)
                {
                    addtext[0] = ((string)model["umd_channels"][channelIndex]["channel_name"]);
                    ttschannelname = addtext[0];
                    channelName = addtext[0];
                }

                SearchLogger.Log("-----" + title + ", " + addtext[0] + ", umd_channels=[" + (string)model["umd_channels"] + "]");

            }

            // Multi layout for several VODs or channels, also entered by ONE_CP_MORE_OPTION after
            // the single-CP block above.
            if (availableType == CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS || availableType == CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION)
            {
                itemViewType = CommonDefine.ItemViewType.KbeautyMulti;
                // With no usable VOD list, only the channel logo and name are set and the method
                // returns early, so morecount and the other slots stay unset.
                if (model["umd_vods"] == null || (model["umd_vods"]).IsArray == false || (model["umd_vods"].Count == 0))
                {
                    if (!string.IsNullOrEmpty(channelIcon))
                    {
                        logoIcon[0] = channelIcon;
                    }

                    if (string.IsNullOrEmpty(logoIcon[0]))
                    { // default channel logo
                        logoIcon[0] = ResourceManager.GetIconSearchCHDefaultLogo();
                    }
                    ttschannelnum = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, channelNumber, null);

                    if (model["umd_channels"][channelIndex]["channel_name"] != null)
                    {
                        ttschannelname = ((string)model["umd_channels"][channelIndex]["channel_name"]);
                        displayedNameList[0] = (string)model["umd_channels"][channelIndex]["channel_name"];
                    }
                    return;
                }
                // j is the next free logo/name slot and is capped at 3 by the loop below, matching
                // the size of displayedNameList.
                int j = 0;

                // startTime and endTime are set only when IsOnAirChannel matched a schedule, so an
                // on-air channel claims slot 0 ahead of the VOD apps.
                if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
                {
                    if (!string.IsNullOrEmpty(channelIcon))
                    {
                        logoIcon[j] = channelIcon;
                    }
                    if (string.IsNullOrEmpty(logoIcon[0]))
                    { // default channel logo
                        logoIcon[0] = ResourceManager.GetIconSearchCHDefaultLogo();
                    }
                    ++j;
                    ttschannelnum = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, channelNumber, null);

                    if (model["umd_channels"][channelIndex]["channel_name"] != null)
                    {
                        ttschannelname = ((string)model["umd_channels"][channelIndex]["channel_name"]);
                        displayedNameList[0] = (string)model["umd_channels"][channelIndex]["channel_name"];
                    }
                }

                if (model["umd_vods"] != null && model["umd_vods"].IsArray)
                {
                    int i = 0;
                    // i walks the VOD list and j walks the slots, and the loop stops when either
                    // runs out. For example, with a channel on air (j = 1) and 4 VODs, VODs 0 and
                    // 1 fill slots 1 and 2, and the loop ends with i = 2.
                    for (; i < model["umd_vods"].Count && j < 3; ++j, ++i)
                    {
                        SearchLogger.Log("-----logoindex[" + j + "]");

                        logoIcon[j] = (string)model["umd_vods"][i]["poster"]["images"]["url"] + "&h=" + FunctionProvider.Instance.GetCPIconPixelSize();
                        displayedNameList[j] = (string)model["umd_vods"][i]["app_name"];
                    }
                    if (model["umd_vods"].Count > i)
                    {
                        // Counts the VODs that got no slot: continuing the example, 4 − 2 gives
                        // "+2".
                        morecount = "+" + (model["umd_vods"].Count - i).ToString();
                    }
                    // The HDR badge comes only from the first option of the first VOD, with each
                    // level of nesting checked first.
                    if ((model["umd_vods"].Count > 0) && (model["umd_vods"][0]["options"].IsArray) && (model["umd_vods"][0]["options"].Count > 0) &&
                        (model["umd_vods"][0]["options"][0]["attributes"].IsArray) && (model["umd_vods"][0]["options"][0]["attributes"].Count > 0) &&
                        (model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"] != null))
                    {
                        hdr10Url = (string)model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"];
                    }
                }
            }
        }//end method: ParseProgramData

        /// <summary>
        /// Resets the type to NONE, lets the VOD check set a CP type, then lets the channel check
        /// set ONE_CHANNEL or MORE_CP_OR_CHANNELS. It returns false when the record ends up with no
        /// type.
        /// </summary>
        private bool CheckAvailableForProgram(SafeJsonElement model)
        {
            SearchLogger.Log("-----TITLE----------------------------------------[" + (string)model["umd_program"]["title"] + "]");

            availableType = CommonDefine.ProgramAvailableType.NONE;

            // With neither list present nothing can be offered, so the channel checks and their
            // tuner lookups are skipped.
            if (model["umd_vods"] == null && model["umd_channels"] == null)
            {
                SearchLogger.Log("umd_vods == null && umd_channels == null, availableType = " + availableType);
                return false;
            }

            // The order matters: CheckUmdChannels reads the type set here to choose between
            // ONE_CHANNEL and MORE_CP_OR_CHANNELS.
            CheckUmdVods(model["umd_vods"]);

            CheckUmdChannels(model);

            SearchLogger.Log("-----availableType = " + availableType);
            if (availableType == CommonDefine.ProgramAvailableType.NONE)
            {
                return false;
            }

            return true;
        } //end method: CheckAvailableForProgram

        /// <summary>
        /// One VOD with exactly one option gives ONE_CP_ONE_OPTION. One VOD with no options array
        /// or a different option count gives ONE_CP_MORE_OPTION. More than one VOD gives
        /// MORE_CP_OR_CHANNELS. A missing, non-array or empty list, or a null first entry, leaves
        /// the type unchanged.
        /// </summary>
        private void CheckUmdVods(SafeJsonElement umd_vods)
        {
            int count = 0;

            if (umd_vods != null)
            {
                if (umd_vods.IsArray)
                {
                    if (umd_vods.Count > 0)
                    {
                        count = umd_vods.Count;
                        SearchLogger.Log("-----umd_vods Count: " + umd_vods.Count);
                        if (count == 1)
                        {
                            if (umd_vods[0] != null)
                            {
                                SearchLogger.Log("-----umd_vods=app_name: " + (string)umd_vods[0]["app_name"]);

                                if (umd_vods[0]["options"] != null && (umd_vods[0]["options"].IsArray) && umd_vods[0]["options"].Count == 1)
                                {
                                    availableType = CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION;

                                    SearchLogger.Log("-----programType = " + availableType);
                                    return;
                                }

                                availableType = CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION;
                                SearchLogger.Log("-----programType = " + availableType);
                            }
                        }
                        else if (count > 1)
                        {
                            availableType = CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS;
                            SearchLogger.Log("-----programType = " + availableType);
                        } //end if count == 1
                    } //end if count > 0
                }  //end if umd_vods
            }
        } //end method: CheckUmdVods

        /// <summary>
        /// Counts how many listed channels are both tunable and currently on air, stopping at two,
        /// and updates the type from that count.
        /// </summary>
        private void CheckUmdChannels(SafeJsonElement model)
        {
            if (model["umd_channels"] == null || model["umd_channels"].IsArray == false)
            {
                SearchLogger.Log("umd_channels == null or is not array, availableType = " + availableType);
                return;
            }

            // Without a valid remote content configuration, channels are ignored and the type from
            // the VOD check stands.
            if (Tuning.Instance.remoteContentConfig == null || Tuning.Instance.remoteContentConfig.AntennaMode == TVServiceContext.EnRemoteAntennaMode.REMOTE_INVALID)
            {
                SearchLogger.Log("remoteContentConfig error, availableType = " + availableType);
                return;
            }

            int onAirChannelCount = 0;
            string onAirChannelNumber = null;

            // Each channel that passes both checks overwrites channelIcon, channelIndex and
            // onAirChannelNumber. The loop breaks at the second one, since two on-air channels
            // already decide the result.
            for (int i = 0; i < model["umd_channels"].Count; ++i)
            {
                SafeJsonElement umdChannel = model["umd_channels"][i];
                SearchLogger.Log(umdChannel.ToPrettyJsonString());
                // Tunning Model Check
                // ANTENNA : DTV / ATV / CATV & SAT
                if (TVStatusGetter.Instance.IsTripletSupported() == true && Tuning.Instance.GetChannelType() == "RF")
                {
                    // ANTENNA : ATV
                    // patch: use service id to check
                    bool isRFChannel = CheckDVBEpgTunAble(umdChannel);

                    if (isRFChannel == true)
                    {
                        // Tunability is checked first because it sets channelNumber, which is then
                        // copied as the on-air number.
                        var isOnAir = IsOnAirChannel(umdChannel);
                        if (isOnAir == false)
                        {
                            continue;
                        }

                        channelIcon = (string)umdChannel["poster"]["images"]["url"];
                        channelIndex = i;
                        onAirChannelNumber = channelNumber;

                        if (++onAirChannelCount > 1)
                        {
                            // if umd contains more on_air channels, no need check remain channels' shedule
                            SearchLogger.Log("-----umd_channels contains more on_air channels, no need check remain channels' shedule");
                            break;
                        }
                    }

                }
                // ANTENNA : DTV / ATV / CATV & SAT
                else
                {
                    // Short-circuit order matters: IsOnAirChannel runs only for tunable channels,
                    // so startTime and endTime come only from such channels.
                    if (CheckEpgTunAble(umdChannel) == true &&
                         IsOnAirChannel(umdChannel) == true)
                    {
                        channelIcon = (string)umdChannel["poster"]["images"]["url"];
                        channelIndex = i;
                        onAirChannelNumber = channelNumber;

                        if (++onAirChannelCount > 1)
                        {
                            // if umd contains more on_air channels, no need check remain channels' shedule
                            SearchLogger.Log("-----umd_channels contains more on_air channels, no need check remain channels' shedule");
                            break;
                        }
                    } //end if onAirKnown is true
                }
            } //end for umd_channels
            // The shared channelNumber may have been overwritten by channels that were rejected,
            // so it is restored to the number of the last on-air channel, or null when none was
            // found.
            channelNumber = onAirChannelNumber;

            SearchLogger.Log("----- umd_channels contains [" + onAirChannelCount + "] on_air channel(s)");

            if (onAirChannelCount > 0)
            {
                // ONE_CHANNEL needs no VOD type and exactly one on-air channel. Otherwise any
                // on-air channel gives MORE_CP_OR_CHANNELS; for example, one VOD with one option
                // plus one on-air channel yields MORE_CP_OR_CHANNELS.
                if (availableType == CommonDefine.ProgramAvailableType.NONE && onAirChannelCount == 1)
                {
                    SearchLogger.Log("-----availableType = " + CommonDefine.ProgramAvailableType.ONE_CHANNEL);
                    availableType = CommonDefine.ProgramAvailableType.ONE_CHANNEL;
                    return;
                }
                else
                {
                    SearchLogger.Log("-----availableType = " + CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS);
                    availableType = CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS;
                    return;
                }
            }
        } //end method: CheckUmdChannels

        /// <summary>
        /// Returns true at the first schedule whose [start, end) range contains the current UTC
        /// time, and records that slot's times in startTime and endTime. A slot ending exactly now
        /// does not count.
        /// </summary>
        private bool IsOnAirChannel(SafeJsonElement umd_channel)
        {
            if (umd_channel["schedules"] != null && umd_channel["schedules"].IsArray && umd_channel["schedules"][0] != null)
            {
                SearchLogger.Log("----- schedules " + (string)umd_channel["schedules"]);
                for (int j = 0; j < umd_channel["schedules"].Count; ++j)
                {
                    string item_endT = (string)umd_channel["schedules"][j]["end_time"];
                    string item_startT = (string)umd_channel["schedules"][j]["start_time"];
                    // The current time is formatted and parsed through the same converter as the
                    // schedule strings, so all three values are compared on one scale.
                    string curTime = TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ");

                    long curT = TimeMgr.ConvertStringToUTCTime(curTime);
                    long startT = TimeMgr.ConvertStringToUTCTime(item_startT);
                    long endT = TimeMgr.ConvertStringToUTCTime(item_endT);
                    SearchLogger.Log("-----item_startT[" + item_startT + "], curTime[" + curTime + "], item_endT[" + item_endT + "]");
                    SearchLogger.Log("-----startT[" + startT + "], curT[" + curT + "], endT[" + endT + "]");
                    if (curT >= startT && curT < endT)
                    {
                        startTime = item_startT;
                        endTime = item_endT;
                        return true;
                    }
                } //end for umd_channels.schedules
            } //end umd_channels.schedules != null

            return false;
        } //end method: IsOnAirChannel

        /// <summary>
        /// Maps "source_id" to a tuner service id. An empty id returns false; otherwise the major
        /// number becomes channelNumber. Exceptions from the lookup are logged, and the method then
        /// returns true with channelNumber left as it was.
        /// </summary>
        private bool CheckDVBEpgTunAble(SafeJsonElement model)
        {
            SearchLogger.Log("in");

            if (model["source_id"] == null)
            {
                return false;
            }
            string sourceID = (string)model["source_id"];
            SearchLogger.Log("sourceID : " + sourceID);

            // in MX device, may cause error for sourceID not existed crash.
            try
            {
                string tcServiceID = Tuning.Instance.GetTCServiceIdByProgramSourceID(sourceID);
                if (tcServiceID == "")
                {
                    return false;
                }
                int major, minor;
                TuneWrapper.Instance.GetMajroAndMinor(tcServiceID, out major, out minor);
                channelNumber = major.ToString();
                SearchLogger.E("MAJOR = " + major.ToString() + " MINOR = " + minor.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.E(e.Message);
            }

            return true;
        } //end method: CheckDVBEpgTunAble

        /// <summary>
        /// On a non-RF channel type, the channel number in the JSON is used as-is and tunability is
        /// not checked. On RF, the number is looked up by source id, and an empty result means not
        /// tunable.
        /// </summary>
        private bool CheckEpgTunAble(SafeJsonElement model)
        {
            SearchLogger.Log("in");
            if (Tuning.Instance.GetChannelType() != "RF") // patch mx
            {
                if (string.IsNullOrEmpty((string)model["channel_number"]))
                {
                    SearchLogger.Log("NOT RF! No ChNum! Return False!");
                    return false;
                }
                SearchLogger.Log("NOT RF! No need to check tunable, set ch num, return true");
                channelNumber = (string)model["channel_number"];
                return true;
            }

            if (model["source_id"] == null)
            {
                SearchLogger.Log("channel source_id error");
                return false;
            }
            string sourceID = model["source_id"].ToString();
            SearchLogger.Log("checked sourceID in tunable list, sourceID = " + sourceID);

            channelNumber = Tuning.Instance.GetUMDChannelNumberBySourceID(sourceID);
            if (string.IsNullOrEmpty(channelNumber))
            {
                return false;
            }

            return true;
        } //end method: CheckEpgTunAble

        /// <summary>
        /// Builds a comma-separated sentence: the title, then a part that depends on the type, then
        /// rating, year, quality, HDR10+, IMDb score and a locked notice. Each piece is followed by
        /// ", ", so the result ends with a separator.
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");

            // ONE_CP_MORE_OPTION is spoken as a single CP with its price, even though
            // ParseProgramData gives it the multi layout.
            if (availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION || availableType == CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION)
            {
                ttsText.Append(programCpName);
                ttsText.Append(", ");
                if (!string.IsNullOrEmpty(price))
                {
                    ttsText.Append(price);
                    ttsText.Append(", ");
                }
            }
            else if (availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
            {
                ttsText.Append(ttschannelnum);
                ttsText.Append(", ");
                ttsText.Append(ttschannelname);
                ttsText.Append(", ");
            }
            else if (availableType == CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS)
            {
                // Empty name slots are skipped, so speech follows only the slots the parse filled.
                for (int i = 0; i < displayedNameList.Length; i++)
                {
                    if (!string.IsNullOrEmpty(displayedNameList[i]))
                    {
                        ttsText.Append(displayedNameList[i]);
                        ttsText.Append(", ");
                    }
                }
                if (!string.IsNullOrEmpty(morecount))
                {
                    // morecount already carries a leading "+", so this reads as, for example, "+2
                    // more".
                    ttsText.Append(morecount + " more");
                    ttsText.Append(", ");
                }
            }
            if (!string.IsNullOrEmpty(originalRatingValue))
            {
                ttsText.Append(originalRatingValue);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(addtext[2]))
            {
                ttsText.Append(addtext[2]);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(addtext[3]))
            {
                ttsText.Append(addtext[3]);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(hdr10Url))
            {
                ttsText.Append(TextResources.Resources.TV_SID_SEARCH_CBJUL_HDR10_PLUS);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(imdbScore))
            {
                ttsText.Append(TextResources.Resources.TV_SID_HOME_CDJUL_IMDB_RATING + " " + imdbScore);
                ttsText.Append(", ");
            }
            // The item is announced as locked when either the single rating value or the
            // multi-country rating JSON triggers the adult-lock check.
            if ((ParentLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue) == true) || (ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(originalMultiRatingJsonString) == true))
            {
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(", ");
            }
            return ttsText.ToString();
        }//end method: GetTtsText
    }//end class: ProgramModel

    internal class RecentAppsModel : AppsModel
    { // view type must match to RecentBaseModel.cs
        public RecentAppsModel(SafeJsonElement model)
            : base(model)
            {
                // The base constructor runs first and sets its own view type; this line then
                // replaces it.
                itemViewType = CommonDefine.ItemViewType.CPRecent;
            }
    }

    internal class RecentGameModel : GameModel
    { // view type must match to RecentBaseModel.cs
        public RecentGameModel(SafeJsonElement model)
            : base(model)
            {
                itemViewType = CommonDefine.ItemViewType.GameRecent;
            }
    }

    internal class RecentLifeStyleModel : LifeStyleModel
    { // view type must match to RecentBaseModel.cs
        public RecentLifeStyleModel(SafeJsonElement model)
            : base(model)
            {
                    itemViewType = CommonDefine.ItemViewType.LifeStyleRecent;
            }
    }

    internal class RecentProgramModel : ProgramModel
    { // view type must match to RecentBaseModel.cs
        public RecentProgramModel(SafeJsonElement model)
            : base(model)
            {
                    // The base one-argument constructor still classifies and parses the record;
                    // only the view type chosen there is replaced.
                    itemViewType = CommonDefine.ItemViewType.ContentRecent;
            }
    }

    /// <summary>
    /// define the model for a new Category option data structure and a new information pack
    /// </summary>
    internal class SearchOptionModel
    {
        ///type one or two
        public int viewType;
        /// name of the category
        public string name;
        public string imageUrl;
        public string text;

    }//end class SearchOptionModel
}
