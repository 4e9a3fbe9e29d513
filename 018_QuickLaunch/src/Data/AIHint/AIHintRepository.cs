/*
 * Builds the AI hint button lists for the quick launch row: channels under ControlUI, quick
 * settings, connected-device sources and SmartThings devices, one list per AppsItemName kept in
 * aiHintItemMap. ProcessAIHintJsonAsync runs MakeAIHintJson on a worker thread. That clears every
 * list and then reads JSON hint strings from vconf keys: settings first, then channels and
 * connected-device sources (only in the default service case), then SmartThings. Each category is
 * topped up from AIHintDefault or random channels when fewer than three stored hints survive
 * validation. bNeedSourceInSetting carries the settings step's decision into ProcessDefaultSource.
 * Once SetParsingDone(true) has been called, width reports from the view through SetTextLength
 * trigger CalculateLength, which shrinks buttons from the end so the row fits the current
 * orientation.
 */
using QuickLaunch.AIHint.View.Model;
using QuickLaunch.Apps.Model;
using QuickLaunch.Common;
using QuickLaunch.Config;
using QuickLaunch.Data.ActionMap;
using QuickLaunch.Source;
using QuickLaunch.System;
using QuickLaunch.System.AutoRotation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using Tizen.Applications;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;

namespace QuickLaunch.Data.AIHint
{
    /// <summary>
    /// This class is responsible for handling AIHint repositories.
    /// </summary>
    internal class AIHintRepository : Singleton<AIHintRepository>
    {
        /// <summary>
        /// Per-category vconf keys; GetHintJsonRoot maps the "channels", "settings" and "sources"
        /// category names to these three.
        /// </summary>
        private const string VCONF_HINT_LIST_CAF = "db/context-aware-service/hintlist";
        private const string VCONF_HINT_LIST_CAF_CHANNEL = "db/context-aware-service/channel_hintlist";
        private const string VCONF_HINT_LIST_CAF_SETTING = "db/context-aware-service/setting_hintlist";
        private const string VCONF_HINT_LIST_CAF_SOURCE = "db/context-aware-service/source_hintlist";
        /// <summary>
        /// SmartThings hint key, looked up under the category name
        /// AppsItemName.SmartThings.ToString().
        /// </summary>
        private const string VCONF_HINT_LIST_ST = "memory/vdscclient/ai_hint";
        private string aiHintJsonFilePath = Application.Current.DirectoryInfo.Resource + "AIHint1.json";
        private string aiSTHintJsonFilePath = Application.Current.DirectoryInfo.Resource + "SmartThingsHint1.json";
        /// <summary>
        /// Filled in the constructor with an empty list for every AppsItemName except None and
        /// Color. Lists are only cleared, never removed, so the indexer lookups below do not throw
        /// for those categories.
        /// </summary>
        private Dictionary<AppsItemName, List<AIHintItem>> aiHintItemMap = new Dictionary<AppsItemName, List<AIHintItem>>();
        /// <summary>
        /// Culture-independent number format for parsing channel service ids with NumberStyles.Any,
        /// so the device locale's separators do not affect the parse.
        /// </summary>
        private NumberFormatInfo formatProvider = new NumberFormatInfo() { NumberGroupSeparator = "", NumberDecimalSeparator = "." };
        private bool sourceServiceReady = false;
        /// <summary>
        /// Set by ProcessDefaultSettings when the settings list should end with a source hint.
        /// ProcessAIHintCAFJson and ProcessDefaultSource read it, and ProcessDefaultSource clears
        /// it after copying the source hint.
        /// </summary>
        private bool bNeedSourceInSetting = false;
        /// <summary>
        /// Gate for CalculateLength; width reports are stored but no shrinking happens while this
        /// is false.
        /// </summary>
        private bool parsingDone = false;

        /// <summary>
        /// Target count per category. It caps both stored hints and default top-ups, except that
        /// settings may use one less to leave room for a source hint.
        /// </summary>
        private static int defaultHintNumber = 3;

        public AIHintRepository()
        {
            // Enumerates every enum value once, so each non-excluded category gets exactly one
            // list.
            foreach (AppsItemName appsitem in Enum.GetValues(typeof(AppsItemName)).Cast<AppsItemName>().
                Where(x => x != AppsItemName.None && x != AppsItemName.Color))
            {
                aiHintItemMap[appsitem] = new List<AIHintItem>();
                Log.I($"Created aiHintItemMap[{appsitem}]");
            }
        }

        /// <summary>
        /// Clearing the flag first means width reports that arrive during teardown are stored but
        /// do not trigger shrinking, and the lists are emptied in place.
        /// </summary>
        public void Terminate()
        {
            SetParsingDone(false);
            ClearAIHintMap();
        }

