/*
 * Looks up, samples and switches broadcast channels for either the built-in tuner (TV) or a
 * set-top box (STB). GetCurrentChannel picks a path from the current source: the TV path reads
 * major, minor and service id through the TV service navigation API, while the STB path reads a
 * JSON program record through the context-aware API. Random sampling draws either from a
 * Hybridcast-typed TV service list keyed by "major,minor" or from the Live API's tunable channel
 * list keyed by major or channel number. Switching launches the TV viewer app for TV or sends the
 * number over Mbr for STB. Program checks compare a title or program id against what is on air
 * now, and each method opens and disposes its own service handles with no state kept between
 * calls.
 */
namespace QuickLaunch.Common
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Text.Json;
    using Tizen.TV.Broadcast.Hybridcast;
    using Tizen.TV.Broadcast.Hybridcast.Live;
    using Tizen.TV.Broadcast.Hybridcast.Types;
    using Tizen.TV.Broadcast.ItvsHybridInfo;
    using Tizen.TV.Broadcast.TVService;
    using Tizen.TV.Broadcast.TVService.API.Interface;
    using Tizen.TV.Broadcast.TVService.Types;
    using Tizen.TV.ContextAware;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.System.Mbr;
    using QuickLaunch.Action.AppLaunch;
    using QuickLaunch.Source;
    using AppLaunchConstants = QuickLaunch.System.AppLaunch.AppLaunchConstants;

    /// <summary>
    /// Static class that provides channel related methods.
    /// </summary>
    public static class Channel
    {
        /// <summary>
        /// Get channel info.
        /// </summary>
        /// <returns>current channel info if success, otherwise empty string.</returns>
        public static string GetCurrentChannel()
        {
            // Stays empty in several cases: the source is neither TV nor STB, the STB lookup fails
            // or throws, or the TV lookup finds no current service. Callers must treat "" as no
            // channel.
            string value = string.Empty;
            QLSource currentSource = SourceCheckManager.GetInstance().GetCurrentSource();
            // The two sources give differently shaped strings. TV yields "major,minor,serviceId"
            // from GetCurrentTVChannel, and STB yields "major,minor,name".
            if (currentSource == QLSource.TV)
            {
                value = GetCurrentTVChannel();
            }
            else if (currentSource == QLSource.STB)
            {
                try
                {
                    Log.I("GetCurrentChannelFromCAF ++");
                    IContextAwareAPI iContextAwareAPI = ContextAwareAPI.GetInstance();
                    // The context-aware service must be initialized before reading. If the
                    // instance is null or initialization fails, nothing is read and value stays
                    // empty.
                    if (iContextAwareAPI != null && iContextAwareAPI.IntializeService())
                    {
                        iContextAwareAPI.ReadCurrentBroadcastProgram(string.Empty, out string isdbeBroadcastProgram);
                        Log.D(isdbeBroadcastProgram);

                        // The service is finalized right after the single read and before parsing,
                        // so a parse error below cannot leave it open.
                        iContextAwareAPI.FinalizeService();
                        if (!string.IsNullOrEmpty(isdbeBroadcastProgram))
                        {
                            using JsonDocument document = JsonDocument.Parse(isdbeBroadcastProgram);
                            JsonElement? root = document?.RootElement;
                            // GetProperty throws when a key is missing, and GetInt32 throws when
                            // the value is not a whole number. Either exception lands in the catch
                            // below and value stays empty.
                            int chMajor = root?.GetProperty("ChMajor").GetInt32() ?? 0;
                            int chMinor = root?.GetProperty("ChMinor").GetInt32() ?? 0;
                            string chName = root?.GetProperty("ChName").GetString() ?? string.Empty;

                            // A minor of -1 is reported as 0. For ChMajor 4, ChMinor -1 and ChName
                            // "News", the result is "4,0,News".
                            chMinor = chMinor == -1 ? 0 : chMinor;
                            value = $"{chMajor},{chMinor},{chName}";
                        }
                    }

                    Log.I("GetCurrentChannelFromCAF --");
                }
                catch (Exception e)
                {
                    Log.E($"Fail: {e.Message}");
                }
            }
            else
            {
                Log.I("Not TV or STB");
            }

            Log.I($"GetCurrentChannel returns [{value}]");

            return value;
        }

        /// <summary>
        /// Get list of available channels.
        /// </summary>
        /// <param name="isSTBSource">If it's true, it's STB Source. Otherwise, it's TV Source.</param>
        /// <param name="count">The number of elements to select randomly.</param>
        /// <param name="excludeId">IDs to exclude</param>
        /// <returns>list of channel name and channel. key 'major,minor', value 'displayName'</returns>
        public static Dictionary<string, string> GetRandomChannelList(bool isSTBSource, int count, List<ulong> excludeId)
        {
            // Returned keys differ by source. STB keys are majors or channel numbers from
            // GetChannelListOfMSO, and TV keys are "major,minor".
            if (isSTBSource)
            {
                return GetRandomSTBChannelList(count, excludeId);
            }
            else
            {
                return GetRandomTVPlusList(count, excludeId);
            }
        }

        private static Dictionary<string, string> GetRandomSTBChannelList(int count, List<ulong> excludeId)
        {
            Log.I($"Start of GetRandomSTBChannelList {count}");
            Dictionary<string, string> randomStbChannels = new ();

            /*
                #1. Get all Channel list from MMI-API.
                #2. Select Random element by the number of | stb_box_count|.
             */
            var channels = GetChannelListOfMSO();
            // An empty MSO list, including when the Live API is absent or threw, yields an empty
            // dictionary.
            if (channels.Count == 0)
            {
                Log.E("No valid stb channel. Return empty list.");
                return randomStbChannels;
            }

            // Clamping only bounds the request, and excluded majors can still shrink the result.
            // For example, count 5 with 3 channels, one of them excluded, returns 2 entries.
            if (count > channels.Count)
            {
                Log.E($"Selected count {count} cannot be greater than the number of elements {channels.Count} in the dictionary.");
                count = channels.Count;
            }

            List<string> channelList = channels.Keys.ToList();

            // exclude majors
            List<string> excludedMajors = new ();
            // Exclusion here is textual: each ulong is turned into its decimal string and compared
            // with the keys, so 7 excludes the key "7".
            foreach (var id in excludeId)
            {
                excludedMajors.Add(id.ToString());
            }

            Random random = new ();
            // i advances only when a channel is accepted, while every draw removes its key. The
            // loop therefore stops after count picks or once all keys are used, and no key is
            // picked twice.
            for (int i = 0; i < count && channelList.Count > 0;)
            {
                int randomIndex = random.Next(channelList.Count);
                string randomMajor = channelList[randomIndex];

                channelList.RemoveAt(randomIndex);

                if (!excludedMajors.Contains(randomMajor))
                {
                    randomStbChannels.Add(randomMajor, channels[randomMajor]);
                    Log.I($"Random Channel {i} : {randomMajor}, {channels[randomMajor]}");
                    i++;
                }
            }

            return randomStbChannels;
        }

        private static Dictionary<string, string> GetRandomTVPlusList(int count, List<ulong> excludeId)
        {
            Log.I("Start of GetRandomTVPlusList ++");
            Dictionary<string, string> randomTVPlusList = new ();
            // Here exclusion is by service id inside GetTVPlusChannelList, so excluded services
            // never enter the pool. The STB path, by contrast, filters while drawing.
            Dictionary<string, ulong> tvPlusChannelList = GetTVPlusChannelList(excludeId);
            if (tvPlusChannelList.Count == 0)
            {
                Log.E("No valid tv plus channel. Return empty list.");
                return randomTVPlusList;
            }

            if (count > tvPlusChannelList.Count)
            {
                Log.E($"Selected count {count} cannot be greater than the number of elements {tvPlusChannelList.Count} in the dictionary.");
                count = tvPlusChannelList.Count;
            }

            List<string> tvPlusChannelKeyList = tvPlusChannelList.Keys.ToList();

            using IServiceDataUtility serviceDataUtility =
                    TVServiceAPI.Instance().CreateServiceDataUtility(Profile.HYBRIDCAST, 0);

            Random random = new ();
            // Count was clamped to the pool size and each pass removes one key, so the list is
            // never empty when Next is called. If GetServiceName fails for a pick, that channel is
            // dropped and the slot is not retried, so fewer than count entries may come back.
            for (int i = 0; i < count; i++)
            {
                int randomIndex = random.Next(tvPlusChannelKeyList.Count);

                string channelMajorMinor = tvPlusChannelKeyList[randomIndex];

                tvPlusChannelKeyList.RemoveAt(randomIndex);

                // Secne requirement. we should use display name from getServiceName(), not from live api.

                string displayName = string.Empty;
                // The name is looked up by service id, which is the dictionary value stored for
                // the "major,minor" key.
                bool result = serviceDataUtility.GetServiceName(tvPlusChannelList[channelMajorMinor], ref displayName, true);
                if (result)
                {
                    // Trailing NUL characters from the service name are removed first, then
                    // surrounding whitespace.
                    displayName = displayName.Trim('\0').Trim();
                    randomTVPlusList.Add(channelMajorMinor, displayName);
                }
            }

            Log.I("End of GetRandomTVPlusList --");
            return randomTVPlusList;
        }

        /// <summary>
        /// Set channel of TV.
        /// </summary>
        /// <param name="major">major number</param>
        /// <param name="minor">minor number</param>
        /// <returns>result of operation</returns>
        public static bool SetChannelOfTV(int major, int minor = 0)
        {
            // SetChannelOfTV and SetChannelAfterTVSourceChange both take the same TV path in
            // SetChannel. Only SetChannelOfSTB takes the Mbr path.
            return SetChannel(true, major, minor);
        }

        /// <summary>
        /// Set channel of STB.
        /// </summary>
        /// <param name="major">major number</param>
        /// <param name="minor">minor number</param>
        /// <returns>result of operation</returns>
        public static bool SetChannelOfSTB(int major, int minor = 0)
        {
            return SetChannel(false, major, minor);
        }

        /// <summary>
        /// Set channel of TV after source change
        /// </summary>
        /// <param name="major">major number</param>
        /// <param name="minor">minor number</param>
        /// <returns>result of operation</returns>
        public static bool SetChannelAfterTVSourceChange(int major, int minor = 0)
        {
            // For TV, for now I'll just use the same method as switching channel w/o source change.
            return SetChannel(true, major, minor);
        }

        private static string GetCurrentTVChannel()
        {
            Log.D("GetCurrentTVChannel ++");

            string channelInfo = string.Empty;
            try
            {
                using IServiceNavigation serviceNavigation =
                                    TVServiceAPI.Instance().CreateServiceNavigation(Profile.HYBRIDCAST, 0);

                CriteriaHelper criteria = new ();
                // The criteria cover all navigation modes ordered by number. Only the three
                // fetched tags are read back from the service data.
                NavigationModeHelper.GetNavigationCriteria(NavigationMode.ALL, ref criteria,
                                            NavigationSortMode.ORDER_BY_NUMBER);
                criteria.Fetch((int)ServiceDataTag.CHANNEL_MAJOR);
                criteria.Fetch((int)ServiceDataTag.CHANNEL_MINOR);
                criteria.Fetch((int)ServiceDataTag.SERVICE_ID);

                ServiceData srvData = new ();
                // A positive return marks success. The three fields are joined with commas in
                // major, minor, service id order.
                if (serviceNavigation.GetCurrentServiceInfo(criteria, srvData) > 0)
                {
                    // return major,minor,serviceId
                    channelInfo = $"{srvData.Get(ServiceDataTag.CHANNEL_MAJOR)}," +
                                         $"{srvData.Get(ServiceDataTag.CHANNEL_MINOR)}," +
                                         $"{srvData.Get(ServiceDataTag.SERVICE_ID)}";
                }
                else
                {
                    Log.E("Error GetCurrentServiceInfo");
                }
            }
            catch (Exception e)
            {
                // Any exception from the navigation API is logged and leaves the result empty.
                Log.E($"Exception : { e.Message}");
            }

            Log.D("GetCurrentTVChannel --");
            return channelInfo;
        }

        /// <summary>
        /// Get Channel Name with ID
        /// </summary>
        /// <param name="id"> Clusterd ID </param>
        /// <returns> Channel Name String </returns>
        public static string GetChannelName(ulong id)
        {
            string channelName = string.Empty;
            try
            {
                using IServiceDataUtility serviceDataUtility =
                        TVServiceAPI.Instance().CreateServiceDataUtility(Profile.HYBRIDCAST, 0);
                // If the lookup fails, the name stays empty and is still logged. An exception also
                // yields "".
                bool result = serviceDataUtility.GetServiceName(id, ref channelName, true);
                if (result)
                {
                    channelName = channelName.Trim('\0').Trim();
                }
            }
            catch (Exception e)
            {
                Log.E($"Exception : { e.Message}");
            }

            Log.I($"Channel Name of {id} is {channelName}");
            return channelName;
        }

        private static Dictionary<string, ulong> GetTVPlusChannelList(List<ulong> excludeId)
        {
            Dictionary<string, ulong> tvPlusChannelList = new ();
            try
            {
                using IServiceNavigation serviceNavigation =
                                    TVServiceAPI.Instance().CreateServiceNavigation(Profile.HYBRIDCAST, 0);

                CriteriaHelper criteria = new ();
                NavigationModeHelper.GetNavigationCriteria(NavigationMode.ALL, ref criteria,
                                            NavigationSortMode.ORDER_BY_NUMBER);
                criteria.Fetch((int)ServiceDataTag.CHANNEL_MAJOR);
                criteria.Fetch((int)ServiceDataTag.CHANNEL_MINOR);
                criteria.Fetch((int)ServiceDataTag.SERVICE_ID);
                // The Where filter limits the list to services whose channel type is TV
                // Hybridcast.
                criteria.Where(
                    (int)SearchFilter.CHANNEL_TYPE,
                    (int)ServiceDataTagValue.CHANNEL_TYPE_TV_HYBRIDCAST);

                List<ServiceData> srvData = new ();
                // Both a positive return and a non-empty list are required. Otherwise an error is
                // logged and an empty dictionary is returned.
                if (serviceNavigation.GetServiceList(criteria, srvData) > 0 && srvData.Count > 0)
                {
                    Log.I($"Service List Count {srvData.Count}");
                    foreach (ServiceData srv in srvData)
                    {
                        ulong serviceId = (ulong)srv.Get(ServiceDataTag.SERVICE_ID);
                        // Excluded services are skipped but are still disposed below.
                        if (!excludeId.Contains(serviceId))
                        {
                            int major = (int)srv.Get(ServiceDataTag.CHANNEL_MAJOR);
                            int minor = (int)srv.Get(ServiceDataTag.CHANNEL_MINOR);
                            // If two services share a major and minor pair, the later one in
                            // number order overwrites the earlier one's service id.
                            tvPlusChannelList[$"{major},{minor}"] = serviceId;
                        }

                        // Each ServiceData is disposed once its fields are copied out, and the
                        // list is cleared afterwards, so no element is used again.
                        srv.Dispose();
                    }

                    srvData.Clear();
                }
                else
                {
                    Log.E("Error GetServiceList");
                }
            }
            catch (Exception e)
            {
                Log.E($"Exception : { e.Message}");
            }

            return tvPlusChannelList;
        }

        /// <summary>
        /// Check if program id is playing.
        /// </summary>
        /// <param name="isSTB">Current Channel Source Type. true for STB, false for TV.</param>
        /// <param name="serviceId"> Service id that is request for to check.</param>
        /// <param name="programId"> Program id that is request for to check.</param>
        /// <returns>true if succeed</returns>
        public static bool IsProgramIdPlaying(bool isSTB, string serviceId, string programId)
        {
            // Both ids must be non-empty. For TV they are a numeric service id and a program
            // title; for STB they are a program source id and a program id.
            if (string.IsNullOrEmpty(serviceId) || string.IsNullOrEmpty(programId))
            {
                Log.E("SourceId or targetId is empty");
                return false;
            }

            Log.I("Argument : " + serviceId + ", " + programId);
            if (isSTB)
            {
                return IsProgramPlayingInSTB(serviceId, programId);
            }
            else
            {
                return IsProgramPlayingInTV(serviceId, programId);
            }
        }

        private static bool IsProgramPlayingInTV(string serviceId, string programId)
        {
            try
            {
                NumberFormatInfo provider = new NumberFormatInfo
                {
                    NumberGroupSeparator = string.Empty,
                };
                // The service id must parse as a ulong. Text that does not parse is logged and the
                // method returns false.
                if (ulong.TryParse(serviceId, NumberStyles.Any, provider, out ulong parsedServiceId))
                {
                    Log.I($"parse serviceId: {parsedServiceId}");
                    HCProgramAPI tvProgramAPI = new ();
                    (bool, ProgramData) present = tvProgramAPI.GetPresentProgram(parsedServiceId);

                    // The match is by title. Both the present program's title and programId are
                    // stripped of NUL characters and whitespace, then compared exactly and
                    // case-sensitively.
                    if (present.Item2.Title().Trim('\0').Trim() == programId.Trim('\0').Trim())
                    {
                        Log.C_G("Title matched " + programId);
                        return true;
                    }

                    Log.C_R("Not found matching program");
                }
                else
                {
                    Log.C_R("serviceId parse error");
                }
            }
            catch (Exception e)
            {
                Log.E($"Exception : { e.Message}");
            }

            return false;
        }

        private static bool IsProgramPlayingInSTB(string programSourceId, string targetId)
        {
            try
            {
                ILive liveAPI = HybridcastAPIFactory.GetLiveAPI();
                // Reflection confirms that the runtime Live API object exposes a public method of
                // this name before it is called. If it does not, the method returns false.
                if ((liveAPI == null) ||
                    (liveAPI?.GetType()?.GetMethod("GetLiveProgramByProgramSourceID") == null))
                {
                    Log.E("iLiveAPI is null or GetLiveProgramByProgramSourceID method not exist");
                    return false;
                }

                // The program is looked up as watched content at the current UTC time in Unix
                // seconds, so only the program airing now can match.
                bool ret = liveAPI.GetLiveProgramByProgramSourceID(
                    LiveContentActivity.WATCH, programSourceId, (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    out LiveProgramAttribute programAttr);
                // A match needs both a successful lookup and an exact program id match.
                if (ret && targetId == programAttr.ProgramId)
                {
                    Log.C_G("Program Id matched");
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.E($"Exception : { e.Message}");
            }

            Log.C_R("Not found matching program id");
            return false;
        }

        /// <summary>
        /// Get channel list of mso
        /// </summary>
        /// <returns>list of channel. key is 'major' or 'number', value is 'name'</returns>
        public static Dictionary<string, string> GetChannelListOfMSO()
        {
            Dictionary<string, string> channelListCandidate = new ();
            try
            {
                ILive liveAPI = HybridcastAPIFactory.GetLiveAPI();
                // This is the same reflection check as in IsProgramPlayingInSTB; a missing API or
                // method returns an empty dictionary.
                if ((liveAPI == null) ||
                    (liveAPI?.GetType()?.GetMethod("GetTunableChannelList") == null))
                {
                    Log.E("iLiveAPI is null or GetTunableChannelList method not exist");
                    return channelListCandidate;
                }

                var bRet = liveAPI.GetTunableChannelList(LiveContentActivity.WATCH, out List<LiveChannelAttribute> channelAttrList);
                Log.E("bRet = " + bRet + ", channelAttrList = " + channelAttrList.Count);
                if (bRet == true && channelAttrList.Count > 0)
                {
                    // Entries whose item, channel number or name is null are skipped.
                    foreach (LiveChannelAttribute item in channelAttrList.Where(item => item != null && item.ChannelNumber != null && item.ChannelName != null))
                    {
                        // Channels whose major and minor are both -1 are keyed by ChannelNumber,
                        // and all others by major alone. Minors are therefore dropped: channels
                        // 5-1 and 5-2 both map to "5", and the later name wins.
                        string key = (item.Major == -1 && item.Minor == -1) ?
                                        item.ChannelNumber : item.Major.ToString();
                        channelListCandidate[key] = item.ChannelName;
                    }

                    channelAttrList.Clear();
                }
            }
            catch (Exception e)
            {
                Log.E($"Exception : { e.Message}");
            }

            return channelListCandidate;
        }

        private static bool SetChannel(bool isTVSource, int major, int minor = 0)
        {
            // On the TV path, the TV viewer app is launched with major and minor as launch
            // options, and true is returned right after the launch call.
            if (isTVSource)
            {
                Log.I("current source is tv");

                Dictionary<string, string> launchOption = new ()
                {
                    { "major", major.ToString() },
                    { "minor", minor.ToString() },
                };
                AppLauncher.Launch(AppLaunchConstants.TVViewerAppID, false, false, false, launchOption);
                return true;
            }

            Log.I("current source is STB");

            /*
             #5-1. If current source is not TV, then send MBR
             */
            if (!Mbr.MBRMode())
            {
                // STB switching needs Mbr mode. Without it, nothing is sent and false is returned.
                Log.E("MBRMode is false");
                return false;
            }

            try
            {
                Log.I($"Send ({major})-({minor}) by MBR.");
                // Exceptions from the send are only logged and the method still returns true. For
                // STB, true means Mbr mode was on, not that the channel changed.
                Mbr.SendChannelNumber(major, minor);
            }
            catch (Exception e)
            {
                Log.E($"{e.Message}");
            }

            return true;
        }
    }
}