        /// <summary>
        /// Returns a copy with duplicates removed using AIHintItem's default equality, so callers
        /// can change the returned list without touching the map. The items themselves are the same
        /// objects the map holds.
        /// </summary>
        public List<AIHintItem> GetAIHintList(AppsItemName appsItem)
        {
            try
            {
                if (aiHintItemMap.TryGetValue(appsItem, out var value))
                {
                    List<AIHintItem> tempList = new List<AIHintItem>(value);

                    Log.E($"Success to get {appsItem} hint list.");
                    return tempList.Distinct().ToList();
                }
            }
            catch (Exception e)
            {
                // On any exception, or a category without a list, the caller gets an empty list
                // rather than null.
                Log.E("Fail: " + e.Message);
            }
            Log.E($"Fail to get {appsItem} hint list.");
            return new List<AIHintItem>();
        }

        public async Task ProcessAIHintJsonAsync()
        {
            // Moves the vconf reads and JSON parsing off the caller's thread; awaiting returns
            // once every category has been filled.
            await Task.Run(() =>
            {
                this.MakeAIHintJson();
            });
        }

        public void SetParsingDone(bool isParsingDone)
        {
            Log.E($"{isParsingDone}");
            this.parsingDone = isParsingDone;
        }

        /// <summary>
        /// Empties each list but keeps the keys, so later indexer access by category still finds a
        /// list.
        /// </summary>
        private void ClearAIHintMap()
        {
            Log.E($"Clear AIHintMap");
            foreach (var itemList in aiHintItemMap)
            {
                itemList.Value.Clear();
            }
        }

        /// <summary>
        /// A source hint is folded into settings only in the default service case, outside kids
        /// mode, and when there is no separate connected-device button to show sources.
        /// </summary>
        private bool IsNeedSourceHintInSettings()
        {
            bool needSource = SourceCheckManager.GetInstance().IsDefaultServiceCase()
                && !EnvironmentConfig.IsKidsMode()
                && !SupportConfig.IsConnectedDeviceButtonSupport;

            Log.E($"{needSource}");
            return needSource;
        }

        /// <summary>
        /// Clearing comes before the checks, so in multi-view mode or without AI hint support every
        /// list ends up empty rather than stale.
        /// </summary>
        private void MakeAIHintJson()
        {
            ClearAIHintMap();
            if (SourceCheckManager.GetInstance().IsMultiViewMode() || !SupportConfig.IsAIHintSupport)
            {
                Log.E("Do not parse ai hint.");
                return;
            }

            // Settings must be processed before channels and sources because it computes
            // bNeedSourceInSetting, which the source step depends on.
            this.ProcessAIHintCAFJson();
            this.ProcessAIHintSmartThings();
        }

        private void ProcessAIHintCAFJson()
        {
            Log.E($"ProcessAIHintCAFJson");
            this.ProcessSettings();

            // Settings hints are produced in every case; channels and sources are skipped outside
            // the default service case.
            if (!SourceCheckManager.GetInstance().IsDefaultServiceCase())
            {
                Log.I("Not Default Service Case");
                return;
            }

            this.ProcessChannel();

            // Sources are processed either for the connected-device button (not in kids mode) or
            // to supply the single source hint that settings asked for.
            if ((SupportConfig.IsConnectedDeviceButtonSupport && !EnvironmentConfig.IsKidsMode())
                || bNeedSourceInSetting)
            {
                // ConnectedDevice
                this.ProcessDefaultSource();
            }
        }

        /// <summary>
        /// Stored channel hints come first. When ProcessAIHintChannel returns true, default filling
        /// is skipped; otherwise defaults fill the rest while avoiding the ids already added.
        /// </summary>
        private void ProcessChannel()
        {
            Log.I($"ProcessChannel Start");
            if (EnvironmentConfig.IsKidsMode())
            {
                Log.E("KidsMode is on. skip channel hint");
                return;
            }
            // Expected as "major,minor,serviceId"; it is used to keep the current channel out of
            // the suggestions.
            string currentChannel = QuickLaunch.Common.Channel.GetCurrentChannel();
            List<ulong> addedChannelIds = new List<ulong>();
            JsonElement hintJsonElement = this.GetHintJsonElement("channels");
            // GetHintJsonElement returns a default JsonElement, whose kind is Undefined, when the
            // vconf value is missing, unparsable or lacks "channels".
            if (hintJsonElement.ValueKind != JsonValueKind.Undefined)
            {
                if (this.ProcessAIHintChannel(hintJsonElement, currentChannel, ref addedChannelIds))
                {
                    Log.I($"ProcessChannel End");
                    return;
                }
            }

            this.ProcessDefaultChannel(currentChannel, addedChannelIds);
            Log.I($"ProcessChannel End");
            return;
        }
        /// <summary>
        /// 채널 리스트에 아이템이 3개보다 적은 경우 기본 값으로 3개를 채운다.
        /// </summary>
        private void ProcessDefaultChannel(string currentChannel, List<ulong> addedChannelIds = null)
        {
            // Tops the ControlUI list up to three with random channels; stored hints already in
            // the list count toward the three.
            Log.I($"ProcessDefaultChannel Start");
            if (EnvironmentConfig.IsKidsMode())
            {
                Log.E("KidsMode is on. skip channel hint");
                return;
            }
            // STB sources get no random default channels, only validated stored hints.
            if (SourceCheckManager.GetInstance().IsSTBSource())
            {
                Log.I("STB Source. Skip Default Hint");
                return;
            }
            AppsItemName appsItem = AppsItemName.ControlUI;
            int itemCnt = aiHintItemMap[appsItem].Count;

            // Example: with one stored hint, itemCnt is 1, so 3 - 1 = 2 random channels are taken
            // below.
            if (itemCnt < defaultHintNumber)
            {
                // Default Scenario
                Log.E($"[{appsItem}] Default Scenario");

                if (null == addedChannelIds)
                    addedChannelIds = new List<ulong>();

                // For a current channel of "7,1,1234" the service id 1234 is added to the
                // exclusion list, so the channel being watched is not suggested. Any other shape
                // is ignored.
                var majorMinor = currentChannel.Split(',');
                if (3 == majorMinor.Length)
                {
                    var serviceId = majorMinor[2];
                    if ("" != serviceId && ulong.TryParse(serviceId, NumberStyles.Any, formatProvider, out var result))
                    {
                        addedChannelIds.Add(result);
                    }
                }

                // Requests one more candidate than needed (4) with the collected ids excluded.
                // Take then keeps only as many as are still missing, and fewer if the list comes
                // back short.
                var rndChannelList = QuickLaunch.Common.Channel.GetRandomChannelList(false, defaultHintNumber + 1, addedChannelIds);
                var takeItems = rndChannelList.Take(defaultHintNumber - itemCnt);
                foreach (var defaultChannel in takeItems)
                {
                    Log.I($"Add Hint : {defaultChannel.Key},{defaultChannel.Value}");
                    var majorMinorKey = defaultChannel.Key.Split(',');
                    var majorKey = majorMinorKey[0];
                    // The minor part falls back to "0" when it is absent, empty or starts with
                    // '-'. For example, "11,2" gives minor "2", while "11" and "11,-1" give "0".
                    var minorKey = (majorMinorKey.Length > 1 && majorMinorKey[1].Length > 0 && majorMinorKey[1][0] != '-') ? majorMinorKey[1] : "0";
                    // Without a channel name the title is the number, e.g. major "11" and minor
                    // "2" give "11-2", and minor "0" gives just "11".
                    var channelNumberTitle = String.IsNullOrEmpty(defaultChannel.Value) ? GetChannelNumberTitle(majorKey, minorKey) : defaultChannel.Value;
                    // For major "11", minor "2" and title "11-2" this yields "11-2-11-2-TVPLUS".
                    var kpi = GetChannelKPIData(majorKey, minorKey, channelNumberTitle, "TVPLUS");
                    // Default channel hints are flagged with true here, while stored hints in
                    // ProcessAIHintChannel pass false.
                    aiHintItemMap[appsItem].Add(new AIHintItem(appsItem, new ActionMapData(channelNumberTitle, kpi, ""), defaultChannel.Key ?? "", true));
                }
            }
            Log.I($"ProcessDefaultChannel End");
        }
        private string GetChannelNumberTitle(string major, string minor)
        {
            // Empty major or null minor produces an empty title instead of a partial one.
            if (string.IsNullOrEmpty(major) || null == minor)
            {
                Log.E("Invalid input");
                return "";
            }
            if (minor == "0" || minor == "")
                return major;
            else
                return major + "-" + minor;
        }
        /// <summary>
        /// 저장된 채널 리스트를 처리한다
        /// </summary>
        private bool ProcessAIHintChannel(JsonElement numberElement, string currentChannel, ref List<ulong> addedChannelIds)
        {
            // Returns true to stop default filling: when an STB is not the service provider, when
            // the MSO channel list is empty, or when three valid hints were added. Returns false
            // when fewer were found or parsing threw.
            AppsItemName appsItem = AppsItemName.ControlUI;
            var stbSource = SourceCheckManager.GetInstance().IsSTBSource();
            Dictionary<string, string> channelList = new Dictionary<string, string>();
            if (stbSource)
            {
                var isServiceProviderSTB = SourceUtility.isServiceProviderSTB();
                if (!isServiceProviderSTB)
                {
                    Log.E("Current STB is not set as Service Provider");
                    return true;
                }

                // Maps major channel number to channel name; STB hints are accepted only if their
                // number and name match an entry here.
                channelList = QuickLaunch.Common.Channel.GetChannelListOfMSO();
                if (channelList.Count == 0)
                {
                    Log.E("ChannelList is empty");
                    return true;
                }
            }
            try
            {
                // The hint JSON holds separate "stb" and "livetv" arrays under "channels"; only
                // the one matching the current source is read.
                var channelSource = stbSource ? "stb" : "livetv";
                if (numberElement.TryGetProperty(channelSource, out var stbNumberElements) && stbNumberElements.ValueKind == JsonValueKind.Array)
                {
                    var validCnt = 0;
                    foreach (JsonElement element in stbNumberElements.EnumerateArray())
                    {
                        var serviceId =
                        (element.TryGetProperty("service_id", out var serviceIdElement) ? serviceIdElement.GetString() : string.Empty);

                        bool hasServiceId = !string.IsNullOrEmpty(serviceId);

                        // Live TV hints need a service id to resolve the channel; STB hints may
                        // omit it and are identified by number and name instead.
                        if (!stbSource && !hasServiceId)
                        {
                            Log.E("Exception case : tv invalid service id");
                            continue;
                        }

                        if (!element.TryGetProperty("ch_number", out var chNumberElement) || !element.TryGetProperty("ch_name", out var nameElement))
                        {
                            Log.E("Exception case : no ch_number or ch_name");
                            continue;
                        }

                        var channelNumberKey = chNumberElement.GetString();
                        var channelNumberTitle = nameElement.GetString();
                        Log.I($"Number [{channelNumberKey}], Name [{channelNumberTitle}], Service ID [{serviceId}]");
                        // Built in the same shape as the current channel string, e.g. ch_number
                        // "7,1" with service_id "1234" gives "7,1,1234" for live TV. STB uses the
                        // name instead of the id.
                        var channelHint = channelNumberKey + "," + (stbSource ? channelNumberTitle : serviceId);
                        if (!string.IsNullOrEmpty(currentChannel) && currentChannel == channelHint)
                        {
                            Log.E($"Same with Current Channel : {currentChannel}");
                            continue;
                        }

                        // The prog_id check runs only when both a service id and prog_id exist;
                        // the hint is dropped when that program is not playing on the channel.
                        if (hasServiceId && element.TryGetProperty("prog_id", out var programIdElement) && QuickLaunch.Common.Channel.IsProgramIdPlaying(stbSource, serviceId, programIdElement.GetString()) == false)
                        {
                            Log.E($"Not playing program at channel. Skip Hint : {channelHint}");
                            continue;
                        }

                        // The number is normalised to "major,minor": "7" and "7," become "7,0",
                        // and "7,1" stays as is.
                        var majorMinorKey = channelNumberKey.Split(',');

                        // Major is mandatory entity
                        var majorKey = majorMinorKey[0];
                        var minorKey = (majorMinorKey.Length == 2 && majorMinorKey[1] != "") ? majorMinorKey[1] : "0";
                        channelNumberKey = majorKey + "," + minorKey;
                        // Used only in log messages.
                        var tempHint = channelNumberKey + "," + channelNumberTitle + (hasServiceId ? "," + serviceId : "");
                        // Duplicate detection keys on the major number for STB and on the service
                        // id for live TV. Either must parse as ulong, and ids already in
                        // addedChannelIds, including the current channel's, are skipped.
                        var serviceIdStr = stbSource ? majorKey : serviceId;
                        if (string.IsNullOrEmpty(serviceIdStr) || !ulong.TryParse(serviceIdStr, NumberStyles.Any, formatProvider, out var result) || addedChannelIds.Contains(result))
                        {
                            Log.E($"Invalid or already added Service id {serviceIdStr}. Skip Hint : {tempHint}");
                            continue;
                        }

                        // The hint's name must equal the MSO list's name for that major number,
                        // otherwise it is skipped.
                        if (stbSource && (!channelList.TryGetValue(majorKey, out var msoName) || msoName != channelNumberTitle))
                        {
                            Log.E("Invalid hint : {channelHint}, channel {major} name is {channelList[major]}");
                            continue;
                        }

                        // Live TV takes the name from the channel lookup by service id; an empty
                        // result means the channel is not available and the hint is skipped.
                        var channelName = stbSource ? channelNumberTitle : QuickLaunch.Common.Channel.GetChannelName(result);
                        if (string.IsNullOrEmpty(channelName))
                        {
                            Log.E($"Invalid Channel. Skip Hint : {tempHint}");
                            continue;
                        }

                        // A missing ch_type falls back to "RF", which becomes the last KPI field.
                        string channelType = element.TryGetProperty("ch_type", out var typeElement)? typeElement.ToString() : "RF";
                        // Recorded before adding, so later array entries and ProcessDefaultChannel
                        // do not suggest the same channel again.
                        addedChannelIds.Add(result);
                        aiHintItemMap[appsItem].Add(new AIHintItem(appsItem, new ActionMapData(channelName, GetChannelKPIData(majorKey, minorKey, channelName, channelType), ""), channelNumberKey ?? "", false));
                        Log.I($"Add Hint : {tempHint}");
                        if (++validCnt >= defaultHintNumber)
                            return true;
                    }
                }

            }
            catch (Exception e)
            {
                // Hints added before the exception stay in the list; returning false lets defaults
                // fill the remainder.
                Log.E($"{appsItem} Fail: {e.Message}");
            }
            return false;
        }

        /// <summary>
        /// Joins the parts with '-', e.g. "7", "1", "News", "RF" gives "7-1-News-RF".
        /// </summary>
        private string GetChannelKPIData(object major, object minor, string name, string type)
        {
            return $"{major}-{minor}-{name}-{type}";
        }

        private void ProcessSettings()
        {
            // One settings slot is reserved for a source hint when IsNeedSourceHintInSettings
            // holds, giving 2 instead of 3.
            int maxCount = this.IsNeedSourceHintInSettings() ? defaultHintNumber - 1 : defaultHintNumber;
            JsonElement hintJsonElement = this.GetHintJsonElement("settings");
            if (hintJsonElement.ValueKind != JsonValueKind.Undefined)
            {
                this.ProcessAIHintSettings(hintJsonElement, maxCount);
            }
            // Always runs, so missing or partly invalid stored settings hints are topped up to
            // maxCount.
            this.ProcessDefaultSettings(maxCount);

            return;
        }

        /// <summary>
        /// 설정 메뉴 리스트에 아이템이 3개보다 적은 경우 기본 값으로 3개를 채운다.
        /// </summary>
        private void ProcessDefaultSettings(int maxCount)
        {
            // Tops QuickSettings up from the default SID list, adding only entries whose resolved
            // text maps to a non-empty app id.
            AppsItemName appsItem = AppsItemName.QuickSettings;
            int itemCnt = aiHintItemMap[appsItem].Count;

            // After topping up, bNeedSourceInSetting becomes true only when a source hint is
            // wanted and the list is still below three. Example: with maxCount 2 and 2 items, 2 <
            // 3, so the flag is set.
            try
            {
                if (itemCnt < maxCount)
                {
                    // Default Scenario
                    Log.E($"[{appsItem}] Default Scenario");
                    List<string> indexList;
                    if (AIHintDefault.GetInstance().GetDefaultSIDMap().TryGetValue(appsItem, out indexList))
                    {
                        foreach (var item in indexList.Take(maxCount - itemCnt))
                        {
                            var resourceText = ResourceUtil.Text(item);
                            // Candidates without an app id are skipped but not replaced, because
                            // Take already limited the candidates, so the list may end below
                            // maxCount. itemCnt counts only real additions.
                            if (!string.IsNullOrEmpty(AIHintDefault.GetInstance().GetAppId(ResourceUtil.Text(item))))
                            {
                                Log.I("Add Hint : " + resourceText);
                                aiHintItemMap[appsItem].Add(new AIHintItem(appsItem, resourceText, AIHintDefault.GetInstance().GetAppId(resourceText), true, ""));
                                itemCnt++;
                            }
                        }
                    }
                }

                // 설정화면 기본값 뒤에 소스 추가 하는 경우 체킹
                bNeedSourceInSetting = IsNeedSourceHintInSettings() && itemCnt < defaultHintNumber;
            }
            catch (Exception e)
            {
                // On an exception the flag keeps the value from the previous run, since the
                // assignment is not reached.
                Log.E($"{appsItem} Fail: {e.Message}");
                return;
            }
            return;
        }

        /// <summary>
        /// 근거리 AI Hint 설정 항목
        /// </summary>
        private void ProcessAIHintSettings(JsonElement settingsElement, int maxCount)
        {
            // Each array element is a "menu-item" string split on '-'. The two parts select
            // ActionMapRepository data, and visible items are added until maxCount is reached.
            AppsItemName appsItem = AppsItemName.QuickSettings;
            try
            {
                var validCnt = 0;

                // The array read under "settings" is chosen by the current AI hint source key from
                // SourceCheckManager.
                var settingsSource = SourceCheckManager.GetInstance().GetAIHintSource();

                Log.E($"{settingsSource}");

                if (settingsElement.TryGetProperty(settingsSource, out var sources) && sources.ValueKind == JsonValueKind.Array)
                {
                    // MenuSetting must be initialised before visibility checks. If its service is
                    // not ready, no stored hints are added and ProcessDefaultSettings fills the
                    // list.
                    MenuSetting.GetInstance().Initialize();

                    if (MenuSetting.GetInstance().IsServiceReady() == false)
                    {
                        return;
                    }

                    foreach (JsonElement element in sources.EnumerateArray())
                    {
                        string elmString = element.ToString();
                        // "A-B" gives menuData[0] "A" and menuData[1] "B". An element without '-'
                        // throws at menuData[1], and the catch below ends the loop while keeping
                        // hints already added.
                        string[] menuData = elmString.Split('-');
                        ActionMapData actionMapdata = ActionMapRepository.GetInstance().GetActionData(menuData[0], menuData[1], true);

                        if (actionMapdata != null)
                        {
                            // The raw element string becomes the item's KPI data.
                            actionMapdata.KPIData = elmString;

                            if (MenuSetting.GetInstance().IsItemVisible(actionMapdata, menuData[1]))
                            {
                                Log.I($"Add Hint: {menuData[0]} , {menuData[1]}");
                                aiHintItemMap[AppsItemName.QuickSettings].Add(new AIHintItem(AppsItemName.QuickSettings, actionMapdata, menuData[1], false));

                                if (++validCnt >= maxCount)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Log.E($"load fail {element} :{menuData[0]} , {menuData[1]}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.E($"{appsItem} Fail: {e.Message}");
            }
        }
        /// <summary>
        /// CEC 연결기기 리스트에 아이템이 3개보다 적은 경우 기본 값으로 3개를 채운다.
        /// 설정 리스트에 입력소스 라는 항목이 들어가는 경우 한개만 추가한다.
        /// </summary>
        private void ProcessDefaultSource()
        {
            // Tops ConnectedDevice up from defaults, limited to one item when that item is also to
            // be placed in settings.
            AppsItemName appsItem = AppsItemName.ConnectedDevice;
            int itemCnt = aiHintItemMap[appsItem].Count;
            int maxCount = bNeedSourceInSetting ? 1 : defaultHintNumber;

            if (itemCnt < maxCount)
            {
                // Default Scenario
                Log.E($"[{appsItem}] Default Scenario");

                List<string> indexList;
                if (AIHintDefault.GetInstance().GetDefaultSIDMap().TryGetValue(appsItem, out indexList))
                {
                    // Example: an empty list with bNeedSourceInSetting set gives maxCount 1, so
                    // only the first default source is taken.
                    foreach (var item in indexList.Take(maxCount - itemCnt))
                    {
                        var resourceText = ResourceUtil.Text(item);
                        Log.I("Add Hint : " + resourceText);
                        aiHintItemMap[appsItem].Add(new AIHintItem(appsItem, resourceText, AIHintDefault.GetInstance().GetAppId(resourceText), true, ""));
                    }
                }
            }

            // Settings 목록에 Source add
            if (this.bNeedSourceInSetting && aiHintItemMap[appsItem].Count > 0)
            {
                var firstItem = aiHintItemMap[appsItem].First();

                if (firstItem != null)
                {
                    Log.E($"Add first source hint {firstItem.Data} to Settings.");

                    aiHintItemMap[AppsItemName.QuickSettings].Add(firstItem);
                    this.bNeedSourceInSetting = false;
                }
            }

        }

        /// <summary>
        /// SmartThings hints come from vconf first; defaults then fill up to three.
        /// </summary>
        private void ProcessAIHintSmartThings()
        {
            this.ProcessSmartThingsJson();
            // ST hint를 못 가져오면 default로 채우기
            this.ProcessDefaultSmartThings();
        }
        private void ProcessSmartThingsJson()
        {
            Log.E($"ProcessSmartThingsJson");
            AppsItemName appsItem = AppsItemName.SmartThings;

            // The using disposes the parsed document at the end; a null document is allowed and
            // handled by the check below.
            using (JsonDocument hintJsonDoc = this.GetHintJsonRoot(appsItem.ToString()))
            {
                try
                {
                    JsonElement aiHintList;
                    // Expected shape: an "aiHintList" array of device UUID strings, each UUID also
                    // being a top-level property whose object carries "displayName".
                    if (hintJsonDoc == null || !hintJsonDoc.RootElement.TryGetProperty("aiHintList", out aiHintList) || aiHintList.ValueKind != JsonValueKind.Array)
                    {
                        Log.E("aiHintList tag not found or is not an array");
                        return;
                    }

                    int hintst_index = 0;
                    foreach (JsonElement element in aiHintList.EnumerateArray())
                    {
                        // For a string element ToString gives the plain value, which is then used
                        // as a property name on the root.
                        string deviceUUID = element.ToString();
                        Log.I($"{deviceUUID}");
                        JsonElement deviceElement;
                        JsonElement deviceNameElement;
                        if (hintJsonDoc.RootElement.TryGetProperty(deviceUUID, out deviceElement) && deviceElement.ValueKind != JsonValueKind.Null
                            && deviceElement.TryGetProperty("displayName", out deviceNameElement) && deviceNameElement.ValueKind != JsonValueKind.Null)
                        {
                            string deviceName = deviceNameElement.ToString();
                            Log.I("Add Hint : " + deviceName);
                            // The display name is passed in both text positions together with the
                            // device UUID; UUIDs with a missing or null entry or name were skipped
                            // above.
                            aiHintItemMap[appsItem].Add(new AIHintItem(appsItem, deviceName, deviceName, deviceUUID, false));
                            // Only the first three devices that resolve are kept.
                            if (++hintst_index >= defaultHintNumber)
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.E("Fail: " + e.Message);
                }
            }
                return;
        }
        /// <summary>
        /// Fills SmartThings with default entries from the SID map when fewer than three device
        /// hints were found.
        /// </summary>
        private void ProcessDefaultSmartThings()
        {
            AppsItemName appsItem = AppsItemName.SmartThings;

            int itemCnt = aiHintItemMap[appsItem].Count;

            if (itemCnt < defaultHintNumber)
            {
                // Default Scenario
                Log.E($"[{appsItem}] Default Scenario");

                List<string> indexList;
                if (AIHintDefault.GetInstance().GetDefaultSIDMap().TryGetValue(appsItem, out indexList))
                {
                    foreach (var item in indexList.Take(defaultHintNumber - itemCnt))
                    {
                        var resourceText = ResourceUtil.Text(item);
                        Log.I("Add Hint : " + resourceText);
                        aiHintItemMap[appsItem].Add(new AIHintItem(appsItem, resourceText, AIHintDefault.GetInstance().GetAppId(resourceText), true, ""));
                    }
                }
            }
        }

        /// <summary>
        /// Hint 파일에서 category에 해당하는 Json Element를 반환한다
        /// GetHintJsonRoot의 real owner 
        /// </summary>
        private JsonElement GetHintJsonElement(string category)
        {
            // The category name serves both as the vconf lookup key and as the top-level property
            // to read, e.g. the "channels" value must contain a "channels" property.
            using (JsonDocument hintJsonDoc = this.GetHintJsonRoot(category))
            {
                try
                {
                    JsonElement categoryElement;
                    if (hintJsonDoc != null && hintJsonDoc.RootElement.TryGetProperty(category, out categoryElement))
                    {
                        // Clone is required because the document is disposed when the using block
                        // ends; the clone keeps its own copy of the data.
                        return categoryElement.Clone();
                    }

                    Log.E("Not valid Json Document or Property " + category);
                }
                catch (Exception e)
                {
                    Log.E("Fail: " + e.Message);
                }
            }

            // A default JsonElement has ValueKind Undefined, which callers test for to mean no
            // stored hints.
            return new JsonElement();
        }

        /// <summary>
        /// Hint 파일에서 category에 해당하는 Json Root를 반환한다
        /// 반환된 Root에서 category에 해당하는 JsonElement를 가져올 수 있다
        /// 사용하는 쪽에서는 using (JsonDocument hintJsonDoc = this.GetHintJsonRoot(category)) 로 감싸서 쓰면 delete 반영된다
        /// </summary>
        private JsonDocument GetHintJsonRoot(string category)
        {
            // raw string에서 key값으로 상수를 사용하기 위한 우회 로직.
            Dictionary<string, string> CategoryVconfTable = new Dictionary<string, string>
            {
                { "channels", VCONF_HINT_LIST_CAF_CHANNEL },
                { "settings", VCONF_HINT_LIST_CAF_SETTING },
                { "sources",  VCONF_HINT_LIST_CAF_SOURCE},
                { AppsItemName.SmartThings.ToString(), VCONF_HINT_LIST_ST},
            };

            // Only the four mapped categories are accepted; any other name returns null before
            // vconf is read.
            if (!CategoryVconfTable.ContainsKey(category))
            {
                Log.E(category + " is not valid");
                return null;
            }

            // An unreadable key reaches this point as an empty string, which is treated like a key
            // with no hints.
            string hintString = this.GetVconfString(CategoryVconfTable[category]);
            if (string.IsNullOrEmpty(hintString))
            {
                Log.E(category + " provides empty hint.");
                return null;
            }

            // 주석 + csv 형태의 body 파싱
            try
            {
                // JSON comments in the stored value are skipped instead of causing a parse
                // failure.
                var option = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
                JsonDocument hintJsonDoc = JsonDocument.Parse(hintString, option);
                if (hintJsonDoc == null)
                {
                    Log.E("Parse error with hintString");
                }

                // The caller owns the returned document and must dispose it, as GetHintJsonElement
                // and ProcessSmartThingsJson do with using.
                return hintJsonDoc;
            }
            catch (Exception e)
            {
                Log.E("Fail: " + e.Message + " : " + hintString);
            }
            return null;
        }

        /// <summary>
        /// Vconf 값을 읽어서 반환한다
        /// </summary>
        private string GetVconfString(string key)
        {
            try
            {
                // Any exception from the vconf read is logged and turned into an empty string.
                string vconfValue = Tizen.TV.System.Vconf.GetString(key);

                Log.I($"Hint Vconf {key} : [{vconfValue}]");
                return vconfValue;
            }
            catch (Exception e)
            {
                Log.E("Fail: " + e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// 근거리음성 Hint정보
        /// </summary>
        private string GetHintListFromCAF()
        {
            // Asks the context-aware API for the hint list under this process's name with an
            // "others" context. It returns an empty string if the API instance is null or the call
            // throws.
            string hintListString = string.Empty;

            try
            {
                IContextAwareAPI cxtAPI = ContextAwareAPI.GetInstance();

                if (null != cxtAPI)
                {
                    using (Process currentProcess = Process.GetCurrentProcess())
                    {
                        string procName = (null != currentProcess) ? currentProcess.ProcessName : "com.quavilor.tv.quicklaunch";
                        hintListString = cxtAPI.ReadHintList(procName, "{\"context\":\"others\"}");
                    }
                }
            }
            catch (Exception e)
            {
                Log.E("Fail: " + e.Message);
            }

            Log.I("Hint from CAF : [" + hintListString + "]");
            return hintListString;
        }

        /// <summary>
        /// Finds the first item equal in both Data and KPIData and stores its measured width.
        /// Shrinking runs only when that item is the last in its list, so earlier widths must be
        /// reported before the last one to be counted.
        /// </summary>
        public void SetTextLength(AIHintItem item, int length)
        {
            Log.E($"{item.Data}");

            if (!this.aiHintItemMap.TryGetValue(item.AppsItem, out var list) || list.Count == 0)
            {
                Log.E($"{item.AppsItem} has no data...");
                return;
            }

            var index = list.FindIndex(hint => hint.Data == item.Data && hint.KPIData == item.KPIData);
            if (index != -1)
            {
                list[index].ButtonWidth = length;
                Log.E($"success to set text length of {list[index].Data}, {length}");
                if (index == list.Count - 1)
                {
                    Log.E($"{list[index]} is last valid one.");
                    CalculateLength(item.AppsItem);
                }
            }
        }

        /// <summary>
        /// Same matching rule as SetTextLength; only the ellipsis flag of the first match changes,
        /// and no recalculation follows.
        /// </summary>
        public void SetEllipsis(AIHintItem item, bool ellipsis)
        {
            Log.E($"{item.Data}");

            if (!this.aiHintItemMap.TryGetValue(item.AppsItem, out var list) || list.Count == 0)
            {
                Log.E($"{item.AppsItem} has no data...");
                return;
            }

            var index = list.FindIndex(hint => hint.Data == item.Data && hint.KPIData == item.KPIData);
            if (index != -1)
            {
                list[index].Ellipsis = ellipsis;
                Log.E($"success to set text length of {list[index].Data}, {ellipsis}");
            }
        }

        /// <summary>
        /// Removes only the first item matching Data and KPIData. An item also copied into
        /// QuickSettings remains there.
        /// </summary>
        public void DeleteItem(AIHintItem item)
        {
            Log.E($"{item.Data}");

            if (!this.aiHintItemMap.TryGetValue(item.AppsItem, out var list) || list.Count == 0)
            {
                Log.E($"{item.AppsItem} has no data...");
                return;
            }

            var index = list.FindIndex(hint => hint.Data == item.Data && hint.KPIData == item.KPIData);
            if (index != -1)
            {
                Log.E("remove "+ list[index].Data);
                list.RemoveAt(index);
            }
        }

        /// <summary>
        /// Sums button widths plus one gap between neighbours, then shrinks from the last button
        /// backwards until the total fits GetListMax. Each shrunk button is marked with an ellipsis
        /// and never goes below AIHintItemMin.
        /// </summary>
        private void CalculateLength(AppsItemName appsItem)
        {
            if (!this.parsingDone)
            {
                Log.E("Not finished parsing.");
                return;
            }

            if (!this.aiHintItemMap.TryGetValue(appsItem, out var list) || list.Count == 0)
            {
                Log.E($"{appsItem} has no data...");
                return;
            }

            int total = 0;

            foreach(var item in list)
            {
                total += item.ButtonWidth + ViewConstants.AIHintListGap;
                Log.E($"{item.Data} : {item.ButtonWidth}");
            }

            // One gap too many was added in the loop; n buttons have n - 1 gaps between them.
            total -= ViewConstants.AIHintListGap;

            var max = GetListMax();

            Log.E($"total : {total}");

            if(total <= max)
            {
                Log.E($"{appsItem} No need to modify length.");
                return;
            }

            int index = list.Count - 1;
            int min = ViewConstants.AIHintItemMin;
            while(total > max)
            {
                // Every button is already at the minimum and the row is still too wide, so the
                // loop stops with the total above max.
                if(index == -1)
                {
                    Log.E("We can't modify more...");
                    break;
                }

                // Hypothetical example with widths 300, 300, 300, gap 20, max 800 and min 200:
                // total is 940 and diff is 140. The last button would drop to 160 < 200, so it is
                // set to 200 and the total becomes 840. The middle button then loses 40 and ends
                // at 260.
                int diff = total - max;
                int item = list[index].ButtonWidth;

                if(item - diff >= min)
                {
                    list[index].ButtonWidth = item - diff;
                    list[index].Ellipsis = true;
                    total -= diff;
                    Log.E($"{list[index].Data} is ellipsised to {list[index].ButtonWidth}");
                    break;
                }

                var final = list[index].ButtonWidth - min;
                total -= final;
                list[index].ButtonWidth = min;
                list[index].Ellipsis = true;
                Log.E($"{list[index].Data} is ellipsised to min {list[index].ButtonWidth}");
                index--;
            }

            Log.E($"total is modified to {total}");
        }

        /// <summary>
        /// Portrait uses its own maximum; every other rotation state uses the landscape maximum.
        /// </summary>
        private int GetListMax()
        {
            if (AutoRotationController.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                return ViewConstants.AIHintListPortaitMax;
            }

            return ViewConstants.AIHintListLandscapeMax;
        }
    }
}
